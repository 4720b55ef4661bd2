/*
 * Fills a stage header with the stage's name and its correctly answered clue count, spawns an
 * avatar for the current user, and returns the count text it displayed.
 */
using Utilities;
using View;
using UnityEngine;
using UnityEngine.UI;
using Model;
using Stage = Model.Stage;

public class StageMasteryHeader : MonoBehaviour
{
    [SerializeField]
    private Text correctAnswersText;
    
    [SerializeField]
    private Text stageText;

    [SerializeField]
    private GenericAvatarInstantiator avatarInstantiator;

    public string Initialize(Stage stage)
    {
        correctAnswersText.text = stage.Stats.CorrectlyAnsweredClues.ToString();
        stageText.text = stage.Name;

        var avatar = avatarInstantiator.Instantiate();
        var user = Valrovan.Instance.User;
        avatar.Initialize(user, user.PlayerIdentifier, null);

        // The result is the formatted string as shown, not a number.
        return correctAnswersText.text;
    }
}
