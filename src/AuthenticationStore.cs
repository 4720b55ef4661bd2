/*
 * Keeps track of which sign-in credentials (Facebook, native games platform / Play Games, guest
 * identifier) are linked to the player's account, and of the server auth token saved in
 * PlayerPrefs. Load records callbacks, waits for the Facebook SDK to initialise, then
 * AuthenticateWithProviders restores the token and credential state from disk; SetupToken fires
 * the success callback. The interactive Authenticate* methods post an AuthRequest to
 * /api/create_account. HandleServerResponse then stores the token and parks the credential in
 * pendingSignInCredential until UpdateAuthStateAfterSignIn merges it into a reloaded AuthState.
 * The *Standalone variants only collect an identifier and provider params and hand them to the
 * caller. Many members read the static state directly and assume Load or LoadAuthStateIfNull has
 * already run.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Fabric.Crashlytics;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;
using RaltaRa.LitJson;
using Model;
using RaltaRa;
using UnityEngine;
using UnityEngine.SocialPlatforms;


public static class AuthenticationStore
{
    /// <summary>
    /// Outcome passed to the callbacks of the server-backed Authenticate* methods; Cancelled is
    /// produced only when the Facebook login dialog is cancelled.
    /// </summary>
    public enum AuthenticationStatus
    {
        SuccessfullyFetchedExistingUser,
        SuccessfullyCreatedNewUser,
        Cancelled,
        Failed
    }

    /// <summary>
    /// JSON body posted to /api/create_account; the aliases map each property to its snake_case
    /// key.
    /// </summary>
    public class AuthRequest
    {
        [JsonAlias("credential_type")]
        public string CredentialType { get; set; }

        [JsonAlias("credential_identifier")]
        public string CredentialIdentifier { get; set; }

        [JsonAlias("credential_params")]
        public Dictionary<string, object> CredentialParams { get; set; }
        
        public AuthRequest()
        {
            // Created up front so callers can assign keys without a null check: Facebook adds
            // "access_token", Play Games adds "auth_code", and the guest request sends it empty.
            CredentialParams = new Dictionary<string, object>();
        }
    }

    /// <summary>
    /// Parsed from the create_account response body; NewUser chooses between the two success
    /// statuses.
    /// </summary>
    public class AuthResponse
    {
        [JsonAlias("token")]
        public string Token { get; set; }

        [JsonAlias("id")]
        public int UserId { get; set; }

        [JsonAlias("new_user")]
        public bool NewUser { get; set; }
    }

    public static Action<string> OnUserNameUpdate { get; set; }

    public static Action OnCredentialUpdate { get; set; }

    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this needs a token in Settings plus either a loaded,
    /// authenticated state or a pending credential. The pending credential is what makes it true
    /// right after a server sign-in, before UpdateAuthStateAfterSignIn runs.
    /// </summary>
    public static bool IsAuthenticated
    {
        get
        {
            var hasAuthToken = Settings.Instance.AuthToken != null;
            return (hasAuthToken && (state != null && state.Authenticated || pendingSignInCredential.HasValue));
        }
    }

    /// <summary>
    /// This and the Authenticated* properties below read state without loading it, so they throw if
    /// called before state exists.
    /// </summary>
    public static List<string> CredentialTypes
    {
        get { return new List<string>(state.Credentials.Keys); }
    }

    public static bool AuthenticatedWithGameCenter
    {
        get { return state.Credentials.ContainsKey("game_center"); }
    }

    public static bool AuthenticatedWithGooglePlayGames
    {
        get { return state.Credentials.ContainsKey("play_games"); }
    }

    public static bool AuthenticatedWithFacebook
    {
        get { return state.Credentials.ContainsKey("facebook"); }
    }
    
    public static bool AuthenticatedAsGuest
    {
        get { return state.Credentials.ContainsKey("unique_identifier"); }
    }

    /// <summary>
    /// True only when the guest identifier is the sole credential; guest plus facebook gives two
    /// keys and returns false.
    /// </summary>
    public static bool AuthenticatedAsGuestOnly
    {
        get { return AuthenticatedAsGuest && state.Credentials.Keys.Count == 1; }
    }

    /// <summary>
    /// Reflects the live Facebook SDK session, whereas AuthenticatedWithFacebook checks stored
    /// credentials.
    /// </summary>
    public static bool LoggedInWithFacebook
    {
        get { return FB.IsLoggedIn; }
    }

    /// <summary>
    /// Returns null when no facebook credential is stored.
    /// </summary>
    public static string GetFacebookId()
    {
        if (!AuthenticatedWithFacebook)
        {
            return null;
        }
        return state.Credentials["facebook"].CredentialId;
    }

    public static string GetMostRecentCredential()
    {
        LoadAuthStateIfNull();
        return state.GetMostRecentCredential();
    }

    public static bool AuthenticatedWithTypeAndIdentifier(string credentialType, string credentialIdentifier)
    {
        LoadAuthStateIfNull();
        return state.AuthenticatedWithTypeAndIdentifier(credentialType, credentialIdentifier);
    }

    /// <summary>
    /// Walks CREDENTIALS_BY_NAME_PRIORITY and returns the first stored non-null name. For example,
    /// if there is no facebook name but a play_games name exists, the play_games name wins; with no
    /// names at all it falls back to the fixed default.
    /// </summary>
    public static string GetBestUserName()
    {
        LoadAuthStateIfNull();
        foreach (var credentialType in CREDENTIALS_BY_NAME_PRIORITY)
        {
            var name = state.TryToGetPlayerNameForCredentialType(credentialType);
            if (name != null)
            {
                return name;
            }
        }
        return "Player 1";
    }

    /// <summary>
    /// After the reset, starts loading from the first credential in priority order that is both
    /// stored and usable right now, then returns. If none qualify, the default avatar stays.
    /// </summary>
    public static void SetBestAvatar()
    {
        LoadAuthStateIfNull();
        // Reset the avatar to the default so it doesn't just hang there
        if (Valrovan.Instance && Valrovan.Instance.User != null)
        {
            Valrovan.Instance.User.ResetUserAvatar();
        }
        foreach (var credentialType in CREDENTIALS_BY_NAME_PRIORITY)
        {
            if (!state.Credentials.ContainsKey(credentialType)) continue;

            switch (credentialType)
            {
                case "facebook":
                    if(AuthenticatedWithFacebook)
                    {
                        AuthenticatedUserSocialDataManager.FetchFbProfilePictureAndWriteToDisk();
                        return;
                    }
                    break;
                case "game_center":
                    // Game Center also needs the native platform to be signed in at the moment;
                    // otherwise the loop moves on to later types.
                    if(RaltaRa.NativeGamesPlatform.Authenticated && AuthenticatedWithGameCenter)
                    {
                        AuthenticatedUserSocialDataManager.SetupAvatarFromGameCenter();
                        return;
                    }
                    break;
                case "play_games":
                    // Play Games also needs a live Valrovan instance, because the avatar setup is
                    // given that instance.
                    if(RaltaRa.NativeGamesPlatform.Authenticated && AuthenticatedWithGooglePlayGames && Valrovan.Instance)
                    {
                        AuthenticatedUserSocialDataManager.SetupUserAvatarFromGooglePlay(Valrovan.Instance);
                        return;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Needs state to be non-null. The event is raised with the user's current Name rather than
    /// with playerName.
    /// </summary>
    public static void StorePlayerNameForCredentialType(string credentialType, string playerName)
    {
        state.SetPlayerNameForCredentialType(credentialType, playerName);
        // Reset the user name in the top bar
        if (Valrovan.Instance && Valrovan.Instance.User != null)
        {
            OnUserNameUpdate.SafeInvoke(Valrovan.Instance.User.Name);
        }
    }

    /// <summary>
    /// Removes one credential but keeps the auth token. The avatar is picked again because the
    /// removed credential may have been its source.
    /// </summary>
    public static void SignOutOfAccount(string credentialType)
    {
        state.RemoveCredential(credentialType);
        SetBestAvatar();
        if(OnCredentialUpdate != null) OnCredentialUpdate();
        // Reset the user name in the top bar
        if (Valrovan.Instance && Valrovan.Instance.User != null)
        {
            OnUserNameUpdate.SafeInvoke(Valrovan.Instance.User.Name);
        }
    }

    /// <summary>
    /// SetupToken(null) clears the token in Settings and in memory and clears the Crashlytics
    /// identifier. DeleteAuthInfo then wipes the prefs and the stored credentials, and a fresh
    /// empty state replaces the old one.
    /// </summary>
    public static void SignOutOfAllAccounts()
    {
        SetupToken(null);
        DeleteAuthInfo();
        state = new AuthState();
    }
    
    /// <summary>
    /// A credential the server has accepted but that has not yet been added to state.
    /// </summary>
    private struct PendingCredential
    {
        public readonly string CredentialType;
        public readonly string CredentialId;

        public PendingCredential(string credentialType, string credentialId)
        {
            CredentialType = credentialType;
            CredentialId = credentialId;
        }
    }

    /// <summary>
    /// Requested at every Facebook login and required in full by ValidateFacebookPermissions.
    /// </summary>
    private static readonly List<string> REQUIRED_FACEBOOK_PERMISSIONS =
        new List<string> { "public_profile", "email", "user_friends" };

    /// <summary>
    /// Priority order shared by GetBestUserName and SetBestAvatar.
    /// </summary>
    private static readonly string[] CREDENTIALS_BY_NAME_PRIORITY =
        {"facebook", "play_games", "game_center", "unique_identifier"};

    /// <summary>
    /// PlayerPrefs keys; OLD_USER_ID_PREF receives the previous user id when switching accounts.
    /// </summary>
    public const string OLD_USER_ID_PREF = "old_user_id";
    private const string TOKEN_PREF = "auth_token";
    private const string ENVIRONMENT_PREF = "auth_environment";

    /// <summary>
    /// Set by HandleServerResponse, consumed and cleared by UpdateAuthStateAfterSignIn.
    /// </summary>
    private static PendingCredential? pendingSignInCredential = null;
    /// <summary>
    /// Set by Load; TriggerSuccess calls this at most once and then clears both callbacks.
    /// </summary>
    private static Action successCallback;
    private static Action failureCallback;

    private static AuthState state;
    /// <summary>
    /// Mirrors Settings.Instance.AuthToken; TriggerSuccess requires it to be non-null.
    /// </summary>
    private static string authToken;

    /// <summary>
    /// Replaces any earlier callbacks. Provider authentication waits for FB.Init because it may
    /// check Facebook login and permissions.
    /// </summary>
    public static void Load(Action success = null, Action failure = null)
    {
        successCallback = success;
        failureCallback = failure;

        if (FB.IsInitialized)
        {
            AuthenticateWithProviders();
        }
        else
        {
            FB.Init(AuthenticateWithProviders);
        }
    }

    /// <summary>
    /// All three must hold: Play Games reports authenticated, the local user has a name, and an
    /// avatar URL is available.
    /// </summary>
    public static bool ValidateGooglePlayGamesAuth()
    {
        return GooglePlayGames.PlayGamesPlatform.Instance.IsAuthenticated() &&
               !string.IsNullOrEmpty(Social.Active.localUser.userName) &&
               !string.IsNullOrEmpty(AuthenticatedUserSocialDataManager.GetGooglePlayGamesAvatarURL());
    }

    /// <summary>
    /// Fixed false, so it never turns a failed sign-in into a success in
    /// AuthenticateGamePlatformStandalone.
    /// </summary>
    public static bool ValidateGameCenterAuth()
    {
        return false;
    }

    /// <summary>
    /// Checks run in order: Play Games validation, native sign-in, a stored credential for this
    /// device's platform type, and finally a stored id equal to the live platform user id.
    /// </summary>
    public static bool ValidateLocalGamePlatformMatchesAuth()
    {
        if (!ValidateGooglePlayGamesAuth())
        {
            return false;
        }

        if (!NativeGamesPlatform.Authenticated)
        {
            return false;
        }

        string deviceGamePlatformCredentialType = StandaloneAuthenticationHelper
            .GetDeviceGamePlatformCredentialType();
        if (!state.Credentials.ContainsKey(deviceGamePlatformCredentialType))
        {
            return false;
        }

        if (RaltaRa.NativeGamesPlatform.UserId != state.Credentials[deviceGamePlatformCredentialType].CredentialId)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns false unless a facebook credential is stored, the SDK is logged in, an access token
    /// exists, and the token's granted permissions cover REQUIRED_FACEBOOK_PERMISSIONS.
    /// </summary>
    public static bool ValidateFacebookPermissions()
    {
        if (!AuthenticatedWithFacebook)
        {
            //Don't do anything. If they didn't originally sign in with Facebook, just don't care
            return false;
        }

        if (!FB.IsLoggedIn)
        {
            return false;
        }

        if (AccessToken.CurrentAccessToken == null)
        {
            return false;
        }

        List<string> currentPermissions = new List<string>(AccessToken.CurrentAccessToken.Permissions);
        if (!REQUIRED_FACEBOOK_PERMISSIONS.IsSubsetOf(currentPermissions))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// False when no facebook credential is stored, even if currentFacebookId is null.
    /// </summary>
    public static bool ValidateFacebookIdMatchesAuth(string currentFacebookId)
    {
        if (AuthenticatedWithFacebook)
        {
            return currentFacebookId == state.Credentials["facebook"].CredentialId;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Saves the other account's token and the current user's id to prefs, resets and reloads the
    /// user, then replaces state with one holding only the new credential. Valrovan.Instance and
    /// its User must exist.
    /// </summary>
    public static void SignInToOtherAccount(string credentialType, string credentialId, string playerName, string otherAccountAuthToken)
    {
        PlayerPrefs.SetString(TOKEN_PREF, otherAccountAuthToken);
        PlayerPrefs.SetString(AuthenticationStore.OLD_USER_ID_PREF, Valrovan.Instance.User.Id.ToString());
        Valrovan.Instance.User.Reset();
        Valrovan.Instance.ForceReload();

        state = new AuthState();
        state.AddNewCredential(credentialType, credentialId, playerName);
        if(OnCredentialUpdate != null) OnCredentialUpdate();
    }

    /// <summary>
    /// Does nothing if Load has not created state yet.
    /// </summary>
    public static void AddCredentialStandalone(string credentialType, string credentialIdentifier, string playerName = "")
    {
        if(state == null) return; //edge case for if it is being called before load
        state.AddNewCredential(credentialType, credentialIdentifier, playerName);
        if(OnCredentialUpdate != null) OnCredentialUpdate();
    }

    public static void LogOutOfLocalFacebook()
    {
        if (!FB.IsLoggedIn)
            return;
        
        FB.LogOut();
    }

    /// <summary>
    /// Logs in to Facebook and returns the user id and access token to the caller without
    /// contacting the server. Cancel and failure results carry null id and params.
    /// OnCredentialUpdate fires only on success, after the callback. AuthenticateWithProviders
    /// calls this without a callback to ask for the permissions again.
    /// </summary>
    public static void AuthenticateFacebookStandalone(Action<AuthenticateStandaloneResult> authResultCallback = null)
    {
        FacebookDelegate<ILoginResult> fbLoginCallback = result =>
        {
            if (result.Cancelled)
            {
                if (authResultCallback != null)
                {
                    authResultCallback(new AuthenticateStandaloneResult(
                        AuthenticateStandaloneResult.ResultType.Cancelled, null, null));
                }
                return;
            }

            if (!FB.IsLoggedIn)
            {
                if (authResultCallback != null)
                {
                    authResultCallback(
                        new AuthenticateStandaloneResult(AuthenticateStandaloneResult.ResultType.Failure,
                            null, null));
                }
                return;
            }

            var credToken = AccessToken.CurrentAccessToken;
            var credentialIdentifier = credToken.UserId;
            var credentialParams = new Dictionary<string, object>();
            credentialParams["access_token"] = credToken.TokenString;
            if (authResultCallback != null)
            {
                authResultCallback(
                    new AuthenticateStandaloneResult(AuthenticateStandaloneResult.ResultType.Success,
                        credentialIdentifier, credentialParams));
            }

            if(OnCredentialUpdate != null) OnCredentialUpdate();
        };

        FB.LogInWithReadPermissions(REQUIRED_FACEBOOK_PERMISSIONS, fbLoginCallback);
    }
    
    /// <summary>
    /// Two asynchronous steps: native platform sign-in, then a Play Games server auth code. Every
    /// failure path calls authResultCallback with Failure, so authResultCallback must not be null.
    /// </summary>
    public static void AuthenticateGamePlatformStandalone(Action<AuthenticateStandaloneResult> authResultCallback)
    {
        // User can press cancel on the popup to bail out.
        NativeGamesPlatform.SignIn((success) =>
        {
            // Reads as (!success && !ValidateGameCenterAuth()) || empty user id. Because
            // ValidateGameCenterAuth is false, any unsuccessful sign-in or missing id fails here.
            if(!success && !AuthenticationStore.ValidateGameCenterAuth() || string.IsNullOrEmpty(NativeGamesPlatform.UserId))
            {
                authResultCallback(
                    new AuthenticateStandaloneResult(AuthenticateStandaloneResult.ResultType.Failure, null, null));
                return;
            }

            // Captured before the auth code request so the result carries the id seen at sign-in.
            var credentialIdentifier = NativeGamesPlatform.UserId;

            // Now we need an auth code from Google.
            PlayGamesPlatform.Instance.GetServerAuthCode((status, authCode) =>
            {
                // The auth code callback is moved onto the game thread before touching Unity state
                // or the caller. A status above zero counts as failure, as does failing Play Games
                // validation.
                PlayGamesHelperObject.RunOnGameThread(() =>
                {
                    if (status > 0 || !AuthenticationStore.ValidateGooglePlayGamesAuth())
                    {
                        authResultCallback(
                            new AuthenticateStandaloneResult(AuthenticateStandaloneResult.ResultType.Failure, null,
                                null));
                        return;
                    }

                    var credentialParams = new Dictionary<string, object>();
                    credentialParams["auth_code"] = authCode;

                    authResultCallback(
                        new AuthenticateStandaloneResult(AuthenticateStandaloneResult.ResultType.Success,
                            credentialIdentifier, credentialParams));
                });
            });
        });
    }

    /// <summary>
    /// authReq is captured by the closures and completed only after login succeeds. Cancel and
    /// login failure end without any request; HTTP failure reports Failed.
    /// </summary>
    public static void AuthenticateFacebook(Action<AuthenticationStatus> callback)
    {
        var authReq = new AuthRequest();
        authReq.CredentialType = "facebook";

        Action<HTTPResponse> successCb = resp =>
        {
            var res = JsonMapper.ToObject<AuthResponse>(resp.Body);
            var status = HandleServerResponse(authReq, res);
            callback(status);
        };

        Action<HTTPResponse> failureCb = resp => callback(AuthenticationStatus.Failed);

        FacebookDelegate<ILoginResult> fbLoginCallback = result =>
        {
            if (result.Cancelled)
            {
                callback(AuthenticationStatus.Cancelled);
                return;
            }

            if (!FB.IsLoggedIn)
            {
                callback(AuthenticationStatus.Failed);
                return;
            }

            var credToken = AccessToken.CurrentAccessToken;
            authReq.CredentialIdentifier = credToken.UserId;
            authReq.CredentialParams["access_token"] = credToken.TokenString;
            var request = HTTP.POSTJson(HTTP.URLFor("/api/create_account"), authReq);
            request.Send(successCb, failureCb, null, 10f);
        };

        FB.LogInWithReadPermissions(REQUIRED_FACEBOOK_PERMISSIONS, fbLoginCallback);
    }

    /// <summary>
    /// A new random GUID on every call, so each call registers a different guest identifier.
    /// </summary>
    public static void AuthenticateUniqueId(Action<AuthenticationStatus> callback)
    {
        var authReq = new AuthRequest();
        authReq.CredentialType = "unique_identifier";
        authReq.CredentialIdentifier = Guid.NewGuid().ToString();
        var request = HTTP.POSTJson(HTTP.URLFor("/api/create_account"), authReq);

        Action<HTTPResponse> successCb = resp =>
        {
            var res = JsonMapper.ToObject<AuthResponse>(resp.Body);
            var status = HandleServerResponse(authReq, res);
            callback(status);
        };

        Action<HTTPResponse> failureCb = resp => callback(AuthenticationStatus.Failed);

        request.Send(successCb, failureCb, null, 10f);
    }

    /// <summary>
    /// Fails at once with no platform user id; otherwise the Play Games server flow starts.
    /// </summary>
    public static void AuthenticateGamePlatform(Action<AuthenticationStatus> callback)
    {
        if (string.IsNullOrEmpty(NativeGamesPlatform.UserId))
        {
            callback(AuthenticationStatus.Failed);
            return;
        }
        AuthSocial(callback);
    }

    public static bool CredentialTokenExists()
    {
        var token = PlayerPrefs.GetString(TOKEN_PREF);
        return !String.IsNullOrEmpty(token);
    }

    /// <summary>
    /// The first call with no stored environment records the active one and returns true. Later
    /// calls compare names: stored A with active B returns false.
    /// </summary>
    public static bool CredentialEnvironmentMatches()
    {
        var env = PlayerPrefs.GetString(ENVIRONMENT_PREF);
        var activeEnv = EnvironmentStore.ActiveEnvironment;

        if (String.IsNullOrEmpty(env))
        {
            PlayerPrefs.SetString(ENVIRONMENT_PREF, activeEnv.Name);
            return true;
        }
        return env == activeEnv.Name;
    }

    public static void UnlinkAllCredentials(Action<bool> callback)
    {
        CredentialLinkManager.UnlinkAllCredentials(callback);
    }

    /// <summary>
    /// Loads state first so RemoveAllCredentials has something to act on. Settings.AuthToken and
    /// authToken are left unchanged.
    /// </summary>
    public static void DeleteAuthInfo()
    {
        LoadAuthStateIfNull();
        PlayerPrefs.DeleteKey(TOKEN_PREF);
        PlayerPrefs.DeleteKey(ENVIRONMENT_PREF);
        state.RemoveAllCredentials();
    }

    /// <summary>
    /// Does nothing unless a server sign-in left a pending credential. That credential is added to
    /// freshly loaded state with an empty name and then cleared.
    /// </summary>
    public static void UpdateAuthStateAfterSignIn()
    {
        if (pendingSignInCredential.HasValue)
        {
            state = AuthState.Load();
            state.AddNewCredential(pendingSignInCredential.Value.CredentialType,
                pendingSignInCredential.Value.CredentialId, string.Empty);
            pendingSignInCredential = null;

            //this is a new credential so lets automatically log into game platform
            if (!state.Credentials.ContainsKey(StandaloneAuthenticationHelper.GetDeviceGamePlatformCredentialType()))
                return;
            AuthenticateLocalGamePlatform();
        }
    }

    /// <summary>
    /// Lazy load; an existing state, even an empty one, is kept.
    /// </summary>
    public static void LoadAuthStateIfNull()
    {
        if (state != null) return;
        state = AuthState.Load();
    }

    /// <summary>
    /// Needs both a saved token and a stored credential of that type; state must already be loaded.
    /// </summary>
    private static bool CredentialTokenExistsForType(string credentialType)
    {
        return CredentialTokenExists() && state.Credentials.ContainsKey(credentialType);
    }

    /// <summary>
    /// Always replaces state. SetupToken, and with it the success callback, runs only when a token
    /// is present and the loaded state is authenticated.
    /// </summary>
    private static bool LoadFromDisk()
    {
        var token = PlayerPrefs.GetString(TOKEN_PREF);

        state = AuthState.Load();
        if (!String.IsNullOrEmpty(token) && state.Authenticated)
        {
            SetupToken(token);
            return true;
        }
        return false;
    }

    /// <summary>
    /// If no usable token was restored but a token pref exists, the saved data is inconsistent, so
    /// it is wiped and failure is reported. With no token at all this returns without calling
    /// either callback. On success the callback has already fired inside LoadFromDisk.
    /// </summary>
    private static void AuthenticateWithProviders()
    {
        var loadedToken = LoadFromDisk();
        if (!loadedToken)
        {
            if (CredentialTokenExists())
            {
                DeleteAuthInfo();
                state = new AuthState();
                TriggerFailure();
            }
            return;
        }
        if (AuthenticatedWithFacebook && !ValidateFacebookPermissions())
        {
            AuthenticateFacebookStandalone();
        }
        AuthenticateLocalGamePlatform();
    }

    /// <summary>
    /// Silent sign-in attempt whose result is ignored; runs only if a platform credential and token
    /// are saved.
    /// </summary>
    private static void AuthenticateLocalGamePlatform()
    {
        var playGamesTokenExists = CredentialTokenExistsForType("play_games");
        var gameCenterTokenExists = CredentialTokenExistsForType("game_center");

        if (!playGamesTokenExists && !gameCenterTokenExists) return;

        NativeGamesPlatform.SignIn(success => { });
    }

    /// <summary>
    /// dispatchAuth is deferred until the auth code arrives, because the request needs it in
    /// CredentialParams.
    /// </summary>
    private static void AuthSocial(Action<AuthenticationStatus> callback)
    {
        AuthRequest authReq = new AuthRequest();
        authReq.CredentialType = "play_games";
        authReq.CredentialIdentifier = NativeGamesPlatform.UserId;

        Action dispatchAuth = () =>
        {
            var request = HTTP.POSTJson(HTTP.URLFor("/api/create_account"), authReq);

            Action<HTTPResponse> successCb = resp =>
            {
                var res = JsonMapper.ToObject<AuthResponse>(resp.Body);
                var status = HandleServerResponse(authReq, res);
                callback(status);
            };

            Action<HTTPResponse> failureCb = resp => callback(AuthenticationStatus.Failed);

            request.Send(successCb, failureCb, null, 10f);
        };

        // Need to fetch a server auth key
        PlayGamesPlatform.Instance.GetServerAuthCode((status, authCode) =>
        {
            PlayGamesHelperObject.RunOnGameThread(() =>
            {
                if (status > 0)
                {
                    callback(AuthenticationStatus.Failed);
                    return;
                }
                authReq.CredentialParams["auth_code"] = authCode;
                dispatchAuth();
            });
        });
    }

    /// <summary>
    /// Needs both the in-memory token and IsAuthenticated.
    /// </summary>
    private static bool ValidateAuthState()
    {
        return !String.IsNullOrEmpty(authToken) && IsAuthenticated;
    }

    /// <summary>
    /// Order matters. IsAuthenticated is checked before the token and pending credential change, so
    /// with no earlier Settings token the state is replaced. The pending credential is set before
    /// SetupToken so TriggerSuccess sees IsAuthenticated as true. Example: a first guest sign-up
    /// gets a fresh state, then pending, then the token, and the success callback fires.
    /// </summary>
    private static AuthenticationStatus HandleServerResponse(AuthRequest authReq, AuthResponse authResp)
    {
        var env = EnvironmentStore.ActiveEnvironment;
        PlayerPrefs.SetString(TOKEN_PREF, authResp.Token);
        PlayerPrefs.SetString(ENVIRONMENT_PREF, env.Name);
        UserDataStore.Set("user_id", authResp.UserId);
        if (!IsAuthenticated)
        {
            state = new AuthState();
        }
        pendingSignInCredential = new PendingCredential(authReq.CredentialType, authReq.CredentialIdentifier);
        SetupToken(authResp.Token);

        return authResp.NewUser ? AuthenticationStatus.SuccessfullyCreatedNewUser : AuthenticationStatus.SuccessfullyFetchedExistingUser;
    }

    /// <summary>
    /// A null token clears the Crashlytics identifier; a non-null one tries the success callback.
    /// </summary>
    private static void SetupToken(string token)
    {
        Settings.Instance.AuthToken = token;
        authToken = token;
        if (token == null)
        {
            Crashlytics.SetUserIdentifier(string.Empty);
        }
        else
        {
            TriggerSuccess();
        }
    }

    /// <summary>
    /// Returns early and keeps the callbacks if not authenticated yet. Otherwise it fires once and
    /// clears both, so later token setups do not repeat it.
    /// </summary>
    private static void TriggerSuccess()
    {
        if (authToken == null || !IsAuthenticated) return;

        if(successCallback != null) successCallback();
        successCallback = null;
        failureCallback = null;
    }

    /// <summary>
    /// Not cleared after firing, so later failures call it again.
    /// </summary>
    private static void TriggerFailure()
    {
        if(failureCallback != null) failureCallback();
    }
}
