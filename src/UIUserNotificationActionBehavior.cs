/// <summary>
/// Behaviour values where Default is 0 and TextInput is 1, written as a bit shift.
/// </summary>
public enum UIUserNotificationActionBehavior
{
    UIUserNotificationActionBehaviorDefault = 0,
    UIUserNotificationActionBehaviorTextInput = 1 << 0
}
