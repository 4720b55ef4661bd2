/*
 * One row of the challenge history, showing the date, the stage art and name, and both players'
 * scores, colors, titles and crowns. Initialize works out the winner from the opponent's id and
 * fills the two avatars as mirror images. Only the opponent's picture arrives later, through
 * SetOpponentProfilePic.
 */
using UnityEngine;
using UnityEngine.UI;
using Model;
using Utilities;

public class ChallengeHistoryModalCell : MonoBehaviour
{
    [SerializeField]
    private Color winColor;
    [SerializeField]
    private Color loseColor;
    [SerializeField]
    private Text dateText;
    [SerializeField]
    private Text locationText;
    [SerializeField]
    private FlexibleImageLite background;
    [SerializeField]
    private float roundBorderRadius;
    [SerializeField]
    private float sharpBorderRadius;
    [SerializeField]
    private Color evenBgColor;
    [SerializeField]
    private Color oddBgColor;
    [SerializeField]
    private ChallengeHistoryModalCellAvatar playerAvatar;
    [SerializeField]
    private ChallengeHistoryModalCellAvatar opponentAvatar;

    [SerializeField]
    private SpriteDictionary stageSprites;

    public void Initialize(ChallengeResult challenge, Sprite playerProfilePic, string opponentFbId, int entryIndex, int totalEntries)
    {
        // Any winner id other than the opponent's counts as a player win. A player win gives the
        // player WinnerScore, winColor and the crown, and gives the opponent LoserScore and
        // loseColor; a loss swaps them.
        var playerWon = challenge.WinnerFbId != opponentFbId;

        dateText.text = challenge.CreatedAt.ToString();
       
        SetStageArt(challenge.StageReference);
        SetBackgroundProperties(entryIndex, totalEntries);

        playerAvatar.Initialize(playerProfilePic,
            playerWon ? challenge.WinnerScore : challenge.LoserScore,
            playerWon ? winColor : loseColor,
            TitleHelper.GetActive(),
            playerWon);

        opponentAvatar.Initialize(null,
            playerWon ? challenge.LoserScore : challenge.WinnerScore,
            playerWon ? loseColor : winColor,
            playerWon ? challenge.LoserEquippedTitle : challenge.WinnerEquippedTitle,
            !playerWon);
    }

    public void SetOpponentProfilePic(Sprite profilePic)
    {
        opponentAvatar.SetProfilePic(profilePic);
    }

    private void SetStageArt(string stageReference)
    {
        // An unknown stage reference falls back to the first non-special stage.
        var stage = StageStore.Get(stageReference) ?? StageStore.FirstNonSpecialStage();

        locationText.text = stage.Name;
        background.sprite = stageSprites.Get(stage.Reference);
    }

    private void SetBackgroundProperties(int entryIndex, int totalEntries)
    {
        bool isFirst = entryIndex == 0;
        bool isLast = entryIndex == totalEntries - 1;

        var topRadius = isFirst ? roundBorderRadius : sharpBorderRadius;
        var bottomRadius = isLast ? roundBorderRadius : sharpBorderRadius;

        // Top corners are round only on the first row and bottom corners only on the last. With
        // three rows, row 0 is round on top, row 1 is sharp at both ends and row 2 is round at the
        // bottom; a single row is round at both ends.
        background.BorderRadii = new Vector4(topRadius, topRadius, bottomRadius, bottomRadius);
    }
}
