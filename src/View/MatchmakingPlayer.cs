/*
 * Shows one player cell on the matchmaking screen. A new cell starts with an unknown display until
 * Initialize fills in the name, level, photo, background and title.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Utilities;

namespace View
{
  public class MatchmakingPlayer : MonoBehaviour
  {
    [SerializeField]
    private Text playerName;

    [SerializeField]
    private Text level;

    [SerializeField]
    private Image photo;

    [SerializeField]
    private GameObject checkbox;

    [SerializeField]
    private GameObject unknownDisplay;

    [SerializeField]
    private PrefabInstantiator titleHolderPrefabber;

    [SerializeField]
    private Image cellBackground;

    // Needed to prevent start from overwriting initialize.
    bool initialized = false;

    public void Initialize(string name, int level, Sprite newSprite, bool isOpponent = false, string aiTitle = null)
    {
      unknownDisplay.SetActive(false);

      playerName.gameObject.SetActive(true);
      this.level.gameObject.SetActive(true);
      this.playerName.text = name;
      gameObject.name = name;
      this.level.text = TranslationStore.GetTranslation("level_interpolate", level.ToString());
      this.checkbox.SetActive(true);
      this.photo.sprite = newSprite;

      string path = isOpponent ? "Images/Player/OpponentCellBackground" : "Images/Player/PlayerCellBackground";
      // The cell background is loaded from Resources, using the opponent or player path.
      cellBackground.sprite = Resources.Load<Sprite>(path);

      var titleHolder = titleHolderPrefabber.Instantiate<TitleHolder>();
      if(!isOpponent){
        // The local player shows their active title, while an opponent shows aiTitle.
        titleHolder.Initialize(TitleHelper.GetActive());
      } else {
        titleHolder.Initialize(aiTitle);
      }
      
      initialized = true;
      // Scales the cell to 1.05 and back once, as a pulse that marks the player as found.
      LeanTween.scale(gameObject, new Vector3(1.05f, 1.05f, 1.05f), 0.15f).setLoopPingPong(1);
    }

    private void Start()
    {
      if(initialized)
      {
        return;
      }

      this.checkbox.SetActive(false);
      this.unknownDisplay.SetActive(true);
      this.playerName.gameObject.SetActive(false);
      this.level.gameObject.SetActive(false);
    }
  }
}
