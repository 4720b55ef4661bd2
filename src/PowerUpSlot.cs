/*
 * Drives one slot-machine column whose rows show either power-up sprites (Regular) or bonus icons
 * with amounts (Bonus). StartSlotAnimation and AnimatePowerupReveal fire animator triggers. The
 * private handlers then shift rows 4–6 up into rows 0–2 and refill the lower rows with random
 * content. Before the reveal they write the chosen result into row 5. After it they shift that
 * result into row 1 and report to the owning PregamePowerUpSlotsView. A bonus column must be set
 * up with InitializeBonusSlot, which stores the rewards its amount formatting reads.
 */
using Model;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpSlot : MonoBehaviour {

    private enum PowerUpSlotType { Regular, Bonus }
    /// <summary>
    /// Row that receives the result when the reveal starts; the later copy from 5 into 1 is what
    /// brings it into the visible row.
    /// </summary>
    private const int DESTINATION_SLOT_INDEX = 5;
    [SerializeField] private Animator slotAnimator;
    [SerializeField] private PregamePowerUpSlotsView slotsView;
    [SerializeField] private Image[] powerUpImages;
    [SerializeField] private SpriteDictionary currencyIcons;
    [SerializeField] private PowerUpBonusInfo[] powerUpBonusInfos;
    [SerializeField] private JButton respinButton;
    [SerializeField] private Text costText;
    [SerializeField] private PowerUpSlotType type;

    /// <summary>
    /// Trigger names are hashed once per instance so SetTrigger takes an int instead of a string
    /// lookup.
    /// </summary>
    private int spinTriggerId = Animator.StringToHash("SpinTrigger");
    private int revealTriggerId = Animator.StringToHash("RevealTrigger");
    private int matchTriggerId = Animator.StringToHash("MatchTrigger");

    private bool revealNext;
    private Stage stage;
    private Game.Rewards rewards;
    private bool respinningEnabled;

    public PowerUpBonus ResultPowerUpBonus { get; set; }
    public PowerUpType ResultPowerUpType { get; set; }
    public int SlotIndex { get; set; }
    public string RevealMethod { get; private set; }
    public bool PowerUpRevealed { get; private set; }

    /// <summary>
    /// Respin asks the slots view to reshuffle this column by its SlotIndex with the bonus flag
    /// false. The button stays hidden until SetRespinButtonActive.
    /// </summary>
    public void Initialize(bool respinningEnabled) {
        this.respinningEnabled = respinningEnabled;
        respinButton.SetAction(() => {
            slotsView.ShuffleAction(SlotIndex, false);
        });
        respinButton.gameObject.SetActive(false);
        for (int i = 0; i < powerUpImages.Length; i++) {
            powerUpImages[i].sprite = slotsView.GetRandomPowerUpSprite();
        }
    }

    /// <summary>
    /// Respinning is always enabled for the bonus column, and its respin passes index -1 with the
    /// bonus flag true. The rewards stored here supply the multiplier used by every later
    /// RandomizeSlot and reveal.
    /// </summary>
    public void InitializeBonusSlot(Stage stage, Game.Rewards rewards, PowerUpBonus bonus) {
        respinningEnabled = true;
        this.stage = stage;
        this.rewards = rewards;
        ResultPowerUpBonus = bonus;
        respinButton.SetAction(() => {
            slotsView.ShuffleAction(-1, true);
        });
        respinButton.gameObject.SetActive(false);
        for (int i = 0; i < powerUpImages.Length; i++) {
            RandomizeSlot(i);
        }
    }

    public void StartSlotAnimation() {
        PowerUpRevealed = false;
        slotAnimator.SetTrigger(spinTriggerId);
    }

    public void AnimatePowerupReveal(bool revealNextPowerUp, string method) {
        revealNext = revealNextPowerUp;
        RevealMethod = method;
        slotAnimator.SetTrigger(revealTriggerId);
    }

    /// <summary>
    /// Passing true pre-sets PowerUpRevealed, so OnMatchAnimationComplete skips its OnMatchComplete
    /// callback; passing false lets that callback run once.
    /// </summary>
    public void PlayMatchAnimation(bool reveal) {
        PowerUpRevealed = reveal;
        slotAnimator.SetTrigger(matchTriggerId);
    }

    public void SetRespinButtonInteractable(bool interactable) {
        respinButton.Interactable = interactable;
    }

    /// <summary>
    /// Shows the button only if respinning was enabled during initialization.
    /// </summary>
    public void SetRespinButtonActive() {
        respinButton.gameObject.SetActive(respinningEnabled);
    }

    public void RefreshCost(int cost) {
        costText.text = TextFormatter.Cash(cost);
    }

    /// <summary>
    /// BonusSoftCurrency gets the soft currency icon, and any other currency-affecting bonus gets
    /// the hard currency icon. Non-currency bonuses use the small icon of the collectible they
    /// affect.
    /// </summary>
    private Sprite GetPowerUpBonusIcon(PowerUpBonusType bonusType) {
        if (bonusType.AffectsCurrency()) {
            return (bonusType == PowerUpBonusType.BonusSoftCurrency) ? currencyIcons.Get("soft_currency") : currencyIcons.Get("hard_currency");
        } else {
            return bonusType.GetAffectedCollectible().Icon("Small");
        }
    }

    /// <summary>
    /// Copies rows 4,5,6 into 0,1,2 before refilling rows 3–6. Done the other way round, rows 0–2
    /// would receive the new random values instead of the ones that scrolled into view.
    /// </summary>
    private void OnCycleComplete() {
        SwapPowerUpSlotInfos(0, 4);
        SwapPowerUpSlotInfos(1, 5);
        SwapPowerUpSlotInfos(2, 6);
        RandomizeSlot(3);
        RandomizeSlot(4);
        RandomizeSlot(5);
        RandomizeSlot(6);
    }

    /// <summary>
    /// A one-way copy from the second row into the first; the second row keeps its value until it
    /// is randomized or overwritten.
    /// </summary>
    private void SwapPowerUpSlotInfos(int slotIndexOne, int slotIndexTwo) {
        if (type == PowerUpSlotType.Regular) {
            powerUpImages[slotIndexOne].sprite = powerUpImages[slotIndexTwo].sprite;
        } else {
            powerUpBonusInfos[slotIndexOne].RefreshInfo(powerUpBonusInfos[slotIndexTwo].BonusSprite, powerUpBonusInfos[slotIndexTwo].ScaleAmount);
        }
    }

    private void RandomizeSlot(int index) {
        if (type == PowerUpSlotType.Regular) {
            powerUpImages[index].sprite = slotsView.GetRandomPowerUpSprite();
        } else {
            PowerUpBonus randomBonus = slotsView.GetRandomPowerUpBonus();
            powerUpBonusInfos[index].RefreshInfo(GetPowerUpBonusIcon(randomBonus.BonusType), randomBonus.GetFormattedBonusAmount(rewards.RewardMultiplier));
        }
    }

    /// <summary>
    /// Writes the real result into row 5 so the shift at reveal end carries it into row 1.
    /// </summary>
    private void OnRevealAnimationStart() {
        if (type == PowerUpSlotType.Regular) {
            powerUpImages[DESTINATION_SLOT_INDEX].sprite = ResultPowerUpType.Icon();
        } else {
            powerUpBonusInfos[DESTINATION_SLOT_INDEX].RefreshInfo(GetPowerUpBonusIcon(ResultPowerUpBonus.BonusType), ResultPowerUpBonus.GetFormattedBonusAmount(rewards.RewardMultiplier));
        }
    }

    /// <summary>
    /// Same shift as a normal cycle but without refilling, so the result stays in row 1. Regular
    /// columns report their index and revealNext; the bonus column reports its bonus.
    /// </summary>
    private void OnRevealAnimationComplete() {
        SwapPowerUpSlotInfos(0, 4);
        SwapPowerUpSlotInfos(1, 5);
        SwapPowerUpSlotInfos(2, 6);
        PowerUpRevealed = true;
        if (type == PowerUpSlotType.Regular) {
            slotsView.OnPowerUpRevealed(SlotIndex, revealNext);
        } else {
            slotsView.OnPowerUpBonusRevealed(ResultPowerUpBonus);
        }
    }

    /// <summary>
    /// The flag limits the view callback to once per spin; StartSlotAnimation clears it again.
    /// </summary>
    private void OnMatchAnimationComplete() {
        if (!PowerUpRevealed) {
            PowerUpRevealed = true;
            slotsView.OnMatchComplete(SlotIndex, revealNext);
        }
    }
}
