/*
 * Developer console commands for inspecting and changing the running game. Each method marked with
 * CommandHandler is exposed as a console command, and Autocomplete attributes point the console at
 * a member that supplies suggested argument values. The static constructor hooks extra log-email
 * attachments and game-info rows into the debug console, then registers this type's handlers.
 * Calling Awaken triggers that constructor. Most commands are thin wrappers that read or write
 * player state through the store classes, PlayerPrefs debug flags or the user from
 * Valrovan.Instance, and report with Debug.Log. Two helpers at the end find scene objects and
 * types by name for the reflection-based inspection commands.
 */
using DarkTonic.MasterAudio;
using Fabric;
using Game;
using Model;
using Opencoding.CommandHandlerSystem;
using Opencoding.Console;
using Opencoding.Shared.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Utilities;
using View;
using Category = Model.Category;
using Stage = Model.Stage;

public static class ConsoleCommands
{
    /// <summary>
    /// Binding flags shared by the reflection commands. They cover instance members only, both
    /// public and non-public, declared on the type itself rather than inherited, and matched
    /// case-insensitively when looked up by name. A field declared on a base class is therefore not
    /// listed, and in DebugGameObjectComponentEvaluate a typed name of "score" also finds a member
    /// named "Score".
    /// </summary>
    const BindingFlags InterestingFlags = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.IgnoreCase;

    /// <summary>
    /// Runs once, before the first use of any static member of this class. It attaches two
    /// debug-console callbacks and then registers this type's command handlers, so no command is
    /// available until something has touched the class.
    /// </summary>
    static ConsoleCommands()
    {
        // Extra info attached to emails.
        DebugConsole.CompleteLogEmailPreprocessor += (email) => 
        {
            // Every time a full log email is built, the local database file is attached as binary
            // data and the reference-data file as JSON; the lambda returns true once both are
            // added.
            email.Attachments.Add(new Email.Attachment(Database.DBPath, "application/octet-stream"));
            email.Attachments.Add(new Email.Attachment(ReferenceDataStore.RefDataPath, "application/json"));

            return true;
        };

        // A new list is built on each call, so the version and iteration reported are read when
        // the info is requested, not fixed when the constructor ran.
        DebugConsole.GameInfoProvider += () => new List<KeyValuePair<string, string>>
        {
            new KeyValuePair<string, string>("Reference Data Version", ReferenceDataStore.Version.ToString()),
            new KeyValuePair<string, string>("Reference Data Iteration", ReferenceDataStore.Iteration.ToString())
        };

        CommandHandlers.RegisterCommandHandlers(typeof(ConsoleCommands));
    }

    /// <summary>
    /// Has no body. Calling it still counts as accessing the class, so the static constructor above
    /// runs first if it has not already, which registers every command.
    /// </summary>
    public static void Awaken()
    {
    }

    [CommandHandler(Description = "Gain some quantity of an item")]
    public static void ItemGrant([Autocomplete(typeof(ItemStore), "AllReferences")] string reference, int quantity)
    {
        // Looks up the player's record for the item reference and passes the quantity to its
        // Grant; suggestions come from ItemStore.AllReferences.
        PlayerItemStore.Get(reference).Grant(quantity);
    }

    [CommandHandler(Description = "Check some quantity of an item")]
    public static void ItemCheckQuantity([Autocomplete(typeof(ItemStore), "AllReferences")] string reference)
    {
        // Logs in the form "reference: quantity" using the player's current holding.
        Debug.Log(reference + ": " + PlayerItemStore.Get(reference).Quantity);
    }

    [CommandHandler(Description = "Remove some quantity of an item")]
    public static void ItemConsume([Autocomplete(typeof(ItemStore), "AllReferences")] string reference, int quantity)
    {
        // Mirror of ItemGrant that passes the quantity to Consume instead of Grant.
        PlayerItemStore.Get(reference).Consume(quantity);
    }

    [CommandHandler(Description = "Give lots of JD and GB so you don't have to do it manually.")]
    public static void ItemMakeRich()
    {
        // Fixed top-ups of 100,000,000 soft currency and 100,000 hard currency, granted through
        // the same Grant path that ItemGrant uses.
        PlayerItemStore.Get("soft_currency").Grant(100000000);
        PlayerItemStore.Get("hard_currency").Grant(100000);
    }

    [CommandHandler(Description = "Gives you enough XP to level up")]
    public static void XpLevelUp(int levels = 1)
    {
        User user = Valrovan.Instance.User;

        // Post-decrement test: with levels = 3 the body runs while levels is 3, 2 and 1, and stops
        // when 0 is tested, so there are exactly three grants; zero or a negative count runs none.
        // XpRemainingToLevel is read again on each pass, so each grant is sized to the level
        // reached by the previous one.
        while (levels-- > 0)
        {
            user.GrantXp(user.XpRemainingToLevel);
        }
    }

    [CommandHandler(Description = "Gives you enough XP to level up in your next game")]
    public static void XpAlmostLevelUp()
    {
        User user = Valrovan.Instance.User;
        // One short of the remaining amount. If 250 XP remain, 249 are granted, leaving the user a
        // single XP away from the next level.
        user.GrantXp(user.XpRemainingToLevel - 1);
    }

    [CommandHandler(Description = "Gives you some amount of XP")]
    public static void XpGrant(int amount)
    {
        User user = Valrovan.Instance.User;
        // Goes through GrantXp, unlike XpSet, which writes the stored values directly.
        user.GrantXp(amount);
    }

    [CommandHandler(Description = "Sets XP amount, does not adjust level accordingly")]
    public static void XpSet(int amount)
    {
        User user = Valrovan.Instance.User;
        // The percent is computed for the new cumulative amount against the current level's XP
        // bounds. Those bounds stay as they are, because this command leaves the level unchanged.
        float percent = XpCurveUpdater.CalculateLevelProgressPercent(amount, user.XpForCurrentLevel, user.XpForNextLevel, true);
        // Both keys are written back to back so the stored progress percent matches the stored
        // cumulative XP.
        UserDataStore.Set("cumulative_xp", amount);
        UserDataStore.Set("level_progress_percent", percent);
    }

    [CommandHandler(Description = "Clears stored level progress percentage")]
    public static void XpDeleteProgressPercent()
    {
        // Removes only the percent key; cumulative_xp is left in place.
        UserDataStore.Delete("level_progress_percent");
    }

    [CommandHandler(Description = "Disables all categories")]
    public static void CategoriesDisableAll()
    {
        // CategoriesEnableAll passes the same arguments with 0 and 1 swapped, so the pair moves
        // Question rows between the two seen values in opposite directions.
        Database.UpdateAll<Question>("seen", new object[] { 0 }, "seen", 1);
    }

    [CommandHandler(Description = "Enables all categories")]
    public static void CategoriesEnableAll()
    {
        Database.UpdateAll<Question>("seen", new object[] { 1 }, "seen", 0);
    }

    [CommandHandler(Description = "Enables a particular number of categories")]
    public static void CategoriesEnable(int amount)
    {
        // Disabling everything first is what makes the count exact. Afterwards, only questions in
        // the categories picked below get seen set back to 0.
        CategoriesDisableAll();

        // Takes amount categories from Database.Limit and issues one UpdateAll per category, keyed
        // by category_reference. With amount 3, the questions of three categories are re-enabled.
        foreach (Category category in Database.Limit<Category>(amount))
        {
            Database.UpdateAll<Question>("category_reference", new object[] { category.Reference }, "seen", 0);
        }
    }

    [CommandHandler(Description = "Fill the currency pot to its capacity")]
    public static void PotRefill()
    {
        CurrencyPotStore.Refill();
    }

    [CommandHandler(Description = "Progress the currency pot by given minutes")]
    public static void PotProgress(int minutes)
    {
        // Moves the last claim time back rather than advancing a clock: with minutes = 30 the pot
        // behaves as if it was last claimed half an hour earlier. TimeSpan normalises large
        // values, so 90 becomes one hour thirty, and a negative value moves the claim later.
        CurrencyPotStore.LastCurrencyClaim -= new System.TimeSpan(0, minutes, 0);
    }

