/*
 * Gathers the signed-in player's display name and avatar from Google Play Games, Game Center,
 * Facebook or a guest identity. Names go to AuthenticationStore and the avatar is written as a PNG
 * in the persistent data folder. Facebook data comes from Graph API calls through FB.API. Their
 * callbacks receive null on error or cancellation, and for pictures also on an invalid texture.
 * The BestAuthToken wrappers add the app token when there is no current user access token.
 * GetUserAvatarFromDisk and WriteUserAvatarToDisk share avatarResourceUnavailable: a failed read
 * sets it, so later reads skip the disk until a write clears it.
 */
using Facebook.MiniJSON;
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using Utilities;

public static class AuthenticatedUserSocialDataManager
{
    /// <summary>
    /// The leading slash matters because GetUserAvatarFromDisk concatenates this directly onto
    /// persistentDataPath.
    /// </summary>
    private const string AVATAR_PATH = "/user_avatar.png";
    /// <summary>
    /// Set when the avatar file is missing or does not decode to a valid texture. Only a successful
    /// WriteUserAvatarToDisk clears it.
    /// </summary>
    private static bool avatarResourceUnavailable;
    /// <summary>
    /// Raised after a save, with the user's avatar as a sprite. It is only raised when
    /// Valrovan.Instance and its User exist.
    /// </summary>
    public static Action<Sprite> OnAvatarSaved { get; set; }

    public static string GetGooglePlayGamesAvatarURL()
    {
        return GooglePlayGames.PlayGamesPlatform.Instance.GetUserImageUrl();
    }

    public static Texture2D GetUserAvatarFromDisk()
    {
        // avatarResourceUnavailable flag used to prevent non stop checks for resources that don't exist
        if (avatarResourceUnavailable || !File.Exists(Application.persistentDataPath + AVATAR_PATH))
        {
            // From now on, calls return null without checking the disk again.
            avatarResourceUnavailable = true;
            return null;
        }

        byte[] fileData = File.ReadAllBytes(Application.persistentDataPath + AVATAR_PATH);
        // A 1x1 placeholder that LoadImage resizes to the file's image. Gilbert.TextureIsValid
        // then decides whether the decoded result is usable.
        Texture2D avatar = new Texture2D(1, 1);
        avatar.LoadImage(fileData);

        if (!Gilbert.TextureIsValid(avatar))
        {
            avatarResourceUnavailable = true;
            return null;
        }

        return avatar;
    }

    public static void SetupUserNameFromGooglePlay()
    {
        string name = Social.Active.localUser.userName;
        AuthenticationStore.StorePlayerNameForCredentialType(AuthState.CREDENTIAL_TYPE_PLAY_GAMES, name);
    }

    public static void SetupUserAvatarFromGooglePlay(MonoBehaviour monoBehaviour)
    {
        string avatarUrl = GetGooglePlayGamesAvatarURL();
        // The download runs as a coroutine on the given MonoBehaviour, so that object must stay
        // active until the loaded texture reaches WriteUserAvatarToDisk.
        monoBehaviour.StartCoroutine(ImageLoader.LoadTextureWithCallback(avatarUrl, WriteUserAvatarToDisk));
    }

    public static void SetupAvatarFromGameCenter()
    {
        // WriteUserAvatarToDisk returns early if Gilbert.TextureIsValid rejects this image.
        WriteUserAvatarToDisk(Social.Active.localUser.image);
    }

    public static void SetupUserNameFromGameCenter()
    {
        string name = Social.Active.localUser.userName;
        AuthenticationStore.StorePlayerNameForCredentialType(AuthState.CREDENTIAL_TYPE_GAME_CENTER, name);
    }

    public static void SetupUserNameForGuest()
    {
        // Needs Valrovan.Instance.User to be loaded.
        string uniqueName = "Guest" + Valrovan.Instance.User.Id;
        AuthenticationStore.StorePlayerNameForCredentialType(AuthState.CREDENTIAL_TYPE_UNIQUE_IDENTIFIER, uniqueName);
    }

    public static void SetUserDetailsForAuthenticatedSocialPlatforms()
    {
        // The checks below read the auth state, so it is loaded first. Each platform needs both
        // its own live login and a matching stored credential.
        AuthenticationStore.LoadAuthStateIfNull();

        if (RaltaRa.NativeGamesPlatform.Authenticated && AuthenticationStore.AuthenticatedWithGooglePlayGames)
        {
            SetupUserNameFromGooglePlay();
        }
        if (FB.IsLoggedIn && AuthenticationStore.AuthenticatedWithFacebook)
        {
            FetchAndStoreFbNameAndId();
        }
        if (AuthenticationStore.AuthenticatedAsGuest)
        {
            SetupUserNameForGuest();
        }
    }

