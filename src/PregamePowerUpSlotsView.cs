/*
 * Shows the pregame power-up slot machine: the standard slots, an optional bonus slot, info
 * holders, and the spin, play, ad and carousel buttons. Game decisions come from callbacks given
 * to Initialize; the view animates, schedules reveals and reports back. The first spin starts
 * every slot and reveals them in turn from slot 0. Each reveal runs the FTUE callback, checks for
 * matching pairs and then evaluates the row. When all standard slots match and bonuses exist for
 * that type, the bonus slot appears and spins. The play button fades the screen out and destroys
 * the view.
 */
using System.Collections;
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Game;
using UnityEngine.Events;
using System;
using View;
using PowerUp = Model.PowerUp;
using Stage = Model.Stage;


public class PregamePowerUpSlotsView : MonoBehaviour
{
    [SerializeField]
    private PowerUpSlotMachineAnimator slotMachineAnimator;

    [SerializeField]
    private PowerUpSlot[] powerUpSlots;

    [SerializeField]
    private PowerUpSlot powerUpBonusSlot;

    [SerializeField] private SpriteDictionary currencyIcons;

    [SerializeField] private Image themedBg;

    [SerializeField] private JButton showPowerUpInfoModalCarouselButton;
    [SerializeField] private PowerUpInfo[] powerUpInfoHolders;

    /// <summary>
    /// Seconds a spinning slot waits before its scheduled reveal; a tap through the click-anywhere
    /// modal can reveal it sooner.
    /// </summary>
    [SerializeField]
    private float timeToWaitBeforeRevealingAllPowerUps;

    [SerializeField] private JButton playButton;

    [SerializeField] private JButton spinButton;

    [SerializeField] private GameObject instructions;

    [SerializeField] private RewardedAdButton adButton;

    [SerializeField] private Text bonusInfo;

    private TopBar topBar;


    private UnityAction<int, bool, string> showClickAnywhereModalForPowerup;
    private UnityAction<string> showClickAnywhereModalForBonus;
    private UnityAction hideClickAnywhereModal;
    /// <summary>
    /// Holds only the most recently scheduled reveal. Every reveal stops it first, so a tap
    /// followed by the timer cannot reveal the same slot twice.
    /// </summary>
    private Coroutine revealPupsCoroutine;
    /// <summary>
    /// Set once the bonus slot is shown. From then on the bonus must also be revealed for
    /// AllPowerUpsRevealed to be true, and the match check does not run again.
    /// </summary>
    private bool bonusColumnRevealed = false;
    private UnityAction destroyAction;
    private UnityAction<int, string> logSlotRevealAction;
    private UnityAction playButtonAction;
    private UnityAction<int, bool, string> showPowerupFtue;
    
    private Transitioner transitioner;
    private PowerUpBonus selectedBonus;
    private UnityAction onPowerUpMatch;
    private List<Sprite> allPowerUpSpritesList;
    /// <summary>
    /// Filled only by CheckForThreeMatch; GetRandomPowerUpBonus needs it filled and non-empty.
    /// </summary>
    private List<PowerUpBonus> associatedPowerUpBonuses;
    private Stage stage;
    private Rewards rewards;

    public UnityAction<int, bool> ShuffleAction { get; private set; }

    /// <summary>
    /// Before the bonus column appears, the bonus slot is ignored, so three revealed standard slots
    /// are enough.
    /// </summary>
    private bool AllPowerUpsRevealed
    {
        get
        {
            var revealedAllStandardPowerUps = true;
            for (var i = 0; i < powerUpSlots.Length; i++)
            {
                revealedAllStandardPowerUps = revealedAllStandardPowerUps && powerUpSlots[i].PowerUpRevealed;
            }

            var revealedAllPowerUpBonuses = !bonusColumnRevealed || powerUpBonusSlot.PowerUpRevealed;

            return revealedAllStandardPowerUps && revealedAllPowerUpBonuses;
        }
    }

