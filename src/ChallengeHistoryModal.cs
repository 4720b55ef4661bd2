/*
 * Shows the head-to-head challenge history between the player and one opponent. Initialize stores
 * the data and close action and registers the close buttons. OnOpen binds those buttons, clears
 * cells from an earlier open, builds one cell per sorted result plus the summary avatars, and then
 * requests the opponent's picture and name. The picture callback fills the summary avatar and
 * every cell, and the name callback sets the title to the player's alias, the translated "vs" and
 * the opponent's alias. ImmediatelyOnClose strips the button actions.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Model;
using Utilities;
using View;

public class ChallengeHistoryModal : MonoBehaviour, IAnimatableModal 
{
    /// <summary>
    /// Longest player name kept in the title; longer names are cut by TextFormatter.Truncate.
    /// </summary>
    private const int MAX_NAME_LENGTH = 10;
    
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private ChallengeHistoryModalAvatar playerAvatar;
    [SerializeField]
    private ChallengeHistoryModalAvatar opponentAvatar;
    [SerializeField]
    private RectTransform scrollableContent;
    [SerializeField]
    private ChallengeHistoryModalCell cellPrefab;
    [SerializeField]
    private JButton[] closeButtons;
    [SerializeField]
    private ModalContentAnimator animator;

    private string playerAlias;
    private ChallengeHistoryModalData data;
    private IModalCloseAction closeAction;
    private ButtonRegistry buttonRegistry;
    /// <summary>
    /// Cells built on the last open. They are kept so UpdateOpponentPic can reach them and
    /// ClearScrollContent can destroy them.
    /// </summary>
    private List<ChallengeHistoryModalCell> entries = new List<ChallengeHistoryModalCell>(); 

    public bool HideWhenOtherModalShowsOnTop
    {
        get { return true; }
    }

    public NewDismissability Dismissability { get { return NewDismissability.Dismissable; } }

    public ModalContentAnimator Animator
    {
        get { return animator; }
    }

    public void OnOpen()
    {
        closeButtons.ForEach(button => button.SetAction(closeAction.Invoke));

        ClearScrollContent();

        playerAlias = TextFormatter.Truncate(Valrovan.Instance.User.Name, MAX_NAME_LENGTH);
        // The title stays empty until the opponent's name callback fills it.
        titleText.text = string.Empty;

        // Cells are built before the picture request so that UpdateOpponentPic finds them in
        // entries when its callback runs.
        PopulateHistoryCellsAndSummaryAvatars(data.OpponentFbId, data.OpponentEquippedTitle);
        AuthenticatedUserSocialDataManager.FetchFbProfilePictureUsingBestAuthToken(data.OpponentFbId, UpdateOpponentPic);

        AuthenticatedUserSocialDataManager.FetchFbUserNameUsingBestAuthToken(data.OpponentFbId,
            (firstName, lastName) =>
            {
                string opponentAlias = TextFormatter.FirstNameLastInitial(firstName, lastName);
                UpdateOpponentAlias(opponentAlias);
            });
    }

    public void OnClose()
    {
    }

    public void OnDismiss()
    {
    }

    public void ImmediatelyOnClose()
    {
        buttonRegistry.RemoveActions();
    }

    public void Initialize(ChallengeHistoryModalData data, IModalCloseAction closeAction)
    {
        this.data = data;
        this.closeAction = closeAction;
        buttonRegistry = new ButtonRegistry(closeButtons);
    }

    private void PopulateHistoryCellsAndSummaryAvatars(string opponentFbId, string opponentEquippedTitle)
    {
        var playerAvatarPic = Gilbert.SpriteFromTexture2D(Valrovan.Instance.User.Avatar);
        ChallengeResult[] challengeHistory = ChallengeStore.GetSortedChallengeResults(opponentFbId);
        ChallengeHistory history = ChallengeStore.GetChallengeHistory(opponentFbId);

        var playerChallengeScore = history.GetScore(Valrovan.Instance.User.FacebookId);
        var opponentChallengeScore = history.GetScore(opponentFbId);

        for (int i = 0; i < challengeHistory.Length; ++i)
        {
            var cell = Instantiate(cellPrefab);
            // The index and the count let each cell round only the first and last rows.
            cell.Initialize(challengeHistory[i], playerAvatarPic, opponentFbId, i, challengeHistory.Length);

            var cellTransform = cell.GetComponent<RectTransform>();
            // With worldPositionStays set to false, the cell keeps its prefab's local layout
            // values inside the scroll content instead of keeping its world position.
            cellTransform.SetParent(scrollableContent, false);

            entries.Add(cell);
        }

        playerAvatar.Initialize(playerAvatarPic, playerChallengeScore, TitleHelper.GetActive());
        // A null sprite leaves the prefab's picture in place until UpdateOpponentPic sets the
        // fetched one.
        opponentAvatar.Initialize(null, opponentChallengeScore, opponentEquippedTitle);
    }

    private void UpdateOpponentAlias(string opponentAlias)
    {
        titleText.text = string.Join(" ", new []
        {
            playerAlias, TranslationStore.GetTranslation("challenge_history.vs"), opponentAlias
        });
    }

    private void UpdateOpponentPic(Texture2D profilePic)
    {
        var avatar = Gilbert.SpriteFromTexture2D(profilePic);
        opponentAvatar.SetProfilePic(avatar);

        foreach (var entry in entries)
        {
            entry.SetOpponentProfilePic(avatar);
        }
    }

    private void ClearScrollContent()
    {
        foreach (var entry in entries)
        {
            // Destroy takes effect at the end of the frame. Clearing the list right after keeps
            // later picture callbacks from reaching these cells.
            Destroy(entry.gameObject);
        }

        entries.Clear();
    }
}
