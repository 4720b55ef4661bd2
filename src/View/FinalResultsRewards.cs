/*
 * Fills the rewards panel of the results screen: the XP and currency totals, an optional
 * event-points row with the current stage's themed icon, and one collectible entry per granted
 * collectible. FinalResultsView passes the returned collectible list to its animator builder.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Model;
using DarkTonic.MasterAudio;

namespace View
{
    public class FinalResultsRewards : MonoBehaviour
    {
        [SerializeField]
        GameObject playerXP;

        [SerializeField]
        GameObject playerCurrency;

        [SerializeField]
        Text playerXPText;

        [SerializeField]
        Text playerCurrencyText;

        [SerializeField]
        GameObject eventPlayerPoints;

        [SerializeField]
        Text eventPlayerPointsText;
        
        [SerializeField]
        Image eventIcon;

        [SerializeField]
        Image eventTweenableIcon;

        [SerializeField]
        GameObject finalResultsCollectiblePrefab;

        [SerializeField]
        RectTransform collectibleScrollerRectTransform;

        [SerializeField]
        RectTransform rectTransform;

        [SerializeField]
        RectTransform rewardsRectTransform;

        [SerializeField]
        CanvasGroup canvasGroup;

        public List<FinalResultsCollectible> PopulateCollectibles(FinalResultsData data)
        {
            var collectiblesGrantedByType = data.CollectiblesGranted;

            // Clears entries from an earlier call. Unity defers Destroy to the end of the frame,
            // so old children are still under the scroller while the new ones are added.
            foreach (Transform child in collectibleScrollerRectTransform)
            {
                Destroy(child.gameObject);
            }

            var collectibles = new List<FinalResultsCollectible>();

            // Creates one prefab instance per dictionary entry, in the dictionary's enumeration
            // order. An empty dictionary leaves the scroller empty and returns an empty list.
            foreach (var collectibleKeyValue in collectiblesGrantedByType){
                var collectible = collectibleKeyValue.Key;
                var count = collectibleKeyValue.Value;

                var collectibleObject = Instantiate(finalResultsCollectiblePrefab) as GameObject;
                // Passing false keeps the prefab's local layout instead of preserving its world
                // position.
                collectibleObject.transform.SetParent(collectibleScrollerRectTransform, false);

                var finalResultCollectible = collectibleObject.GetComponent<FinalResultsCollectible>();

                finalResultCollectible.Initialize(collectible, count);

                collectibles.Add(finalResultCollectible);
            }

            return collectibles;
        }

        public void PopulatePlayerResultsOverview(int? totalXP, long? totalCurrency)
        {
            // A null amount still formats as 0 but hides its row, and the event row is always
            // hidden here. For example, totalXP null with totalCurrency 500 shows only the
            // currency row.
            playerCurrencyText.text = TextFormatter.Cash(totalCurrency ?? 0);
            playerXPText.text = TextFormatter.Commas(totalXP ?? 0);   
            playerCurrency.gameObject.SetActive(totalCurrency != null);
            playerXP.gameObject.SetActive(totalXP != null);
            eventPlayerPoints.gameObject.SetActive(false);

        }

        public void PopulateEventSpecificResultsOverview(int? totalXP, long? totalCurrency, int totalEventPoints)
        {
            // Reuses the plain overview, which hides the event row, then turns that row back on.
            PopulatePlayerResultsOverview(totalXP, totalCurrency);
            eventPlayerPointsText.text = TextFormatter.Commas(totalEventPoints);
            eventPlayerPoints.gameObject.SetActive(true);

            // Both the static and the tweenable event icons get the current stage's icon, so the
            // flying copy matches the static one.
            var icon = Valrovan.Instance.CurrentStage.ThemedStageIcon();
            eventIcon.sprite = icon;
            eventTweenableIcon.sprite = icon;
        }
    }
}
