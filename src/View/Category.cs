/*
 * Shows one category header by storing its model and name, then letting the theme style the
 * background using the sprite first found on it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace View {
  public class Category : MonoBehaviour {
    [SerializeField]
    private Text text;
    [SerializeField]
    private Image background;
    private Sprite defaultSprite;

    public Model.Category CategoryModel { get; private set; }

    public void SetContent (IGameTheme theme, int index, Model.Category categoryModel) {
      CategoryModel = categoryModel;
      text.text = CategoryModel.Name;
      if (defaultSprite == null) {
        defaultSprite = background.sprite;
      }
      theme.SetCategoryCellBackground(CategoryModel, index, defaultSprite, background);
    }
  }
}
