using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An Image with rounded corners, one radius per corner. Lists round only the corners at their
/// ends, so rows set the radii from their position.
/// </summary>
public class FlexibleImageLite : Image
{
    /// <summary>
    /// Corner radii in pixels: x top-left, y top-right, z bottom-right, w bottom-left.
    /// </summary>
    [SerializeField]
    private Vector4 borderRadii;

    public Vector4 BorderRadii
    {
        get { return borderRadii; }
        set
        {
            // A negative radius has no meaning; it is treated as a square corner.
            borderRadii = new Vector4(Mathf.Max(0f, value.x), Mathf.Max(0f, value.y),
                Mathf.Max(0f, value.z), Mathf.Max(0f, value.w));
        }
    }
}
