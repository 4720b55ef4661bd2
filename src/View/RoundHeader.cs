using UnityEngine;

namespace View
{
    /// <summary>
    /// The banner of the current round (one piece of art per round), with its particles; it can
    /// pop in when a new round starts.
    /// </summary>
    public class RoundHeader : MonoBehaviour
    {
        private const float POP_IN_TIME = 0.4f;

        [SerializeField] private GameObject firstRoundBanner;
        [SerializeField] private GameObject secondRoundBanner;
        [SerializeField] private GameObject finalRoundBanner;
        [SerializeField] private GameObject roundParticles;

        public Game.Logic.RoundType RoundType { get; private set; }

        public void Set(Game.Logic.RoundType type, bool animate)
        {
            RoundType = type;
            firstRoundBanner.SetActive(type == Game.Logic.RoundType.Jeopardy);
            secondRoundBanner.SetActive(type == Game.Logic.RoundType.DoubleJeopardy);
            finalRoundBanner.SetActive(type == Game.Logic.RoundType.FinalJeopardy);

            if (animate)
            {
                transform.localScale = Vector3.zero;
                LeanTween.scale(gameObject, Vector3.one, POP_IN_TIME).setEase(LeanTweenType.easeOutBack);
            }
            else
            {
                transform.localScale = Vector3.one;
            }
        }

        public void ToggleRoundParticlesVisibility(bool visible)
        {
            roundParticles.SetActive(visible);
        }
    }
}
