// Stand-in for the game's server (not the real one): the /api/client_event channel. Each request
// event {event, payload} is answered with a JSON array of {event, payload} items built from what the
// server holds: reference data, remote data sync, commands, payments, credentials, profiles and
// tournament buckets (leaderboards and challenges are in GameServer.Social.cs).
namespace GameServerStandIn
{
    using System;
    using System.Collections.Generic;
    using System.Text.Json.Nodes;

    public sealed partial class GameServer
    {
        private JsonObject referenceData;
        private JsonObject eventData;
        private JsonArray tournamentLeaderboards;
        private bool paymentsAccepted;
        private int lastCommandId;
        private long lastSyncTicks;
        private readonly Dictionary<string, Dictionary<int, int>> buckets = new Dictionary<string, Dictionary<int, int>>();

        /// <summary>How many players share one tournament bucket before the next number is opened.</summary>
        public int BucketSize { get; set; } = 50;

        private Reply ClientEvent(Account account, string name, JsonNode payload)
        {
            var received = new ReceivedEvent(account == null ? 0 : account.Id, name, payload);
            allEvents.Add(received);
            var replies = new JsonArray();
            if (account == null)
            {
                if (InvalidApiTokenForUnknownTokens)
                {
                    replies.Add(Event("InvalidApiToken"));
                }
                return Reply.Json(401, replies);
            }
            account.Events.Add(received);
            if (pendingForceUpdateVersion != null)
            {
                replies.Add(Event("ForceUpdate", new JsonObject { ["expected_version"] = pendingForceUpdateVersion }));
                pendingForceUpdateVersion = null;
            }
            if (pendingInvalidApiToken)
            {
                replies.Add(Event("InvalidApiToken"));
                pendingInvalidApiToken = false;
            }
            switch (name)
            {
                case "ReferenceDataLoad": ReferenceDataLoad(payload, replies); break;
                case "ValidatePayment": ValidatePayment(account, payload, replies); break;
                case "DownloadRemoteData": replies.Add(DownloadRemoteData(account, payload)); break;
                case "UploadRemoteData": replies.Add(UploadRemoteData(account, payload)); break;
                case "GetCommands": replies.Add(Event("GetCommands", PendingCommands(account))); break;
                case "LeaderboardLoad": replies.Add(LeaderboardLoad(account, payload, false)); break;
                case "LeaderboardLoadFacebook": replies.Add(LeaderboardLoad(account, payload, true)); break;
                case "LeaderboardAdjustScores": replies.Add(AdjustScores(account, payload)); break;
                case "TournamentsBucketNumber": replies.Add(BucketNumber(account, payload)); break;
                case "ChallengesLoad": replies.Add(ChallengesLoad(account)); break;
                case "ChallengesCreate": replies.Add(ChallengesCreate(account, payload)); break;
                case "ChallengesRespond": replies.Add(ChallengesRespond(account, payload)); break;
                case "PlayerProfile": replies.Add(PlayerProfile(payload)); break;
                case "PacksLoad": replies.Add(PacksLoad(payload)); break;
                case "LinkCredential": replies.Add(LinkCredential(account, payload)); break;
                case "LinkCredentialExisting": replies.Add(LinkCredentialExisting(account, payload)); break;
                case "UnlinkCredential": replies.Add(Event(Unlink(account, Str(payload, "credential_type")) ? "UnlinkedCredential" : "UnlinkCredentialFailure")); break;
                case "UnlinkAllCredentials": replies.Add(UnlinkAllCredentials(account)); break;
            }
            return Reply.Json(200, replies);
        }

        /// <summary>One reply item; events whose payload the client does not read get {}.</summary>
        private static JsonObject Event(string name, JsonNode payload = null)
        {
            return new JsonObject { ["event"] = name, ["payload"] = payload ?? new JsonObject() };
        }

        // ---- Reference data ------------------------------------------------------------------

        private void ReferenceDataLoad(JsonNode request, JsonArray replies)
        {
            long clientVersion = Long(request, "reference_data_version");
            long clientIteration = Long(request, "reference_data_iteration", 1);
            if (eventData != null && Long(eventData, "last_update") > Long(request, "event_last_update"))
            {
                replies.Add(Event("EventsLoad", eventData.DeepClone()));
            }
            JsonArray leaderboards = tournamentLeaderboards ?? RunningTournamentLeaderboards();
            if (leaderboards != null)
            {
                replies.Add(Event("TournamentLeaderboardsLoad", new JsonObject { ["tournament_leaderboards"] = leaderboards.DeepClone() }));
            }
            // Sent last: the client's handlers for these two run its completion callback.
            long version = Long(referenceData, "reference_data_version");
            long iteration = Long(referenceData, "reference_data_iteration", clientIteration);
            bool newer = referenceData != null && (version > clientVersion || (version == clientVersion && iteration > clientIteration));
            replies.Add(newer ? Event("ReferenceDataLoad", referenceData.DeepClone()) : Event("ReferenceDataUpToDate"));
        }

