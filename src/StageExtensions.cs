using UnityEngine;
using AssetBundles;
using Stage = Model.Stage;

/// <summary>
/// A stage's art: sprites and prefabs by name. A stage with an asset bundle (an event stage)
/// takes them from its bundle first; every stage can also have them in Resources, sprites under
/// Images/Stages/&lt;reference&gt;/&lt;name&gt; and prefabs under
/// Prefabs/Stages/&lt;reference&gt;/&lt;name&gt;. Art a stage does not have is null, unless a
/// method says otherwise.
/// </summary>
public static class StageExtensions
{
    private const string COMMON_CATEGORY_BORDER_PREFAB = "Prefabs/ThemedCategoryBorder";

    /// <summary>
    /// Where the art of one stage is found.
    /// </summary>
    public class StageArtInfo
    {
        public readonly string AssetBundleName;
        public readonly string ImagesPath;
        public readonly string PrefabsPath;

        public StageArtInfo(Stage stage)
        {
            AssetBundleName = string.IsNullOrEmpty(stage.AssetBundleName) ? null : stage.AssetBundleName;
            ImagesPath = Gilbert.PathCombine("Images", "Stages", stage.Reference);
            PrefabsPath = Gilbert.PathCombine("Prefabs", "Stages", stage.Reference);
        }

        public Sprite LoadSprite(string name)
        {
            return Load<Sprite>(ImagesPath, name);
        }

        public Texture2D LoadTexture(string name)
        {
            return Load<Texture2D>(ImagesPath, name);
        }

        public GameObject LoadPrefab(string name)
        {
            return Load<GameObject>(PrefabsPath, name);
        }

        private T Load<T>(string resourcesPath, string name) where T : Object
        {
            T asset = null;
            if (AssetBundleName != null)
            {
                asset = AssetBundleManager.LoadAsset<T>(AssetBundleName, name);
            }
            if (asset == null)
            {
                asset = Resources.Load<T>(Gilbert.PathCombine(resourcesPath, name));
            }
            return asset;
        }
    }

    private static StageArtInfo ArtInfo(this Stage stage)
    {
        return new StageArtInfo(stage);
    }

    /// <summary>
    /// One of the stage's pictures by kind, such as "set", "thumbnail", "background", "podiums",
    /// "monitor", "host", "floor" or "question_mark".
    /// </summary>
    public static Sprite Icon(this Stage stage, string kind)
    {
        return stage.ArtInfo().LoadSprite(kind);
    }

    /// <summary>
    /// The stage's picture in lists and messages, its thumbnail.
    /// </summary>
    public static Sprite Icon(this Stage stage)
    {
        return stage.Icon("thumbnail");
    }

    /// <summary>
    /// The icon of the stage's theme, shown beside event points: the "icon" of its art, the same
    /// asset as its event's icon.
    /// </summary>
    public static Sprite ThemedStageIcon(this Stage stage)
    {
        return stage.Icon("icon");
    }

    /// <summary>
    /// A new sprite of the stage's silhouette texture for the lobby backdrop; the caller destroys
    /// it when done. Null when the stage has no silhouette.
    /// </summary>
    public static Sprite Silhouette(this Stage stage)
    {
        return Gilbert.SpriteFromTexture2D(stage.ArtInfo().LoadTexture("silhouette"));
    }

    /// <summary>
    /// The prefab of the stage's event banner in the lobby ticker.
    /// </summary>
    public static GameObject EventBanner(this Stage stage)
    {
        return stage.ArtInfo().LoadPrefab("event_banner");
    }

    public static Sprite BorderSide(this Stage stage)
    {
        return stage.Icon("border_side");
    }

    public static Sprite BorderTop(this Stage stage)
    {
        return stage.Icon("border_top");
    }

    public static Sprite InGameFloor(this Stage stage)
    {
        return stage.Icon("in_game_floor");
    }

    public static Sprite ThemedBackground(this Stage stage)
    {
        return stage.Icon("themed_background");
    }

    public static Sprite ThemedQuestionCell(this Stage stage)
    {
        return stage.Icon("question_cell");
    }

    /// <summary>
    /// The cell of the category at the given board column, "category_&lt;index&gt;".
    /// </summary>
    public static Sprite ThemedCategoryIcon(this Stage stage, int categoryIndex)
    {
        return stage.Icon("category_" + categoryIndex);
    }

    /// <summary>
    /// The cell of one question of the board, "category_&lt;category&gt;_question_&lt;question&gt;".
    /// </summary>
    public static Sprite ThemedCategoryQuestionIcon(this Stage stage, int categoryIndex, int questionIndex)
    {
        return stage.Icon("category_" + categoryIndex + "_question_" + questionIndex);
    }

    /// <summary>
    /// A new copy of the stage's category border, or of the common border when the stage has
    /// none of its own, so every board gets a border. Null only when neither exists.
    /// </summary>
    public static GameObject InstantiateThemedCategoryBorder(this Stage stage)
    {
        GameObject prefab = stage.ArtInfo().LoadPrefab("category_border");
        if (prefab == null)
        {
            prefab = Resources.Load(COMMON_CATEGORY_BORDER_PREFAB) as GameObject;
        }
        return prefab == null ? null : Object.Instantiate(prefab);
    }

    /// <summary>
    /// A new copy of the stage's extra background pieces; null when the stage has none.
    /// </summary>
    public static GameObject InstantiateThemedBackgroundAdditions(this Stage stage)
    {
        GameObject prefab = stage.ArtInfo().LoadPrefab("background_additions");
        return prefab == null ? null : Object.Instantiate(prefab);
    }

    /// <summary>
    /// The prefab of the stage's animated card content, to be instantiated by the caller; null
    /// when the stage has none.
    /// </summary>
    public static GameObject LoadAnimatablePrefab(Stage stage)
    {
        return stage.ArtInfo().LoadPrefab("animatable");
    }
}