    [CommandHandler(Description = "Gives you all collectibles")]
    public static void CollectibleGrantAll(int quantity = -1)
    {
        // Forwards the same quantity to every collectible the store lists. The default of -1
        // therefore sends each one down the computed fill-to-max path in CollectibleGrant.
        foreach (Collectible collectible in CollectibleStore.AllCollectibles())
        {
            CollectibleGrant(collectible.Reference, quantity);
        }
    }

    [CommandHandler(Description = "Gives you collectibles")]
    public static void CollectibleGrant([Autocomplete(typeof(CollectibleStore), "AllReferences")] string subject, int quantity = -1)
    {
        // A quantity of zero or less means the amount is computed. It is the requirement for the
        // highest complete tier minus this subject's surplus at the user's current set level,
        // clamped at 0. For example, a requirement of 1000 with a surplus of 300 gives 700, and a
        // surplus of 1200 gives 0. A positive quantity is used as given.
        int currentHighestSetLevel = Valrovan.Instance.User.CurrentTier.SetLevel;

        // At this level you can open up this big. 
        long requiredToAchieveMax = PlayerCollectibleStore.RequiredForTier(PlayerCollectibleStore.HighestCompleteTier);
        
        // Need to provide quantity possible to reach next unopened tier pot
        long remainingForMaxTotal = quantity <= 0 ? Math.Max(0, requiredToAchieveMax - PlayerCollectibleStore.SurplusFromTier(subject, currentHighestSetLevel)) : quantity;

        // Create some Tier 3s and give it to them if possible
        if (remainingForMaxTotal > int.MaxValue)
        {
            // Reached only when the total does not fit the int that Grant takes. The amount is
            // split into whole units of tier3Pot, the value returned by Tier1ValueAtTier(3),
            // granted at tier 3, plus a remainder. For example, 3,000,000,500 with a tier3Pot of
            // 1,000,000 gives 3000 tier-3 grants and 500 left over.
            long tier3Pot = PlayerCollectibleStore.Tier1ValueAtTier(3);
            int tier3Quantity = (int)(remainingForMaxTotal / tier3Pot);
            // Give them tier 3s first
            PlayerCollectibleStore.Get(subject, 3).Grant(tier3Quantity);
            // Make needed adjustments to remaining quantity
            remainingForMaxTotal = remainingForMaxTotal % tier3Pot;
        }

        // Whatever is left goes to tier 1. Without the branch above it is at most int.MaxValue, so
        // the cast keeps the value. After the branch it is the remainder, which is below tier3Pot.
        // A computed amount of 0 grants 0.
        PlayerCollectibleStore.Get(subject, 1).Grant((int)remainingForMaxTotal);
    }

    [CommandHandler(Description = "Removes all collectibles")]
    public static void CollectibleRemoveAll()
    {
        PlayerCollectibleStore.ConsumeAll();
    }

    [CommandHandler(Description = "Reset all event progress")]
    public static void EventResetProgress([Autocomplete(typeof(EventStore), "AllReferences")]string eventReference)
    {
        PlayerEventParticipation participation = PlayerEventParticipationStore.Get(eventReference);
        // Three fields are reset in turn. Points are zeroed by adding their negation, so a
        // participation with 450 earned receives AddPointsEarned(-450).
        participation.SetLastPointsSeen(0);
        participation.AddPointsEarned(-participation.PointsEarned);
        participation.SetLastTierClaimed(0);
    }

    [CommandHandler(Description = "Check event progress")]
    public static void EventCheckProgress([Autocomplete(typeof(EventStore), "AllReferences")]string eventReference)
    {
        var participation = PlayerEventParticipationStore.Get(eventReference);
        // Logs earned points, last points seen and last tier claimed on one line for the given
        // event.
        Debug.Log(eventReference + ": " + participation.PointsEarned + " points earned, last seen " + participation.LastPointsSeen + ", last tier claimed " + participation.LastTierClaimed);
    }

    [CommandHandler(Description = "Add event points")]
    public static void EventAddProgress([Autocomplete(typeof(EventStore), "AllReferences")]string eventReference, int additionalPoints)
    {
        PlayerEventParticipation participation = PlayerEventParticipationStore.Get(eventReference);
        // The value is passed through unchanged, including negatives; EventResetProgress relies on
        // this to zero the total.
        participation.AddPointsEarned(additionalPoints);
    }

