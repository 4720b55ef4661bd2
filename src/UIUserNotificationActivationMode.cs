/// <summary>
/// Activation modes where Foreground is 0 and Background is 1, written as a bit shift.
/// </summary>
public enum UIUserNotificationActivationMode
{
    UIUserNotificationActivationModeForeground = 0,
    UIUserNotificationActivationModeBackground = 1 << 0
}
