using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An Image filled with a colour gradient instead of a single colour. Goal panels set the gradient
/// of their group.
/// </summary>
public class GradientImage : Image
{
    [SerializeField]
    private Gradient gradient;

    public Gradient Gradient
    {
        get { return gradient; }
        set { gradient = value; }
    }
}
