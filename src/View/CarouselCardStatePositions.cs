/*
 * Holds the vertical target position a card takes in each carousel state, built from three
 * on-screen values.
 */
namespace View
{
    public struct CarouselCardStatePositions
    {
        public readonly float Above;
        public readonly float Middle;
        public readonly float Below;
        public readonly float OffscreenAbove;
        public readonly float OffscreenBelow;

        public CarouselCardStatePositions(float above, float middle, float below)
        {
            this.Above = above;
            this.Middle = middle;
            this.Below = below;

            // Offscreen positions are twice the neighbouring ones, so above 300 and below -300
            // give 600 and -600.
            this.OffscreenAbove = above * 2;
            this.OffscreenBelow = below * 2;
        }
    }
}
