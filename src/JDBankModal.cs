/*
 * Drives the collectible bank screen: Initialize creates one subject per instantiator plus the
 * bank and next-tier panels, and OnOpen wires the buttons and fills in tier progress, so
 * Initialize must come first. UpdateTierInfo recomputes the current tier's totals from every
 * subject and pushes them to the bank and next-tier panels; it reruns after the info overlay
 * closes and after a claim. Claiming upgrades all collectibles, locks closing for the upgrade
 * animation, then restores closing and opens the tier-unlock modal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;

public class JDBankModal : MonoBehaviour, IAnimatableModal
{
    private const float UPGRADE_ANIM_TIME = 2f;

    [SerializeField] private Text tierText;
    [SerializeField] private Text tierJDText;
    [SerializeField] private PrefabInstantiator[] subjectInstantiators;
    [SerializeField] private PrefabInstantiator bankInstantiator;
    [SerializeField] private PrefabInstantiator nextTierInfoInstantiator;
    [SerializeField] private GameObject infoOverlay;
    [SerializeField] private JButton infoOverlayButton;
    [SerializeField] private MinimizableModalContentAnimator animator;
    [SerializeField] private GameObject xButton;
    [SerializeField] private JButton[] closeButtons;

    private JDBankModalBank bank;
    private JDBankModalNextTierInfo nextTierInfo;
    private Model.User user;
    private UnityAction showTierUnlockModal;
    private IModalCloseAction closeAction;
    private List<JDBankModalSubject> subjects = new List<JDBankModalSubject>();
    private ButtonRegistry buttonRegistry;

    public bool HideWhenOtherModalShowsOnTop
    {
        get { return false; }
    }

    public NewDismissability Dismissability
    {
        get; private set;
    }

    public ModalContentAnimator Animator
    {
        get { return animator; }
    }

    public void OnOpen()
    {
        Dismissability = NewDismissability.Dismissable;
        closeButtons.ForEach(button => button.SetAction(closeAction.Invoke));

        // Need to do this since any JDBankModalSubject instance could match the first info overlay button
        infoOverlayButton.SetAction(() =>
        {
            infoOverlay.SetActive(false);

            JeopardyLogger.CollectibleInfoOverlayDismissed();

            // Undoes PrepareForInfoOverlay; UpdateTierInfo then rewrites each subject's text,
            // which the overlay replaced with the subject reference.
            subjects.ForEach(subject => subject.ResetAfterShowingInfoOverlay());
            UpdateTierInfo();
        });

        bank.Initialize(OnClaimButton);

        UpdateTierInfo();
        animator.Show();

        JeopardyLogger.CollectibleScreenEnter();
    }

    public void OnClose()
    {
    }

    public void OnDismiss() {

    }

    public void ImmediatelyOnClose()
    {
        // Detaches the actions registered on the info-overlay and close buttons and on the bank's
        // claim button.
        this.buttonRegistry.RemoveActions();
        this.bank.RemoveActions();
    }

    public void Initialize(Model.User user, RectTransform transformToMinimizeTo, UnityAction showTierUnlockModal, IModalCloseAction closeAction)
    {
        this.user = user;
        this.showTierUnlockModal = showTierUnlockModal;
        this.closeAction = closeAction;

        xButton.SetActive(true);

        InitializeSubjects();

        bank = bankInstantiator.Instantiate<JDBankModalBank>();
        nextTierInfo = nextTierInfoInstantiator.Instantiate<JDBankModalNextTierInfo>();

        animator.Initialize(transformToMinimizeTo);
        this.buttonRegistry = new ButtonRegistry(infoOverlayButton, closeButtons);
    }

    private void UpdateTierInfo()
    {
        var currentTier = user.CurrentTier;

        // At set level 1 while first-complete-set eligibility holds, the screen shows tier 0
        // instead and cannot be closed, with the X button hidden.
        if (currentTier.SetLevel == 1 && AchievementHelper.EligibleForCollectibleFirstCompleteSet())
        {
            currentTier = CollectibleTierStore.Get(0);
            Dismissability = NewDismissability.NotDismissable;
            xButton.gameObject.SetActive(false);
        } 

        // Set levels are zero-based while the label is one-based: set level 0 is shown as tier 1.
        tierText.text = TranslationStore.GetTranslation("collectibles_tier_with_number", currentTier.SetLevel + 1);
        tierJDText.text = TextFormatter.Cash(currentTier.CurrencyPotCapacity);

        long acquiredForTier;
        long requiredForTier;
        UpdateSubjectQuantities(currentTier.SetLevel, out acquiredForTier, out requiredForTier);
        bank.UpdateProgress(acquiredForTier, requiredForTier);

        // The next tier can be null; both panels then hide their next-tier parts.
        var nextTier = CollectibleTierStore.Get(currentTier.SetLevel + 1);
        nextTierInfo.UpdateInfo(nextTier);

        bank.UpdateNextTierAmount(nextTier);
    }

    private void InitializeSubjects()
    {
        subjects.Clear();
        // Subjects pair with references by index, so there must be at least as many references as
        // instantiators or the lookup throws.
        var references = new List<string>(CollectibleStore.AllReferences());

        for (var i = 0; i < subjectInstantiators.Length; i++)
        {
            var reference = references[i];
            var subject = subjectInstantiators[i].Instantiate<JDBankModalSubject>();
            subject.Initialize(reference, CollectibleStore.Get(reference).Icon("Small"), ShowInfoOverlay);
            subjects.Add(subject);
        }
    }

    private void UpdateSubjectQuantities(int tier, out long acquiredForTier, out long requiredForTier)
    {
        acquiredForTier = 0;
        requiredForTier = 0;

        var requiredForTheTier = PlayerCollectibleStore.RequiredForTier(tier);

        foreach (var subject in subjects)
        {
            var acquiredForTheTier = PlayerCollectibleStore.SurplusFromTier(subject.SubjectReference, tier);

            // Each subject counts at most the tier requirement, unless the requirement is zero.
            // E.g. required 5 with surpluses 7, 2 and 5 gives 5+2+5 = 12 of 15, so the bank is
            // short of full and the claim button stays hidden.
            acquiredForTier += (requiredForTheTier == 0) ? acquiredForTheTier : Math.Min(requiredForTheTier, acquiredForTheTier);
            requiredForTier += requiredForTheTier;

            subject.UpdateProgress(acquiredForTheTier, requiredForTheTier);
        }
    }

    private void OnClaimButton()
    {
        Dismissability = NewDismissability.NotDismissable;
        // Closing is blocked for the whole upgrade animation; OnUpgradeComplete undoes these steps
        // after UPGRADE_ANIM_TIME seconds.
        closeButtons.ForEach(button => button.Interactable = false);

        subjects.ForEach(subject => subject.TriggerUpgradeAnimation());
        // The animations start before the stores change, and UpdateTierInfo then shows the new
        // tier's figures.
        PlayerCollectibleStore.UpgradeAll();
        PlayerAchievementStore.Add("collectible_first_complete_set", true);
        UpdateTierInfo();

        this.Schedule(UPGRADE_ANIM_TIME, OnUpgradeComplete);
    }

    private void OnUpgradeComplete()
    {
        Dismissability = NewDismissability.Dismissable;
        closeButtons.ForEach(button => button.Interactable = true);
        xButton.SetActive(true);

        showTierUnlockModal();
    }

    private void ShowInfoOverlay()
    {
        foreach (var subject in subjects)
        {
            subject.PrepareForInfoOverlay();
        }

        infoOverlay.SetActive(true);
    }
}
