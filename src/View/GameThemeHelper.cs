/*
 * Applies a stage's themed art to UI objects: floor and background sprites, optional background
 * additions, and a category border placed in a container.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilities;
using Model;

namespace View
{
  public static class GameThemeHelper
  {
    public static void SetFloorSprite(Model.Stage stage, Image floor){
      floor.sprite = stage.InGameFloor();
    }

    public static void SetBackground(Model.Stage stage, Image background){
      background.sprite = stage.ThemedBackground();
    }

    public static void SetBackgroundAdditions(Model.Stage stage, Transform container){
      GameObject additions = stage.InstantiateThemedBackgroundAdditions();
      // The stage may return no additions. In that case the container is left unchanged.
      if(additions)
      {
        PrefabHelper.SetParent(additions, container.gameObject, false, false);
      }
    }

    public static GameObject SetupThemedCategoryBorder(Model.Stage stage, GameObject borderContainer){
      var themedBorder = stage.InstantiateThemedCategoryBorder();
      // Keeps the border's local layout under the container. The container is activated so the
      // border shows, and the instance is returned to the caller.
      themedBorder.transform.SetParent(borderContainer.transform, false);
      borderContainer.SetActive(true);
      return themedBorder;  
    }
  }
}
