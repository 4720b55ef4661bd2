/*
 * Fills an icon, an upper-cased name and a description from the assigned power-up type, then shows
 * or hides the object, so Type must be set before Refresh.
 */
using Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PowerUpInfo : MonoBehaviour {
    [SerializeField] private Image powerUpIcon;
    [SerializeField] private TextMeshProUGUI textMeshProTextComponent;
    [SerializeField] private Text body;

    public PowerUpType Type { get; set; }

    public void Refresh(bool show) {
        powerUpIcon.sprite = Type.Icon();
        textMeshProTextComponent.text = Type.Name().ToUpper();
        body.text = Type.Description();
        gameObject.SetActive(show);
    }

}
