// Stand-in for the Facebook SDK for Unity's Facebook.Unity (not the real SDK): FB, FB.Mobile,
// AccessToken, the result interfaces, FacebookDelegate<T>, InitDelegate, HideUnityDelegate and
// HttpMethod, with the members the game uses. There is no Facebook service: Init succeeds, a login
// signs in one local test identity (a fixed user id and an access token made once per process),
// and Graph API calls are answered from that identity with empty but well-formed results. Each
// callback runs before the call returns.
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
        /// The local test identity that a login signs in.
        /// </summary>
        internal const string TestUserId = "100000000000001";
        internal const string TestUserFirstName = "Test";
        internal const string TestUserLastName = "User";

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
            var token = new AccessToken(testAccessToken, TestUserId, DateTime.UtcNow.AddDays(60), granted);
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
        /// Answers a Graph API request from the local test identity: its own profile (only the
        /// fields asked for), an empty friend list, and a profile picture with no image. Other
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
            var node = parts[0];
            bool isTestUser = node == TestUserId || (node == "me" && IsLoggedIn);
            if (!isTestUser)
            {
                return GraphError("Unsupported get request. Object with ID '" + node + "' does not exist, cannot be loaded due to missing permissions, or does not support this operation.", "GraphMethodException", 100);
            }

            if (parts.Length == 1)
            {
                return new Result(JsonSerializer.Serialize(TestUserProfile(formData)), null, null);
            }
            if (parts.Length == 2 && parts[1] == "friends")
            {
                var friends = new Dictionary<string, object>
                {
                    { "data", new object[0] },
                    { "summary", new Dictionary<string, object> { { "total_count", 0 } } }
                };
                return new Result(JsonSerializer.Serialize(friends), null, null);
            }
            if (parts.Length == 2 && parts[1] == "picture")
            {
                // The test identity has no profile picture to send.
                return new Result("{}", null, null);
            }
            return GraphError("Unknown path components: /" + string.Join("/", parts.Skip(1)), "OAuthException", 2500);
        }

        private static Dictionary<string, object> TestUserProfile(IDictionary<string, string> formData)
        {
            var all = new Dictionary<string, object>
            {
                { "id", TestUserId },
                { "name", TestUserFirstName + " " + TestUserLastName },
                { "first_name", TestUserFirstName },
                { "last_name", TestUserLastName }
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
            /// Opens the app invite dialog, a native screen that is not shown headless.
            /// </summary>
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null)
            {
                if (appLinkUrl == null)
                {
                    throw new ArgumentNullException("appLinkUrl");
                }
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
