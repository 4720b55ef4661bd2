/*
 * Sets the start size of the crown's particle system, which affects particles emitted afterwards.
 */
using UnityEngine;

namespace View
{
    public class ShinyCrownIcon : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem particleSystem;

        public void SetParticleSize(float size)
        {
            particleSystem.startSize = size;
        }
    }
}
