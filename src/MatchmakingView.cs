/*
 * Drives the matchmaking screen from search to hand-off. Callers fill in the local player's cell,
 * add placeholder cells for opponents, and must call SetActionsAndTransitioner before Finished
 * will do anything. Finished shows the "found" text and, after a short wait, fades the screen out
 * through the transitioner. During the fade it hands control on through the stored hide, continue
 * and destroy actions, in that order.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using View;
using Utilities;

public class MatchmakingView : MonoBehaviour
{
  [SerializeField]
  private Transform matchmakingPlayerParent;

  [SerializeField]
  private GameObject matchmakingPlayerPrefab;

  [SerializeField]
  private MatchmakingPlayer currentPlayer;

  [SerializeField]
  private JButton cancelButton;

  [SerializeField]
  private CanvasGroup canvasGroup;

  [SerializeField]
  private Text text;

  [SerializeField]
  private Image themedBg;

  [SerializeField]
  private PrefabInstantiator winStreakHeaderInstantiator;

  private UnityAction continueAction;

  private UnityAction hideAction;

  private UnityAction destroyAction;

  private Transitioner transitioner;

  bool initialized;

  public void InitializeTheme(IGameTheme theme) {
    themedBg.gameObject.SetActive(theme.ShowBackground());
    theme.SetBackground(themedBg);
    theme.SetBackgroundAdditions(themedBg.transform);
  }

  public void InitializeWinStreakHeader(int winStreak)
  {
    WinStreakHeader header = this.winStreakHeaderInstantiator.Instantiate<WinStreakHeader>();
    header.Initialize(winStreak);
  }

  /// <summary>
  /// Stores the callbacks that Hide later invokes directly. Until this runs, Finished returns false
  /// and the screen stays up.
  /// </summary>
  public void SetActionsAndTransitioner(UnityAction backButtonAction, UnityAction continueAction, UnityAction hideAction, UnityAction destroyAction, Transitioner t, bool cancellable = true)
  {
    transitioner = t;
    cancelButton.SetAction(backButtonAction);
    this.continueAction = continueAction;
    this.hideAction = hideAction;
    this.destroyAction = destroyAction;
    this.cancelButton.gameObject.SetActive(cancellable);
    this.initialized = true;
  }

  public bool Finished(){
    if(!initialized){
      return false;
    }
    cancelButton.gameObject.SetActive(false);
    text.text = TranslationStore.GetTranslation("game.found_opponents");
    // Hide runs 1.5 seconds later, by way of FadeOut.
    StartCoroutine(Gilbert.Wait(1.5f, FadeOut));
    return true;
  }

  public MatchmakingPlayer AddUnfoundPlayer()
  {
    // Placeholder cell. Its MatchmakingPlayer.Start shows the unknown display unless Initialize is
    // called on it first.
    var matchmakingPlayerInstance = Instantiate(matchmakingPlayerPrefab);
    // Passing false keeps the instance's local layout instead of its world position.
    matchmakingPlayerInstance.transform.SetParent(matchmakingPlayerParent, false);
    return matchmakingPlayerInstance.GetComponent<MatchmakingPlayer>();
  }

  public void AddPlayer(string name, int level, Sprite newSprite)
  {
    currentPlayer.Initialize(name, level, newSprite);
  }

  private IEnumerator Hide()
  {
    // Begin(1) returns how long the transition takes. The screen is hidden only once it is fully
    // covered.
    float waitTime = transitioner.Begin(1);
    yield return new WaitForSeconds(waitTime);
    canvasGroup.alpha = 0;
    canvasGroup.blocksRaycasts = false;
    // hideAction runs before continueAction, while the transition still covers the screen.
    hideAction();
    continueAction();
    waitTime = transitioner.Begin(0);
    yield return new WaitForSeconds(waitTime);
    gameObject.SetActive(false);
    destroyAction();
    // This destroys only this component; the GameObject is left inactive.
    Destroy(this);
  }

  private void FadeOut()
  {
    StartCoroutine(Hide());
  }
}
