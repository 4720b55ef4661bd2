/// <summary>
/// Context values where Default is 0 and Minimal is 1, written as a bit shift.
/// </summary>
public enum UIUserNotificationActionContext
{
    UIUserNotificationActionContextDefault = 0,
    UIUserNotificationActionContextMinimal = 1 << 0
}
