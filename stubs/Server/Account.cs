// Stand-in for the game's server (not the real one): what the server holds about one user - id,
// token, linked credentials, the remote data rows uploaded per table, queued commands, the push
// token and the client events received.
namespace GameServerStandIn
{
    using System;
    using System.Collections.Generic;
    using System.Text.Json.Nodes;

    internal sealed class Account
    {
        /// <summary>The remote data tables of the sync payload, in the client's order.</summary>
        public static readonly string[] TableNames =
        {
            "player_items", "player_offers", "player_achievements", "player_goals", "player_collectibles",
            "player_data", "player_event_participations", "player_tournament_participations", "stage_stats",
            "mailbox_messages"
        };

        public Account(int id, string token)
        {
            Id = id;
            Token = token;
        }

        public int Id { get; }
        public string Token { get; }
        public string Name { get; set; }
        public Dictionary<string, string> Credentials { get; } = new Dictionary<string, string>();
        public Dictionary<string, List<JsonObject>> Tables { get; } = new Dictionary<string, List<JsonObject>>();
        /// <summary>The sync stamp of the last accepted upload; null until the first one.</summary>
        public string LastSync { get; set; }
        /// <summary>Queued commands as sent: {id, name, data, updated_at}.</summary>
        public List<JsonObject> Commands { get; } = new List<JsonObject>();
        public string NotificationToken { get; set; }
        public string NotificationPlatform { get; set; }
        public List<ReceivedEvent> Events { get; } = new List<ReceivedEvent>();
        public HashSet<string> ValidatedTransactions { get; } = new HashSet<string>();

        public string FacebookId => Credentials.TryGetValue("facebook", out string id) ? id : null;

        public int Level => int.TryParse(Data("level"), out int level) ? level : 1;

        /// <summary>
        /// The name the operator set, else the first the client wrote of its credentials' player names
        /// (user_data "facebook_player_name" and the like), in the client's order of preference.
        /// </summary>
        public string DisplayName => Name ?? Array.Find(Array.ConvertAll(NameKeys, Data), n => !string.IsNullOrEmpty(n)) ?? string.Empty;

        private static readonly string[] NameKeys =
        {
            "facebook_player_name", "play_games_player_name", "game_center_player_name", "unique_identifier_player_name"
        };

        /// <summary>A player_data value (user_data row by reference), or null.</summary>
        public string Data(string reference) => GameServer.Str(Find("player_data", "reference", reference), "value");

        public long ItemQuantity(string itemReference) => GameServer.Long(Find("player_items", "item_reference", itemReference), "quantity");

        public List<JsonObject> Rows(string table)
        {
            if (!Tables.TryGetValue(table, out List<JsonObject> rows)) Tables[table] = rows = new List<JsonObject>();
            return rows;
        }

        public JsonObject Find(string table, string field, string value) => Rows(table).Find(r => GameServer.Str(r, field) == value);

        /// <summary>
        /// Stores an uploaded row over the one with the same guid (rows without a guid fall back
        /// to their reference field). Returns the guid the client gave, or null.
        /// </summary>
        public string Store(string table, JsonObject row)
        {
            string guid = GameServer.Str(row, "guid");
            string naturalField = NaturalKey(table);
            List<JsonObject> rows = Rows(table);
            int index = guid != null
                ? rows.FindIndex(r => GameServer.Str(r, "guid") == guid)
                : rows.FindIndex(r => GameServer.Str(r, "guid") == null && GameServer.Str(r, naturalField) == GameServer.Str(row, naturalField));
            if (index >= 0) rows[index] = row;
            else rows.Add(row);
            return guid;
        }

        private static string NaturalKey(string table) => NaturalKeys.TryGetValue(table, out string field) ? field : "reference";

        private static readonly Dictionary<string, string> NaturalKeys = new Dictionary<string, string>
        {
            ["player_items"] = "item_reference", ["player_offers"] = "offer", ["player_achievements"] = "achievement_reference",
            ["player_collectibles"] = "collectible_reference", ["player_event_participations"] = "event_reference",
            ["player_tournament_participations"] = "tournament_reference", ["stage_stats"] = "stage_reference",
            ["mailbox_messages"] = "received_date"
        };
    }
}
