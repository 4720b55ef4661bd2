using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

namespace View
{
    /// <summary>
    /// A player's statistics: best score, games completed, longest win streak, crowns, lifetime
    /// winnings, equipped title and the correct-answer rate for each collectible. Crowns and
    /// lifetime winnings come from fetchers and fill in when they answer.
    /// </summary>
    public class UserProfileView : MonoBehaviour
    {
        /// <summary>
        /// Shown in place of a fetched value until it arrives, or when the fetch fails.
        /// </summary>
        private const string PENDING_VALUE = "-";

        [SerializeField] private TitleHolderInstantiator titlePrefabber;
        [SerializeField] private Text bestScoreText;
        [SerializeField] private Text gamesCompletedText;
        [SerializeField] private Text longestWinStreakText;
        [SerializeField] private Text crownsText;
        [SerializeField] private Text lifetimeJdText;
        [SerializeField] private GameObject statisticsRibbon;
        [SerializeField] private MultiPrefabInstantiator subjectWinRatePrefabber;

        private IDataFetcher<int> crownsFetcher;
        private IDataFetcher<long> lifetimeJdFetcher;

        /// <summary>
        /// Fills every field from data. The rows of correct rates are rebuilt, and fetches still
        /// running for an earlier profile are dropped.
        /// </summary>
        public void Refresh(UserProfileData data)
        {
            CleanUpFetchers();

            bestScoreText.text = TextFormatter.Commas(data.BestScore);
            gamesCompletedText.text = TextFormatter.Commas(data.NumberOfGamesCompleted);
            longestWinStreakText.text = data.LongestWinStreak.ToString();

            var title = titlePrefabber.Instantiate<TitleHolder>();
            if (title != null)
            {
                title.Initialize(data.TitleReference);
            }

            FetchCrowns(data.NumberOfCrownsFetcher);
            FetchLifetimeJd(data.LifeTimeJdEarnedFetcher);

            ShowCorrectRates(data.CorrectRate);
        }

        /// <summary>
        /// Hides the ribbon above the statistics, for profiles shown under their own header.
        /// </summary>
        public void HideStatisticsRibbon()
        {
            statisticsRibbon.SetActive(false);
        }

        private void FetchCrowns(IDataFetcher<int> fetcher)
        {
            crownsFetcher = fetcher;
            crownsText.text = PENDING_VALUE;
            if (fetcher == null)
            {
                return;
            }

            fetcher.Fetch(crowns =>
            {
                // The answer may come after this view is gone or shows another profile.
                if (this == null || crownsFetcher != fetcher) return;
                crownsText.text = TextFormatter.Commas(crowns);
            }, () =>
            {
                if (this == null || crownsFetcher != fetcher) return;
                crownsText.text = PENDING_VALUE;
            });
        }

        private void FetchLifetimeJd(IDataFetcher<long> fetcher)
        {
            lifetimeJdFetcher = fetcher;
            lifetimeJdText.text = PENDING_VALUE;
            if (fetcher == null)
            {
                return;
            }

            fetcher.Fetch(amount =>
            {
                if (this == null || lifetimeJdFetcher != fetcher) return;
                lifetimeJdText.text = TextFormatter.Cash(amount);
            }, () =>
            {
                if (this == null || lifetimeJdFetcher != fetcher) return;
                lifetimeJdText.text = PENDING_VALUE;
            });
        }

        /// <summary>
        /// One row per collectible, in two columns: rows alternate, and the left column has its
        /// text on the left.
        /// </summary>
        private void ShowCorrectRates(Dictionary<Collectible, float> correctRates)
        {
            subjectWinRatePrefabber.DestroyAllObjects();
            if (correctRates == null)
            {
                return;
            }

            var index = 0;
            foreach (var correctRate in correctRates)
            {
                var holder = subjectWinRatePrefabber.InstantiateOneOfMany<SubjectWinRateHolder>();
                if (holder != null)
                {
                    holder.Initialize(correctRate.Key, correctRate.Value, index % 2 == 0);
                }
                ++index;
            }
        }

        private void CleanUpFetchers()
        {
            if (crownsFetcher != null)
            {
                crownsFetcher.CleanUp();
                crownsFetcher = null;
            }
            if (lifetimeJdFetcher != null)
            {
                lifetimeJdFetcher.CleanUp();
                lifetimeJdFetcher = null;
            }
        }

        private void OnDestroy()
        {
            CleanUpFetchers();
        }
    }
}
