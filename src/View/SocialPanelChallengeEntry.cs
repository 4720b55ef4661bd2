/*
 * Builds one row of the social challenge list, and Initialize must run once with the row's data,
 * its two callbacks and its position in the list. It spawns the two crown icons, then shapes and
 * fills the stage background, then spawns and fills both avatars. A switch on the entry type picks
 * which centre control to show and wires it to the matching callback. Each Populate method first
 * hides every centre control, so only its own control stays visible. Separately, the player's name
 * label follows later name changes for as long as the row exists.
 */
using Model;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utilities;

namespace View
{
    public class SocialPanelChallengeEntry : MonoBehaviour
    {
        [SerializeField] private PrefabInstantiator centerCrownPrefabber;
        [SerializeField] private PrefabInstantiator pendingChallengeCrownPrefabber;
        [SerializeField] private GenericAvatarInstantiator playerAvatarPrefabber;
        [SerializeField] private GenericAvatarInstantiator opponentAvatarPrefabber;
        [SerializeField] private RectTransform rectTransform;
        [SerializeField] private float roundBorderRadius;
        [SerializeField] private float sharpBorderRadius;
        [SerializeField] private Color evenBgTopColor;
        [SerializeField] private Color oddBgTopColor;
        [SerializeField] private Text playerName;
        [SerializeField] private Text opponentName;
        [SerializeField] private RectTransform pendingChallengeContainer;
        [SerializeField] private float pendingChallengeContainerYPosNormal;
        [SerializeField] private float pendingChallengeContainerYPosWithCrown;
        [SerializeField] private JButton seeScoresButton;
        [SerializeField] private JButtonWithLabel rematchButton;
        [SerializeField] private GameObject acceptChallengeButtonContainer;
        [SerializeField] private JButton acceptChallengeButton;
        [SerializeField] private float crownIconParticleSize;
        [SerializeField] private GameObject playerCrown;
        [SerializeField] private GameObject opponentCrown;
        [SerializeField] private Text locationText;
        [SerializeField] private FlexibleImageLite stageBackground;

        private ShinyCrownIcon centerCrown;
        private ShinyCrownIcon pendingChallengeCrown;

        private GenericAvatar playerAvatar;
        private GenericAvatar opponentAvatar;

        /// <summary>
        /// Read from sizeDelta, which matches the laid-out height only when the rect's top and
        /// bottom anchors coincide.
        /// </summary>
        public float Height
        {
            get { return rectTransform.sizeDelta.y; }
        }

        /// <summary>
        /// This must run before anything else touches the crowns, because
        /// HideCenterButtonsAndLabels dereferences pendingChallengeCrown. Each call instantiates
        /// fresh crowns and avatars.
        /// </summary>
        public void Initialize(EntryData entryData, EntryActions entryActions, int entryIndex,
            int totalEntries, SpriteDictionary stageSprites)
        {
            centerCrown = centerCrownPrefabber.Instantiate<ShinyCrownIcon>();
            pendingChallengeCrown = pendingChallengeCrownPrefabber.Instantiate<ShinyCrownIcon>();

            centerCrown.SetParticleSize(crownIconParticleSize);
            pendingChallengeCrown.SetParticleSize(crownIconParticleSize);

            SetBackground(entryIndex, totalEntries);
            SetStageArt(entryData.StageReference, stageSprites);
            PopulatePlayers(entryData.PlayerData, entryData.OpponentData);

            // A value outside these four cases leaves the centre controls as the prefab set them,
            // because the hiding happens inside each Populate method.
            switch (entryData.Type)
            {
                case EntryType.InboundRematch:
                    PopulateForInboundRematch(entryActions.EnterChallenge);
                    break;
                case EntryType.InboundChallenge:
                    PopulateForInboundChallenge(entryActions.EnterChallenge);
                    break;
                case EntryType.PendingChallenge:
                    // The centre crown appears only when neither side holds a crown: player false
                    // and opponent false gives true, while either one being true gives false.
                    bool showCrownInCenter = !entryData.PlayerData.HasCrown && !entryData.OpponentData.HasCrown;
                    PopulateForPendingChallenge(entryActions.OpenScoresModal, showCrownInCenter);
                    break;
                case EntryType.NoActionsPending:
                    PopulateForNoActions(entryActions.OpenScoresModal);
                    break;
            }
        }