    /// <summary>
    /// Fills the slots from powerUps in list order and tells each slot whether the stage allows
    /// respins. The carousel button starts non-interactable and is enabled by EvaluatePowerUps
    /// after a full reveal.
    /// </summary>
    public void Initialize(IGameTheme theme, Stage stage, Rewards rewards, List<PowerUp> powerUps,
        UnityAction<int, bool> shuffleAction,
        UnityAction playButtonAction,
        UnityAction<int, bool, string> showPowerupFtue,
        UnityAction destroyAction,
        UnityAction showPowerUpInfoModalCarouselAction,
        UnityAction adAction,
        UnityAction<int, bool, string> showClickAnywhereModalForPowerup,
        UnityAction<string> showClickAnywhereModalForBonus,
        UnityAction onPowerUpMatch,
        UnityAction<int, string> logSlotRevealAction,
        UnityAction hideClickAnywhereModal,
        Transitioner t,
        TopBar topBar
    )
    {
        transitioner = t;
        this.onPowerUpMatch = onPowerUpMatch;
        this.showPowerupFtue = showPowerupFtue;
        this.playButtonAction = playButtonAction;
        this.destroyAction = destroyAction;
        this.logSlotRevealAction = logSlotRevealAction;
        this.topBar = topBar;
        
        themedBg.gameObject.SetActive(theme.ShowBackground());
        theme.SetBackground(themedBg);
        theme.SetBackgroundAdditions(themedBg.transform);

        
        this.showClickAnywhereModalForPowerup = showClickAnywhereModalForPowerup;
        this.showClickAnywhereModalForBonus = showClickAnywhereModalForBonus;
        this.hideClickAnywhereModal = hideClickAnywhereModal;
        InitializeAllPowerUpSpritesList();
        ShuffleAction = shuffleAction;
        adButton.Initialize(adAction);
        InitializeSlots(powerUps);
        spinButton.SetAction(StartAllSlotSpin);
        playButton.SetAction(FadeOut);
        showPowerUpInfoModalCarouselButton.Interactable = false;
        showPowerUpInfoModalCarouselButton.SetAction(showPowerUpInfoModalCarouselAction);
        this.stage = stage;
        this.rewards = rewards;
        for(int i = 0; i < powerUpSlots.Length; ++i)
        {
            powerUpSlots[i].Initialize(StageStore.EligibleForPowerupRespin(this.stage));
        }
    }

    public Sprite GetRandomPowerUpSprite()
    {
        // Random.Range with int bounds excludes the maximum, so any index from 0 to Count - 1 can
        // come up. The list built in Initialize must be non-empty.
        return allPowerUpSpritesList[Random.Range(0, allPowerUpSpritesList.Count)];
    }

    public PowerUpBonus GetRandomPowerUpBonus()
    {
        return associatedPowerUpBonuses[Random.Range(0, associatedPowerUpBonuses.Count)];
    }

    public void RefreshSpinCost(int slotIndex, int cost)
    {
        powerUpSlots[slotIndex].RefreshCost(cost);
    }

    public void RefreshBonusSpinCost(int cost)
    {
        powerUpBonusSlot.RefreshCost(cost);
    }

