/*
 * Blocks game UI input while a Swrve message is shown, makes its background transparent, and
 * restores input on dismiss.
 */
using SwrveUnity.Messaging;

public class SwrveGlobalMessageListener : ISwrveMessageListener {

  public void OnShow(SwrveMessageFormat format) {
      UIInput.Disable();
      format.Message.BackgroundAlpha = 0f;
  }

  public void OnShowing(SwrveMessageFormat format) {}

  public void OnDismiss(SwrveMessageFormat format) {
      UIInput.Enable();
  }

}