        /// <summary>
        /// Shows only the rematch button, made interactable again and relabelled; a click enters
        /// the challenge first and then logs the click.
        /// </summary>
        private void PopulateForInboundRematch(UnityAction enterChallenge)
        {
            HideCenterButtonsAndLabels();

            seeScoresButton.gameObject.SetActive(false);
            rematchButton.gameObject.SetActive(true);
            rematchButton.JButton.Interactable = true;
            rematchButton.JButton.SetAction(delegate
            {
                enterChallenge();
                JeopardyLogger.ChallengeAcceptRematchButtonClick();
            });
            rematchButton.Label.text = TranslationStore.GetTranslation("challenge_mode.accept_rematch");
        }

        private void PopulateForInboundChallenge(UnityAction enterChallenge)
        {
            HideCenterButtonsAndLabels();

            acceptChallengeButtonContainer.gameObject.SetActive(true);
            acceptChallengeButton.SetAction(enterChallenge);
        }

        /// <summary>
        /// With the centre crown shown, the container moves to its crown height and no see-scores
        /// button is offered. Otherwise the container sits at the normal height and the button
        /// opens the scores modal.
        /// </summary>
        private void PopulateForPendingChallenge(UnityAction openScoresModal, bool crownInCenter)
        {
            HideCenterButtonsAndLabels();

            pendingChallengeContainer.gameObject.SetActive(true);
            pendingChallengeCrown.gameObject.SetActive(crownInCenter);

            // localPosition returns a struct copy, so y is changed on the copy and then written
            // back.
            Vector3 pendingChallengePosition = pendingChallengeContainer.localPosition;
            pendingChallengePosition.y = crownInCenter
                ? pendingChallengeContainerYPosWithCrown
                : pendingChallengeContainerYPosNormal;
            pendingChallengeContainer.localPosition = pendingChallengePosition;

            if (crownInCenter)
            {
                return;
            }

            seeScoresButton.gameObject.SetActive(true);
            seeScoresButton.SetAction(delegate
            {
                openScoresModal();
                JeopardyLogger.ChallengeSeeScoresButtonClick();
            });
        }

        /// <summary>
        /// Uses the same see-scores wiring as the pending case, but the pending container stays
        /// hidden.
        /// </summary>
        private void PopulateForNoActions(UnityAction openScoresModal)
        {
            HideCenterButtonsAndLabels();

            seeScoresButton.gameObject.SetActive(true);
            rematchButton.gameObject.SetActive(false);

            seeScoresButton.SetAction(delegate
            {
                openScoresModal();
                JeopardyLogger.ChallengeSeeScoresButtonClick();
            });
        }

        /// <summary>
        /// This shared reset runs first in every Populate method, so each case starts with all
        /// centre controls hidden and turns on only its own.
        /// </summary>
        private void HideCenterButtonsAndLabels()
        {
            pendingChallengeContainer.gameObject.SetActive(false);
            pendingChallengeCrown.gameObject.SetActive(false);
            seeScoresButton.gameObject.SetActive(false);
            rematchButton.gameObject.SetActive(false);
            acceptChallengeButtonContainer.gameObject.SetActive(false);
        }

        /// <summary>
        /// The player's name is set at once, while the opponent's name starts empty and is filled
        /// asynchronously from their Facebook id.
        /// </summary>
        private void PopulatePlayers(PlayerData playerData, OpponentData opponentData)
        {
            playerAvatar = playerAvatarPrefabber.Instantiate();
            opponentAvatar = opponentAvatarPrefabber.Instantiate();

            playerAvatar.Initialize(playerData.User, playerData.User.PlayerIdentifier, TitleHelper.GetActive());
            // The player's avatar uses their own identifier and active title, while the opponent's
            // identifier is built from their Facebook id and their equipped title.
            opponentAvatar.Initialize(playerData.User, new PlayerIdentifier(opponentData.FacebookId), opponentData.EquippedTitle);

            playerName.text = playerData.User.Name;
            playerCrown.SetActive(playerData.HasCrown);

            opponentName.text = string.Empty;
            opponentCrown.SetActive(opponentData.HasCrown);

            opponentAvatar.LoadAvatar();
            AuthenticatedUserSocialDataManager.FetchFbUserNameUsingBestAuthToken(
                opponentData.FacebookId,
                delegate (string firstName, string lastName)
                {
                    // Unity's overloaded == reports a destroyed Text as null, so a reply that
                    // arrives after the row is gone is dropped instead of writing to it.
                    if (opponentName == null || opponentName.text == null)
                    {
                        return;
                    }
                    opponentName.text = TextFormatter.FirstNameLastInitial(firstName, lastName);
                }
            );
        }

