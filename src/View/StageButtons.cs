/*
 * Shows at most one of five serialized labelled buttons for a stage card, chosen by a ButtonType,
 * and returns that button's JButton so the caller can attach an action to it. InitializeForType
 * first deactivates all five buttons and records the type, then hands off to a per-type helper
 * that fills the label and activates its button. The label comes from a callback or a translation
 * key. The level and cost callbacks are only invoked for the types that display them, so callers
 * can pass callbacks that would be costly or invalid for other types.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace View
{
  public class StageButtons : MonoBehaviour
  {
    /// <summary>
    /// None shows no button and yields null. ActiveEvent and ActiveTournament share
    /// specialPlayButton and its text.
    /// </summary>
    public enum ButtonType
    {
      None,
      Locked,
      JourneyMode,
      JourneyModeMostRecentlyUnlocked,
      ActiveEvent,
      ActiveTournament,
      InactiveTournament
    }

    [SerializeField] private JButtonWithLabel journeyPlayButton;
    [SerializeField] private JButtonWithLabel journeyPlayButtonGold;
    [SerializeField] private JButtonWithLabel unlockButton;
    [SerializeField] private JButtonWithLabel specialPlayButton;
    [SerializeField] private JButtonWithLabel viewButton;

    public ButtonType CurrentButtonType { get; private set; }

    /// <summary>
    /// Deactivating all five first stops a button from an earlier call staying visible when the
    /// same instance is reused with another type. Returns null for None or for any value the switch
    /// does not handle.
    /// </summary>
    public JButton InitializeForType(ButtonType buttonType, Func<int> getStageLevelRequirement, Func<Int64> getStageCost)
    {
      journeyPlayButton.gameObject.SetActive(false);
      journeyPlayButtonGold.gameObject.SetActive(false);
      unlockButton.gameObject.SetActive(false);
      specialPlayButton.gameObject.SetActive(false);
      viewButton.gameObject.SetActive(false);

      CurrentButtonType = buttonType;

      switch (buttonType)
      {
        case ButtonType.None:
          return null;
        case ButtonType.Locked:
          return InitializeLocked(getStageLevelRequirement);
        case ButtonType.JourneyMode:
          return InitializeJourneyMode(getStageCost);
        case ButtonType.JourneyModeMostRecentlyUnlocked:
          return InitializeJourneyModeMostRecentlyUnlocked(getStageCost);
        case ButtonType.ActiveEvent:
          return InitializeActiveEvent();
        case ButtonType.ActiveTournament:
          return InitializeActiveTournament();
        case ButtonType.InactiveTournament:
          return InitializeInactiveTournament();
      }

      return null;
    }

    private JButton InitializeLocked(Func<int> getStageLevelRequirement)
    {
      // The requirement is shown as plain digits, so a callback returning 12 gives the label "12".
      unlockButton.Label.text = getStageLevelRequirement().ToString();
      unlockButton.gameObject.SetActive(true);
      return unlockButton.JButton;
    }

    private JButton InitializeJourneyMode(Func<Int64> getStageCost)
    {
      // The cost is passed through TextFormatter.Cash with 2 as its second argument, and the gold
      // variant below formats it the same way.
      journeyPlayButton.Label.text = TextFormatter.Cash(getStageCost(), 2);
      journeyPlayButton.gameObject.SetActive(true);
      return journeyPlayButton.JButton;
    }

    private JButton InitializeJourneyModeMostRecentlyUnlocked(Func<Int64> getStageCost)
    {
      journeyPlayButtonGold.Label.text = TextFormatter.Cash(getStageCost(), 2);
      journeyPlayButtonGold.gameObject.SetActive(true);
      return journeyPlayButtonGold.JButton;
    }

    private JButton InitializeActiveEvent()
    {
      specialPlayButton.Label.text = TranslationStore.GetTranslation("event_stage.play");
      specialPlayButton.gameObject.SetActive(true);
      return specialPlayButton.JButton;
    }

    private JButton InitializeActiveTournament()
    {
      // Uses the same button and translation key as the active-event case, so the two types look
      // identical on screen.
      specialPlayButton.Label.text = TranslationStore.GetTranslation("event_stage.play");
      specialPlayButton.gameObject.SetActive(true);
      return specialPlayButton.JButton;
    }

    private JButton InitializeInactiveTournament()
    {
      // A tournament that is no longer active gets the separate view button and the
      // "event_stage.view_old" text instead of a play button.
      viewButton.Label.text = TranslationStore.GetTranslation("event_stage.view_old");
      viewButton.gameObject.SetActive(true);
      return viewButton.JButton;
    }
  }
}
