// Stand-in for the game's server (not the real one): leaderboards (scores kept per leaderboard
// type and stage / tournament bucket and iteration, answered as ranks, top players, surrounding
// entries and the player's entry) and friend challenges (pending challenges, results and per-pair
// histories).
namespace GameServerStandIn
{
    using System;
    using System.Collections.Generic;
    using System.Text.Json.Nodes;

    public sealed partial class GameServer
    {
        private readonly Dictionary<string, Dictionary<int, BoardScore>> boards = new Dictionary<string, Dictionary<int, BoardScore>>();
        private readonly List<JsonObject> challenges = new List<JsonObject>();
        private readonly List<JsonObject> results = new List<JsonObject>();
        private long scoreSequence;

        /// <summary>Top entries sent when a load asks for none.</summary>
        public int DefaultTopEntries { get; set; } = 10;

        /// <summary>Entries above and below the player in a load's surrounding_entries.</summary>
        public int SurroundingEntries { get; set; } = 2;

        public TimeSpan ChallengeLifetime { get; set; } = TimeSpan.FromDays(1);

        /// <summary>
        /// The score a user holds on a board, e.g. ("all_time"), ("stage_cumulative_earned",
        /// stageReference: "stg_001") or a tournament board with its bucket; 0 when absent.
        /// </summary>
        public long ScoreOf(int userId, string leaderboardType, string stageReference = null, string tournamentReference = null, string bucketReference = null, int? bucketNumber = null)
        {
            lock (gate)
            {
                var selector = new JsonObject
                {
                    ["leaderboard_type"] = leaderboardType,
                    ["stage_reference"] = stageReference,
                    ["tournament_reference"] = tournamentReference,
                    ["tournament_bucket_reference"] = bucketReference,
                    ["tournament_bucket_number"] = bucketNumber
                };
                return ScoreOf(RequireAccount(userId), BoardKey(selector));
            }
        }

        private long ScoreOf(Account account, string boardKey)
        {
            return boards.TryGetValue(boardKey, out Dictionary<int, BoardScore> board) && board.TryGetValue(account.Id, out BoardScore score) ? score.Value : 0;
        }

        /// <summary>
        /// A tournament's board (the daily board's among them) is kept per iteration: the running one, or
        /// for an inactive board (the last tournament's tab) the last that has ended.
        /// </summary>
        private string BoardKey(JsonNode selector)
        {
            JsonNode running = RunningTournament(selector);
            long iteration = Long(running, "iteration");
            if (running != null && !Bool(selector, "active", true) && DateTime.Parse(Str(running, "end_date"), null, System.Globalization.DateTimeStyles.AdjustToUniversal) > DateTime.UtcNow)
            {
                iteration--;
            }
            return string.Join("|", Str(selector, "leaderboard_type"), Str(selector, "stage_reference"), Str(selector, "tournament_reference"),
                Str(selector, "tournament_bucket_reference"), Str(selector, "tournament_bucket_number"), running == null ? null : iteration.ToString());
        }

        /// <summary>The running iteration of the selector's tournament, as TournamentLeaderboardsLoad reports it; null for other boards.</summary>
        private JsonNode RunningTournament(JsonNode selector)
        {
            string tournament = Str(selector, "tournament_reference");
            JsonNode found = null;
            foreach (JsonNode running in tournamentLeaderboards ?? RunningTournamentLeaderboards() ?? new JsonArray())
            {
                if (tournament != null && Str(running, "tournament_reference") == tournament) found = running;
            }
            return found;
        }

        /// <summary>The running board of a tournament (the daily board's among them) carries its period's start and end.</summary>
        private JsonObject BoardJson(JsonNode selector, bool active)
        {
            var board = new JsonObject { ["leaderboard_type"] = Str(selector, "leaderboard_type") };
            foreach (string key in new[] { "stage_reference", "tournament_reference", "tournament_bucket_reference", "tournament_bucket_number" })
            {
                if (Str(selector, key) != null) board[key] = selector[key].DeepClone();
            }
            board["active"] = active;
            JsonNode running = RunningTournament(selector);
            if (active && running != null)
            {
                board["start_date"] = Str(running, "start_date");
                board["end_date"] = Str(running, "end_date");
            }
            return board;
        }

