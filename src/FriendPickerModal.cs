/*
 * Shows a picker of Facebook friends for sending a challenge on a stage and score. The header
 * comes from the current user, and the friend list is filled once the challenged and rematch id
 * lists are known, either at Show or later through UpdateChallengedIds. Each fill fetches the
 * friend ids and builds one profile row per friend. Ticking rows updates a shared selection
 * dictionary, which drives the challenge button and caps how many rows stay tickable. Initialize
 * must run before Show, because it creates the dictionary, the profile list and the invite
 * segment.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using Model;
using Utilities;

public struct FriendPickerModalData
{
	/// <summary>
	/// Left null by the score-and-stage constructor, which is how Show knows to wait for
	/// UpdateChallengedIds instead of filling the list itself.
	/// </summary>
	public readonly List<string> ChallengedFacebookFriends;
	public readonly List<string> FriendIdsToRematch;
	public readonly int Score;
	public readonly Stage Stage;

	/// <summary>
	/// Use when you have load the challenged and rematchable friends already.
	/// </summary>
	public FriendPickerModalData( List<string> challengedFriendIds, List<string> friendIdsToRematch, int score, Stage stage )
	{
		ChallengedFacebookFriends = challengedFriendIds;
		FriendIdsToRematch = friendIdsToRematch;
		Score = score;
		Stage = stage;
	}

	/// <summary>
	/// Use when you haven't loaded the challenged and rematchable friends and will call <see cref="P:FriendPickerModal.UpdateChallengedIds"/> when you have.
	/// </summary>
	public FriendPickerModalData( int score, Stage stage )
	{
		ChallengedFacebookFriends = null;
		FriendIdsToRematch = null;
		Score = score;
		Stage = stage;
	}
}

public class FriendPickerModal : Modal<FriendPickerModalData>
{
	public override bool AllowStacking
	{
		get { return true; }
	}

	const string INVITE_BUTTON_LOG_EVENT_NAME = "challenge_friend_select_invite_friends_button";

	[SerializeField] ChallengeFriendProfile facebookFriendPrefab;
	[SerializeField] RectTransform friendsContainer;
	[SerializeField] JButton challengeFriendsButton;
	[SerializeField] Image avatar;
	[SerializeField] Text scoreText;
	[SerializeField] Text playerNameText;
	[SerializeField] TextType pointsSize;
	[SerializeField] Text descriptionText;
	[SerializeField] Image stageImage;
	[SerializeField] Text loadFriendsError;
	[SerializeField] PrefabInstantiator inviteFriendsSegmentPrefabber;
	[SerializeField] Color inviteFriendSegmentFontColor;
	[SerializeField] GenericShineAnimator challengeButtonShineAnimator;

	/// <summary>
	/// Keyed by Facebook id, with the value saying whether that row is ticked. Only selectable rows
	/// get an entry, starting at false.
	/// </summary>
	Dictionary<string, bool> selectedFbIdsDict;
	/// <summary>
	/// Holds only the selectable rows, so the cap logic never touches rows of friends who were
	/// already challenged.
	/// </summary>
	List<ChallengeFriendProfile> instantiatedFriendProfiles;
	UnityEngine.Events.UnityAction<List<string>> onChallengeAction;

	View.InviteFriendsSegment inviteFriendsSegment;

	public List<string> FriendFbIds
	{
		get;
		private set;
	}

	bool AreAllFriendsSelected
	{
		// Compares against the smaller of row count and cap. With 3 selectable rows and a cap of
		// 5, this is true once all 3 are ticked.
		get{ return GetSelectedFacebookIds().Count == Mathf.Min( instantiatedFriendProfiles.Count, SettingsStore.GetInt( "max_pickable_friends" ) ); }
	}

	public void Initialize( UnityEngine.Events.UnityAction<List<string>> onChallengeAction )
	{
		selectedFbIdsDict = new Dictionary<string, bool>();
		instantiatedFriendProfiles = new List<ChallengeFriendProfile>();

		this.onChallengeAction = onChallengeAction;
		challengeFriendsButton.SetAction( ChallengeFriends );

		inviteFriendsSegment = inviteFriendsSegmentPrefabber.Instantiate<View.InviteFriendsSegment>();
	}

	public override void Show( FriendPickerModalData obj, Dictionary<Utilities.ModalAction, UnityEngine.Events.UnityAction> actions )
	{
		this.gameObject.SetActive( true );

		// The loading text stays up until the fetch in PopulateFriends hides it, or until it is
		// swapped for the failure text.
		loadFriendsError.gameObject.SetActive( true );
		loadFriendsError.text = TranslationStore.GetTranslation( "loading" );

		CloseButton.SetAction( actions[Utilities.ModalAction.Close] );
		InitializeHeader( obj.Stage, obj.Score );

		inviteFriendsSegment.Initialize( FriendTracker.LatestFriendCount, INVITE_BUTTON_LOG_EVENT_NAME );
		inviteFriendsSegment.SetFontColor( inviteFriendSegmentFontColor );

		// Both lists are needed. With either one null, the list is filled later through
		// UpdateChallengedIds.
		if( obj.ChallengedFacebookFriends != null && obj.FriendIdsToRematch != null )
		{
			PopulateFriends( obj.ChallengedFacebookFriends, obj.FriendIdsToRematch );
		}
	}

	public void UpdateChallengedIds( List<string> challengedIds, List<string> friendIdsToRematch )
	{
		PopulateFriends( challengedIds, friendIdsToRematch );
	}

	/// <summary>
	/// Lets the caller show the failure text when loading the challenged ids fails before
	/// PopulateFriends could run.
	/// </summary>
	public void OnLoadChallengeIdsFail()
	{
		SetLoadFriendsErrorText();
	}

	void InitializeHeader( Stage stage, int score )
	{
		User user = Valrovan.Instance.User;

		avatar.sprite = Gilbert.SpriteFromTexture2D( user.Avatar );
		playerNameText.text = user.Name;
		scoreText.text = TextFormatter.PointsFormattedWithCommas( score, pointsSize );
		stageImage.sprite = stage.Icon( "set" );
		descriptionText.text = TranslationStore.GetTranslation( "challenge_mode.challenge_location", stage.Name );
	}

	/// <summary>
	/// Builds a new list on each call from the dictionary entries whose value is true.
	/// </summary>
	List<string> GetSelectedFacebookIds()
	{
		List<string> selectedIds = new List<string>();

		foreach( KeyValuePair<string, bool> idSelectionPair in selectedFbIdsDict )
		{
			if( idSelectionPair.Value == true )
				selectedIds.Add( idSelectionPair.Key );
		}

		return selectedIds;
	}

	/// <summary>
	/// Unity's Destroy only takes effect at the end of the frame, so the children can be walked
	/// while being destroyed. The dictionary and list are replaced so rows from an earlier fill are
	/// not counted.
	/// </summary>
	void DestroyChildren()
	{
		foreach( Transform child in friendsContainer )
		{
			Destroy( child.gameObject );
		}

		selectedFbIdsDict = new Dictionary<string, bool>();
		instantiatedFriendProfiles = new List<ChallengeFriendProfile>();
	}

	void PopulateFriends( List<string> challengedIds, List<string> friendIdsToRematch )
	{
		DestroyChildren();

		// The first delegate handles success. The other two both show the failure text, so a
		// failed fetch leaves the loading text replaced and the list empty.
		AuthenticatedUserSocialDataManager.FetchFbFriendsIds(
			delegate( List<string> ids )
			{
				FriendFbIds = ids;
				loadFriendsError.gameObject.SetActive( false );

				JeopardyLogger.ChallengeSelectFriendsScreenEnter( ids.Count );

				// Friends not yet challenged come first and are selectable, and challenged ids
				// follow as rows that cannot be selected. For example, with ids [a,b,c],
				// challenged [b] and rematch [b], rows a and c are selectable and b is shown last
				// as rematchable. Challenged ids are added even if the fetch did not return them.
				ids.Filter( id => !challengedIds.Contains( id ) ).ForEach( id => InstantiateFriendProfile( id, true, friendIdsToRematch.Contains( id ) ) );
				challengedIds.ForEach( id => InstantiateFriendProfile( id, false, friendIdsToRematch.Contains( id ) ) );
			},
			delegate( string errorText )
			{
				SetLoadFriendsErrorText();
			},
			delegate()
			{
				SetLoadFriendsErrorText();
			}
		);
	}

	void SetLoadFriendsErrorText()
	{
		loadFriendsError.gameObject.SetActive( true );
		loadFriendsError.text = TranslationStore.GetTranslation( "friend_picker_modal.failure" );
	}

	void InstantiateFriendProfile( string id, bool selectable, bool rematchable )
	{
		ChallengeFriendProfile instance = Instantiate<ChallengeFriendProfile>( facebookFriendPrefab );
		instance.transform.SetParent( friendsContainer, false );

		if( selectable )
		{
			selectedFbIdsDict[id] = false;
			instantiatedFriendProfiles.Add( instance );
		}

		instance.Initialize( id,
			delegate( bool isSelected )
			{
				// The dictionary is updated before counting, so the count already includes this
				// click.
				selectedFbIdsDict[id] = isSelected;

				// Despite its name, this holds the count after the click. Passing it on means
				// reaching the cap, say 5 of 5, disables the unticked rows at once.
				int previousNumberSelected = GetSelectedFacebookIds().Count;

				SetChallengeButtonInteractable( GetSelectedFacebookIds().Count > 0 );
				ToggleSelectabilityForRemainingProfiles( previousNumberSelected );
			},
			selectable,
			rematchable
		);
	}

	/// <summary>
	/// Profiles that are already selected are left alone, so a full selection can still be
	/// unticked. Uses &lt;, so with a cap of 5, unselected rows are disabled at exactly 5
	/// selected.
	/// </summary>
	void ToggleSelectabilityForRemainingProfiles( int selectedProfilesCount )
	{
		bool selectable = selectedProfilesCount < SettingsStore.GetInt( "max_pickable_friends" );

		instantiatedFriendProfiles.ForEach(
			delegate( ChallengeFriendProfile friendProfile )
			{
				if( !friendProfile.IsSelected )
					friendProfile.ToggleSelectability( selectable );
			}
		);
	}

	/// <summary>
	/// The shine animation is shown and started only while the button can be pressed, and hidden
	/// and stopped otherwise.
	/// </summary>
	void SetChallengeButtonInteractable( bool interactable )
	{
		challengeFriendsButton.Interactable = interactable;

		if( interactable )
		{
			challengeButtonShineAnimator.gameObject.SetActive( true );
			challengeButtonShineAnimator.StartIdleAnimation();
		}
		else
		{
			challengeButtonShineAnimator.gameObject.SetActive( false );
			challengeButtonShineAnimator.StopIdleAnimation();
		}
	}

	void ChallengeFriends()
	{
		// The selected ids go to the callback given in Initialize, and the analytics event records
		// how many were sent.
		List<string> fbIds = GetSelectedFacebookIds();

		onChallengeAction.Invoke( fbIds );
		JeopardyLogger.ChallengeSendButtonClick( fbIds.Count );
	}

	void InviteFriends()
	{
		FB.Mobile.AppInvite( new Uri( SettingsStore.GetString( "facebook_app_invite_link" ) ), new Uri( SettingsStore.GetString( "facebook_app_invite_img_link" ) ) );
	}
}
