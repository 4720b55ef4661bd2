/*
 * Holds the scale a card takes in each of the five carousel states; unlike the positions, all five
 * are given directly, taken in top-to-bottom order from offscreen above to offscreen below.
 */
using UnityEngine;

namespace View
{
    public struct CarouselCardStateScales
    {
        public readonly Vector3 Above;
        public readonly Vector3 Middle;
        public readonly Vector3 Below;
        public readonly Vector3 OffscreenAbove;
        public readonly Vector3 OffscreenBelow;

        public CarouselCardStateScales(Vector3 offscreenAbove, Vector3 above, Vector3 middle, Vector3 below, Vector3 offscreenBelow)
        {
            this.Above = above;
            this.Middle = middle;
            this.Below = below;
            this.OffscreenAbove = offscreenAbove;
            this.OffscreenBelow = offscreenBelow;
        }
    }
}
