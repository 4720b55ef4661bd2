/*
 * Shows one collectible's count toward its tier upgrade on a results screen, first without the
 * amount just granted and then animated up to the stored total. Initialize records subject and
 * tier, reads how many the tier needs, sets the small icon and calls SetQuantity to show the
 * pre-grant count. TweenQuantityIncrease counts the text from that earlier value to the current
 * surplus and, on completion, stores it and shows the check mark and glow if the need is met. The
 * quantity field is the tween's starting point.
 */
using UnityEngine;
using UnityEngine.UI;

namespace View
{
    public class FinalResultsTierCollectible : MonoBehaviour
    {
        private const float TWEEN_COUNT_TIME = 0.6f;
        
        [SerializeField] private Text quantityText;
        [SerializeField] private Image icon;
        [SerializeField] private Image checkMark;
        [SerializeField] private CanvasGroup glow;

        private long quantity;
        private long collectiblesNeededForUpgrade;
        private int tier;

        public string SubjectReference { get; private set; }

        public RectTransform IconRectTransform
        {
            get { return icon.rectTransform; }
        }

        public void Initialize(string subjectReference, int tier, int grantedQuantity)
        {
            SubjectReference = subjectReference;
            this.tier = tier;
            collectiblesNeededForUpgrade = PlayerCollectibleStore.RequiredForTier(tier);
            icon.sprite = CollectibleStore.Get(subjectReference).Icon("Small");
            SetQuantity(grantedQuantity);
        }

        public void TweenQuantityIncrease()
        {
            var newQuantity = PlayerCollectibleStore.SurplusFromTier(SubjectReference, tier);
            // Completion is decided before the tween starts but applied only when it finishes.
            var complete = newQuantity >= collectiblesNeededForUpgrade;
            
            LeanTween.value(
                gameObject, 
                (val) => { quantityText.text = TextFormatter.Cash((long)val); }, 
                quantity, 
                newQuantity, 
                TWEEN_COUNT_TIME
            )
            .setOnComplete(() =>
            {
                quantity = newQuantity;
                quantityText.text = TextFormatter.Cash(newQuantity);
                SetComplete(complete, true);
            });
        }

        private void SetComplete(bool complete, bool tween = false)
        {
            // The glow fades in only when it becomes complete during a tween and was not already
            // visible.
            if (complete && tween && !glow.gameObject.activeSelf)
            {
                LeanTween.alphaCanvas(glow, 1f, TWEEN_COUNT_TIME);
            }
            
            // Both the check mark and the glow are hidden whenever the count is below what the
            // tier needs.
            checkMark.gameObject.SetActive(complete);
            glow.gameObject.SetActive(complete);
        }

        private void SetQuantity(int grantedQuantity)
        {
            // For example, a surplus of 12 with 5 granted shows 7; if the tier needs 10 it starts
            // incomplete, then the tween counts 7 to 12 and marks it complete.
            var totalQuantity = PlayerCollectibleStore.SurplusFromTier(SubjectReference, tier) - grantedQuantity;
            var complete = totalQuantity >= collectiblesNeededForUpgrade;
            
            quantityText.text = TextFormatter.Cash(totalQuantity);
            SetComplete(complete);
            
            quantity = totalQuantity;
        }
    }
}
