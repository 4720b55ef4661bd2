/*
 * Shifts a card's position state one step when the stack of cards moves up or down. Cards on
 * screen move one slot in that direction, while an offscreen card comes into view only if its
 * index is two away from the current middle index, and states not handled keep their value.
 */
using Model;
using View;

namespace Utilities
{
  public static class CardStateHelper
  {
    public static CardState MoveStateUp(CardState state, int cardIndex, int currentMiddleIndex)
    {
      CardState newState = state;
      switch (state)
      {
        case CardState.Above:
          newState = CardState.OffscreenAbove;
          break;
        case CardState.Middle:
          newState = CardState.Above;
          break;
        case CardState.Below:
          newState = CardState.Middle;
          break;
        case CardState.OffscreenBelow:
          // With middle index 5, only card 3 goes from OffscreenBelow to Below.
          if (cardIndex == currentMiddleIndex - 2)
          {
            newState = CardState.Below;
          }
          break;
      }

      return newState;
    }

    public static CardState MoveStateDown(CardState state, int cardIndex, int currentMiddleIndex)
    {
      CardState newState = state;
      switch (state)
      {
        case CardState.Above:
          newState = CardState.Middle;
          break;
        case CardState.Middle:
          newState = CardState.Below;
          break;
        case CardState.Below:
          newState = CardState.OffscreenBelow;
          break;
        case CardState.OffscreenAbove:
          if (cardIndex == currentMiddleIndex + 2)
          {
            newState = CardState.Above;
          }
          break;
      }

      return newState;
    }
  }
}
