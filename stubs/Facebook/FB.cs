// Stand-in for the Facebook SDK for Unity's Facebook.Unity (not the real SDK): FB, FB.Mobile,
// AccessToken, the result interfaces, FacebookDelegate<T>, InitDelegate, HideUnityDelegate and
// HttpMethod, with the members the game uses. There is no Facebook service: Init succeeds, a login
// signs in one local test identity (the user the setting FB_TEST_USER names, else a fixed one, and an
// access token made once per process), and Graph API calls are answered from that identity and its
// friends who use the app (the setting FB_TEST_FRIENDS, else none). Each callback runs before the call returns.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public class AccessToken
    {
        private readonly DateTime expirationTime;

        public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            this.expirationTime = expirationTime;
            Permissions = permissions.ToList();
        }

        /// <summary>
        /// The token of the signed-in user, or null when nobody is signed in.
        /// </summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }

        internal DateTime ExpirationTime
        {
            get { return expirationTime; }
        }
    }

    public sealed class FB
    {
        /// <summary>
        /// The local test identity that a login signs in when the settings name none.
        /// </summary>
        internal const string TestUserId = "100000000000001";
        internal const string TestUserFirstName = "Test";
        internal const string TestUserLastName = "User";

        /// <summary>
        /// The test user a login signs in and its friends who use the app, as the settings FB_TEST_USER and
        /// FB_TEST_FRIENDS (comma-separated) name them, each "id" or "id:First Last" (the name defaults to Test User).
        /// </summary>
        private static string[] TestUser
        {
            get { return Person(Environment.GetEnvironmentVariable("FB_TEST_USER") ?? TestUserId); }
        }

        private static List<string[]> Friends
        {
            get { return (Environment.GetEnvironmentVariable("FB_TEST_FRIENDS") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(Person).ToList(); }
        }

        /// <summary>id, first name, last name.</summary>
        private static string[] Person(string setting)
        {
            var parts = setting.Split(':');
            var names = (parts.Length > 1 ? parts[1].Trim() : TestUserFirstName + " " + TestUserLastName).Split(' ', 2);
            return new[] { parts[0].Trim(), names[0], names.Length > 1 ? names[1] : string.Empty };
        }

        private static readonly string testAccessToken = "EAA" + Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// Signs in the local test identity, granting the permissions asked for.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            var granted = new List<string> { "public_profile" };
            if (permissions != null)
            {
                foreach (var permission in permissions)
                {
                    if (!granted.Contains(permission))
                    {
                        granted.Add(permission);
                    }
                }
            }
            var token = new AccessToken(testAccessToken, TestUser[0], DateTime.UtcNow.AddDays(60), granted);
            AccessToken.CurrentAccessToken = token;

            var raw = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "access_token", token.TokenString },
                { "user_id", token.UserId },
                { "granted_permissions", string.Join(",", granted) },
                { "expiration_timestamp", new DateTimeOffset(token.ExpirationTime).ToUnixTimeSeconds().ToString() }
            });
            if (callback != null)
            {
                callback(new Result(raw, null, null));
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Answers a Graph API request from the local test identity: its own and its friends' profiles
        /// (only the fields asked for), its friend list, and a profile picture with no image. Other
        /// users are unknown, and a request with no access token is refused, both as Graph errors.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            var result = AnswerGraphRequest(query, method, formData);
            if (callback != null)
            {
                callback(result);
            }
        }

        private static Result AnswerGraphRequest(string query, HttpMethod method, IDictionary<string, string> formData)
        {
            bool hasToken = IsLoggedIn || (formData != null && formData.ContainsKey("access_token") && !string.IsNullOrEmpty(formData["access_token"]));
            if (!hasToken)
            {
                return GraphError("An active access token must be used to query information about the current user.", "OAuthException", 2500);
            }
            if (method != HttpMethod.GET)
            {
                return GraphError("Unsupported " + method + " request.", "GraphMethodException", 100);
            }

            var path = (query ?? string.Empty).Split('?')[0].Trim('/');
            var parts = path.Split('/');
            var node = parts[0] == "me" && IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : parts[0];
            var friends = Friends;
            var person = friends.Prepend(TestUser).FirstOrDefault(p => p[0] == node);
            if (person == null)
            {
                return GraphError("Unsupported get request. Object with ID '" + node + "' does not exist, cannot be loaded due to missing permissions, or does not support this operation.", "GraphMethodException", 100);
            }

            if (parts.Length == 1)
            {
                return new Result(JsonSerializer.Serialize(Profile(person, formData)), null, null);
            }
            if (parts.Length == 2 && parts[1] == "friends" && person[0] == TestUser[0])
            {
                var friendList = new Dictionary<string, object>
                {
                    { "data", friends.Select(f => Profile(f, formData)).ToArray() },
                    { "summary", new Dictionary<string, object> { { "total_count", friends.Count } } }
                };
                return new Result(JsonSerializer.Serialize(friendList), null, null);
            }
            if (parts.Length == 2 && parts[1] == "picture")
            {
                // The test identity has no profile picture to send.
                return new Result("{}", null, null);
            }
            return GraphError("Unknown path components: /" + string.Join("/", parts.Skip(1)), "OAuthException", 2500);
        }

        private static Dictionary<string, object> Profile(string[] person, IDictionary<string, string> formData)
        {
            var all = new Dictionary<string, object>
            {
                { "id", person[0] },
                { "name", (person[1] + " " + person[2]).Trim() },
                { "first_name", person[1] },
                { "last_name", person[2] }
            };
            string fields;
            if (formData == null || !formData.TryGetValue("fields", out fields) || string.IsNullOrEmpty(fields))
            {
                fields = "id,name";
            }
            var profile = new Dictionary<string, object>();
            foreach (var field in fields.Split(','))
            {
                object value;
                if (all.TryGetValue(field.Trim(), out value))
                {
                    profile[field.Trim()] = value;
                }
            }
            return profile;
        }

        private static Result GraphError(string message, string type, int code)
        {
            var raw = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                { "error", new Dictionary<string, object> { { "message", message }, { "type", type }, { "code", code } } }
            });
            return new Result(raw, message, null);
        }

        public sealed class Mobile
        {
            /// <summary>
            /// Opens the app invite dialog, a native screen that is not shown headless: it is logged.
            /// </summary>
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null)
            {
                if (appLinkUrl == null)
                {
                    throw new ArgumentNullException("appLinkUrl");
                }
                Debug.Log("FB.Mobile.AppInvite: the app invite dialog for " + appLinkUrl + " (preview " + previewImageUrl + ")");
            }
        }

        /// <summary>
        /// One answer: the raw JSON text, an error message when the request failed, and the image
        /// of a picture request.
        /// </summary>
        private sealed class Result : ILoginResult, IGraphResult
        {
            public Result(string rawResult, string error, Texture2D texture)
            {
                RawResult = rawResult;
                Error = error;
                Texture = texture;
            }

            public string Error { get; private set; }
            public bool Cancelled { get { return false; } }
            public string RawResult { get; private set; }
            public Texture2D Texture { get; private set; }
        }
    }
}
