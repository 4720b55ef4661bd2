using UnityEngine.UI;

/// <summary>
/// An Image whose shape (rounded corners, borders) is set up in the prefab. Code only tints it
/// through color, as any Image.
/// </summary>
public class FlexibleImage : Image
{
}
