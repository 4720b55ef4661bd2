using UnityEngine;
using System.Collections.Generic;
using System;
using Utilities;

/// <summary>
/// Downloads packs one at a time, highest priority first, and reports to each caller's group
/// callback.
/// </summary>
public class BackgroundContentFetcher
{
    private const string STAGE_PACK_PREFIX = "stage_";

    public delegate void Fetcher(List<string> packReferences, Action<bool> onSuccessOrFailure);
    
    /* notifier contains the pack references as the key, and the value 
     * is the list of group notifications for that pack. 
     */
    private static Dictionary<string, List<GroupNotification>> notifier = new Dictionary<string, List<GroupNotification>>();
    /* priorityQueue contains the pack references as the key, and the
     * value is the priority. When we start a fetch in the background,
     * we start from the highest priority. When we have completed that
     * fetch, we remove it from the priorityQueue and notifier.
     */
    private static Dictionary<string, int> priorityQueue = new Dictionary<string, int>();
    /// <summary>
    /// While set, no new fetch is started; a fetch already running still completes.
    /// </summary>
    private static bool lockFetches = false;

    /* By default we use PackManager.FetchPacks; SetFetchMethod can replace it. */
    private static Fetcher fetchMethod = PackManager.FetchPacks;

    public static void SetFetchMethod(Fetcher method)
    {
        fetchMethod = method;
    }

    public static void ResetFetchMethod()
    {
        fetchMethod = PackManager.FetchPacks;
    }

    /// <summary>
    /// Locks the fetches so there are no further background fetches.
    /// </summary>
    public static void Lock()
    {
        lockFetches = true;
    }

    /// <summary>
    /// Unlocks the fetches and restarts background fetching if there is
    /// any work that needs to be done.
    /// </summary>
    public static void Unlock()
    {
        lockFetches = false;
        ContinueFetchInBackground();
    }

    /// <summary>
    /// Clears pending work only. A fetch in flight still calls back, and its removals then do
    /// nothing.
    /// </summary>
    public static void Kill()
    {
        priorityQueue.Clear();
        notifier.Clear();
    }

    /// <summary>
    /// Returns the references of required packs that are missing or out of date.
    /// </summary>
    public static List<string> CheckChallengeRequiredPacks(Model.ChallengeDatum challengeDatum)
    {
        Model.ChallengePack[] requiredPacks = challengeDatum.RequiredPacks;
        List<string> missingPacks = new List<string>();

        for (int i = 0; i < requiredPacks.Length; i++)
        {
            if (PackStore.MissingPackOrOutOfDate(requiredPacks[i].Reference, requiredPacks[i].Version))
            {
                missingPacks.Add(requiredPacks[i].Reference);
            }
        }

        return missingPacks;
    }

    /// <summary>
    /// Fetch a bunch of packs in the background.
    /// </summary>
    /// <param name="packReferences">
    /// The packReferences that you want to fetch in the background. You can
    /// give this fetching method priority, so if you priority some packs,
    /// they will be fetched first. If you don't specify packReferences,
    /// it will check all stages with levels <= the user's level, and 
    /// if those packs are not present, they will be fetched.
    /// </param>
    /// <param name="onSuccessOrFailure">
    /// This, optional, callback is called when all the packReferences are fetched.
    /// This may be used for example to launch a game when the packs have been
    /// fetched.
    /// </param>
    /// <param name="onlyMissingPacks">
    /// If this is true, only missing packs will be downloaded.
    /// If this is false, all packs will be downloaded, regardless of their
    /// whether they are missing, or whether they have the latest version.
    /// </param>
    public static void Fetch(List<string> packReferences = null, Action<bool> onSuccessOrFailure = null, bool onlyMissingPacks = false)
    {
        if (packReferences == null)
        {
            // This path ignores onlyMissingPacks; the stage list already skips packs present in
            // PackStore.
            packReferences = AllRequiredPackReferences();
        }
        else if (onlyMissingPacks)
        {
            packReferences = PackStore.MissingPackReferences(packReferences);  
        }
       
        // With nothing to fetch, the callback reports success at once.
        if (packReferences.IsEmpty())
        {
            onSuccessOrFailure.SafeInvoke(true);
            return;
        }

        foreach (string packReference in packReferences)
        {
            if (!priorityQueue.ContainsKey(packReference))
            {
                priorityQueue.Add(packReference, 0);
            }
            try
            {
                // Each request raises a pack's priority by one, so a pack requested three times
                // has priority 3. On overflow it stays at int.MaxValue.
                priorityQueue[packReference] = checked(priorityQueue[packReference] + 1);
            }
            catch (OverflowException)
            {
            }
        }
        if (onSuccessOrFailure != null)
        {
            // The count includes duplicate references. A duplicate adds the group twice to that
            // pack's list, so one fetch reports to it twice.
            GroupNotification group = new GroupNotification(packReferences.Count, onSuccessOrFailure);
            foreach (string packReference in packReferences)
            {
                if (!notifier.ContainsKey(packReference))
                {
                    notifier.Add(packReference, new List<GroupNotification>());
                }
                notifier[packReference].Add(group);
            }
        }

        ContinueFetchInBackground();
    }

