/*
 * Instantiates a stage list sub view prefab and applies a carousel layout configured in the
 * inspector. Initialize<T> passes the layout only when the instantiated object's component of type
 * T is a StageListSubView; otherwise the object is left unconfigured.
 */
using UnityEngine;

namespace Utilities
{
  /// <summary>
  /// Instantiates a StageListSubView with the specified carousel layout.
  /// </summary>
  public class StageListSubViewInstantiator : PrefabInstantiator
  {
      /// <summary>
      /// Carousel card positions for the above, middle and below slots; they are combined into
      /// CarouselCardStatePositions.
      /// </summary>
      [SerializeField] private float carouselCardPositionAbove;
      [SerializeField] private float carouselCardPositionMiddle;
      [SerializeField] private float carouselCardPositionBelow;
      /// <summary>
      /// Card scales for five states, including the offscreen states above and below the visible
      /// three; they are passed in that order to CarouselCardStateScales.
      /// </summary>
      [SerializeField] private Vector3 carouselCardScaleOffscreenAbove;
      [SerializeField] private Vector3 carouselCardScaleAbove;
      [SerializeField] private Vector3 carouselCardScaleMiddle;
      [SerializeField] private Vector3 carouselCardScaleBelow;
      [SerializeField] private Vector3 carouselCardScaleOffscreenBelow;
      [SerializeField] private bool showBackButton;

    /// <summary>
    /// Initializes the sub view with its layout.
    /// </summary>
    /// <typeparam name="T">Component type of the instantiated object (StageListSubView).</typeparam>
    public override void Initialize<T>()
    {
      // GetComponent<T> returns whatever component of type T the instance has; the type check
      // below skips layout for anything that is not a StageListSubView.
      T component = InstantiatedObject.GetComponent<T>();
      if (component is View.StageListSubView)
      {
        (component as View.StageListSubView).InitializeLayout(new View.CarouselCardStatePositions(this.carouselCardPositionAbove,
                                                      this.carouselCardPositionMiddle, this.carouselCardPositionBelow),
                                                      
                                                              new View.CarouselCardStateScales(this.carouselCardScaleOffscreenAbove,
                                                                                        this.carouselCardScaleAbove,
                                                                                        this.carouselCardScaleMiddle,
                                                                                        this.carouselCardScaleBelow,
                                                                                        this.carouselCardScaleOffscreenBelow),
                                                              this.showBackButton);
      }
    }
  }
}