        /// <summary>Highest score first; on equal scores whoever got there first.</summary>
        private List<BoardScore> Ranked(string boardKey, List<string> facebookIds, Account self)
        {
            var ranked = new List<BoardScore>(boards.TryGetValue(boardKey, out Dictionary<int, BoardScore> board) ? board.Values : new BoardScore[0]);
            ranked.RemoveAll(e => facebookIds != null && e.Account != self && !facebookIds.Contains(e.Account.FacebookId ?? string.Empty));
            ranked.Sort((a, b) => a.Value != b.Value ? b.Value.CompareTo(a.Value) : a.Sequence.CompareTo(b.Sequence));
            return ranked;
        }

        private static JsonObject Entry(List<BoardScore> ranked, int index)
        {
            Account account = ranked[index].Account;
            return new JsonObject
            {
                ["rank"] = index + 1,
                ["user_id"] = account.Id,
                ["name"] = account.DisplayName,
                ["level"] = account.Level,
                ["score"] = ranked[index].Value,
                ["equipped_title"] = account.Data("equipped_title") ?? string.Empty,
                ["facebook_id"] = account.FacebookId
            };
        }

        private static JsonArray Window(List<BoardScore> ranked, int from, int to)
        {
            var entries = new JsonArray();
            for (int i = Math.Max(0, from); i <= to && i < ranked.Count; i++)
            {
                entries.Add(Entry(ranked, i));
            }
            return entries;
        }

        /// <summary>The player with up to above/below neighbours; empty when the player has no score.</summary>
        private JsonArray Around(string boardKey, List<string> facebookIds, Account account, int above, int below)
        {
            List<BoardScore> ranked = Ranked(boardKey, facebookIds, account);
            int index = ranked.FindIndex(e => e.Account == account);
            return index < 0 ? new JsonArray() : Window(ranked, index - above, index + below);
        }

        /// <summary>
        /// Answers LeaderboardLoad(Facebook) with the FullBoard shape. The Facebook variant ranks
        /// only the listed friends and the player, and names the board with the type as asked (the
        /// client adds "_facebook" itself).
        /// </summary>
        private JsonObject LeaderboardLoad(Account account, JsonNode request, bool facebook)
        {
            string name = facebook ? "LeaderboardLoadFacebook" : "LeaderboardLoad";
            if (string.IsNullOrEmpty(Str(request, "leaderboard_type"))) return Event(name + "Error");
            List<BoardScore> ranked = Ranked(BoardKey(request), facebook ? Strings(request, "facebook_ids") : null, account);
            int count = (int)Long(request, "num_entries");
            count = count > 0 ? count : DefaultTopEntries;
            int index = ranked.FindIndex(e => e.Account == account);
            return Event(name, new JsonObject
            {
                ["leaderboard"] = BoardJson(request, Bool(request, "active", true)),
                ["top_players"] = Window(ranked, 0, count - 1),
                ["player_entry"] = index < 0 ? null : Entry(ranked, index),
                ["player_tier"] = null,
                ["surrounding_entries"] = index < count ? new JsonArray() : Window(ranked, Math.Max(count, index - SurroundingEntries), index + SurroundingEntries),
                ["num_ahead_in_tier"] = 0
            });
        }

