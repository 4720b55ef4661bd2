/*
 * Fills in a blocking update prompt: it binds the update button's action, sets the title and body
 * text, and turns on the store icon that matches the given store type.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ForceUpdateView : MonoBehaviour {

	[SerializeField] private JButton updateButton;
	[SerializeField] private Image appStoreButtonIcon;
	[SerializeField] private Image playStoreButtonIcon;
	[SerializeField] private Text updateRequiredTitle;
	[SerializeField] private Text updateRequiredBody;

	/// <summary>
	/// Only ever activates an icon and never deactivates one. NONE shows the same icon as
	/// APP_STORE, and any other enum value leaves both icons as they were.
	/// </summary>
	public void Initialize (AppStore.AppStoreType appStoreType, UnityAction onUpdateAction, string updateRequiredTitle, string updateRequiredBody) {
		this.updateButton.SetAction(onUpdateAction);
		this.updateRequiredTitle.text = updateRequiredTitle;
		this.updateRequiredBody.text = updateRequiredBody;
		switch (appStoreType) {
		case AppStore.AppStoreType.APP_STORE:
			this.appStoreButtonIcon.gameObject.SetActive(true);
			break;
		case AppStore.AppStoreType.PLAY_STORE:
			this.playStoreButtonIcon.gameObject.SetActive(true);
			break;
		case AppStore.AppStoreType.NONE:
			this.appStoreButtonIcon.gameObject.SetActive(true);
			break;
		}
	}
}