        // ---- Remote data sync ----------------------------------------------------------------

        private JsonObject DownloadRemoteData(Account account, JsonNode request)
        {
            string clientLastSync = Str(request, "last_sync") ?? string.Empty;
            bool current = account.LastSync == null || clientLastSync == account.LastSync;
            return current ? Event("RemoteDataUpToDate") : Event("DownloadedRemoteData", FullPayload(account));
        }

        /// <summary>
        /// An upload based on an older sync than the server's (its last_sync differs) conflicts
        /// unless forced; the conflict carries the server's copy, whose player_data sync_token lets
        /// the client tell its own earlier upload from another device's. A forced upload carries all
        /// of the client's rows and replaces the server's copy.
        /// </summary>
        private JsonObject UploadRemoteData(Account account, JsonNode request)
        {
            string clientLastSync = Str(request, "last_sync") ?? string.Empty;
            bool force = Bool(request, "force", false);
            if (!force && account.LastSync != null && clientLastSync != account.LastSync) return Event("RemoteDataConflict", FullPayload(account));
            if (force) account.Tables.Clear();
            var answer = new JsonObject();
            foreach (string table in Account.TableNames)
            {
                var guids = new JsonArray();
                if ((request as JsonObject)?[table] is JsonArray rows)
                {
                    foreach (JsonNode row in rows)
                    {
                        string guid = row is JsonObject ? account.Store(table, row.DeepClone().AsObject()) : null;
                        if (guid != null) guids.Add(guid);
                    }
                }
                answer[table] = guids;
            }
            long ticks = Math.Max(DateTime.UtcNow.Ticks, lastSyncTicks + 1);
            lastSyncTicks = ticks;
            account.LastSync = Iso(new DateTime(ticks, DateTimeKind.Utc));
            answer["last_sync"] = account.LastSync;
            return Event("UploadedRemoteData", answer);
        }

        private static JsonObject FullPayload(Account account)
        {
            var payload = new JsonObject();
            foreach (string table in Account.TableNames)
            {
                var rows = new JsonArray();
                account.Rows(table).ForEach(r => rows.Add(r.DeepClone()));
                payload[table] = rows;
            }
            payload["last_sync"] = account.LastSync;
            payload["force"] = false;
            return payload;
        }

        // ---- Commands and payments -----------------------------------------------------------

        private int AddCommand(Account account, string name, JsonNode data)
        {
            account.Commands.Add(new JsonObject { ["id"] = ++lastCommandId, ["name"] = name, ["data"] = data, ["updated_at"] = Iso(DateTime.UtcNow) });
            return lastCommandId;
        }

        /// <summary>The user's commands newer than the last_command_id the client has uploaded.</summary>
        private static JsonArray PendingCommands(Account account)
        {
            long.TryParse(account.Data("last_command_id"), out long done);
            var list = new JsonArray();
            account.Commands.FindAll(c => Long(c, "id") > done).ForEach(c => list.Add(c.DeepClone()));
            return list;
        }

        /// <summary>
        /// Unpaid unless AcceptPayments was called. An accepted payment queues an
        /// iap_complete_multi_output command with the purchase's outputs from the reference data
        /// the server holds (a product unknown there fails), and sends the pending commands along.
        /// The product id is "bundle.purchase_reference"; a transaction is granted once.
        /// </summary>
        private void ValidatePayment(Account account, JsonNode request, JsonArray replies)
        {
            string productId = Str(request, "product_id") ?? string.Empty;
            string reference = productId.Substring(productId.LastIndexOf('.') + 1);
            JsonArray items = PurchaseOutputs(reference);
            if (!paymentsAccepted || reference.Length == 0 || items == null)
            {
                replies.Add(Event("PaymentValidationFailure", new JsonObject { ["reference"] = reference }));
                return;
            }
            string transaction = Str(request, "transaction_id") ?? Str(request, "receipt_data") ?? productId;
            if (account.ValidatedTransactions.Add(transaction))
            {
                AddCommand(account, "iap_complete_multi_output", new JsonObject { ["iap_reference"] = reference, ["items"] = items });
            }
            replies.Add(Event("PaymentValidationSuccess", new JsonObject { ["reference"] = reference }));
            replies.Add(Event("GetCommands", PendingCommands(account)));
        }

        private JsonArray PurchaseOutputs(string purchaseReference)
        {
            JsonArray outputs = referenceData == null ? null : referenceData["purchase_outputs"] as JsonArray;
            if (outputs == null) return null;
            var items = new JsonArray();
            foreach (JsonNode output in outputs)
            {
                if (Str(output, "purchase_reference") == purchaseReference)
                {
                    items.Add(new JsonObject { ["reference"] = Str(output, "item_reference"), ["quantity"] = Long(output, "item_quantity") });
                }
            }
            return items.Count == 0 ? null : items;
        }

        // ---- Credentials and profiles --------------------------------------------------------