    [CommandHandler(Description = "Toggles displaying correct answer during game")]
    public static void GameToggleCheats()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so the first toggle stores 1 and the
        // next stores 0. The 1 - x flip relies on the stored value being 0 or 1.
        int newValue = 1 - PlayerPrefs.GetInt("Debug_DisplayCorrectAnswer");
        PlayerPrefs.SetInt("Debug_DisplayCorrectAnswer", newValue);
    }

    [CommandHandler(Description = "Makes the game move more quickly during QA")]
    public static void GameToggleFastMode()
    {
        int newValue = 1 - PlayerPrefs.GetInt("Debug_FastMode");
        PlayerPrefs.SetInt("Debug_FastMode", newValue);
        // Runs after the new flag is written, so any read of Debug_FastMode that it makes sees the
        // updated value.
        Valrovan.Instance.CheckDevelopmentModeSettings();
    }

    [CommandHandler(Description = "Set timescale; helps speed up animations but they may not work correctly.")]
    public static void GameSetTimeScale(float scale)
    {
        // Sets Unity's global time scale directly. A value of 1 is normal speed and 0 stops
        // time-scaled updates.
        Time.timeScale = scale;
    }

    [CommandHandler(Description = "Toggle fast game mode")]
    public static void GameFast()
    {
        // Approximately avoids an exact float comparison. At 1 the scale jumps to 4.3, and any
        // other value, including one set by GameSetTimeScale such as 2, goes back to 1.
        Time.timeScale = Mathf.Approximately(Time.timeScale, 1) ? 4.3f : 1;
    }

    [CommandHandler(Description = "Toggle AI players showing the animation for a daily double after every question")]
    public static void GameToggleAlwaysShowAIDailyDoubleAnimation()
    {
        bool currentSetting = Player.AlwaysShowDailyDoubleAnimations;
        // Static flag flipped from whatever it currently holds, so repeated calls alternate.
        Player.AlwaysShowDailyDoubleAnimations = !currentSetting;
    }

    [CommandHandler(Description = "Toggle between the regular and 1.0 probability of getting daily doubles.")]
    public static void GameToggleMaxProbabilityDailyDouble()
    {
        bool currentSetting = Logic.MaxProbabilityDailyDouble;
        // Same flip pattern as the daily double animation toggle above, on a static flag of Logic.
        Logic.MaxProbabilityDailyDouble = !currentSetting;
    }

    [CommandHandler(Description = "Record progress towards your current goal.")]
    public static void GoalAddProgress(int progressDiff = 1)
    {
        // Goal state is refreshed first so the loop below works on the current set of daily goals.
        CurrentGoalHelper.UpdateCurrentGoalsAndLog(Valrovan.Instance.User);

        foreach (PlayerGoal playerGoal in PlayerGoalStore.DailyGoals.Goals)
        {
            // Progress is recorded under the goal's own type, so it counts towards each goal
            // whatever action that goal tracks. It is then applied immediately rather than left
            // pending.
            playerGoal.RecordPendingProgress(playerGoal.Goal.Type, progressDiff, false);
            playerGoal.ApplyPendingProgress();
        }
    }

    [CommandHandler(Description = "Start a new goal and complete it.")]
    public static void GoalFinishNew()
    {
        // Moves both expirations back by one full daily duration before the refresh, so the
        // refresh that follows sees the current goals as a whole period older.
        ConsoleCommands.GoalProgressTime(PlayerGoalStore.DailyGoals.DurationInHours);
        CurrentGoalHelper.UpdateCurrentGoalsAndLog(Valrovan.Instance.User);

        foreach (PlayerGoal playerGoal in PlayerGoalStore.DailyGoals.Goals)
        {
            // Each GoalAddProgress call refreshes goals again and adds its amount to every daily
            // goal, so the amounts accumulate. With requirements of 5 and 10, each goal receives
            // 15 in total.
            ConsoleCommands.GoalAddProgress(playerGoal.ProgressRequirement);
        }
    }

    [CommandHandler(Description = "Progress the current goal by a given timespan.")]
    public static void GoalProgressTime(int hoursDiff, int minutesDiff = 0, int secondsDiff = 0)
    {
        // Daily and weekly expirations move back by the same span; arguments of (2, 30) bring both
        // two and a half hours closer. Negative values push them later.
        PlayerGoalStore.DailyGoals.ExpirationTime -= new TimeSpan(hoursDiff, minutesDiff, secondsDiff);
        PlayerGoalStore.WeeklyGoals.ExpirationTime -= new TimeSpan(hoursDiff, minutesDiff, secondsDiff);
    }

    [CommandHandler(Description = "Enable debugging logs by type")]
    public static void LogEnable([Autocomplete(typeof(Log), "AllLogTypes")] string logType)
    {
        // The key is "log_" plus the lowercased type, so "Network" and "network" share the key
        // "log_network". Storing 1 under it marks that type enabled.
        PlayerPrefs.SetInt("log_" + logType.ToLower(), 1);
    }

    [CommandHandler(Description = "Disable debugging logs by type")]
    public static void LogDisable([Autocomplete(typeof(Log), "AllLogTypes")] string logType)
    {
        // Deletes the key rather than storing 0, which returns the type to the missing-key state.
        PlayerPrefs.DeleteKey("log_" + logType.ToLower());
    }

    [CommandHandler(Description = "Enable all debugging logs")]
    public static void LogEnableAll()
    {
        // Uses the same key scheme as LogEnable, so the single and bulk commands act on the same
        // entries.
        foreach (string key in Log.LogTypes)
        {
            PlayerPrefs.SetInt("log_" + key.ToLower(), 1);
        }
    }

    [CommandHandler(Description = "Disable all debugging logs")]
    public static void LogDisableAll()
    {
        foreach (string key in Log.LogTypes)
        {
            PlayerPrefs.DeleteKey("log_" + key.ToLower());
        }
    }

    [CommandHandler(Description = "Toggles visibility of Swrve logging.")]
    public static void LogToggleSwrveLogging()
    {
        // Reads the current logging flag from the singleton and writes its inverse back through
        // the same instance.
        RaltaRa.SingletonMonoBehaviour<SwrveManager>.Instance.SetLoggingEnabled(!RaltaRa.SingletonMonoBehaviour<SwrveManager>.Instance.LoggingEnabled);
    }

    [CommandHandler(Description = "Stress test event log creation.")]
    public static void LogStressTest(int logCount = 100)
    {
        // Makes one logging call per iteration; a count of 0 or less logs nothing.
        for (int i = 0; i < logCount; i++)
        {
            JeopardyLogger.PowerUpInfoModalCarouselShown();
        }
    }

    [CommandHandler(Description = "Fake performing an achievement action a certain number of times")]
    public static void AchievementAddProgress([Autocomplete(typeof(AchievementStore), "AllActions")] string action, int progress = 1)
    {
        // Hands the action and count to AchievementHelper; suggestions come from
        // AchievementStore.AllActions.
        AchievementHelper.AddProgress(action, progress);
    }

    [CommandHandler(Description = "Reset an achievement to incomplete.")]
    public static void AchievementReset([Autocomplete(typeof(AchievementStore), "AllReferences")] string reference)
    {
        PlayerAchievement playerAchievement = PlayerAchievementStore.Get(reference);
        // An unknown reference ends the command with no log output.
        if (playerAchievement == null) { return; }

        // Marks the achievement incomplete first, then resets its progress.
        playerAchievement.MarkIncomplete();
        playerAchievement.ResetProgress();
    }

    [CommandHandler(Description = "Check the state of an achievement.")]
    public static void AchievementCheck([Autocomplete(typeof(AchievementStore), "AllReferences")] string reference)
    {
        PlayerAchievement playerAchievement = PlayerAchievementStore.Get(reference);
        if (playerAchievement == null) { return; }
        // Reports progress, the completed flag and the claimed flag for the player's record.
        Debug.Log(reference + ": progress " + playerAchievement.Progress + ", completed " + playerAchievement.Completed + ", claimed " + playerAchievement.Claimed);
    }

    [CommandHandler(Description = "Reset all achievements to incomplete.")]
    public static void AchievementResetAll()
    {
        PlayerAchievementStore.MarkAllIncomplete();
    }

    [CommandHandler(Description = "Mark an achievement as complete.")]
    public static void AchievementComplete([Autocomplete(typeof(AchievementStore), "AllReferences")] string reference)
    {
        Achievement achievement = AchievementStore.Get(reference);
        // Checks that the reference exists in the achievement definitions before creating the
        // player record. This passes true to Add, whereas StageTriggerRecentlyUnlocked passes
        // false, which its comment ties to showing no animation.
        if (achievement == null) { return; }

        PlayerAchievementStore.Add(reference, true);
    }

    [CommandHandler(Description = "Complete all hidden tutorial achievements.")]
    public static void AchievementCompleteTut()
    {
        // Every achievement returned by Hidden() is completed through its player record; there is
        // no null check on the record returned by Get.
        foreach (Achievement tutorialAchievement in AchievementStore.Hidden())
        {
            // Will trigger the achievement reward.
            PlayerAchievementStore.Get(tutorialAchievement.Reference).MarkComplete();
        }
    }

    [CommandHandler(Description = "Complete all achievements.")]
    public static void AchievementCompleteAll()
    {
        // Same as AchievementCompleteTut, but over every achievement rather than only the hidden
        // ones.
        foreach (Achievement achievement in AchievementStore.AllAchievements())
        {
            // Will trigger the achievement reward.
            PlayerAchievementStore.Get(achievement.Reference).MarkComplete();
        }
    }

    [CommandHandler(Description = "Set number of games played by user.")]
    public static void SetNumberOfGamesPlayed(int num)
    {
        // Overwrites the completed-games count directly, with no check on the value.
        Valrovan.Instance.User.NumberOfGamesCompleted = num;
    }

    [CommandHandler(Description = "Marks all powerups as unseen")]
    public static void PowerupsReset()
    {
        // Enum.GetValues covers every PowerUpType value. Concatenation uses the value's name, so
        // each key is "seen_powerup_" followed by that name, and each is set to 0.
        foreach (PowerUpType type in Enum.GetValues(typeof(PowerUpType)))
        {
            UserDataStore.Set("seen_powerup_" + type, 0);
        }
    }

    /////////////////////////////////////////////////
    // Server Time
    /////////////////////////////////////////////////
    [CommandHandler(Description = "Force yourself into an online state")]
    public static void ServerTimeOn()
    {
        // All this does is set the server time to mirror the device time.
        SystemTime.SetServerTime(DateTime.Now);
    }

    [CommandHandler(Description = "Force yourself into an offline state")]
    public static void ServerTimeOff()
    {
        // Counterpart of ServerTimeOn; it removes the server time that ServerTimeOn sets.
        SystemTime.RemoveServerTime();
    }

    [CommandHandler(Description = "Travel through time")]
    public static void ServerTimeAdjust(int hours = 1, int minutes = 0, int seconds = 0)
    {
        // Defaults to one hour forward; negative arguments travel backwards, and TimeSpan
        // normalises overflowing minutes or seconds.
        SystemTime.Travel(new TimeSpan(hours, minutes, seconds));
    }

    [CommandHandler(Description = "Freezes time")]
    public static void ServerTimeFreeze()
    {
        // Freezes SystemTime, which ServerTimeReturn later undoes.
        SystemTime.Freeze();
    }

    [CommandHandler(Description = "Return time to the real present")]
    public static void ServerTimeReturn()
    {
        // Returns SystemTime to the real present.
        SystemTime.Return();
    }

    [CommandHandler(Description = "Displays system time")]
    public static void ServerTimeDisplay()
    {
        // The "o" format is the round-trip ISO 8601 pattern, so the log shows fractional seconds
        // and any offset information.
        Debug.Log("System time: " + SystemTime.Now.ToString("o"));
    }

    /////////////////////////////////////////////////
    // Win Streak
    /////////////////////////////////////////////////
    [CommandHandler(Description = "Fake wins to increase your win streak")]
    public static void WinStreakAddWins(int amount = 1)
    {
        User user = Valrovan.Instance.User;
        // Each iteration records one win, so amount = 3 adds three.
        for (int i = 0; i < amount; ++i)
        {
            user.UpdateWinStreak(true);
        }
        // The highest-granted update runs once, after all the wins, and runs even when amount is
        // 0.
        user.UpdateHighestWinStreakGranted();
    }

    [CommandHandler(Description = "Fake a loss to reset your win streak")]
    public static void WinStreakLose()
    {
        Valrovan.Instance.User.UpdateWinStreak(false);
    }

    [CommandHandler(Description = "Cause the win streak to expire in a certain number of seconds")]
    public static void WinStreakExpireIn(int seconds = 60)
    {
        // Measured from SystemTime.Now, so it follows any travel or freeze set with the ServerTime
        // commands. A negative count gives an expiry already in the past.
        Valrovan.Instance.User.SetWinStreakExpiry(SystemTime.Now.AddSeconds(seconds));
    }

    [CommandHandler(Description = "Display the user's current win streak")]
    public static void WinStreakCheck()
    {
        // Logs the user's win streak as currently stored.
        Debug.Log("Win streak: " + Valrovan.Instance.User.WinStreak);
    }

    /////////////////////////////////////////////////
    // Ads
    /////////////////////////////////////////////////
    [CommandHandler(Description = "Load interstitial ad.")]
    public static void AdLoadInterstitial()
    {
        // Starts an interstitial load; use AdCheckInterstitialLoaded afterwards to see whether it
        // finished.
        AdManager.LoadInterstitialAd();
    }

    [CommandHandler(Description = "Check if interstitial ad loaded.")]
    public static void AdCheckInterstitialLoaded()
    {
        // Logs the InterstitialAdReady flag as it is at that moment.
        Debug.Log("Interstitial ad loaded: " + AdManager.InterstitialAdReady);
    }

    [CommandHandler(Description = "Show interstitial ad.")]
    public static void AdShowInterstitial()
    {
        // Display the interstitial ad.
        if (AdManager.InterstitialAdReady)
        {
            // Reached only when an ad is ready; otherwise the command does nothing and logs
            // nothing. Both arguments do no work: null and an empty callback.
            AdManager.ShowInterstitialAd(null, () =>
            {
            });
        }
    }

    [CommandHandler(Description = "Load rewarded ad.")]
    public static void AdLoadRewarded()
    {
        // The completion callback is empty, so check the result afterwards with
        // AdCheckRewardedLoaded.
        AdManager.LoadRewardedAd(() => { });
    }

    [CommandHandler(Description = "Check if rewarded ad loaded.")]
    public static void AdCheckRewardedLoaded()
    {
        // Logs the RewardedAdReady flag as it is at that moment.
        Debug.Log("Rewarded ad loaded: " + AdManager.RewardedAdReady);
    }

    [CommandHandler(Description = "Check whether we already asked to load a rewarded ad.")]
    public static void AdCheckRewardedAdLoading()
    {
        // Logs the LoadingRewardedAd flag, which is separate from the ready flag above.
        Debug.Log("Rewarded ad loading: " + AdManager.LoadingRewardedAd);
    }

    [CommandHandler(Description = "Show rewarded ad.")]
    public static void AdShowRewarded()
    {
        // Display the rewarded ad.
        if (AdManager.RewardedAdReady)
        {
            // All three callbacks only return, so the ad is shown with no reaction to how it ends.
            // The call is made only when an ad is ready.
            AdManager.ShowRewardedAd(() =>
            {
                return;
            },
            () =>
            {
                return;
            },
            () =>
            {
                return;
            });
        }
    }

    [CommandHandler(Description = "Do not add test device IDs when requesting an ad to force loading a 'real' ad.")]
    public static void AdToggleAddingTestDeviceIds()
    {
        // Same 1 - x toggle as the other debug flags. The key reads 0 when unset, so the first run
        // stores 1.
        int newValue = 1 - PlayerPrefs.GetInt("Debug_DontAddTestDeviceIds");
        PlayerPrefs.SetInt("Debug_DontAddTestDeviceIds", newValue);
    }

    [CommandHandler(Description = "Toggle always showing ads (when ready) for the player.")]
    public static void AdToggleAlwaysShowWhenReady()
    {
        int alwaysShowAdsSetting = PlayerPrefs.GetInt("always_show_ads", 0);
        // Uses an explicit comparison rather than 1 - x, so any nonzero stored value, such as 2,
        // becomes 0 instead of -1.
        int newSetting = alwaysShowAdsSetting == 0 ? 1 : 0;
        PlayerPrefs.SetInt("always_show_ads", newSetting);
    }

    [CommandHandler(Description = "Set the number of rewarded ads watched today.")]
    public static void AdSetNumberRewardedAdsWatched(int num)
    {
        // Writes the daily rewarded-ad count straight into UserDataStore.
        UserDataStore.Set("rewarded_ads_watched_today", num);
    }

    /////////////////////////////////////////////////
    // Facebook
    /////////////////////////////////////////////////
    [CommandHandler(Description = "Print Facebook Friend Ids")]
    public static void FacebookPrintFriendIds()
    {
        // Only the success path logs, with the ids joined by ", ". The failure callback ignores
        // its message, so a failed fetch prints nothing.
        AuthenticatedUserSocialDataManager.FetchFbFriendsIds(friendIds =>
        {
            Debug.Log("Facebook friend ids: " + string.Join(", ", friendIds));
        }, failMsg =>
        {
        });
    }

    [CommandHandler(Description = "Get Number Of Facebook Friends")]
    public static void FacebookGetNumberOfFriends()
    {
        // Same shape as FacebookPrintFriendIds: the count is logged on success and nothing is
        // printed on failure.
        AuthenticatedUserSocialDataManager.FetchFbFriendsCount(count =>
        {
            Debug.Log("Facebook friends: " + count);
        }, failMsg =>
        {
        });
    }

    [CommandHandler(Description = "Toggle displaying stage description in lobby")]
    public static void StageToggleShowDescription()
    {
        // Another 1 - x debug toggle, starting from 0 when unset.
        int newValue = 1 - PlayerPrefs.GetInt("Debug_DisplayStageDescription");
        PlayerPrefs.SetInt("Debug_DisplayStageDescription", newValue);
    }

    [CommandHandler(Description = "Creates stage stats for given stage")]
    public static void StageCreateStats([Autocomplete(typeof(StageStore), "AllReferences")] string stageReference, float averageRtp, float averageScore, int gamesPlayed)
    {
        // Fetches the existing stats record, overwrites three of its values and writes it back.
        // Every other field keeps whatever the fetch returned.
        StageStats stats = StageStatsStore.Get(stageReference);
        stats.AverageRtp = averageRtp;
        stats.AverageScore = averageScore; 
        stats.GamesPlayed = gamesPlayed;

        StageStatsStore.Write(stats);
    }

    [CommandHandler(Description = "Trigger a recently unlocked stage.")]
    public static void StageTriggerRecentlyUnlocked([Autocomplete(typeof(StageStore), "AllReferences")] string stageReference = null)
    {
        Stage stage;
        // With no reference, the stage is picked from the user's level. With a reference, the user
        // is first given enough XP to meet that stage's requirement.
        if (stageReference == null)
        {
            stage = StageStore.NonSpecialStageWithLevelRequirement(Valrovan.Instance.User.Level);
        }
        else
        {
            // The XP granted is the gap between the required level's cumulative XP and the user's
            // cumulative XP. Needing 5000 while holding 3200 grants 1800.
            stage = StageStore.Get(stageReference);
            if (stage == null) { return; }

            // Ensure we have the necessary amount of XP to unlock that stage!
            Valrovan.Instance.User.GrantXp(LevelDataStore.Get(stage.LevelRequirement).CumulativeXp - Valrovan.Instance.User.CumulativeXp);
        }

        // Needed because the level-based lookup can also yield null; the explicit branch has
        // already returned on a miss.
        if (stage == null) { return; }

        // Mark the stage as recently unlocked on the client, since we won't have a updated reference data in this environment.
        stage.RecentlyUnlocked = true;

        // Mark the 'Learn about new subject' achievement completed with no animation (false).
        string achievementRef = AchievementType.StageFactSeen(stage);
        // The achievement reference is derived from the stage, and the record is added with false.
        PlayerAchievementStore.Add(achievementRef, false);
    }

    [CommandHandler(Description = "Shows asset bundle details for a stage.")]
    public static void StageAssetBundleDetails([Autocomplete(typeof(StageStore), "AllReferences")]string stageReference)
    {
        Stage stage = StageStore.Get(stageReference);
        // Skips an unknown reference and a stage whose asset bundle name is null or empty.
        if (stage == null || String.IsNullOrEmpty(stage.AssetBundleName)) { return; }
        // Logs the bundle name, version and source URL together with the bundle's current state
        // from AssetBundleManager.
        Debug.Log(stage.AssetBundleName + " v" + stage.AssetBundleVersion + " from " + stage.AssetBundleUrl + ": " + AssetBundles.AssetBundleManager.GetAssetBundleState(stage.AssetBundleName));
    }

    [CommandHandler(Description = "Print features.")]
    public static void Features()
    {
        // Logs one line per feature name that SettingsStore.AllFeatures returns.
        foreach (string feature in SettingsStore.AllFeatures())
        {
            Debug.Log(feature);
        }
    }

    [CommandHandler(Description = "Checks whether or not a feature is enabled")]
    public static void FeatureEnabled([Autocomplete(typeof(SettingsStore), "AllFeatures")] string feature)
    {
        // Logs the result of Feature.Enabled for the typed name.
        Debug.Log(feature + ": " + Feature.Enabled(feature));
    }

    [CommandHandler(Description = "Deletes Authentication Data")]
    public static void DeleteAuthData()
    {
        // Local data is deleted only if unlinking reports success. On failure everything stays,
        // unlike DeleteLocalData, which deletes without unlinking.
        AuthenticationStore.UnlinkAllCredentials((bool success) =>
        {
            if (!success) { return; }
            Gilbert.DeleteAllLocalData();
        });
    }

    [CommandHandler(Description = "Deletes Local Data (Use sparingly)")]
    public static void DeleteLocalData()
    {
        // Deletes local data immediately, without unlinking credentials first.
        Gilbert.DeleteAllLocalData();
    }

    [CommandHandler(Description = "Print the user's currencies.")]
    public static void PrintCurrencies()
    {
        Debug.Log("Soft currency: " + Valrovan.Instance.User.SoftCurrency + ", hard currency: " + Valrovan.Instance.User.HardCurrency);
    }

    [CommandHandler(Description = "Print the user's last unlocked stage stats")]
    public static void PrintHighestStageStats()
    {
        // Passes the highest stage's reference to PrintStageStats, which looks the stats up again
        // by that reference.
        StageStats stageStats = StageStatsStore.HighestStageStat();
        ConsoleCommands.PrintStageStats(stageStats.StageReference);
    }

    [CommandHandler(Description = "Print stage stats for given stage")]
    public static void PrintStageStats([Autocomplete(typeof(StageStore), "AllReferences")] string stageReference)
    {
        StageStats stageStats = StageStatsStore.Get(stageReference);
        // Prints games played, win rate, average score, average RTP, streak and correct answers on
        // one line.
        Debug.Log(stageStats.StageReference + ": games played " + stageStats.GamesPlayed + ", win rate " + stageStats.WinRate + ", average score " + stageStats.AverageScore + ", average rtp " + stageStats.AverageRtp + ", win/loss streak " + stageStats.WinLossStreak + ", correct answers " + stageStats.CorrectlyAnsweredClues);
    }

    [CommandHandler(Description = "Prints the current user's ID.")]
    public static void PrintUserID()
    {
        User user = Valrovan.Instance.User;
        // When no user is loaded, the command prints nothing.
        if (user == null) { return; }
        Debug.Log("User id: " + user.Id);
    }

    [CommandHandler(Description = "print user's correct rate for a subject")]
    public static void PrintCorrectRateForSubject([Autocomplete(typeof(CollectibleStore), "AllReferences")] string subject)
    {
        // Delegates the calculation to SubjectStatsHelper and logs its result for the subject.
        Debug.Log(subject + " correct rate: " + SubjectStatsHelper.GetCorrectRateForSubject(subject));
    }

    [CommandHandler(Description = "Prints the active environment.")]
    public static void PrintEnvironment()
    {
        // Load runs first so that ActiveEnvironment reflects the stored data at the time of the
        // command.
        EnvironmentStore.Load();
        Model.Environment env = EnvironmentStore.ActiveEnvironment;
        if (env == null) { return; }
        Debug.Log("Environment: " + env.Name + " (" + env.Url + ")");
    }

    [CommandHandler(Description = "Prints all the AB test choices on this client.")]
    public static void PrintABTests()
    {
        // Prints each A/B test key with its chosen value from the loaded reference data.
        foreach (KeyValuePair<string, string> pair in ReferenceDataStore.RefData.ABTestChoices)
        {
            Debug.Log(pair.Key + ": " + pair.Value);
        }
    }

    [CommandHandler(Description = "Open admin panel.")]
    public static void AdminPanelUser()
    {
        Model.Environment env = EnvironmentStore.ActiveEnvironment;
        // Appends the admin users path and the user id to the active environment's Url. With a Url
        // of X and an id of 42, the result is "X/admin/users/42".
        Application.OpenURL(string.Format("{0}/admin/users/{1}", env.Url, Valrovan.Instance.User.Id));
    }

    [CommandHandler(Description = "Open ingot admin panel.")]
    public static void AdminPanelIngot()
    {
        Model.Environment env = EnvironmentStore.ActiveEnvironment;
        // Same base URL as AdminPanelUser, with the fixed ingot admin path and no user id.
        Application.OpenURL(string.Format("{0}/admin/ingot", env.Url));
    }

    [CommandHandler(Description = "Modify a setting value in SettingsStore at runtime.")]
    public static void SetSetting([Autocomplete(typeof(SettingsStore), "AllKeys")] string key, string val)
    {
        // The value arrives as text and is handed to SetWithExistingType with the key; this
        // command does no parsing of its own.
        SettingsStore.SetWithExistingType(key, val);
    }

    [CommandHandler(Description = "Toggle touch input on or off.")]
    public static void DebugToggleTouchInputEnabled(bool enabled)
    {
        // Passes the typed boolean straight to UIInput.SetEnabled.
        UIInput.SetEnabled(enabled);
    }

    [CommandHandler(Description = "List InputManager block reasons.")]
    public static void InputManagerBlockReasonList()
    {
        // Builds a space-separated list with a trailing space. When there are no reasons, only the
        // prefix is logged.
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (string reason in InputManager.BlockReasons)
        {
            sb.Append(reason + " ");
        }
        Debug.Log("Input block reasons: " + sb);
    }

    [CommandHandler(Description = "Load a scene (Game, Lobby)")]
    public static void DebugLoadScene(string sceneName)
    {
        // Uses Unity's SceneManager with its default single mode, which replaces the current
        // scene; the name must match a scene known to the build.
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName);
    }

    [CommandHandler(Description = "The next scene transition will finish on the loading screen for profiling purposes.")]
    public static void DebugDontLoadNextScene()
    {
        // Only sets the flag to 1; this command never clears it.
        PlayerPrefs.SetInt("Debug_DontLoadNextScene", 1);
    }

    [CommandHandler(Description = "Force reload all the reference data")]
    public static void DebugReloadRefData()
    {
        // Forces Valrovan to reload all reference data.
        Valrovan.Instance.ForceReload();
    }

    [CommandHandler(Description = "Force a fatal/non-fatal crash on the device.")]
    public static void DebugForceCrash(bool fatal = true)
    {
        // Defaults to a fatal crash; passing false sends a non-fatal error instead.
        if (fatal)
        {
            Fabric.Crashlytics.Crashlytics.Crash();
        }
        else
        {
            Fabric.Crashlytics.Crashlytics.ThrowNonFatal();
        }
    }

    [CommandHandler(Description = "Find the active state of a particular object from its name")]
    public static void DebugGetStateForGameObjectByName(string name)
    {
        // Names are matched exactly and case-sensitively. When nothing matches, the command
        // returns without logging.
        List<GameObject> matchingObjects = ObjectsWithName(name);
        if (matchingObjects.Count == 0)
        {
            return;
        }

        foreach (GameObject go in matchingObjects)
        {
            // activeSelf is the object's own flag, while activeInHierarchy also reflects its
            // parents, so the two can differ.
            Debug.Log(go.name + " active: " + go.activeSelf + ", active in hierarchy: " + go.activeInHierarchy);
        }
    }

    [CommandHandler(Description = "Get memory statistics for the current scene.")]
    public static void DebugGetMemoryStats()
    {
        // The four figures come from ProfilerHelper and are logged as it returns them.
        Debug.Log("Mono heap " + ProfilerHelper.GetMonoHeapSize() + ", mono used " + ProfilerHelper.GetMonoUsedSize() + ", allocated " + ProfilerHelper.GetTotalAllocatedMemory() + ", reserved " + ProfilerHelper.GetTotalReservedMemory());
    }

    [CommandHandler(Description = "Send memory snapshot details for the current scene to InfluxDB")]
    public static void DebugSendMemorySnapshot()
    {
        // Asks ClientStatsTracker to send its snapshot straight away.
        ClientStatsTracker.SendSnapshotImmediately();
    }

    [CommandHandler(Description = "Set the active state on an object")]
    public static void DebugSetStateForGameObjectByName(string name, bool active)
    {
        // Uses the same name lookup as DebugGetStateForGameObjectByName, and returns quietly when
        // nothing matches.
        List<GameObject> matchingObjects = ObjectsWithName(name);
        if (matchingObjects.Count == 0)
        {
            return;
        }

        foreach (GameObject go in matchingObjects)
        {
            // Applied to every object with that name, not just the first.
            go.SetActive(active);
        }
    }

    [CommandHandler(Description = "Print all the fields in a component")]
    public static void DebugPrintComponentFields(string componentName)
    {
        // FindType needs a namespace-qualified name. When it finds nothing, the command returns
        // without output.
        Type type = FindType(componentName);
        if (type == null)
        {
            return;
        }

        // Lists field type and name pairs under InterestingFlags, so static and inherited fields
        // are absent.
        foreach (FieldInfo member in type.GetFields(InterestingFlags))
        {
            Debug.Log(member.FieldType.Name + " " + member.Name);
        }
    }

    [CommandHandler(Description = "Print all the properties in a component")]
    public static void DebugPrintComponentProperties(string componentName)
    {
        Type type = FindType(componentName);
        if (type == null)
        {
            return;
        }

        // Same listing as DebugPrintComponentFields, but for properties.
        foreach (PropertyInfo member in type.GetProperties(InterestingFlags))
        {
            Debug.Log(member.PropertyType.Name + " " + member.Name);
        }
    }

    [CommandHandler(Description = "Print the value of a property or field on a component for a game object")]
    public static void DebugGameObjectComponentEvaluate(string objectName, string componentName, string fieldName)
    {
        // The object lookup matches names exactly and returns quietly when nothing is found.
        List<GameObject> matchingObjects = ObjectsWithName(objectName);
        if (matchingObjects.Count == 0)
        {
            return;
        }
        for (int i = 0; i < matchingObjects.Count; ++i)
        {
            GameObject go = matchingObjects[i];
            // GetComponent(string) looks the component up by type name on this object; objects
            // without it are skipped.
            Component component = go.GetComponent(componentName);
            if (component == null)
            {
                continue;
            }

            // Both lookups use InterestingFlags, so the member name is matched case-insensitively.
            // When both a field and a property match, the field's value is printed.
            var field = component.GetType().GetField(fieldName, InterestingFlags);
            var property = component.GetType().GetProperty(fieldName, InterestingFlags);
            if (field == null && property == null)
            {
                continue;
            }
            // The property is read with null index arguments, so only non-indexed properties are
            // supported.
            Debug.Log(go.name + "." + componentName + "." + fieldName + ": " + (field != null ? field.GetValue(component) : property.GetValue(component, null)));
        }
    }

    [CommandHandler(Description = "Reset the last time any leaderboard was updated to force all to refresh.")]
    public static void LeaderboardExpireAllEntries()
    {
        // Expires every leaderboard through LeaderboardStore.ExpireAll.
        LeaderboardStore.ExpireAll();
    }

    [CommandHandler(Description = "Reset the last time the leaderboard was updated to force refresh.")]
    public static void LeaderboardExpireEntriesGlobal([Autocomplete(typeof(LeaderboardType), "AllGlobalTypes")] string leaderboardType)
    {
        // A global key has a null tournament or stage reference; the third argument is true here
        // as in the specific variant.
        LeaderboardStore.Expire(new Leaderboard.Key(leaderboardType, null, true));
    }

    [CommandHandler(Description = "Reset the last time the leaderboard was updated to force refresh.")]
    public static void LeaderboardExpireEntriesSpecific([Autocomplete(typeof(LeaderboardType), "AllSpecificTypes")] string leaderboardType, string tournamentOrStageReference)
    {
        // Same as the global variant, but the key carries the typed tournament or stage reference.
        LeaderboardStore.Expire(new Leaderboard.Key(leaderboardType, tournamentOrStageReference, true));
    }

    [CommandHandler(Description = "Adjust scores for weekly leaderboard entry of current user")]
    public static void LeaderboardWeeklyAdjustScore(int softCurrencyWinnings)
    {
        // Each adjust command builds a single-entry list for its own parameter type and passes it
        // to AdjustScores.
        List<LeaderboardAdjustScoreParams> paramList = new List<LeaderboardAdjustScoreParams>
        {
            new WeeklyLeaderboardAdjustScoreParams(softCurrencyWinnings)
        };

        LeaderboardStore.AdjustScores(paramList);
    }

    [CommandHandler(Description = "Adjust scores for all time leaderboard entry of current user")]
    public static void LeaderboardAllTimeAdjustScore(int softCurrencyWinnings)
    {
        List<LeaderboardAdjustScoreParams> paramList = new List<LeaderboardAdjustScoreParams>
        {
            new AllTimeLeaderboardAdjustScoreParams(softCurrencyWinnings)
        };

        LeaderboardStore.AdjustScores(paramList);
    }

    [CommandHandler(Description = "Adjust scores for event stage leaderboard entry of current user")]
    public static void LeaderboardEventStageAdjustScore([Autocomplete(typeof(StageStore), "AllReferences")] string stageReference, int eventPoints)
    {
        List<LeaderboardAdjustScoreParams> paramList = new List<LeaderboardAdjustScoreParams>
        {
            new StageCumulativeLeaderboardAdjustScoreParams(stageReference, eventPoints)
        };

        LeaderboardStore.AdjustScores(paramList);
    }

    [CommandHandler(Description = "Adjust scores for tournament leaderboard entry of current user")]
    public static void LeaderboardTournamentAdjustScore([Autocomplete(typeof(TournamentStore), "AllReferences")] string tournamentReference, int gameScore)
    {
        // The participation supplies the tournament reference, bucket reference and bucket number
        // for the parameters; the typed score is the only user input.
        Tournament tournament = TournamentStore.Get(tournamentReference);
        PlayerTournamentParticipation participation = PlayerTournamentParticipationStore.Get(tournament);
        List<LeaderboardAdjustScoreParams> paramList = new List<LeaderboardAdjustScoreParams>
        {
            new TournamentLeaderboardAdjustScoreParams(participation.TournamentReference, participation.TournamentBucketReference, gameScore, participation.TournamentBucketNumber)
        };

        LeaderboardStore.AdjustScores(paramList);
    }

    [CommandHandler(Description = "Fake a leaderboard reward mailbox message")]
    public static void MailboxFakeLeaderboardRewardMessage([Autocomplete(typeof(ItemStore), "AllReferences")] string itemReference, int quantity, [Autocomplete(typeof(StageStore), "AllReferences")] string stageReference, [Autocomplete(typeof(LeaderboardType), "AllTemporaryTypes")] string leaderboardType, int leaderboardId = 1, int finalRank = 1)
    {
        // Create the reward object
        RaltaRa.LitJson.JsonData reward = new RaltaRa.LitJson.JsonData();
        // The reward always carries item_type "currency", whatever item reference is typed.
        reward["reference"] = itemReference;
        reward["item_type"] = "currency";
        
        // Pass up to the message creation method
        MailboxReward mailboxReward = new MailboxReward(itemReference, "Item", quantity, reward);
        // Console arguments arrive as text, so typing the word null is mapped to a real null stage
        // reference.
        LeaderboardRewardCommandProcessor.CreateLeaderboardRewardMessage(leaderboardId, leaderboardType, (stageReference == "null" ? null : stageReference), finalRank, mailboxReward, SystemTime.Now);
    }

    [CommandHandler(Description = "Fake a tournament leaderboard reward mailbox message")]
    public static void MailboxFakeTournamentLeaderboardRewardMessage([Autocomplete(typeof(ItemStore), "AllReferences")] string itemReference, int quantity, [Autocomplete(typeof(TournamentStore), "AllReferences")] string tournamentReference, [Autocomplete(typeof(LeaderboardType), "AllTemporaryTypes")] string leaderboardType, int leaderboardId = 1, int finalRank = 1)
    {
        // Create the reward object
        RaltaRa.LitJson.JsonData reward = new RaltaRa.LitJson.JsonData();
        reward["reference"] = itemReference;
        reward["item_type"] = "currency";

        // Pass up to the message creation method
        MailboxReward mailboxReward = new MailboxReward(itemReference, "Item", quantity, reward);
        // The second identifier is the tournament reference, an underscore, then the two-digit
        // year and two-digit month of SystemTime.Now.
        TournamentLeaderboardRewardCommandProcessor.CreateLeaderboardRewardMessage(leaderboardId, leaderboardType, tournamentReference, tournamentReference + "_" + SystemTime.Now.ToString("yyMM"), finalRank, mailboxReward, SystemTime.Now);
    }

    [CommandHandler(Description = "Unlock Native Achievement")]
    public static void NativeAchievementUnlock([Autocomplete(typeof(AchievementStore), "AllReferences")] string reference)
    {
        // Passes the achievement reference to NativeAchievementsManager to complete.
        NativeAchievementsManager.CompleteAchievement(reference);
    }

    [CommandHandler(Description = "Sync Achievements")]
    public static void NativeAchievementsSync()
    {
        // Asks NativeAchievementsManager to sync achievements.
        NativeAchievementsManager.SyncAchievements();
    }

    [CommandHandler(Description = "Reset Game Center Achievements")]
    public static void NativeAchievementsResetGameCenter()
    {
        // Asks NativeAchievementsManager to reset the Game Center achievements.
        NativeAchievementsManager.ResetGameCenterAchievements();
    }

    /////////////////////////////////////////////////
    // ReviewPrompt
    /////////////////////////////////////////////////
    [CommandHandler(Description = "Reset Review Prompt")]
    public static void ResetReviewPrompt()
    {
        // Hands the reset to ReviewPromptManager.ResetAll.
        ReviewPromptManager.ResetAll();
    }

    /////////////////////////////////////////////////
    // Challenges
    /////////////////////////////////////////////////
    [CommandHandler(Description = "Force loading of challenges")]
    public static void ChallengesLoad()
    {
        // Declared as null first so the lambda can refer to its own variable and unsubscribe
        // itself after one success.
        System.Action<ChallengeLoadPayload> onComplete = null;
        onComplete = new System.Action<ChallengeLoadPayload>((loadResult) =>
        {
            ChallengeStore.ChallengeLoadSuccessEvent -= onComplete;
        });
        ChallengeStore.ChallengeLoadSuccessEvent += onComplete;
        // The handler is subscribed before loading starts, so a success raised during
        // LoadChallenges is still caught.
        ChallengeStore.LoadChallenges();
    }

    [CommandHandler(Description = "Send a fake challenge")]
    public static void ChallengesCreate(string recipientId)
    {
        // Fixed placeholder data: one category with three question references, one move, a score
        // of 100, stage "stg_001", an expiry one day after SystemTime.Now, and one pack.
        ChallengeDatum challengeDatum = new ChallengeDatum(new ChallengeDatumCategory[] { new ChallengeDatumCategory("CategoryReference1", new string[] { "q1", "q2", "q3" }) },
                                                             new ChallengeDatumMove[] { new ChallengeDatumMove(100, false, false) },
                                                             100,
                                                             "stg_001",
                                                             SystemTime.Now.AddDays(1), 
                                                             new ChallengePack[] { new ChallengePack("pack_reference", 1) });

        // Sends to a single recipient, wrapped in a one-element list.
        ChallengeStore.SendChallenges(new List<string>() {recipientId}, challengeDatum);
    }

    [CommandHandler(Description = "Create a fake inbound challenge and trigger accept challenge mode")]
    public static void ChallengeModeAcceptFakeChallenge()
    {
        ChallengeDatum newDatum = new ChallengeDatum(new ChallengeDatumCategory[] { new ChallengeDatumCategory("CategoryReference1", new string[] { "q1", "q2", "q3" }) },
                                                     new ChallengeDatumMove[] { new ChallengeDatumMove(100, false, false) },
                                                     100,
                                                     "stg_001",
                                                     SystemTime.Now.AddDays(1),
                                                     new ChallengePack[] { new ChallengePack("pack_reference", 1) });
        // Uses fixed identifiers "1" and "2" with empty strings for the remaining challenge
        // fields.
        Challenge newChallenge = new Challenge("1", "2", String.Empty, String.Empty, newDatum);
        SocialChallengeData data = new SocialChallengeData("1", newChallenge, newChallenge.ChallengeDatum);

        // Parameters are assigned before LoadScene. Unity completes that load on a later frame, so
        // they are in place when the Game scene starts.
        Valrovan.Instance.CurrentGameParameters = new Game.Parameters(data);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
    }

    [CommandHandler(Description = "Respond to a challenge")]
    public static void ChallengesRespond(string opponentId, int finalScore)
    {
        // Starts as null. The lambdas below capture the variable, not its value, so by the time
        // either event fires, cleanup holds the delegate assigned further down.
        System.Action cleanup = null;

        System.Action onFail = new System.Action(() =>
        {
            cleanup();
        });

        System.Action<ChallengeRespondPayload> onSuccess = new System.Action<ChallengeRespondPayload>((respondResult) =>
        {
            cleanup();
        });

        // Removes both handlers, so whichever outcome fires first detaches the pair and later
        // responses do not reach them.
        cleanup = new System.Action(() =>
        {
            ChallengeStore.ChallengeRespondFailEvent -= onFail;
            ChallengeStore.ChallengeRespondSuccessEvent -= onSuccess;
        });

        ChallengeStore.ChallengeRespondFailEvent += onFail;
        ChallengeStore.ChallengeRespondSuccessEvent += onSuccess;
        // Both subscriptions are in place before the request is made, so a result raised during
        // the call is still handled.
        ChallengeStore.RespondToChallenge(opponentId, finalScore);
    }

    [CommandHandler(Description = "Turn the sound off")]
    public static void SoundOff()
    {
        // Mutes both music and the mixer; no command here unmutes them.
        PersistentAudioSettings.MusicMuted = true;
        PersistentAudioSettings.MixerMuted = true;
    }

    [CommandHandler(Description = "Start a tournament game.")]
    public static void TournamentStartGame([Autocomplete(typeof(TournamentStore), "AllReferences")] string tournamentReference)
    {
        Tournament tournament = TournamentStore.Get(tournamentReference);

        // Don't play with the stage in the lobby; we want to continue in the tournament state
        PlayerTournamentParticipation participation = PlayerTournamentParticipationStore.Get(tournament);

        // The stage is looked up using the tournament's own reference, and the tournament and
        // participation are passed along to the game parameters.
        Valrovan.Instance.CurrentGameParameters = new Game.Parameters(StageStore.Get(tournament.Reference), tournament, participation);
        UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
    }

    [CommandHandler(Description = "Check how long until the tournament starts.")]
    public static void TournamentCheckStartTime([Autocomplete(typeof(TournamentStore), "AllReferences")] string tournamentReference)
    {
        Tournament tournament = TournamentStore.Get(tournamentReference);
        // A TimeSpan difference measured from SystemTime.Now, so it turns negative once the start
        // has passed and follows any time travel.
        Debug.Log(tournamentReference + " starts in " + (tournament.StartDate - SystemTime.Now));
    }

    [CommandHandler(Description = "Check how long until the tournament ends.")]
    public static void TournamentCheckEndTime([Autocomplete(typeof(TournamentStore), "AllReferences")] string tournamentReference)
    {
        Tournament tournament = TournamentStore.Get(tournamentReference);
        // Same as TournamentCheckStartTime, but measured to EndDate.
        Debug.Log(tournamentReference + " ends in " + (tournament.EndDate - SystemTime.Now));
    }

    [CommandHandler(Description = "Check tournament participation details.")]
    public static void TournamentParticipationCheck([Autocomplete(typeof(TournamentStore), "AllReferences")] string tournamentReference)
    {
        Tournament tournament = TournamentStore.Get(tournamentReference);
        PlayerTournamentParticipation participation = PlayerTournamentParticipationStore.Get(tournament);
        // A missing participation is reported as "no participation" and the command stops.
        if (participation == null) { Debug.Log(tournamentReference + ": no participation"); return; }
        Debug.Log(tournamentReference + ": iteration " + participation.TournamentIteration + ", bucket " + participation.TournamentBucketReference + " #" + participation.TournamentBucketNumber + ", matches played " + participation.NumMatchesPlayed + ", stage " + participation.LastUnlockedStageReference);
    }

    [CommandHandler(Description = "Sets User's Best Score")]
    public static void BestScoreSet(int amount)
    {
        // Writes best_score straight into UserDataStore.
        UserDataStore.Set("best_score", amount);
    }

    [CommandHandler(Description = "print user's best score")]
    public static void BestScoreForUserPrint()
    {
        User user = Valrovan.Instance.User;
        // When no user is loaded, the command prints nothing.
        if (user == null) { return; }
        Debug.Log("Best score: " + user.BestScore);
    }

    [CommandHandler(Description = "Reset existing tournament participation.")]
    public static void TournamentParticipationReset([Autocomplete(typeof(TournamentStore), "AllReferences")] string tournamentReference)
    {
        Tournament tournament = TournamentStore.Get(tournamentReference);

        // Don't play with the stage in the lobby; we want to continue in the tournament state
        string suggestedStageReference = StageStore.LastUnlockedStage(Valrovan.Instance.User.Level).Reference;

        // Load current tournament participation
        PlayerTournamentParticipation participation = PlayerTournamentParticipationStore.Get(tournament);
        // The guid is kept so that the recreated row below reuses the deleted row's identity.
        string participationGuid = participation.Guid;

        // Delete existing participation object
        Database.Delete<PlayerTournamentParticipation>("guid", participationGuid);

        // Create new and assign to current bucket
        int percent = (int)StageStore.Get(suggestedStageReference).Stats.AverageScore;
        // The bucket is chosen from the suggested stage's average score truncated to an int, so
        // 73.9 becomes 73. The bucket number and guid carry over from the old row, and the
        // iteration comes from the tournament.
        PlayerTournamentParticipationStore.Write(new PlayerTournamentParticipation(tournament.Reference, TournamentStore.GetBucket(tournament.Reference, percent).Reference, participation.TournamentBucketNumber, suggestedStageReference, tournament.Iteration) { Guid = participationGuid });

        // Print participation
        ConsoleCommands.TournamentParticipationCheck(tournamentReference);
    }

    [CommandHandler(Description = "Progress Stage Mastery")]
    public static void StageMasteryProgress(int amount, [Autocomplete(typeof(StageStore), "AllReferences")] string stageReference = null)
    {
        // Falls back to the last unlocked stage for the user's level whenever the lookup yields
        // null, including when no reference is typed.
        Stage stage = StageStore.Get(stageReference) ?? StageStore.LastUnlockedStage(Valrovan.Instance.User.Level);
        StageStats stats = stage.Stats;
        // Added to the existing count, so a negative amount lowers it; the stats are then written
        // back.
        stats.CorrectlyAnsweredClues += amount;
        StageStatsStore.Write(stats);
    }

    [CommandHandler(Description = "Reset Stage Mastery")]
    public static void StageMasteryReset([Autocomplete(typeof(StageStore), "AllReferences")] string stageReference = null)
    {
        Stage stage = StageStore.Get(stageReference) ?? StageStore.LastUnlockedStage(Valrovan.Instance.User.Level);
        StageStats stats = stage.Stats;
        // Clears only the correct-answer count; all other stats are written back unchanged.
        stats.CorrectlyAnsweredClues =  0;
        StageStatsStore.Write(stats);
    }

    [CommandHandler(Description = "Prints a value from UserDataStore, if it exists.")]
    public static void UserDataStoreGet([Autocomplete(typeof(UserDataStore), "AllKeys")] string key)
    {
        // A missing key ends the command with no output.
        if (!UserDataStore.Exists(key))
        {
            return;
        }
        Debug.Log(key + ": " + UserDataStore.GetString(key));
    }

    [CommandHandler(Description = "Sets a value in UserDataStore")]
    public static void UserDataStoreSet([Autocomplete(typeof(UserDataStore), "AllKeys")] string key, string val)
    {
        // Skips a null or empty key or value, so this command cannot store an empty string.
        if (String.IsNullOrEmpty(key) || String.IsNullOrEmpty(val))
        {
            return;
        }

        // Stores the value as the typed string.
        UserDataStore.Set(key, val);
    }

    [CommandHandler(Description = "Causes all new games to be rolled with 3 of a kind power ups")]
    public static void Enable3OfAKindCheat()
    {
        // A static flag, so it stays set until Disable3OfAKindCheat runs or the app restarts.
        GameController.CheatEnabled3OfAKind = true;
    }

    [CommandHandler(Description = "New games return to normal power ups")]
    public static void Disable3OfAKindCheat()
    {
        // Clears the same static flag that Enable3OfAKindCheat sets.
        GameController.CheatEnabled3OfAKind = false;
    }


    /////////////////////////////////////////////////
    // Helper functions
    /////////////////////////////////////////////////

    static List<GameObject> ObjectsWithName(string name)
    {
        // Object.FindObjectsOfType without the include-inactive argument returns only active
        // objects, so inactive ones are never matched. The result is copied into a list and
        // filtered on an exact name comparison.
        var allObjects = new List<GameObject>(GameObject.FindObjectsOfType<GameObject>());

        return allObjects.Filter(o => o.name == name);
    }

    static Type FindType(string name)
    {
        // Assembly.GetType needs a namespace-qualified name and returns null when the type is
        // absent. "UnityEngine.Transform" resolves from the first assembly, while "Transform"
        // alone does not; if the first lookup fails, this class's assembly is tried next.
        return typeof(MonoBehaviour).Assembly.GetType(name) ?? typeof(ConsoleCommands).Assembly.GetType(name);
    }

    [CommandHandler(Description = "Triggers an LTO event trigger for the current user")]
    static void LTOTrigger(string trigger)
    {
        // Passes the typed trigger name and the current user to OfferManager.Trigger.
        OfferManager.Trigger(trigger, Valrovan.Instance.User);
    }

    [CommandHandler(Description = "Bypasses any rules and instantly provides the offer for the current user for the specified duration")]
    static void LTOProvideOffer([Autocomplete(typeof(OfferStore), "AllReferences")] string offerRef, float durationMinutes) {
        Model.Offer offer = OfferStore.GetOffer(offerRef);
        // An unknown offer reference ends the command without any output.
        if (offer == null)
        {
            return;
        }

        // The duration is in minutes and may be fractional, such as 0.5 for thirty seconds.
        OfferManager.Provide(offer, durationMinutes);
    }

    [CommandHandler(Description = "Ends the current LTO, if active")]
    static void LTOEndOffer() {
        // Passes the request to OfferManager.EndOffer.
        OfferManager.EndOffer();
    }
}
