/*
 * Keeps the player's linked login credentials, at most one per credential type, and persists them
 * to UserDataStore under keys formed from the type plus a suffix. Load rebuilds the state from
 * those keys, dropping any type whose id or stored time is missing or whose time cannot be parsed.
 * If nothing survives, Load imports a single credential from the older PlayerPrefs keys. Every
 * public method that changes the dictionary ends in Save, which rewrites the keys for all listed
 * types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utilities;

public class AuthState
{
    /// <summary>
    /// Keyed by credential type. Values hold the id, the player name and the time the credential
    /// was added.
    /// </summary>
    public Dictionary<string, CredentialData> Credentials { get; private set; }

    /// <summary>
    /// Keys from the earlier PlayerPrefs storage. Only MigrateFromPlayerPrefsIfRequired reads and
    /// deletes them.
    /// </summary>
    public const string OLD_TYPE_PREF = "auth_type";
    public const string OLD_ID_PREF = "auth_id";
    public const string OLD_NAME_PREF = "name";
    public const string CREDENTIAL_TYPE_FACEBOOK = "facebook";
    public const string CREDENTIAL_TYPE_GAME_CENTER = "game_center";
    public const string CREDENTIAL_TYPE_PLAY_GAMES = "play_games";
    public const string CREDENTIAL_TYPE_UNIQUE_IDENTIFIER = "unique_identifier";

    /// <summary>
    /// Suffixes appended to a credential type to form UserDataStore keys; for example, "facebook" +
    /// "_id" gives "facebook_id".
    /// </summary>
    private const string ID_USERDATA = "_id";
    private const string NAME_USERDATA = "_player_name";
    private const string CREDENTIAL_TIME_ADDED_USERDATA = "_credential_time_added";

    /// <summary>
    /// The types Load reads and Save writes, in this order. A type missing from this list is
    /// neither loaded nor saved.
    /// </summary>
    public static readonly List<string> CredentialTypes = new List<string> 
    { 
        CREDENTIAL_TYPE_FACEBOOK,
        CREDENTIAL_TYPE_GAME_CENTER,
        CREDENTIAL_TYPE_PLAY_GAMES,
        CREDENTIAL_TYPE_UNIQUE_IDENTIFIER
    };

    public bool Authenticated
    {
        get
        {
            return Credentials.Count > 0;
        }
    }

    /// <summary>
    /// Only the three social types map to a platform name. The unique identifier type and any
    /// unknown type get the "na" translation.
    /// </summary>
    public static string GetTranslationForCredentialType(string credentialType)
    {
        switch (credentialType)
        {
            case CREDENTIAL_TYPE_FACEBOOK:
                return SocialPlatform.Facebook.Name();
            case CREDENTIAL_TYPE_GAME_CENTER:
                return SocialPlatform.GameCenter.Name();
            case CREDENTIAL_TYPE_PLAY_GAMES:
                return SocialPlatform.GooglePlay.Name();
            default:
                return TranslationStore.GetTranslation("na");
        }
    }

    public AuthState()
    {
        Credentials = new Dictionary<string, CredentialData>();
    }

    public static AuthState Load()
    {
        var authState = new AuthState();

        foreach(string credentialType in CredentialTypes)
        {
            string credentialId = UserDataStore.GetString(credentialType + ID_USERDATA, string.Empty);
            if (string.IsNullOrEmpty(credentialId))
            {
                // No credential available
                continue;
            }

            // A credential that has an id but no stored time is dropped in the same way as one
            // with no id.
            string timeAddedString = UserDataStore.GetString(credentialType + CREDENTIAL_TIME_ADDED_USERDATA, string.Empty);
            if (string.IsNullOrEmpty(timeAddedString))
            {
                // No credential available
                continue;
            }

            DateTime timeAdded;
            try
            {
                // Save writes the time as milliseconds since the epoch in text form. long.Parse
                // throws on non-numeric or overflowing text, and the catch drops only this
                // credential.
                timeAdded = SystemTime.ConvertMillisToDateTimeUtc(long.Parse(timeAddedString));
            }
            catch (Exception)
            {
                // Something went wrong when loading credential time added, abandon credential
                continue;
            }

            string playerName = UserDataStore.GetString(credentialType + NAME_USERDATA, string.Empty);

            authState.AddCredentialFromDisk(credentialType, credentialId, playerName, timeAdded);
        }

        // Migration runs only when no credential came from disk, so the old PlayerPrefs values
        // never override saved credentials.
        if (authState.Authenticated)
        {
            return authState;
        }

        authState.MigrateFromPlayerPrefsIfRequired();
        return authState;
    }

    /// <summary>
    /// Stamps the credential with SystemTime.Now. A type that is already present is silently
    /// ignored, so replacing a credential needs RemoveCredential first.
    /// </summary>
    public void AddNewCredential(string credentialType, string credentialId, string playerName = "")
    {
        if (Credentials.ContainsKey(credentialType))
        {
            // You cannot add multiple credentials of the same type, you must remove the old one first
            return;
        }

        DateTime now = SystemTime.Now;

        if (string.IsNullOrEmpty(playerName))
        {
            Credentials[credentialType] = new CredentialData(credentialId, now);
        }
        else
        {
            Credentials[credentialType] = new CredentialData(credentialId, now, playerName);
        }

        Save();
    }

    public void SetPlayerNameForCredentialType(string credentialType, string playerName)
    {
        if (!Credentials.ContainsKey(credentialType))
        {
            return;
        }
        Credentials[credentialType].SetPlayerName(playerName);
        Save();
    }

    /// <summary>
    /// Returns null both when there is no credential of this type and when its name is empty, so
    /// callers only need to check for null.
    /// </summary>
    public string TryToGetPlayerNameForCredentialType(string credentialType)
    {
        string playerName = null;
        if (Credentials.ContainsKey(credentialType))
        {
            playerName = Credentials[credentialType].PlayerName;
        }
        if (string.IsNullOrEmpty(playerName))
        {
            return null;
        }
        return playerName;
    }

    public void RemoveCredential(string credentialType)
    {
        if (!Credentials.ContainsKey(credentialType))
        {
            // Cannot remove a credential if we don't have one
            return;
        }

        Credentials.Remove(credentialType);
        Save();
    }

    public void RemoveAllCredentials()
    {
        // Saving an empty dictionary writes empty strings for every type, which Load then treats
        // as no credential.
        Credentials = new Dictionary<string, CredentialData>();
        Save();
    }

    /// <summary>
    /// Returns an empty string when not authenticated. The strict comparison keeps the first type
    /// found among equal times, and a credential not added after Gilbert.Epoch never wins. For
    /// example, facebook added at T1 and play_games added at a later T2 gives "play_games".
    /// </summary>
    public string GetMostRecentCredential()
    {
        if (!Authenticated)
        {
            return string.Empty;
        }

        string mostRecentCredentialType = string.Empty;
        DateTime mostRecentTime = Gilbert.Epoch;

        foreach (KeyValuePair<string, CredentialData> credentialTypeToData in Credentials)
        {
            if (credentialTypeToData.Value.TimeAdded > mostRecentTime)
            {
                mostRecentTime = credentialTypeToData.Value.TimeAdded;
                mostRecentCredentialType = credentialTypeToData.Key;
            }
        }

        return mostRecentCredentialType;
    }

    public bool AuthenticatedWithTypeAndIdentifier(string credentialType, string credentialIdentifier)
    {
        CredentialData credential;
        // TryGetValue leaves credential null for a missing type, so the check returns false
        // instead of throwing.
        Credentials.TryGetValue(credentialType, out credential);

        return credential != null && credential.CredentialId == credentialIdentifier;
    }

    /// <summary>
    /// Works like AddNewCredential but keeps the stored time and does not call Save, because Load
    /// is reading back the same values Save would write.
    /// </summary>
    private void AddCredentialFromDisk(string credentialType, string credentialId, string playerName, DateTime timeAdded)
    {
        if (Credentials.ContainsKey(credentialType))
        {
            // You cannot add multiple credentials of the same type, you must remove the old one first
            return;
        }

        if (string.IsNullOrEmpty(playerName))
        {
            Credentials[credentialType] = new CredentialData(credentialId, timeAdded);
        }
        else
        {
            Credentials[credentialType] = new CredentialData(credentialId, timeAdded, playerName);
        }
    }

    /// <summary>
    /// Writes three keys for each listed type. Absent types get empty strings, so a removed
    /// credential is cleared on disk.
    /// </summary>
    private void Save()
    {
        foreach (string credentialType in CredentialTypes)
        {
            string credentialId = string.Empty;
            string playerName = string.Empty;
            string timeAdded = string.Empty;
            if (Credentials.ContainsKey(credentialType))
            {
                credentialId = Credentials[credentialType].CredentialId;
                playerName = Credentials[credentialType].PlayerName;
                timeAdded = Credentials[credentialType].TimeAdded.MillisecondsSinceEpoch().ToString();
            }

            UserDataStore.Set(credentialType + ID_USERDATA, credentialId);
            UserDataStore.Set(credentialType + NAME_USERDATA, playerName);
            UserDataStore.Set(credentialType + CREDENTIAL_TIME_ADDED_USERDATA, timeAdded);
        }
    }

    /// <summary>
    /// Imports only when both the old type and the old id are set, then deletes those keys, so a
    /// later Load finds nothing left to migrate.
    /// </summary>
    private void MigrateFromPlayerPrefsIfRequired()
    {
        string type = PlayerPrefs.GetString(OLD_TYPE_PREF, string.Empty);
        string id = PlayerPrefs.GetString(OLD_ID_PREF, string.Empty);
        string name = PlayerPrefs.GetString(OLD_NAME_PREF, string.Empty);

        if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(id))
        {
            return;
        }

        // The credential is saved with the current time and no name. The name is set afterwards
        // through SetPlayerNameForCredentialType, which saves a second time.
        AddNewCredential(type, id, string.Empty);

        PlayerPrefs.DeleteKey(OLD_TYPE_PREF);
        PlayerPrefs.DeleteKey(OLD_ID_PREF);

        // When no old name exists, OLD_NAME_PREF is left untouched.
        if (string.IsNullOrEmpty(name))
        {
            // If we didn't store a player name for this previous type, return
            return;
        }

        SetPlayerNameForCredentialType(type, name);
        PlayerPrefs.DeleteKey(OLD_NAME_PREF);
    }
}
