/*
 * Shows one bonus entry as an icon and a text amount, and keeps both values readable so another
 * entry can copy them when slot rows shift.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpBonusInfo : MonoBehaviour {

    [SerializeField] private Image bonusImage;
    [SerializeField] private Text scaleAmountText;

    public string ScaleAmount { get; private set; }
    public Sprite BonusSprite { get; private set; }

    public void RefreshInfo(Sprite bonusSprite, string infoText) {
        BonusSprite = bonusSprite;
        ScaleAmount = infoText;
        bonusImage.sprite = BonusSprite;
        scaleAmountText.text = ScaleAmount;
    }
}
