using UnityEngine;

namespace View
{
    /// <summary>
    /// The crown over the first place in a head-to-head game. The crown keeps the first place's
    /// slot while the portraits swap beneath it, so a change of lead makes it hop up and land on
    /// the new leader.
    /// </summary>
    public class SocialChallengeCrownAnimator : MonoBehaviour
    {
        private const float HOP_TIME = 0.5f;
        private const float HOP_HEIGHT = 60f;

        [SerializeField] private RectTransform crown;

        private Vector3? restPosition;
        private int hopTweenId = -1;

        public void AnimateMovement()
        {
            // A hop still running is cut short; the crown always lands on its slot.
            if (hopTweenId >= 0)
            {
                LeanTween.cancel(hopTweenId);
            }
            if (!restPosition.HasValue)
            {
                restPosition = crown.localPosition;
            }

            Vector3 rest = restPosition.Value;
            crown.localPosition = rest;
            hopTweenId = LeanTween.moveLocal(crown.gameObject, rest + new Vector3(0f, HOP_HEIGHT, 0f), HOP_TIME / 2f)
                .setEase(LeanTweenType.easeOutQuad)
                .setOnComplete(() =>
                {
                    hopTweenId = LeanTween.moveLocal(crown.gameObject, rest, HOP_TIME / 2f)
                        .setEase(LeanTweenType.easeOutBack)
                        .setOnComplete(() => hopTweenId = -1)
                        .id;
                })
                .id;
        }
    }
}
