/*
 * Shows a stackable first-time tutorial modal that the player can't dismiss until a chosen button
 * is pressed. The data struct carries the message, the objects to show, the objects to show in
 * front of them, and that button. Show translates the message, hands both lists to ShowObjects and
 * fades the overlay color in from a callback. Pressing the button fades the overlay alpha to zero,
 * and only then restores dismissability and runs the Submit action.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilities;

public struct DailyDoubleFTUEModalData
{
	public readonly Translateable Message;
	public readonly List<GameObject> ObjectsToShow;
    public readonly List<GameObject> ObjectsToShowInFrontOfObjectsToShow;
    public readonly JButton ButtonToAlsoDismissModal;

	public DailyDoubleFTUEModalData(Translateable message, List<GameObject> objectsToShow, List<GameObject> objectsToShowInFrontOfObjectsToShow, JButton buttonToAlsoDismissModal)
	{
		Message = message;
		ObjectsToShow = objectsToShow;
        ObjectsToShowInFrontOfObjectsToShow = objectsToShowInFrontOfObjectsToShow;
        ButtonToAlsoDismissModal = buttonToAlsoDismissModal;
	}
}

public class DailyDoubleFTUEModal : Modal<DailyDoubleFTUEModalData>
{
	[SerializeField]
	private Text message;

	[SerializeField]
    private Image overlay;

    [SerializeField]
    private Color overlayStartColor;

    [SerializeField]
    private Color overlayFinalColor;

    [SerializeField]
    private float overlayFadeTime;

    #region Overridden from Modal

    public override bool AllowStacking
    {
        get
        {
            return true;
        }
    }

	public override void Show(DailyDoubleFTUEModalData obj, Dictionary<Utilities.ModalAction, UnityEngine.Events.UnityAction> actions)
	{
		// Dismissability is set before anything is shown and is only restored once the button's
		// fade finishes.
		Dismissability = DismissabilityType.NotDismissable;

		gameObject.SetActive(true);
		message.text = obj.Message.Translate();

		ShowObjects(obj.ObjectsToShow, obj.ObjectsToShowInFrontOfObjectsToShow, () => {
            // Resetting to the start color before the tween makes every show fade from the same
            // color, even if an earlier fade stopped partway.
            overlay.color = overlayStartColor;
            LeanTween.value(overlay.gameObject, newCol => { overlay.color = newCol; }, overlayStartColor, overlayFinalColor, overlayFadeTime);
		});

        // The Submit action is looked up only when the fade completes, so a missing key throws
        // then rather than during Show.
        obj.ButtonToAlsoDismissModal.AddToAction(() => {
            LeanTweenHelper.ImageAlpha(overlay, 0f, overlayFadeTime).setOnComplete(() => {
            Dismissability = DismissabilityType.Dismissable;
                actions[ModalAction.Submit]();
            });
        });
	}

    #endregion
}
