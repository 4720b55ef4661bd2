/*
 * One collectible tile on the bank screen: shows its icon and progress, marks completion, plays
 * the upgrade animation and lifts itself for the info overlay.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class JDBankModalSubject : MonoBehaviour
{
	public string SubjectReference { get; private set; }
	
	[SerializeField] private Image icon;
	[SerializeField] private Image checkMark;
	[SerializeField] private GameObject glow;
	[SerializeField] private GameObject glowRing;
	[SerializeField] private Text text;
	[SerializeField] private JButton button;
	[SerializeField] private Animator upgradeAnimation;
	[SerializeField] private Canvas infoOverlayShowableCanvas;

	public void Initialize(string name, Sprite sprite, UnityAction onClick)
	{
		SubjectReference = name;
		icon.sprite = sprite;
		button.SetAction(onClick);
	}

	public void PrepareForInfoOverlay()
	{
		text.text = SubjectReference;
		// Lets this canvas use its own sorting order instead of its parent's; the label keeps
		// showing the reference until UpdateProgress runs again.
		this.infoOverlayShowableCanvas.overrideSorting = true;
	}

	public void ResetAfterShowingInfoOverlay()
	{
		this.infoOverlayShowableCanvas.overrideSorting = false;
	}

	public void TriggerUpgradeAnimation()
	{
		upgradeAnimation.SetTrigger("Start");
	}

	public void UpdateProgress(long amount, long required)
	{
		text.text = TextFormatter.CashFraction(amount, required);

		var complete = amount >= required;
		checkMark.gameObject.SetActive(complete);
		glow.gameObject.SetActive(complete);
		glowRing.gameObject.SetActive(complete);
	}
}
