/*
 * Shows the player's level and a grid of achievement title buttons, two per row. Initialize must
 * run first. It sets the level text and creates empty shell buttons. Their count is all titles,
 * minus those that need daily goals while that feature is off, minus unobtainable titles, plus
 * unobtainable ones the player already owns. Each time the panel is about to gain focus,
 * PreFocusIn clears the stored unseen-titles flag. It then fills the shells in order: owned titles
 * first, then obtainable unowned ones. Update polls that flag every frame to show or hide the nav
 * cell's "!" bubble.
 */
using System;
using System.Collections.Generic;
using Model;
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using View;

public class RewardsPanel : Panel
{

  #region Properties

  /// <summary>
  /// Number of title buttons each row holder gets; the row count is the title count divided by
  /// this, rounded up.
  /// </summary>
  private const int ACHIEVEMENTS_PER_ROW = 2;
  [SerializeField] private MultiPrefabInstantiator achievementsRowContainer;
  [SerializeField] private Text playerLevelText;
  /// <summary>
  /// Shell buttons are created once in Initialize and filled by index in PopulateTitles. The list
  /// stays null until Initialize runs, which HideAchievementTitleButtonInfoBubbles guards against.
  /// </summary>
  private List<AchievementTitleButton> instantiatedTitles;

  #endregion


  #region Lifecycle

  public void Initialize(User user, UnityEngine.Events.UnityAction showClickAnywhereModal, UnityEngine.Events.UnityAction hideClickAnywhereModal)
  {
    playerLevelText.text = TranslationStore.GetTranslation("level_interpolate", user.Level.ToString());
    InstantiateShellTitles(showClickAnywhereModal, hideClickAnywhereModal);

  }

  public override void PreFocusIn()
  {
    // Opening the panel counts as seeing the titles, so clearing the flag here lets the next
    // Update hide the nav bubble.
    UserDataStore.Set("unseen_titles", false);
    PopulateTitles();
  }

  public void HideAchievementTitleButtonInfoBubbles()
  {
    if(instantiatedTitles == null)
      return;

    instantiatedTitles.ForEach(title => title.HideInfoBubble());
  }

  #endregion


  #region Update

  private void Update()
  {
    // Polled every frame, so the bubble follows the stored flag whichever code sets it.
    UpdateNotificationIcon(UserDataStore.GetBool("unseen_titles", false));
  }

  #endregion


  #region Views

  private void InstantiateShellTitles(UnityEngine.Events.UnityAction showClickAnywhereModal, UnityEngine.Events.UnityAction hideClickAnywhereModal)
  {

    instantiatedTitles = new List<AchievementTitleButton>();

    // Example: 9 titles, with 1 needing daily goals while that feature is off, gives 8. Two
    // unobtainable titles bring it to 6, and 1 of those being owned brings it to 7. That builds 4
    // rows, and the last row holds one button: index 6 passes the check, index 7 does not.
    int numberOfTitles = TitleHelper.AllTitles().Filter(title => !(TitleHelper.TitleRequiresGoals(title) && Feature.Disabled("daily_goals"))).Count;

    List<Item> unobtainable = TitleHelper.UnobtainableTitles();
    numberOfTitles -= unobtainable.Count;
    numberOfTitles += TitleHelper.OwnedTitles().Filter(title => unobtainable.Contains(title)).Count;

    int rowCount = Mathf.CeilToInt(((float)numberOfTitles) / ((float)ACHIEVEMENTS_PER_ROW));
    for (int x = 0; x < rowCount; x++)
    {
      var row = achievementsRowContainer.InstantiateOneOfMany<AchievementRowHolder>();

      for (int y = 0; y < ACHIEVEMENTS_PER_ROW; y++)
      {
        int index = (x * ACHIEVEMENTS_PER_ROW) + y;
        if (index < numberOfTitles)
        {
          // Every button gets RefreshAll, so an action on any one title refreshes all of them.
          AchievementTitleButton title = row.InstantiateAchievementTitle(RefreshAll, showClickAnywhereModal, hideClickAnywhereModal);
          instantiatedTitles.Add(title);
        }
      }
    }
  }

  private void UpdateNotificationIcon(bool show)
  {
    if(NavCell == null)
      return;


    if (show)
    {
      NavCell.SetNotificationBubble("!");
    }
    else
    {
      NavCell.HideNotificationBubble();
    }
  }

  private void RefreshAll()
  {
    instantiatedTitles.ForEach(achievement => achievement.Refresh());
  }


  /// <summary>
  /// For now we'll just populate all the shell titles with owned
  /// titles first, then unowned.
  ///
  /// This method assumes that there are enough shell titles
  /// to fill all the titles, but if that's not eventually the case, we'll probably need to assess whether to delete the remaining
  /// title prefabs on the screen.
  /// </summary>
  private void PopulateTitles()
  {
    List<Item> titles = new List<Item>();
    foreach (Item owned in TitleHelper.OwnedTitles())
    {
      if (Feature.Disabled("daily_goals") && TitleHelper.TitleRequiresGoals(owned)) continue;
      titles.Add(owned);
    }

    foreach (Item unowned in TitleHelper.UnownedTitles())
    {
      if (Feature.Disabled("daily_goals") && TitleHelper.TitleRequiresGoals(unowned)) continue;
      if (!TitleHelper.CheckTitleIsObtainable(unowned)) continue;
      titles.Add(unowned);
    }

    // Populate all achievements...
    for (int index = 0; index < titles.Count; index++)
    {
      // Buttons are matched to titles by position, so owned titles fill the first buttons and
      // unowned ones follow.
      instantiatedTitles[index].PopulateContent(titles[index].Reference, TitleHelper.GetOwnedStatusOfTitle(titles[index].Reference));
    }
  }

  #endregion


}
