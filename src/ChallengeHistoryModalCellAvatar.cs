/*
 * Fills one side of a history row: the picture, the score text and its color, the crown, and the
 * equipped title.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using View;

public class ChallengeHistoryModalCellAvatar : MonoBehaviour
{
    [SerializeField]
    private Image profilePic;
    [SerializeField]
    private Text score;
    [SerializeField]
    private PrefabInstantiator titleHolderInstantiator;
    [SerializeField]
    private TextType pointsTextSize;
    [SerializeField]
    private GameObject crown;

    public void Initialize(Sprite profilePic, int score, Color color, string titleReference, bool hasCrown)
    {
        // Unity's bool check skips null or destroyed sprites, so a caller passing null keeps the
        // current picture until SetProfilePic replaces it.
        if (profilePic)
        {
            this.profilePic.sprite = profilePic;
        }

        // Any score at or below the one a forfeit sends is shown as a forfeit label rather than a
        // number.
        if (score <= Game.AcceptChallengeForfeitConsequences.IMPOSSIBLY_NEGATIVE_SCORE)
        {
            this.score.text = TranslationStore.GetTranslation("challenge_mode.forfeit");
        }
        else
        {
            // A normal score is shown with the points formatting at the configured text size.
            this.score.text = TextFormatter.PointsFormattedLikeCash(score, pointsTextSize);
        }

        this.score.color = color;

        crown.SetActive(hasCrown);

        // A title holder is obtained from the instantiator on each call and given the title
        // reference.
        TitleHolder titleHolder = titleHolderInstantiator.Instantiate<TitleHolder>();
        titleHolder.Initialize(titleReference);
    }

    public void SetProfilePic(Sprite profilePic)
    {
        this.profilePic.sprite = profilePic;
    }
}