    /// <summary>
    /// Critical fetch is required when we are entering a level that does not
    /// have the necessary packs loaded. In order to fetch these packs as fast
    /// as possible, we will give imaginary infinity priority for these packs.
    /// </summary>
    /// <param name="packReferences">
    /// The packReferences to critical fetch.
    /// </param>
    /// <param name="onSuccessOrFailure">
    /// This callback is called if all the packs are fetched, or if one of
    /// the packs fail to fetch. This is a convenient method.
    /// </param>
    public static void CriticalFetch(List<string> packReferences, Action<bool> onSuccessOrFailure = null, bool onlyMissingPacks = false)
    {
        // Locking keeps Fetch from starting a lower-priority pack before these priorities are
        // raised; Unlock then starts the fetch.
        Lock();
        Fetch(packReferences, onSuccessOrFailure, onlyMissingPacks);
        foreach (string packReference in packReferences)
        {
            if (priorityQueue.ContainsKey(packReference))
            {
                priorityQueue[packReference] = int.MaxValue;
            }
        }
        Unlock();
    }

    #region Automatic Required Fetch
    private static List<string> AllRequiredPackReferences()
    {
        List<string> packReferences = new List<string>();

        List<string> unlockedStageReferences = StageStore.UnlockedStageReferences(Valrovan.Instance.User.Level);
        foreach (string stageReference in unlockedStageReferences)
        {
            string packReference = STAGE_PACK_PREFIX + stageReference;
            if (!PackStore.PacksInfo.ContainsKey(packReference))
            {
                packReferences.Add(packReference);
            }
        }

        return packReferences;
    }
    #endregion

    #region Helpers
    private static string GetHighestPriorityPack()
    {
        // Starting at int.MinValue means any queued pack is picked. On equal priorities, the first
        // one enumerated wins.
        KeyValuePair<string, int> priorityPack = new KeyValuePair<string, int>(null, int.MinValue);
        foreach (var pair in priorityQueue)
        {
            if (pair.Value > priorityPack.Value)
            {
                priorityPack = pair;
            }
        }

        return priorityPack.Key;
    }

    private static bool NoBackgroudPacksToFetch()
    {
        return priorityQueue.Count == 0;
    }

    private static void ContinueFetchInBackground()
    {
        // Only one fetch runs at a time. PackManager's in-progress flag is checked even when
        // another fetch method is set.
        if (lockFetches || NoBackgroudPacksToFetch() || PackManager.FetchPacksInProgress)
        {
            return;
        }

       FetchSpecificPack(GetHighestPriorityPack());     
    }

    private static void FetchSpecificPack(string reference)
    {
        fetchMethod(new List<string>{reference}, (bool isSuccess) =>
        {
            List<GroupNotification> groups;
            notifier.TryGetValue(reference, out groups);
            // The pack is removed before its groups are notified, so a failed pack is not retried
            // unless it is requested again.
            priorityQueue.Remove(reference);
            notifier.Remove(reference);
            if (groups != null)
            {
                foreach (GroupNotification group in groups)
                {
                    group.NotifyPartialCompletion(isSuccess);
                }
            }
            ContinueFetchInBackground();
        });
    }
    #endregion

    #region Notification Class
    /// <summary>
    /// Reports once: false as soon as any pack fails, or true after every counted pack succeeds.
    /// </summary>
    private class GroupNotification
    {
        private Action<bool> onSuccessOrFailure;
        private bool hasNotifiedAlready = false;

        private int remainingPacks;
        private bool perfectRecord = true;
        public GroupNotification(int remainingPacks, Action<bool> onSuccessOrFailure = null)
        {
            this.onSuccessOrFailure = onSuccessOrFailure;
            this.remainingPacks = remainingPacks;
        }

        public void NotifyPartialCompletion(bool success)
        {
            perfectRecord = perfectRecord && success;
            remainingPacks--;
            if (ReadyToDispatchNotice())
            {
                DispatchSuccessFailureNotice();
            }
        }

        private bool ReadyToDispatchNotice()
        {
            return !perfectRecord || !(remainingPacks > 0);
        }

        private void DispatchSuccessFailureNotice()
        {
            if (!hasNotifiedAlready)
            {
                onSuccessOrFailure.SafeInvoke(perfectRecord);
                hasNotifiedAlready = true;
            }
        }
    }
    #endregion
}