        /// <summary>
        /// Adds each score to its board (the tournament board keeps the highest instead) and answers
        /// with the player's neighbourhood before and after, also among the listed friends.
        /// </summary>
        private JsonObject AdjustScores(Account account, JsonNode request)
        {
            JsonArray list = (request as JsonObject)?["leaderboard_types"] as JsonArray;
            if (list == null || list.Count == 0) return Event("LeaderboardAdjustScoreError");
            var changes = new JsonArray();
            foreach (JsonNode item in list)
            {
                string type = Str(item, "leaderboard_type");
                if (string.IsNullOrEmpty(type)) continue;
                string key = BoardKey(item);
                int above = (int)Long(item, "num_players_above", 2);
                int below = (int)Long(item, "num_players_below", 2);
                List<string> friends = Strings(item, "facebook_ids");
                JsonArray before = Around(key, null, account, above, below);
                JsonArray beforeFriends = friends.Count > 0 ? Around(key, friends, account, above, below) : null;

                if (!boards.TryGetValue(key, out Dictionary<int, BoardScore> board)) boards[key] = board = new Dictionary<int, BoardScore>();
                long score = Long(item, "score");
                bool highest = type == "tournament_highest_score_leaderboard";
                if (!board.TryGetValue(account.Id, out BoardScore held) || (highest ? score > held.Value : score != 0))
                {
                    board[account.Id] = new BoardScore(account, (held == null || highest) ? score : held.Value + score, ++scoreSequence);
                }

                var change = new JsonObject
                {
                    ["leaderboard"] = BoardJson(item, true),
                    ["surrounding_before"] = before,
                    ["surrounding_after"] = Around(key, null, account, above, below)
                };
                if (beforeFriends != null)
                {
                    change["surrounding_before_facebook"] = beforeFriends;
                    change["surrounding_after_facebook"] = Around(key, friends, account, above, below);
                }
                changes.Add(change);
            }
            return Event("LeaderboardAdjustScoreRankChanges", new JsonObject { ["rank_changes"] = changes });
        }

        // ---- Challenges ----------------------------------------------------------------------

        private string EquippedTitleOf(string facebookId)
        {
            Account account = facebookId == null ? null : accounts.Find(a => a.FacebookId == facebookId);
            return account == null ? string.Empty : account.Data("equipped_title") ?? string.Empty;
        }

        private void DropExpiredChallenges()
        {
            DateTime now = DateTime.UtcNow;
            challenges.RemoveAll(c => DateTime.Parse(Str(c["challenge_datum"], "expiration"), null, System.Globalization.DateTimeStyles.AdjustToUniversal) < now);
        }

        private JsonObject ChallengesLoad(Account account)
        {
            DropExpiredChallenges();
            string me = account.FacebookId;
            var outbound = new JsonArray();
            var inbound = new JsonArray();
            var completed = new JsonArray();
            var histories = new Dictionary<string, JsonObject>();
            if (me != null)
            {
                challenges.FindAll(c => Str(c, "sender_fb_id") == me).ForEach(c => outbound.Add(c.DeepClone()));
                challenges.FindAll(c => Str(c, "receiver_fb_id") == me).ForEach(c => inbound.Add(c.DeepClone()));
                foreach (JsonObject result in results.FindAll(r => Str(r, "winner_fb_id") == me || Str(r, "loser_fb_id") == me))
                {
                    completed.Add(result.DeepClone());
                    string winner = Str(result, "winner_fb_id");
                    string opponent = winner == me ? Str(result, "loser_fb_id") : winner;
                    if (!histories.TryGetValue(opponent, out JsonObject history))
                    {
                        history = new JsonObject
                        {
                            ["player_1_fb_id"] = me,
                            ["player_2_fb_id"] = opponent,
                            ["player_1_score"] = 0,
                            ["player_2_score"] = 0,
                            ["player_1_equipped_title"] = EquippedTitleOf(me),
                            ["player_2_equipped_title"] = EquippedTitleOf(opponent)
                        };
                        histories[opponent] = history;
                    }
                    string slot = winner == me ? "player_1_score" : "player_2_score";
                    history[slot] = Long(history, slot) + 1;
                }
            }
            return Event("ChallengesLoad", new JsonObject
            {
                ["challenge_histories"] = new JsonArray(new List<JsonNode>(histories.Values).ToArray()),
                ["completed_challenges"] = completed,
                ["pending_outbound_challenges"] = outbound,
                ["pending_inbound_challenges"] = inbound
            });
        }