        private void SetStageArt(string stageReference, SpriteDictionary stageSprites)
        {
            // A reference that StageStore cannot resolve falls back to the first non-special
            // stage, which then supplies both the label and the sprite.
            var stage = StageStore.Get(stageReference) ?? StageStore.FirstNonSpecialStage();

            locationText.text = TranslationStore.GetTranslation(
                "challenge_mode.play_in_location",
                new object[] { stage.Name }
            );
            // The sprite is looked up by the resolved stage's reference rather than the raw
            // stageReference, so the fallback stage also gets matching art.
            stageBackground.sprite = stageSprites.Get(stage.Reference);
        }

        /// <summary>
        /// Rounds the top corners of the first row and the bottom corners of the last row. With 3
        /// entries, index 0 is round on top, index 2 is round at the bottom, and index 1 is sharp
        /// all round. A single entry is round on all four corners.
        /// </summary>
        private void SetBackground(int entryIndex, int totalEntries)
        {
            var isFirstEntry = entryIndex == 0;
            var isLastEntry = entryIndex == totalEntries - 1;

            var topLeftRadius = sharpBorderRadius;
            var topRightRadius = sharpBorderRadius;
            var bottomRightRadius = sharpBorderRadius;
            var bottomLeftRadius = sharpBorderRadius;

            if (isFirstEntry)
            {
                topLeftRadius = roundBorderRadius;
                topRightRadius = roundBorderRadius;
            }

            if (isLastEntry)
            {
                bottomRightRadius = roundBorderRadius;
                bottomLeftRadius = roundBorderRadius;
            }

            // The Vector4 order runs clockwise from the top-left: top-left, top-right,
            // bottom-right, bottom-left.
            stageBackground.BorderRadii = new Vector4(topLeftRadius, topRightRadius, bottomRightRadius, bottomLeftRadius);
        }

        private void UpdateUserName(string name)
        {
            playerName.text = name;
        }

        /// <summary>
        /// Subscribing here and unsubscribing in OnDestroy keeps the store's event from calling
        /// into a destroyed row.
        /// </summary>
        private void Start()
        {
            AuthenticationStore.OnUserNameUpdate += UpdateUserName;
        }

        private void OnDestroy()
        {
            AuthenticationStore.OnUserNameUpdate -= UpdateUserName;
        }

        public enum EntryType
        {
            InboundRematch, InboundChallenge, PendingChallenge, NoActionsPending
        }

        /// <summary>
        /// Holds everything Initialize reads about one row: Type selects the centre control, and
        /// StageReference selects the background and the location label.
        /// </summary>
        public struct EntryData
        {
            public readonly EntryType Type;
            public readonly PlayerData PlayerData;
            public readonly OpponentData OpponentData;
            public readonly Challenge Challenge;
            public readonly string StageReference;

            public EntryData(EntryType type, PlayerData playerData, OpponentData opponentData, string stageReference, Challenge challenge = null)
            {
                Type = type;
                PlayerData = playerData;
                OpponentData = opponentData;
                StageReference = stageReference;
                Challenge = challenge;
            }
        }

        public struct PlayerData {
            public readonly User User;
            public readonly bool HasCrown;

            public PlayerData(User user, bool hasCrown)
            {
                User = user;
                HasCrown = hasCrown;
            }
        }

        /// <summary>
        /// EquippedTitle defaults to an empty string and goes straight to the opponent's avatar.
        /// </summary>
        public struct OpponentData {
            public readonly string FacebookId;
            public readonly string EquippedTitle;
            public readonly bool HasCrown;

            public OpponentData(string facebookId, bool hasCrown, string equippedTitle = "")
            {
                EquippedTitle = equippedTitle;
                FacebookId = facebookId;
                HasCrown = hasCrown;
            }
        }

        /// <summary>
        /// EnterChallenge serves both inbound cases, and OpenScoresModal serves the pending and
        /// no-action cases.
        /// </summary>
        public struct EntryActions
        {
            public readonly UnityAction EnterChallenge;
            public readonly UnityAction OpenScoresModal;

            public EntryActions(UnityAction enterChallenge, UnityAction openScoresModal)
            {
                EnterChallenge = enterChallenge;
                OpenScoresModal = openScoresModal;
            }
        }
    }
}