    /// <summary>
    /// Adds the app token only when there is no user access token. The callback runs only on
    /// success, so a failed fetch never reaches it.
    /// </summary>
    public static void FetchFbProfilePictureUsingBestAuthToken(string facebookId, UnityAction<Texture2D> fetchedTextureCallback)
    {
        FetchFbProfilePicture(
            facebookId, 
            (picture) =>
            {
                if (picture == null)
                {
                    return;
                }
                fetchedTextureCallback(picture.Texture);
            },
            AccessToken.CurrentAccessToken == null);
    }

    /// <summary>
    /// Unlike the picture wrapper, this always calls back. A failure gives the translated generic
    /// opponent name and an empty last name.
    /// </summary>
    public static void FetchFbUserNameUsingBestAuthToken(string facebookId, UnityAction<string, string> fetchedNameCallback)
    {
        FetchFbUserName(
            facebookId,
            (name) =>
            {
                if (name == null)
                {
                    fetchedNameCallback(TranslationStore.GetTranslation("matchmaking_generic_opponent"), string.Empty);
                }
                else
                {
                    var serializedName = Json.Deserialize(name.RawResult) as IDictionary;
                    // The response must contain both first_name and last_name, because each value
                    // is converted with ToString.
                    fetchedNameCallback(serializedName["first_name"].ToString(), serializedName["last_name"].ToString());
                }
            },
            AccessToken.CurrentAccessToken == null);
    }

    public static void FetchFbProfilePicture(string id, FacebookDelegate<IGraphResult> callback, bool useAppToken = false)
    {
        // A null or empty id calls back with null straight away, and no request is made.
        if (string.IsNullOrEmpty(id))
        {
            callback(null);
            return;
        }

        // The single size setting is used for both width and height, which gives a square image.
        int profilePictureSize = SettingsStore.GetInt("facebook_profile_picture_size_px");

        var parameters = new Dictionary<string, string>();
        parameters["type"] = "square";
        parameters["width"] = profilePictureSize.ToString();
        parameters["height"] = profilePictureSize.ToString();
        if (useAppToken)
        {
            parameters["access_token"] = SettingsStore.GetString("facebook_app_token");
        }

        FB.API(id + "/picture", HttpMethod.GET, picture =>
        {
            // Errors, cancellation and unusable textures all become null, so callers only ever see
            // null or a usable picture.
            if (picture == null || 
                !string.IsNullOrEmpty(picture.Error) || 
                picture.Cancelled ||
                !Gilbert.TextureIsValid(picture.Texture))
            {
                callback(null);
                return;
            }
            callback(picture);
        }, parameters);
    }

    public static void FetchFbUserName(string id, FacebookDelegate<IGraphResult> callback, bool useAppToken = false)
    {
        if (string.IsNullOrEmpty(id))
        {
            callback(null);
            return;
        }

        var parameters = new Dictionary<string, string>();
        // These fields put first_name and last_name into RawResult, where
        // FetchFbUserNameUsingBestAuthToken parses them.
        parameters["fields"] = "name,first_name,last_name";
        if (useAppToken)
        {
            parameters["access_token"] = SettingsStore.GetString("facebook_app_token");
        }

        FB.API(id, HttpMethod.GET, name =>
        {
            if (name == null || 
                !string.IsNullOrEmpty(name.Error) || 
                name.Cancelled)
            {
                callback(null);
                return;
            }
            callback(name);
        }, parameters);
    }

    public static void FetchFbFriendsCount(UnityAction<int> success, UnityAction<string> failure, UnityAction timeout = null)
    {
        FetchFbFriendsData(
            (fbData) => 
            {
                if (!string.IsNullOrEmpty(fbData.Error))
                {
                    failure(fbData.Error);
                    return;
                }
                var deserializedData = Json.Deserialize(fbData.RawResult) as Dictionary<string, object>;
                var allFriendsData = (List<object>)deserializedData["data"];
                // Success receives the length of the response's data array.
                success(allFriendsData.Count);
            },
            timeout
        );
    }

