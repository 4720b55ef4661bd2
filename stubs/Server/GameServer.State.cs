// Stand-in for the game's server (not the real one): keeps the accounts, the friend challenges and their
// results and the leaderboard scores in a file between runs, as the real server keeps them between the
// client's starts, so a client that saved its token signs in again and a challenge sent before a restart
// can be answered after it.
namespace GameServerStandIn
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text.Json.Nodes;

    public sealed partial class GameServer
    {
        /// <summary>
        /// When set before Start, the accounts (ids, tokens, credentials, names, remote data, queued
        /// commands, push tokens), the challenges, their results and the leaderboard scores are read
        /// from this file at Start and written to it after each client request. Null keeps them in
        /// memory only. Stop writes it too, with what the operator set since the last request.
        /// </summary>
        public string StateFile { get; set; }

        private void LoadState()
        {
            if (string.IsNullOrEmpty(StateFile) || !File.Exists(StateFile)) return;
            JsonObject state = ParseObject(File.ReadAllText(StateFile));
            if (state == null) return;
            // The file holds the whole state: a Start after a Stop reads it anew in place of what is held.
            accounts.Clear();
            accountsByToken.Clear();
            accountsByCredential.Clear();
            challenges.Clear();
            results.Clear();
            boards.Clear();
            lastCommandId = (int)Long(state, "last_command_id");
            lastSyncTicks = Long(state, "last_sync_ticks");
            foreach (JsonNode node in state["accounts"] as JsonArray ?? new JsonArray())
            {
                var account = new Account((int)Long(node, "id"), Str(node, "token"))
                {
                    Name = Str(node, "name"),
                    LastSync = Str(node, "last_sync"),
                    NotificationToken = Str(node, "notification_token"),
                    NotificationPlatform = Str(node, "notification_platform")
                };
                foreach (KeyValuePair<string, JsonNode> credential in node["credentials"] as JsonObject ?? new JsonObject())
                {
                    LinkTo(account, credential.Key, Text(credential.Value));
                }
                foreach (KeyValuePair<string, JsonNode> table in node["tables"] as JsonObject ?? new JsonObject())
                {
                    foreach (JsonNode row in table.Value.AsArray()) account.Rows(table.Key).Add(row.DeepClone().AsObject());
                }
                foreach (JsonNode command in node["commands"] as JsonArray ?? new JsonArray()) account.Commands.Add(command.DeepClone().AsObject());
                Strings(node, "validated_transactions").ForEach(t => account.ValidatedTransactions.Add(t));
                accounts.Add(account);
                accountsByToken[account.Token] = account;
            }
            foreach (JsonNode node in state["challenges"] as JsonArray ?? new JsonArray()) challenges.Add(node.DeepClone().AsObject());
            foreach (JsonNode node in state["challenge_results"] as JsonArray ?? new JsonArray()) results.Add(node.DeepClone().AsObject());
            scoreSequence = Long(state, "score_sequence");
            foreach (JsonNode node in state["scores"] as JsonArray ?? new JsonArray())
            {
                string key = Str(node, "board");
                if (!boards.TryGetValue(key, out Dictionary<int, BoardScore> board)) boards[key] = board = new Dictionary<int, BoardScore>();
                Account account = RequireAccount((int)Long(node, "user_id"));
                board[account.Id] = new BoardScore(account, Long(node, "score"), Long(node, "sequence"));
            }
        }

        private void SaveState()
        {
            if (string.IsNullOrEmpty(StateFile)) return;
            var list = new JsonArray();
            foreach (Account account in accounts)
            {
                var credentials = new JsonObject();
                foreach (KeyValuePair<string, string> credential in account.Credentials) credentials[credential.Key] = credential.Value;
                var tables = new JsonObject();
                foreach (KeyValuePair<string, List<JsonObject>> table in account.Tables)
                {
                    var rows = new JsonArray();
                    table.Value.ForEach(r => rows.Add(r.DeepClone()));
                    tables[table.Key] = rows;
                }
                var commands = new JsonArray();
                account.Commands.ForEach(c => commands.Add(c.DeepClone()));
                var transactions = new JsonArray();
                foreach (string transaction in account.ValidatedTransactions) transactions.Add(transaction);
                list.Add(new JsonObject
                {
                    ["id"] = account.Id, ["token"] = account.Token, ["name"] = account.Name, ["last_sync"] = account.LastSync,
                    ["notification_token"] = account.NotificationToken, ["notification_platform"] = account.NotificationPlatform,
                    ["credentials"] = credentials, ["tables"] = tables, ["commands"] = commands, ["validated_transactions"] = transactions
                });
            }
            var scores = new JsonArray();
            foreach (KeyValuePair<string, Dictionary<int, BoardScore>> board in boards)
            {
                foreach (BoardScore score in board.Value.Values)
                {
                    scores.Add(new JsonObject { ["board"] = board.Key, ["user_id"] = score.Account.Id, ["score"] = score.Value, ["sequence"] = score.Sequence });
                }
            }
            var state = new JsonObject
            {
                ["last_command_id"] = lastCommandId, ["last_sync_ticks"] = lastSyncTicks, ["accounts"] = list,
                ["challenges"] = new JsonArray(challenges.ConvertAll(c => c.DeepClone()).ToArray()),
                ["challenge_results"] = new JsonArray(results.ConvertAll(r => r.DeepClone()).ToArray()),
                ["score_sequence"] = scoreSequence, ["scores"] = scores
            };
            File.WriteAllText(StateFile, state.ToJsonString());
        }
    }
}
