using UnityEngine;

/// <summary>
/// Holds the personal details the player shared through Facebook sign-in (name, email) with the
/// game's user id, and hands them to the player registration service (SPTNGPII) on Dispatch. The
/// values stay set after a dispatch, until they are set again.
/// </summary>
public static class PIICollector
{
    public static string FirstName { get; set; }

    public static string LastName { get; set; }

    /// <summary>
    /// Optional: Facebook gives it only when the player allowed it.
    /// </summary>
    public static string FacebookEmail { get; set; }

    /// <summary>
    /// The game's user id, as kept in user data.
    /// </summary>
    public static string UserId { get; set; }

    /// <summary>
    /// Registers what is held now. The registration is keyed by email, so nothing is sent without
    /// one. The sender is a component of its own object that outlives scene loads and removes
    /// itself when the registration has finished or failed.
    /// </summary>
    public static void Dispatch()
    {
        if (string.IsNullOrEmpty(FacebookEmail))
        {
            Debug.Log("PIICollector: no email was shared, nothing to register.");
            return;
        }

        SPTNGPII sender = new GameObject("SPTNGPII").AddComponent<SPTNGPII>();
        sender.setEmail(FacebookEmail);
        sender.setFirstName(FirstName ?? string.Empty);
        sender.setLastName(LastName ?? string.Empty);
        sender.setPlayerId(UserId ?? string.Empty);
        sender.setProductVersion(Device.Native.AppVersion);
        sender.Send();
    }
}