    public void ShowFreeShuffle()
    {
        playButton.gameObject.SetActive(false);
        instructions.SetActive(false);
        adButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Single-slot respin. Respin buttons are disabled while it spins, and the scheduled reveal
    /// uses revealAll false, so no other slot follows it.
    /// </summary>
    public void StartSlotSpin(int index)
    {
        powerUpSlots[index].StartSlotAnimation();
        SetRespinButtonsInteractable(false);
        revealPupsCoroutine = this.Schedule(timeToWaitBeforeRevealingAllPowerUps,
            () => RevealPowerUp(index, false, "respin"));
    }

    public void UpdateRewardedAdButton()
    {
        adButton.UpdateDisplayStatus();
        adButton.SetInteractable(true);
    }

    public void HideRewardedAdButton()
    {
        adButton.gameObject.SetActive(false);
    }

    public bool AdIsVisible()
    {
        return adButton.IsVisible();
    }

    public void RevealPowerUp(int index, bool revealAll, string method)
    {
        // The pending scheduled reveal is cancelled even when the index is skipped. Indices at or
        // past the slot count do nothing else, which ends a reveal-all chain after the last slot.
        StopRevealCoroutine();
        if (index < powerUpSlots.Length)
        {
            logSlotRevealAction(index, method);
            powerUpSlots[index].AnimatePowerupReveal(revealAll, method);
        }
        
    }

    public void RevealPowerUpBonus(string method)
    {
        StopRevealCoroutine();
        // The bonus is reported as the index one past the last standard slot, which the log
        // callback treats as the bonus.
        logSlotRevealAction(powerUpSlots.Length, method);
        powerUpBonusSlot.AnimatePowerupReveal(false, method);
    }

    /// <summary>
    /// The FTUE callback runs first and also continues a reveal-all pass. If this slot matches
    /// another revealed slot, evaluation waits for OnMatchComplete; otherwise it runs now.
    /// </summary>
    public void OnPowerUpRevealed(int index, bool revealAll)
    {
        showPowerupFtue(index, revealAll, powerUpSlots[index].RevealMethod);
        bool isMatch = CheckMatchAnimation(index);
        if(!isMatch)
            EvaluatePowerUps(index, revealAll);
    }

    public void OnMatchComplete(int index, bool revealAll)
    {
        EvaluatePowerUps(index, revealAll);
    }

    public void OnPowerUpBonusRevealed(PowerUpBonus bonus)
    {
        powerUpBonusSlot.SetRespinButtonActive();
        // The description is built with the rewards multiplier, then translated.
        bonusInfo.text = bonus.GetDescription(rewards.RewardMultiplier).Translate();
        DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("slotReelsEnd", Vector3.zero);
        // Respin buttons and play come back only once everything, bonus included, is revealed.
        if (AllPowerUpsRevealed)
        {
            SetRespinButtonsInteractable(true);
            DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("slotReelsEnd", Vector3.zero);
            hideClickAnywhereModal();
            playButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sets the new type on the slot and its info holder before the spin starts. The currency tween
    /// shows the cost as a negative change, so 20 is shown as -20, then queues the top bar to hide.
    /// Play and the carousel stay unavailable until the next full evaluation.
    /// </summary>
    public void SetupForRespin(PowerUpType type, int shuffledIndex, int cost, bool showAdButton)
    {
        powerUpSlots[shuffledIndex].ResultPowerUpType = type;
        powerUpInfoHolders[shuffledIndex].Type = type;
        var costProps = new CurrencyTextAnimPropertiesBuilder().ShowChangeText(true).AmountChangedBy(cost * -1).Build();
        topBar.TweenHardCurrency(costProps, null, null, () => topBar.QueueHide());
        instructions.SetActive(true);
        showPowerUpInfoModalCarouselButton.Interactable = false;
        adButton.gameObject.SetActive(showAdButton);
        playButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// The bonus click-anywhere modal opens before the spin so a tap can reveal early. Setting
    /// bonusColumnRevealed makes AllPowerUpsRevealed false until the bonus is revealed, which keeps
    /// play hidden.
    /// </summary>
    public void InitializeAndShowBonusSlot(PowerUpBonus bonus)
    {
        showClickAnywhereModalForBonus("tap");
        powerUpBonusSlot.InitializeBonusSlot(stage, rewards, bonus);
        bonusColumnRevealed = true;
        slotMachineAnimator.ShowBonusColumnAnimation();
        SpinPowerUpBonusSlot("auto");
        playButton.gameObject.SetActive(false);
    }

    public void SetUpForPowerUpBonusRespin(int cost, PowerUpBonus bonus)
    {
        var costProps =
            new CurrencyTextAnimPropertiesBuilder().ShowChangeText(true).AmountChangedBy(cost * -1).Build();
        topBar.TweenHardCurrency(costProps, null, null, () => topBar.QueueHide());
        instructions.SetActive(true);
        powerUpBonusSlot.ResultPowerUpBonus = bonus;
        playButton.gameObject.SetActive(false);
    }

    public void SpinPowerUpBonusSlot(string method)
    {
        // A tap reaching RevealPowerUpBonus stops this scheduled reveal.
        revealPupsCoroutine = this.Schedule(timeToWaitBeforeRevealingAllPowerUps,
            () => RevealPowerUpBonus(method));
        powerUpBonusSlot.StartSlotAnimation();
        SetRespinButtonsInteractable(false);
    }

    /// <summary>
    /// Compares the revealed slot with every other revealed slot, and each equal pair plays a
    /// match. If slot 2 reveals the type already on slots 0 and 1, both of those play the false
    /// animation and slot 2 plays the true one twice.
    /// </summary>
    bool CheckMatchAnimation(int index)
    {
        bool isMatch = false;
        // Start match animation for any equal results
        for (int i = 0; i < powerUpSlots.Length; ++i)
        {
            if (i != index && powerUpSlots[i].PowerUpRevealed && powerUpSlots[i].ResultPowerUpType == powerUpSlots[index].ResultPowerUpType)
            {
                // Trigger Animations
                powerUpSlots[i].PlayMatchAnimation(false);
                powerUpSlots[index].PlayMatchAnimation(true);
                isMatch = true;
            }
        }
        return isMatch;
    }

    void CheckForThreeMatch()
    {
        // Equal adjacent pairs across the whole row mean every slot holds one type; the loop works
        // for any slot count.
        for (int i = 0; i < powerUpSlots.Length - 1; ++i)
        {
            if (powerUpSlots[i].ResultPowerUpType != powerUpSlots[i + 1].ResultPowerUpType)
                return;
        }
        var powerUpType = powerUpSlots[0].ResultPowerUpType;
        // Found a match of all powerups
        associatedPowerUpBonuses = PowerUpBonusStore.BonusesForTypeAndNumMatched(powerUpType,
            powerUpSlots.Length);
        // onPowerUpMatch fires only when at least one bonus exists for that type and slot count.
        if (associatedPowerUpBonuses.Count > 0)
        {
            onPowerUpMatch();
        }
    }

    void EvaluatePowerUps(int index, bool revealAll)
    {
        // Before the full reveal, only this slot's info is updated. After it, play and the
        // carousel are enabled, all info is refreshed, and respin buttons become interactable. On
        // a reveal-all pass they are first activated.
        if (AllPowerUpsRevealed)
        {
            DarkTonic.MasterAudio.MasterAudio.FireCustomEvent("slotReelsEnd", Vector3.zero);
            showPowerUpInfoModalCarouselButton.Interactable = true;
            hideClickAnywhereModal();
            playButton.gameObject.SetActive(true);

            RefreshAllPowerUpInfo();
            if (revealAll)
            {
                for (int i = 0; i < powerUpSlots.Length; ++i)
                {
                    powerUpSlots[i].SetRespinButtonActive();
                }
            }
            SetRespinButtonsInteractable(true);

            // The match check runs at most once, gated by the bonus flag, stage eligibility and
            // non-null rewards.
            if (!bonusColumnRevealed && Feature.Enabled("power_up_slots_bonus") && StageStore.EligibleForPowerupRespin(stage))
            {
                if (rewards != null)
                {
                    CheckForThreeMatch();
                }
            }
        }
        else
        {
            ShowPowerUpInfo(index);
        }
    }

    private void SetRespinButtonsInteractable(bool interactable)
    {
        for (int i = 0; i < powerUpSlots.Length; ++i)
        {
            powerUpSlots[i].SetRespinButtonInteractable(interactable);
        }
        // Includes the bonus slot even before it is shown.
        powerUpBonusSlot.SetRespinButtonInteractable(interactable);
    }

    private void RefreshAllPowerUpInfo()
    {
        for (var i = 0; i < powerUpInfoHolders.Length; i++)
        {
            ShowPowerUpInfo(i);
        }
    }

    private void ShowPowerUpInfo(int index)
    {
        // Skips inactive holders, unrevealed slots and the current index.
        bool alreadyShown = false;
        PowerUpInfo current = powerUpInfoHolders[index];
        for (var i = 0; i < powerUpInfoHolders.Length; i++)
        {
            if (!powerUpInfoHolders[i].gameObject.activeSelf || i == index || !powerUpSlots[i].PowerUpRevealed)
            {
                continue;
            }

            bool matches = powerUpInfoHolders[i].Type == current.Type;
            // An earlier holder always gets true, and a later one gets false if it shares the
            // current type. The current holder gets false only when an earlier holder matches.
            // With types A, B, A and index 2, holders 0 and 1 get true and holder 2 gets false.
            powerUpInfoHolders[i].Refresh(index > i || !matches);
            alreadyShown = alreadyShown || matches && index > i;
        }

        current.Refresh(!alreadyShown);
    }

    private void StopRevealCoroutine()
    {
        if (revealPupsCoroutine != null)
        {
            StopCoroutine(revealPupsCoroutine);
            revealPupsCoroutine = null;
        }
    }

    private void InitializeSlots(List<PowerUp> powerups)
    {
        // Slot indices follow the list order, so powerUpSlots and powerUpInfoHolders need at least
        // powerups.Count entries.
        for (var i = 0; i < powerups.Count; i++)
        {
            powerUpSlots[i].ResultPowerUpType = powerups[i].Type;
            powerUpSlots[i].SlotIndex = i;
            powerUpInfoHolders[i].Type = powerups[i].Type;
        }
    }

    private void InitializeAllPowerUpSpritesList()
    {
        allPowerUpSpritesList = new List<Sprite>();
        // Every PowerUpType except None contributes its icon.
        foreach (PowerUpType item in Enum.GetValues(typeof(PowerUpType)))
        {
            if (item == PowerUpType.None)
            {
                continue;
            }
            allPowerUpSpritesList.Add(item.Icon(true));
        }
    }

    private IEnumerator Hide()
    {
        // Each wait uses the duration returned by Begin. The play action runs between the two
        // transitions, and destroyAction runs before Destroy so the controller clears its
        // reference first.
        float waitTime = transitioner.Begin(1);
        yield return new WaitForSeconds(waitTime);
        playButtonAction();
        waitTime = transitioner.Begin(0);
        yield return new WaitForSeconds(waitTime);
        destroyAction();
        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    private void FadeOut()
    {
        StartCoroutine(Hide());
    }

    private void StartAllSlotSpin()
    {
        // The spin button is hidden and does not reappear. The modal tap and the scheduled reveal
        // both start the reveal-all chain at slot 0, differing only in method, tap or auto.
        spinButton.gameObject.SetActive(false);
        for (var i = 0; i < powerUpSlots.Length; i++)
        {
            powerUpSlots[i].StartSlotAnimation();
        }

        showClickAnywhereModalForPowerup(0, true, "tap");
        revealPupsCoroutine = this.Schedule(timeToWaitBeforeRevealingAllPowerUps,
            () => RevealPowerUp(0, true, "auto"));
    }
}