        /// <summary>One pending challenge per sender and recipient; recipient_ids lists those created now.</summary>
        private JsonObject ChallengesCreate(Account account, JsonNode request)
        {
            DropExpiredChallenges();
            string me = account.FacebookId;
            List<string> recipients = Strings(request, "recipient_ids");
            JsonArray content = (request as JsonObject)?["content"] as JsonArray;
            JsonArray moves = (request as JsonObject)?["moves"] as JsonArray;
            if (me == null) return Event("ChallengesCreateFailNotAuthorizedWithFacebook");
            if (recipients.Count == 0 || content == null || moves == null || recipients.Contains(me)) return Event("ChallengesCreateFailInvalidParameters");
            var created = new JsonArray();
            bool someExist = false;
            foreach (string recipient in recipients)
            {
                if (challenges.Exists(c => Str(c, "sender_fb_id") == me && Str(c, "receiver_fb_id") == recipient))
                {
                    someExist = true;
                    continue;
                }
                challenges.Add(new JsonObject
                {
                    ["sender_fb_id"] = me,
                    ["sender_equipped_title"] = EquippedTitleOf(me),
                    ["receiver_fb_id"] = recipient,
                    ["receiver_equipped_title"] = EquippedTitleOf(recipient),
                    ["challenge_datum"] = new JsonObject
                    {
                        ["content"] = content.DeepClone(),
                        ["moves"] = moves.DeepClone(),
                        ["final_score"] = Long(request, "final_score"),
                        ["stage_reference"] = Str(request, "stage_reference"),
                        ["expiration"] = Iso(DateTime.UtcNow + ChallengeLifetime),
                        ["required_packs"] = new JsonArray()
                    }
                });
                created.Add(recipient);
            }
            string name = someExist ? "ChallengesCreateSuccessSomeChallengesExist" : "ChallengesCreateSuccess";
            return Event(name, new JsonObject { ["recipient_ids"] = created });
        }

        /// <summary>Settles the opponent's pending challenge; the responder must beat the score to win.</summary>
        private JsonObject ChallengesRespond(Account account, JsonNode request)
        {
            DropExpiredChallenges();
            string me = account.FacebookId;
            string opponent = Str(request, "opponent_fb_id");
            if (me == null) return Event("ChallengesRespondFailNotAuthorizedWithFacebook");
            if (string.IsNullOrEmpty(opponent) || Str(request, "final_score") == null) return Event("ChallengesRespondFailInvalidParameters");
            JsonObject challenge = challenges.Find(c => Str(c, "sender_fb_id") == opponent && Str(c, "receiver_fb_id") == me);
            if (challenge == null) return Event("ChallengesRespondFailNonexistentChallenge");
            challenges.Remove(challenge);
            long theirs = Long(challenge["challenge_datum"], "final_score");
            long mine = Long(request, "final_score");
            bool won = mine > theirs;
            var result = new JsonObject
            {
                ["winner_fb_id"] = won ? me : opponent,
                ["winner_equipped_title"] = EquippedTitleOf(won ? me : opponent),
                ["loser_fb_id"] = won ? opponent : me,
                ["loser_equipped_title"] = EquippedTitleOf(won ? opponent : me),
                ["winner_score"] = won ? mine : theirs,
                ["loser_score"] = won ? theirs : mine,
                ["stage_reference"] = Str(challenge["challenge_datum"], "stage_reference"),
                ["created_at"] = Iso(DateTime.UtcNow)
            };
            results.Add(result);
            return Event("ChallengesRespondSuccess", new JsonObject { ["challenge_result"] = result.DeepClone() });
        }

        private sealed record BoardScore(Account Account, long Value, long Sequence);
    }
}
