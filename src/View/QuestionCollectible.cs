/*
 * Shows the question's collectible icon with an optional multiplier label, and spawns copies of
 * the icon that fly into a container. Initialize runs once per question and resets the multiplier;
 * on the first call it stores the view's position, which every later call restores. Reset destroys
 * the spawned copies.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace View
{
    public class QuestionCollectible : MonoBehaviour
    {
        [SerializeField] private GameObject collectibleCopyPrefab;
        [SerializeField] private RectTransform copiesContainer;
        [SerializeField] private float distanceAboveMidpoint;
        [SerializeField] private float timeToCompleteAnimation;
        [SerializeField] private Vector3 maxScale;
        [SerializeField] private Vector3 minScale;
        [SerializeField] private Image collectibleImage;
        [SerializeField] private Text multiplierText;
        [SerializeField] private List<Color> multiplierTextColors;

        private Vector3? originalPosition;
        private RectTransform rectTransform;
        private int multiplier;

        public Sprite Sprite
        {
            get { return collectibleImage.sprite; }
        }

        public void Initialize(Sprite collectible)
        {
            rectTransform = (RectTransform)transform;
            // The position is stored only once, so later questions return to where the view first
            // sat.
            this.originalPosition = this.originalPosition ?? rectTransform.anchoredPosition3D;

            // The multiplier and its label are reset even when no collectible is shown.
            multiplier = 0;
            multiplierText.gameObject.SetActive(false);
            
            if (collectible == null)
            {
                gameObject.SetActive(false);
                return;
            }

            rectTransform.localScale = Vector3.one;
            rectTransform.anchoredPosition3D = originalPosition.Value;
            collectibleImage.SetAlpha(1.0f);
            gameObject.SetActive(true);
            collectibleImage.sprite = collectible;
        }

        public void AddToMultiplier(int multiplier)
        {
            // Values of 1 or less are ignored. Larger ones add up: adding 2 and then 3 shows 5,
            // colored with entry 5 % Count, so entry 1 of four colors. The color list must not be
            // empty, because the index is taken modulo its count.
            if (multiplier <= 1)
            {
                return;
            }

            this.multiplier += multiplier;
            multiplierText.gameObject.SetActive(true);
            multiplierText.text = TextFormatter.TrailingMult(this.multiplier.ToString());
            multiplierText.color = multiplierTextColors[this.multiplier % multiplierTextColors.Count];
        }

        public void AddCopiesOfCollectible(int amount, RectTransform initialSpawnPoint)
        {
            for (var i = 0; i < amount; i++)
            {
                var collectibleCopyObject = Instantiate(collectibleCopyPrefab);
                collectibleCopyObject.transform.SetParent(copiesContainer, false);

                var collectibleCopy = collectibleCopyObject.GetComponent<CollectibleCopy>();
                collectibleCopy.Initialize(collectibleImage.sprite, initialSpawnPoint);
                // Copies are staggered by a quarter second each, so the third copy starts 0.5
                // seconds in; an amount of 0 or less spawns nothing.
                collectibleCopy.FlyToParent(i * 0.25f);
            }
        }

        public void Reset()
        {
            // Unity destroys objects at the end of the frame, so the loop over the container's
            // children is not disturbed.
            foreach (Transform child in copiesContainer)
            {
                Destroy(child.gameObject);
            }
        }
    }
}
