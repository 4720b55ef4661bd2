using UnityEngine;
using UnityEngine.UI;
using Utilities;
using View;

/// <summary>
/// Shows the summary for one side: picture, total score and equipped title.
/// </summary>
public class ChallengeHistoryModalAvatar : MonoBehaviour
{
    [SerializeField]
    private Image profilePic;
    [SerializeField]
    private Text score;
    [SerializeField]
    private PrefabInstantiator titleHolderInstantiator;
    
    public void Initialize(Sprite profilePic, int score, string equippedTitle)
    {
        // A null sprite leaves the current image alone, so the prefab placeholder stays visible.
        if (profilePic)
        {
            this.profilePic.sprite = profilePic;
        }

        // The instantiator makes the title holder on the first call and returns the same one when
        // Initialize is called again.
        TitleHolder titleHolder = titleHolderInstantiator.Instantiate<TitleHolder>();
        titleHolder.Initialize(equippedTitle);

        this.score.text = score.ToString();
    }

    public void SetProfilePic(Sprite profilePic)
    {
        this.profilePic.sprite = profilePic;
    }
}
