/*
 * Shows the reward tiers of a leaderboard in a dismissable modal. Once the leaderboard data
 * arrives, it also starts a countdown to the board's end and highlights the player's tier.
 * Initialize must run before OnOpen, because OnOpen wires the close buttons to the stored close
 * action and builds the tiers from the stored helper. OnOpen clears the loaded flag, and Update
 * then polls the store every frame until GetData returns a board, running the clock and highlight
 * work once. Disabling the object turns off both tournament backgrounds, so
 * ShowTournamentBackground must be called again for each showing.
 */
using System;
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;

public class LeaderboardRewardsModal : MonoBehaviour, IAnimatableModal
{
    [SerializeField] private GameObject rewardTierPrefab;
    [SerializeField] private RectTransform rewardTierParent;
    [SerializeField] private PrefabInstantiator clockInstantiator;
    [SerializeField] private Image rewardHeader;
    [SerializeField] private Sprite hardCurrencyRewardSprite;
    [SerializeField] private Sprite softCurrencyRewardSprite;
    [SerializeField] private GameObject weeklyTournamentBackground;
    [SerializeField] private GameObject dailyTournamentBackground;

    [SerializeField] private ModalContentAnimator animator;
    [SerializeField] private JButton[] closeButtons;

    /// <summary>
    /// Guards the one-time setup in Update; OnOpen resets it, so every opening waits for the data
    /// again.
    /// </summary>
    private bool loaded;
    private LeaderboardStoreHelper store;
    private View.ClockWithInfoText clock;
    /// <summary>
    /// Tier views in display order; this is null until the first InitializeRewards, which is why
    /// HighlightAppropriateTier checks it.
    /// </summary>
    private List<View.RewardTier> rewardTiers;
    private ButtonRegistry buttonRegistry;
    private IModalCloseAction closeAction;

    public bool HideWhenOtherModalShowsOnTop
    {
        get
        {
            return false;
        }
    }

    public NewDismissability Dismissability
    {
        get
        {
            return NewDismissability.Dismissable;
        }
    }

    public ModalContentAnimator Animator
    {
        get
        {
            return animator;
        }
    }

    public void OnOpen()
    {
        loaded = false;

        foreach (JButton closeButton in closeButtons)
        {
            closeButton.SetAction(closeAction.Invoke);
        }

        InitializeRewards();
    }

    public void OnClose()
    {

    }

    public void OnDismiss()
    {

    }

    public void ImmediatelyOnClose()
    {
        buttonRegistry.RemoveActions();
    }

    public void Initialize(LeaderboardStoreHelper store, IModalCloseAction closeAction)
    {
        this.store = store;
        this.closeAction = closeAction;
        // The registry is built over the same close buttons, so ImmediatelyOnClose can strip the
        // actions that OnOpen set on them.
        buttonRegistry = new ButtonRegistry(closeButtons);
    }

    public void ShowTournamentBackground(string tournamentReference)
    {
        // Exactly one background ends up active: any reference other than the weekly one,
        // including null, shows the daily background.
        weeklyTournamentBackground.SetActive(tournamentReference == "weekly_tournament");
        dailyTournamentBackground.SetActive(tournamentReference != "weekly_tournament");
    }

    private void InitializeRewards()
    {
        // Only the highest-score tournament leaderboard uses the soft-currency header; every other
        // leaderboard type gets the hard-currency sprite.
        rewardHeader.sprite = store.LeaderboardType == "tournament_highest_score_leaderboard" ? softCurrencyRewardSprite : hardCurrencyRewardSprite;

        // Tier views from an earlier opening are destroyed first so that reopening does not stack
        // duplicates; Unity defers Destroy to the end of the frame.
        foreach (Transform rewardTierTransform in rewardTierParent)
        {
            Destroy(rewardTierTransform.gameObject);
        }

        rewardTiers = new List<View.RewardTier>();

        LeaderboardRewards rewards = store.GetRewards();
        OrderedSet<RewardTier> tiers = rewards.OrderedTiers();
        for (int i = 0; i < tiers.Count; i++)
        {
            RewardTier tier = tiers[i];
            // The loop index is passed as the tier's position, so the first tier from OrderedTiers
            // gets 0. SetParent with false keeps the prefab's local layout rather than its world
            // position.
            GameObject rewardTierObject = Instantiate(rewardTierPrefab);
            rewardTierObject.transform.SetParent(rewardTierParent, false);
            View.RewardTier rewardTier = rewardTierObject.GetComponent<View.RewardTier>();
            rewardTier.Initialize(i, store.RewardHelper, tier, rewards.Get(tier));
            rewardTiers.Add(rewardTier);
        }
    }

    private void Update()
    {
        // Data may not be ready when the modal opens, so this returns every frame until GetData
        // gives a board, then runs the clock and the highlight exactly once.
        if (!loaded)
        {
            LeaderboardPayload.FullBoard data = store.GetData();
            if (data == null)
            {
                return;
            }

            loaded = true;
            InitializeTimeRemaining(data);
            HighlightAppropriateTier(data);
        }
    }

    private void InitializeTimeRemaining(LeaderboardPayload.FullBoard data)
    {
        DateTime? endDate = data.Leaderboard.EndDate;
        clock = clockInstantiator.Instantiate<View.ClockWithInfoText>();
        Func<TimeSpan> getTimeLeftFromNow = () =>
        {
            // A board without an end date gives a zero span. Otherwise the time left is recomputed
            // on each call, so an end 90 seconds after SystemTime.Now gives 00:01:30.
            return endDate.HasValue ? endDate.Value.Subtract(SystemTime.Now) : new TimeSpan(0);
        };
        clock.Initialize(getTimeLeftFromNow);
        clock.SetInfoText("goal.timer.ends_in");
        clock.StartTicking();
    }

    private void HighlightAppropriateTier(LeaderboardPayload.FullBoard data)
    {
        // Without a player tier nothing is highlighted; each tier view decides for itself whether
        // it matches the player's tier.
        if (data.PlayerTier == null || rewardTiers == null)
        {
            return;
        }

        foreach (View.RewardTier rewardTier in rewardTiers)
        {
            rewardTier.ToggleHighlight(data.PlayerTier);
        }
    }

    void OnDisable()
    {
        HideTournamentThemedObjects();
    }

    void HideTournamentThemedObjects()
    {
        weeklyTournamentBackground.SetActive(false);
        dailyTournamentBackground.SetActive(false);
    }
}