        private JsonObject LinkCredential(Account account, JsonNode request)
        {
            string type = Str(request, "credential_type");
            string identifier = Str(request, "credential_identifier");
            if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(identifier)) return Event("LinkCredentialFailure");
            if (accountsByCredential.TryGetValue(CredentialKey(type, identifier), out Account owner) && owner != account)
            {
                return Event("LinkCredentialConflict", new JsonObject { ["linked_user"] = ConflictData(owner) });
            }
            // One credential per type: linking a second identifier of a type already held fails.
            if (account.Credentials.TryGetValue(type, out string current) && current != identifier) return Event("LinkCredentialFailure");
            LinkTo(account, type, identifier);
            return Event("LinkedCredential");
        }

        private static JsonObject ConflictData(Account owner)
        {
            return new JsonObject
            {
                ["name"] = owner.DisplayName,
                ["facebook_id"] = owner.FacebookId,
                ["last_played_stage"] = owner.Data("last_played_stage"),
                ["level"] = owner.Level,
                ["hard_currency"] = owner.ItemQuantity("hard_currency"),
                ["soft_currency"] = owner.ItemQuantity("soft_currency"),
                ["api_token"] = owner.Token
            };
        }

        /// <summary>Moves the credential of that type from the account owning the token to this one.</summary>
        private JsonObject LinkCredentialExisting(Account account, JsonNode request)
        {
            string type = Str(request, "credential_type");
            string token = Str(request, "existing_user_api_token");
            Account other;
            string identifier = null;
            if (type == null || token == null || !accountsByToken.TryGetValue(token, out other) || other == account
                || !other.Credentials.TryGetValue(type, out identifier))
            {
                return Event("LinkCredentialExistingFailure");
            }
            other.Credentials.Remove(type);
            Unlink(account, type);
            LinkTo(account, type, identifier);
            return Event("LinkedCredentialExisting");
        }

        private JsonObject UnlinkAllCredentials(Account account)
        {
            foreach (string type in new List<string>(account.Credentials.Keys))
            {
                Unlink(account, type);
            }
            return Event("UnlinkedAllCredentials");
        }

        private bool Unlink(Account account, string type)
        {
            if (type == null || !account.Credentials.TryGetValue(type, out string identifier)) return false;
            account.Credentials.Remove(type);
            accountsByCredential.Remove(CredentialKey(type, identifier));
            return true;
        }

        private JsonObject PlayerProfile(JsonNode request)
        {
            string facebookId = Str(request, "facebook_id");
            long userId = Long(request, "user_id", -1);
            Account target = facebookId != null
                ? accounts.Find(a => a.FacebookId == facebookId)
                : accounts.Find(a => a.Id == userId);
            if (target == null) return Event("PlayerProfileLoadFailure");
            long gamesPlayed = 0;
            target.Rows("stage_stats").ForEach(s => gamesPlayed += Long(s, "games_played"));
            return Event("PlayerProfileLoadSuccess", new JsonObject
            {
                ["name"] = target.DisplayName,
                ["number_of_games_completed"] = gamesPlayed.ToString(),
                ["longest_win_streak"] = target.Data("longest_win_streak") ?? "0",
                ["best_score"] = target.Data("best_score") ?? "0",
                ["equipped_title"] = target.Data("equipped_title") ?? string.Empty,
                ["all_time_leaderboard_score"] = ScoreOf(target, BoardKey(new JsonObject { ["leaderboard_type"] = "all_time" })),
                ["facebook_id"] = target.FacebookId,
                ["num_challenges_won"] = target.FacebookId == null ? 0 : results.FindAll(r => Str(r, "winner_fb_id") == target.FacebookId).Count,
                ["subject_stats"] = new JsonObject()
            });
        }

        // ---- Tournament buckets --------------------------------------------------------------

        /// <summary>A player keeps the bucket number given for a tournament iteration and bucket; buckets fill BucketSize at a time from 1.</summary>
        private JsonObject BucketNumber(Account account, JsonNode request)
        {
            string tournament = Str(request, "tournament_reference");
            string bucketReference = Str(request, "tournament_bucket_reference");
            long iteration = Long(request, "tournament_iteration");
            if (string.IsNullOrEmpty(tournament) || string.IsNullOrEmpty(bucketReference)) return Event("TournamentsBucketNumberError");
            string key = tournament + "|" + iteration + "|" + bucketReference;
            if (!buckets.TryGetValue(key, out Dictionary<int, int> members)) buckets[key] = members = new Dictionary<int, int>();
            if (!members.TryGetValue(account.Id, out int number)) members[account.Id] = number = members.Count / Math.Max(1, BucketSize) + 1;
            return Event("TournamentsBucketNumber", new JsonObject
            {
                ["tournament_bucket_number"] = number,
                ["tournament_iteration"] = iteration,
                ["tournament_reference"] = tournament,
                ["tournament_bucket_reference"] = bucketReference
            });
        }
    }
}
