// Stand-in for the game's server (not the real one): a small HTTP server on 127.0.0.1 that answers
// the routes the client calls (/api/create_account, /services/v1/time,
// /services/v1/notification_tokens, /api/client_event, /asset_bundles/...) plus the analytics intake /analog/events.
// It keeps in memory what clients send (accounts, tokens, uploaded remote data, scores, challenges,
// queued commands) and answers from it; the accounts also last in a file when StateFile is set
// (GameServer.State.cs). Self-contained: it uses none of the game's classes.
namespace GameServerStandIn
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.Json.Nodes;
    using System.Threading.Tasks;

    /// <summary>
    /// One server instance with its own state; several may run in one process. Start it, point the
    /// client at BaseUrl, and use the public methods to steer it and read what arrived.
    /// </summary>
    public sealed partial class GameServer : IDisposable
    {
        private readonly object gate = new object();
        private readonly int requestedPort;
        private HttpListener listener;
        private Task loop;

        private readonly List<Account> accounts = new List<Account>();
        private readonly Dictionary<string, Account> accountsByToken = new Dictionary<string, Account>();
        private readonly Dictionary<string, Account> accountsByCredential = new Dictionary<string, Account>();
        private readonly List<ReceivedEvent> allEvents = new List<ReceivedEvent>();
        private readonly List<AnalyticsPost> analyticsPosts = new List<AnalyticsPost>();
        private string pendingForceUpdateVersion;
        private bool pendingInvalidApiToken;

        public GameServer(int port = 0)
        {
            requestedPort = port;
        }

        public int Port { get; private set; }

        /// <summary>"http://127.0.0.1:PORT", without a trailing slash; the client appends paths.</summary>
        public string BaseUrl => "http://127.0.0.1:" + Port;

        public bool IsRunning => listener != null && listener.IsListening;

        /// <summary>
        /// When true, a client event carrying an unknown token is answered (status 401) with the
        /// InvalidApiToken event, which makes the client wipe its data; otherwise a plain 401.
        /// </summary>
        public bool InvalidApiTokenForUnknownTokens { get; set; }

        public void Start()
        {
            if (IsRunning) return;
            lock (gate) { LoadState(); }
            for (int attempt = 0; ; attempt++)
            {
                int port = requestedPort != 0 ? requestedPort : FreePort();
                var candidate = new HttpListener();
                candidate.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try
                {
                    candidate.Start();
                }
                catch (HttpListenerException)
                {
                    candidate.Close();
                    if (requestedPort != 0 || attempt >= 10) throw;
                    continue;
                }
                listener = candidate;
                Port = port;
                break;
            }
            HttpListener current = listener;
            loop = Task.Run(() => Listen(current));
        }

        public void Stop()
        {
            HttpListener current = listener;
            listener = null;
            if (current != null)
            {
                current.Close();
                loop.Wait(2000);
                lock (gate) { SaveState(); }
            }
        }

        public void Dispose()
        {
            Stop();
        }

        // ---- Controls for the host and tests -------------------------------------------------

        /// <summary>Queues a command for the user; returns its id (ids increase server-wide).</summary>
        public int QueueCommand(int userId, string name, string dataJson) =>
            Locked(() => AddCommand(RequireAccount(userId), name, JsonNode.Parse(string.IsNullOrEmpty(dataJson) ? "{}" : dataJson)));

        /// <summary>
        /// Reference data (the refData JSON object) the server holds. It is sent in answer to
        /// ReferenceDataLoad when its version/iteration is newer than the client's; its
        /// purchase_outputs also decide what an accepted payment grants.
        /// </summary>
        public void SetReferenceData(string json) => Locked(() => referenceData = json == null ? null : JsonNode.Parse(json).AsObject());

        /// <summary>Event data {last_update, events}; sent as EventsLoad when last_update is newer than the client's.</summary>
        public void SetEventData(string json) => Locked(() => eventData = json == null ? null : JsonNode.Parse(json).AsObject());

        /// <summary>The tournament leaderboards list (a JSON array), sent as TournamentLeaderboardsLoad with each reference data answer.</summary>
        public void SetTournamentLeaderboards(string jsonArray) =>
            Locked(() => tournamentLeaderboards = jsonArray == null ? null : JsonNode.Parse(jsonArray).AsArray());

        /// <summary>Puts a ForceUpdate {expected_version} on the next client event reply.</summary>
        public void SendForceUpdate(string expectedVersion) => Locked(() => pendingForceUpdateVersion = expectedVersion ?? string.Empty);

        /// <summary>Puts an InvalidApiToken on the next client event reply.</summary>
        public void SendInvalidApiToken() => Locked(() => pendingInvalidApiToken = true);

        /// <summary>Billing stays unpaid (PaymentValidationFailure) unless a test calls this.</summary>
        public void AcceptPayments(bool accept = true) => Locked(() => paymentsAccepted = accept);

        /// <summary>The display name the server shows for a user on leaderboards, profiles and conflicts.</summary>
        public void SetPlayerName(int userId, string name) => Locked(() => RequireAccount(userId).Name = name);

        public IReadOnlyList<int> UserIds => Locked(() => accounts.ConvertAll(a => a.Id));

        public int? UserIdForCredential(string credentialType, string credentialIdentifier) =>
            Locked(() => accountsByCredential.TryGetValue(CredentialKey(credentialType, credentialIdentifier), out Account a) ? a.Id : (int?)null);

        public int? UserIdForToken(string token) =>
            Locked(() => token != null && accountsByToken.TryGetValue(token, out Account a) ? a.Id : (int?)null);

        public string TokenFor(int userId) => Locked(() => RequireAccount(userId).Token);

        /// <summary>The user's linked credentials, type to identifier.</summary>
        public IReadOnlyDictionary<string, string> CredentialsOf(int userId) =>
            Locked(() => new Dictionary<string, string>(RequireAccount(userId).Credentials));

        /// <summary>The last push token the user reported, or null.</summary>
        public string NotificationTokenFor(int userId) => Locked(() => RequireAccount(userId).NotificationToken);

        /// <summary>Client events received from one user, in arrival order.</summary>
        public IReadOnlyList<ReceivedEvent> EventsFrom(int userId) => Locked(() => new List<ReceivedEvent>(RequireAccount(userId).Events));

        /// <summary>All client events received (UserId 0 when the token was unknown).</summary>
        public IReadOnlyList<ReceivedEvent> AllEvents => Locked(() => new List<ReceivedEvent>(allEvents));

        /// <summary>Copies of the rows stored for one of a user's remote data tables (e.g. "player_items").</summary>
        public IReadOnlyList<JsonObject> StoredRows(int userId, string table) =>
            Locked(() => RequireAccount(userId).Rows(table).ConvertAll(r => r.DeepClone().AsObject()));

        /// <summary>Bodies received on /analog/events, parsed, with the API key header if any.</summary>
        public IReadOnlyList<AnalyticsPost> AnalyticsPosts => Locked(() => new List<AnalyticsPost>(analyticsPosts));

        private T Locked<T>(Func<T> read)
        {
            lock (gate)
            {
                return read();
            }
        }

        private void Locked(Action change)
        {
            lock (gate)
            {
                change();
            }
        }

        // ---- HTTP ----------------------------------------------------------------------------

        private static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task Listen(HttpListener current)
        {
            while (current.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await current.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            Reply reply;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                string method = context.Request.Headers["X-HTTP-Method-Override"] ?? context.Request.HttpMethod;
                string path = context.Request.Url.AbsolutePath.TrimEnd('/');
                lock (gate)
                {
                    reply = Route(method.ToUpperInvariant(), path, context.Request.Headers, body);
                    if (path.StartsWith("/api/", StringComparison.Ordinal) || path == "/services/v1/notification_tokens") SaveState();
                }
            }
            catch (Exception e)
            {
                reply = Reply.Json(500, new JsonObject { ["error"] = e.Message });
            }
            try
            {
                byte[] bytes = Encoding.UTF8.GetBytes(reply.Body);
                context.Response.StatusCode = reply.Status;
                context.Response.ContentType = reply.ContentType;
                context.Response.ContentLength64 = bytes.Length;
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        private Reply Route(string method, string path, System.Collections.Specialized.NameValueCollection headers, string body)
        {
            if (method == "POST" && path == "/api/create_account") return CreateAccount(ParseObject(body));
            if (method == "GET" && path.StartsWith("/asset_bundles/", StringComparison.Ordinal)) return AssetBundle(path);
            if (method == "GET" && path == "/services/v1/time") return new Reply(200, "text/plain; charset=utf-8", Iso(DateTime.UtcNow));
            if (method == "POST" && path == "/analog/events")
            {
                analyticsPosts.Add(new AnalyticsPost(ParseAny(body), headers["X-Api-Key"] ?? headers["Api-Key"] ?? headers["Authorization"]));
                return Reply.Json(200, new JsonObject { ["received"] = analyticsPosts.Count });
            }
            if (method == "POST" && path == "/services/v1/notification_tokens")
            {
                Account account = Authenticate(headers);
                if (account == null) return Reply.Json(401, new JsonObject { ["error"] = "invalid token" });
                Dictionary<string, string> form = ParseForm(body);
                string token = form.GetValueOrDefault("token");
                if (string.IsNullOrEmpty(token)) return Reply.Json(422, new JsonObject { ["error"] = "token missing" });
                account.NotificationToken = token;
                account.NotificationPlatform = form.GetValueOrDefault("platform");
                return Reply.Json(200, new JsonObject { ["platform"] = account.NotificationPlatform, ["token"] = token });
            }
            if (method == "POST" && (path == "/api/client_event" || path.StartsWith("/api/client_event/", StringComparison.Ordinal)))
            {
                JsonObject request = ParseObject(body);
                string name = path.Length > "/api/client_event/".Length ? path.Substring("/api/client_event/".Length) : Str(request, "event");
                JsonNode payload = request == null ? null : request["payload"];
                return ClientEvent(Authenticate(headers), name, payload == null ? null : payload.DeepClone());
            }
            return Reply.Json(404, new JsonObject { ["error"] = "no route " + method + " " + path });
        }

        private Reply CreateAccount(JsonObject request)
        {
            string type = Str(request, "credential_type");
            string identifier = Str(request, "credential_identifier");
            if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(identifier))
            {
                return Reply.Json(422, new JsonObject { ["error"] = "credential_type and credential_identifier are required" });
            }
            Account account;
            bool newUser = !accountsByCredential.TryGetValue(CredentialKey(type, identifier), out account);
            if (newUser)
            {
                account = new Account(accounts.Count + 1, NewToken());
                accounts.Add(account);
                accountsByToken[account.Token] = account;
                LinkTo(account, type, identifier);
            }
            return Reply.Json(200, new JsonObject { ["token"] = account.Token, ["id"] = account.Id, ["new_user"] = newUser });
        }

        private Account Authenticate(System.Collections.Specialized.NameValueCollection headers)
        {
            string header = headers["Authorization"];
            if (header == null || !header.StartsWith("Token ", StringComparison.Ordinal)) return null;
            Account account;
            return accountsByToken.TryGetValue(header.Substring(6).Trim(), out account) ? account : null;
        }

        private Account RequireAccount(int userId)
        {
            Account account = accounts.Find(a => a.Id == userId);
            if (account == null) throw new ArgumentException("No user " + userId, "userId");
            return account;
        }

        private void LinkTo(Account account, string type, string identifier)
        {
            account.Credentials[type] = identifier;
            accountsByCredential[CredentialKey(type, identifier)] = account;
        }

        private static string CredentialKey(string type, string identifier) => type + "\n" + identifier;

        private static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(20)).ToLowerInvariant();

        // ---- JSON and form helpers -----------------------------------------------------------

        internal static string Iso(DateTime utc) =>
            utc.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff'Z'", CultureInfo.InvariantCulture);

        private static JsonNode ParseAny(string body)
        {
            try
            {
                return string.IsNullOrWhiteSpace(body) ? null : JsonNode.Parse(body);
            }
            catch (System.Text.Json.JsonException)
            {
                return JsonValue.Create(body);
            }
        }

        private static JsonObject ParseObject(string body) => ParseAny(body) as JsonObject;

        private static Dictionary<string, string> ParseForm(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (string part in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = part.Split('=', 2);
                form[Uri.UnescapeDataString(pair[0].Replace('+', ' '))] = pair.Length < 2 ? string.Empty : Uri.UnescapeDataString(pair[1].Replace('+', ' '));
            }
            return form;
        }

        /// <summary>A value as text: strings as they are, other values as their JSON; null when absent.</summary>
        private static string Text(JsonNode value) =>
            value == null ? null : value is JsonValue && value.AsValue().TryGetValue(out string text) ? text : value.ToJsonString();

        internal static string Str(JsonNode node, string key) => Text((node as JsonObject)?[key]);

        internal static long Long(JsonNode node, string key, long fallback = 0) =>
            double.TryParse(Str(node, key), NumberStyles.Float, CultureInfo.InvariantCulture, out double number) ? (long)number : fallback;

        internal static bool Bool(JsonNode node, string key, bool fallback) => Str(node, key) == null ? fallback : Str(node, key) == "true";

        internal static List<string> Strings(JsonNode node, string key)
        {
            var list = new List<string>();
            if ((node as JsonObject)?[key] is JsonArray array)
            {
                foreach (JsonNode item in array)
                {
                    if (item != null) list.Add(Text(item));
                }
            }
            return list;
        }

        private sealed record Reply(int Status, string ContentType, string Body)
        {
            public static Reply Json(int status, JsonNode body)
            {
                return new Reply(status, "application/json; charset=utf-8", body.ToJsonString());
            }
        }
    }

    /// <summary>One client event as it arrived: user (0 if the token was unknown), name and payload.</summary>
    public sealed record ReceivedEvent(int UserId, string Name, JsonNode Payload);

    /// <summary>One body posted to /analog/events, parsed, with the API key header if one came.</summary>
    public sealed record AnalyticsPost(JsonNode Body, string ApiKey);
}
