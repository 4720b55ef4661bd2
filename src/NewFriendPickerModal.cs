/*
 * Lets the player pick friends to challenge. Initialize builds the header and challenge button,
 * and fills the list only when both id lists are supplied. Otherwise UpdateChallengedIds fills the
 * list later, or OnLoadChallengeIdsFail shows the error. PopulateFriends clears the list, fetches
 * friend ids asynchronously and creates a profile for each id. Each selection toggle updates
 * selectedFbIdsDict, enables the challenge button once a friend is picked, and locks unselected
 * profiles when MaxPickableFriends is reached. The challenge button passes the selected ids to
 * onChallengeAction.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;
using View;

public class NewFriendPickerModal : MonoBehaviour, IAnimatableModal
{
	private const string INVITE_BUTTON_LOG_EVENT_NAME = "challenge_friend_select_invite_friends_button";

	[SerializeField]
	private ChallengeFriendProfile facebookFriendPrefab;
	[SerializeField]
	private RectTransform friendsContainer;
	[SerializeField]
	private JButton challengeFriendsButton;
	[SerializeField]
	private GameObject challengeButtonContentWithCost;
	[SerializeField]
	private GameObject challengeButtonContentNoCost;
	[SerializeField]
	private Text costText;

	[SerializeField]
	private GameObject playerInfo;
	[SerializeField]
	private Image avatar;
	[SerializeField]
	private Text scoreText;
	[SerializeField]
	private Text playerNameText;
	[SerializeField]
	private TextType pointsSize;
	[SerializeField]
	private GenericAvatarInstantiator avatarInstantiator;

	[SerializeField]
	private Text titleText;
	[SerializeField]
	private Text descriptionText;
	[SerializeField]
	private Image stageImage;
	[SerializeField]
	private Text loadFriendsError;
	[SerializeField]
	private PrefabInstantiator inviteFriendsSegmentPrefabber;
	[SerializeField]
	private Color inviteFriendSegmentFontColor;

	[SerializeField]
	private GenericShineAnimator challengeButtonShineAnimator;
	[SerializeField]
	private Image currencyIcon;
	[SerializeField]
	private ModalContentAnimator animator;
	[SerializeField]
	private JButton closeButton;

	private Dictionary<string, bool> selectedFbIdsDict;
	private List<ChallengeFriendProfile> instantiatedFriendProfiles;
	private UnityAction<List<string>> onChallengeAction;
	private IModalCloseAction closeAction;
	private InviteFriendsSegment inviteFriendsSegment;

	public bool HideWhenOtherModalShowsOnTop { get { return false; } }
	public NewDismissability Dismissability { get; private set; }
	public ModalContentAnimator Animator { get { return animator; } }
	public List<string> FriendFbIds { get; private set; }

	private int MaxPickableFriends
	{
		get
		{
			// In solo mode at most one friend can be picked; otherwise the limit comes from the
			// max_pickable_friends setting.
			return SoloChallengeMode ? 1 : SettingsStore.GetInt("max_pickable_friends");
		}
	}

	private bool AreAllFriendsSelected
	{
		get
		{
			// Compares against the smaller of the selectable profile count and the limit. With 3
			// selectable profiles and a limit of 5, three selections count as all.
			return GetSelectedFacebookIds ().Count == Mathf.Min (instantiatedFriendProfiles.Count, MaxPickableFriends);
		}
	}

	private bool SoloChallengeMode
	{
		get
		{
			return Feature.Enabled ("solo_challenge_mode");
		}
	}

	public void OnOpen ()
	{
		// The loading text stays visible until the friend fetch either succeeds, which hides it,
		// or fails, which replaces it with the failure text.
		loadFriendsError.gameObject.SetActive (true);
		loadFriendsError.text = TranslationStore.GetTranslation ("loading");
		challengeFriendsButton.SetAction (ChallengeFriends);
		closeButton.SetAction (closeAction.Invoke);
	}

	public void OnClose ()
	{
		
	}

	public void OnDismiss ()
	{
		
	}

	public void ImmediatelyOnClose ()
	{
		challengeFriendsButton.RemoveActions ();
		closeButton.RemoveActions ();
	}

	public void Initialize (FriendPickerModalData data, Model.User user, UnityAction<List<string>> onChallengeAction,
		IModalCloseAction closeAction)
	{
		this.selectedFbIdsDict = new Dictionary<string, bool> ();
		this.instantiatedFriendProfiles = new List<ChallengeFriendProfile> ();
		this.onChallengeAction = onChallengeAction;
		this.closeAction = closeAction;
		this.inviteFriendsSegment = inviteFriendsSegmentPrefabber.Instantiate<InviteFriendsSegment> ();
		InitializeHeader (user, data.Stage, data.Score);
		inviteFriendsSegment.Initialize (FriendTracker.LatestFriendCount, INVITE_BUTTON_LOG_EVENT_NAME);
		inviteFriendsSegment.SetFontColor(inviteFriendSegmentFontColor);

		// Without both lists no profiles are created here, and UpdateChallengedIds must supply
		// them later.
		if (data.ChallengedFacebookFriends != null && data.FriendIdsToRematch != null)
		{
			PopulateFriends (data.ChallengedFacebookFriends, data.FriendIdsToRematch);
		}

		InitializeChallengeButton (user);
	}

	public void UpdateChallengedIds(List<string> challengedIds, List<string> friendIdsToRematch)
	{
		PopulateFriends (challengedIds, friendIdsToRematch);
	}

	public void OnLoadChallengeIdsFail ()
	{
		SetLoadFriendsErrorText ();
	}

	private void InitializeHeader (Model.User user, Model.Stage stage, int score)
	{
		// Solo mode hides the player info block and shows an instantiated avatar instead;
		// otherwise the avatar image, name and formatted score fill that block.
		if (SoloChallengeMode)
		{
			playerInfo.SetActive (false);
			GenericAvatar avatar = avatarInstantiator.Instantiate ();
			avatar.Initialize (user, user.PlayerIdentifier, TitleHelper.GetActive());
		}
		else
		{
			avatar.sprite = Gilbert.SpriteFromTexture2D (user.Avatar);
			playerNameText.text = user.Name;
			scoreText.text = TextFormatter.PointsFormattedWithCommas (score, pointsSize);
		}

		stageImage.sprite = stage.Icon ("set");
		var titleTranslateKey = SoloChallengeMode ? "challenge_mode.initiate_panel_title" : "challenge_mode.challenge_friends_text";
		titleText.text = TranslationStore.GetTranslation (titleTranslateKey);

		var descriptionTranslateKey = SoloChallengeMode ? "challenge_mode.challenge_location_solo" : "challenge_mode.challenge_location";
		descriptionText.text = TranslationStore.GetTranslation (descriptionTranslateKey, stage.Name);
	}

	private void InitializeChallengeButton (Model.User user)
	{
		challengeButtonContentNoCost.SetActive (!SoloChallengeMode);
		challengeButtonContentWithCost.SetActive (SoloChallengeMode);
		if (SoloChallengeMode)
		{
			// The solo cost is the Amount of Cost(1) on the second-last stage unlocked at the
			// user's level, formatted by TextFormatter.Cash with 2 as its second argument.
			var soloChallengeCost = StageStore.SecondLastUnlockedStage (user.Level).Cost (1).Amount;
			costText.text = TextFormatter.Cash (soloChallengeCost, 2);
		}
	}

	private List<string> GetSelectedFacebookIds ()
	{
		List<string> selectedFbIDs = new List<string> ();

		foreach (var entry in selectedFbIdsDict)
		{
			if (entry.Value)
			{
				selectedFbIDs.Add (entry.Key);
			}
		}

		return selectedFbIDs;
	}

	private void DestroyChildren ()
	{
		// Unity defers Destroy to the end of the frame, so the old children still exist while new
		// profiles are added. The dictionary and list are replaced rather than cleared.
		foreach (Transform child in friendsContainer)
		{
			Destroy (child.gameObject);
		}

		selectedFbIdsDict = new Dictionary<string, bool> ();
		instantiatedFriendProfiles = new List<ChallengeFriendProfile> ();
	}

	private void PopulateFriends (List<string> challengedIds, List<string> friendIdsToRematch)
	{
		DestroyChildren ();

		// FetchFbFriendsIds takes a success callback with the ids and two failure callbacks, and
		// both failure callbacks show the same failure text.
		AuthenticatedUserSocialDataManager.FetchFbFriendsIds (
			ids => 
			{
				FriendFbIds = ids;
				loadFriendsError.gameObject.SetActive (false);
				JeopardyLogger.ChallengeSelectFriendsScreenEnter(ids.Count);

				// Friends not yet challenged are created first as selectable, and challenged ids
				// follow as non-selectable. Each is rematchable when friendIdsToRematch contains
				// it. For ids [a, b, c] with challengedIds [b], a and c are selectable and b comes
				// after them.
				ids.Filter(id => !challengedIds.Contains(id)).ForEach(id => InstantiateFriendProfile(id, true, friendIdsToRematch.Contains(id)));
				challengedIds.ForEach(id => InstantiateFriendProfile(id, false, friendIdsToRematch.Contains(id)));
			},
			errorText => SetLoadFriendsErrorText(),
			() => SetLoadFriendsErrorText()
		);
	}

	private void SetLoadFriendsErrorText ()
	{
		loadFriendsError.gameObject.SetActive (true);
		loadFriendsError.text = TranslationStore.GetTranslation ("friend_picker_modal.failure");
	}

	private void InstantiateFriendProfile (string id, bool selectable, bool rematchable)
	{
		ChallengeFriendProfile friendProfile = Instantiate (facebookFriendPrefab);
		friendProfile.transform.SetParent (friendsContainer, false);

		// Only selectable profiles join the selection dictionary and the list used for limit
		// checks, so non-selectable ones never count toward the limit.
		if (selectable)
		{
			selectedFbIdsDict [id] = false;
			instantiatedFriendProfiles.Add(friendProfile);
		}

		friendProfile.Initialize (id, isSelected =>
		{
			// Runs on each toggle: records the new state, enables the challenge button when any id
			// is selected, and updates which remaining profiles can still be picked.
			selectedFbIdsDict [id] = isSelected;

			var selectedProfilesCount = GetSelectedFacebookIds().Count;
			SetChallengeButtonInteractable (GetSelectedFacebookIds ().Count > 0);
			ToggleSelectabilityForRemainingProfiles(selectedProfilesCount);
		}, selectable, rematchable);
	}

	private void ToggleSelectabilityForRemainingProfiles (int selectedProfilesCount)
	{
		// With a limit of 3, a count of 3 makes every unselected profile unselectable, and
		// dropping back to 2 makes them selectable again. Selected profiles are not touched.
		var selectable = selectedProfilesCount < MaxPickableFriends;
		instantiatedFriendProfiles
			.ForEach (friendProfile => 
			{
				if (!friendProfile.IsSelected)
				{
					friendProfile.ToggleSelectability(selectable);
				}
			});
	}

	private void SetChallengeButtonInteractable (bool interactable)
	{
		challengeFriendsButton.Interactable = interactable;

		if (interactable)
		{
			challengeButtonShineAnimator.gameObject.SetActive (true);
			challengeButtonShineAnimator.StartIdleAnimation ();
			currencyIcon.color = Color.white;
		}
		else 
		{
			challengeButtonShineAnimator.gameObject.SetActive (false);
			challengeButtonShineAnimator.StopIdleAnimation ();
			// Multiplying white by 0.6 scales all four components, alpha included, which dims the
			// icon while the button is not interactable.
			currencyIcon.color = Color.white * 0.6f;
		}
	}

	private void ChallengeFriends ()
	{
		// The ids are read once, so the callback and the logged count use the same list.
		var selectedIDs = GetSelectedFacebookIds();
		onChallengeAction.Invoke (selectedIDs);
		JeopardyLogger.ChallengeSendButtonClick (selectedIDs.Count);
	}

	private void InviteFriends ()
	{
		FB.Mobile.AppInvite (
			new Uri (SettingsStore.GetString("facebook_app_invite_link")),
			new Uri (SettingsStore.GetString ("facebook_app_invite_img_link")));
	}
}