    public static void FetchFbFriendsIds(UnityAction<List<string>> success, UnityAction<string> failure, UnityAction timeout = null)
    {
        FetchFbFriendsData(
            (fbData) =>
            {
                if (!string.IsNullOrEmpty(fbData.Error))
                {
                    failure(fbData.Error);
                    return;
                }
                var deserializedData = Json.Deserialize(fbData.RawResult) as Dictionary<string, object>;
                var allFriendsData = (List<object>)deserializedData["data"];
                var friendsIds = allFriendsData.Map(friendData =>
                {
                    var friendDataDictionary = (Dictionary<string, object>)friendData;
                    object facebookId;
                    // An entry without an "id" maps to an empty string, so the list stays the same
                    // length as the data array.
                    return friendDataDictionary.TryGetValue("id", out facebookId) ? (string)facebookId : string.Empty;
                });
                success(friendsIds);
            },
            timeout
        );
    }

    public static void FetchFbFriendsData(FacebookDelegate<IGraphResult> callback, UnityAction onTimeout = null)
    {
        // The timeout is registered before the request, so it covers the whole call.
        string timeoutReference = TimeoutHelper.Instance.RegisterTimeout(TimeoutHelper.TIMEOUT_FETCH_FB_FRIENDS, () => onTimeout.SafeInvoke());
        var parameters = new Dictionary<string, string>();
        parameters["fields"] = "id";

        FB.API("me/friends", HttpMethod.GET, (igraph) =>
        {
            // Once the timeout has fired it is no longer pending, and this late response is
            // dropped without calling back. Otherwise the timeout is unregistered and the callback
            // runs.
            if (!TimeoutHelper.Instance.TimeoutPending(timeoutReference))
            {
                // We timed out
                return;
            }
            TimeoutHelper.Instance.UnregisterTimeout(timeoutReference);
            callback(igraph);
        }, parameters
        );
    }

    public static void FetchAndStoreFbNameAndId()
    {
        var parameters = new Dictionary<string, string>();
        parameters["fields"] = "id,first_name,last_name,email";

        // Failed or cancelled responses are ignored, with no callback. On success, the names,
        // email and user id go to PIICollector, which is then dispatched, and the formatted name
        // is stored for the Facebook credential.
        FB.API("me", HttpMethod.GET, fbData =>
        {
            if (fbData != null && string.IsNullOrEmpty(fbData.Error) && !fbData.Cancelled)
            {
                var deserializedData = Json.Deserialize(fbData.RawResult) as IDictionary;
                string firstName = deserializedData["first_name"].ToString();
                string lastName = deserializedData["last_name"].ToString();
                string id = deserializedData["id"].ToString();

                PIICollector.FirstName = firstName;
                PIICollector.LastName = lastName;
                // The email entry is only set when the response includes it, so the code checks it
                // before using it.
                if (deserializedData["email"] != null)
                {
                    PIICollector.FacebookEmail = deserializedData["email"].ToString();
                }
                string userId = UserDataStore.GetString("user_id");
                PIICollector.UserId = userId;

                string fLnameFormat = TextFormatter.FirstNameLastInitial(firstName, lastName);
                AuthenticationStore.StorePlayerNameForCredentialType(AuthState.CREDENTIAL_TYPE_FACEBOOK, fLnameFormat);
                PIICollector.Dispatch();

                JeopardyLogger.FacebookConnect(firstName, lastName, id);
            }
        }, parameters);
    }

    public static void FetchFbProfilePictureAndWriteToDisk()
    {
        // Uses the stored Facebook id. Failed fetches never reach WriteUserAvatarToDisk, because
        // the wrapper drops null results.
        FetchFbProfilePictureUsingBestAuthToken(AuthenticationStore.GetFacebookId(), WriteUserAvatarToDisk);
    }

    private static void WriteUserAvatarToDisk(Texture2D avatar)
    {
        if (!Gilbert.TextureIsValid(avatar))
        {
            return;
        }

        byte[] bytes = avatar.EncodeToPNG();
        string avatarPath = Gilbert.PathCombine(Application.persistentDataPath, AVATAR_PATH);
        File.WriteAllBytes(avatarPath, bytes);
        // Sets the no-backup flag through RaltaRa.FileSystem on the written file.
        RaltaRa.FileSystem.SetNoBackupFlag(avatarPath);
        // Clears the flag so the next GetUserAvatarFromDisk reads the new file.
        avatarResourceUnavailable = false;

        if (Valrovan.Instance && Valrovan.Instance.User != null)
        {
            var user = Valrovan.Instance.User;
            // Resets the user's avatar before it is turned into a sprite for OnAvatarSaved.
            user.ResetUserAvatar();
            OnAvatarSaved.SafeInvoke(Gilbert.SpriteFromTexture2D(user.Avatar));
        }
    }
}
