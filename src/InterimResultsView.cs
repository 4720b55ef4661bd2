using Game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using View;

/// <summary>
/// The standings between two rounds: the players in their new places, the host's line for the
/// player's rank and score, the round just finished, and a button to go on to the next round.
/// </summary>
public class InterimResultsView : MonoBehaviour
{
    [SerializeField] private Players players;
    [SerializeField] private Text roundResultText;
    [SerializeField] private LocalizedText valrovanSpeech;
    [SerializeField] private JButton continueButton;

    private Logic model;
    private IResultsMessageMaker messageMaker;

    public void Initialize(Logic model, IResultsMessageMaker messageMaker)
    {
        this.model = model;
        this.messageMaker = messageMaker;
    }

    public void UpdateView(Logic model, Logic.RoundType nextRoundType, UnityAction continueAction)
    {
        this.model = model;

        players.Initialize(PlayerMode.InterimResults, model.Players);
        players.AnimatePlayers();

        roundResultText.text = TextFormatter.JeopardyResult(model.CurrentRoundType);
        valrovanSpeech.TranslationKey = Message(nextRoundType);

        continueButton.Interactable = true;
        continueButton.SetAction(() =>
        {
            // One tap moves on; a second tap during the change is ignored.
            continueButton.Interactable = false;
            continueAction.SafeInvoke();
        });
    }

    public void Reset()
    {
        continueButton.ResetAction();
        continueButton.Interactable = false;
    }

    /// <summary>
    /// After the first round the host speaks of the round; after the second, of the final round
    /// to come.
    /// </summary>
    private string Message(Logic.RoundType nextRoundType)
    {
        int rank = model.PlayerRank;
        int score = model.CurrentPlayer.TotalWinnings;

        if (nextRoundType == Logic.RoundType.FinalJeopardy)
        {
            return messageMaker.AfterDoubleJeopardyGoingToFinal(rank, score);
        }

        return messageMaker.AfterJeopardyRound(rank, score);
    }
}
