// Stand-in for the game's server (not the real one): the content it holds and serves, read by
// LoadContent from its own data files (content.json and packs.json, copied beside the program under Server/):
// the events, dated from their loading; the running tournament leaderboards, their iterations
// from its clock; the question packs; and a placeholder for each asset bundle it names.
namespace GameServerStandIn
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text.Json.Nodes;

    public sealed partial class GameServer
    {
        private JsonArray runningTournaments;
        private JsonArray packs;
        private List<string> assetBundles = new List<string>();

        /// <summary>
        /// Serves the content of the data files in that folder (content.json, packs.json): the events,
        /// dated from now, the running tournaments, the packs and the bundles they name.
        /// </summary>
        public void LoadContent(string folder) => Locked(() =>
        {
            DateTime now = DateTime.UtcNow;
            JsonObject content = ParseObject(File.ReadAllText(Path.Combine(folder, "content.json")));
            var events = new JsonArray();
            foreach (JsonNode node in content["events"].AsArray())
            {
                JsonObject evt = node.DeepClone().AsObject();
                evt["start"] = Iso(now.AddDays(Long(node, "start")));
                evt["finish"] = Iso(now.AddDays(Long(node, "finish")));
                events.Add(evt);
            }
            eventData = new JsonObject { ["last_update"] = new DateTimeOffset(now).ToUnixTimeSeconds(), ["events"] = events };
            runningTournaments = content["tournament_leaderboards"].AsArray();
            assetBundles = Strings(content, "asset_bundles");
            packs = ParseObject(File.ReadAllText(Path.Combine(folder, "packs.json")))["packs"].AsArray();
        });

        /// <summary>Each tournament's current iteration: the number of whole periods of its days since 1970-01-01.</summary>
        private JsonArray RunningTournamentLeaderboards()
        {
            if (runningTournaments == null) return null;
            var list = new JsonArray();
            foreach (JsonNode tournament in runningTournaments)
            {
                long days = Long(tournament, "days", 1);
                long iteration = (long)(DateTime.UtcNow - DateTime.UnixEpoch).TotalDays / days;
                DateTime start = DateTime.UnixEpoch.AddDays(iteration * days);
                list.Add(new JsonObject
                {
                    ["tournament_reference"] = Str(tournament, "tournament_reference"),
                    ["leaderboard_type"] = Str(tournament, "leaderboard_type"),
                    ["start_date"] = Iso(start),
                    ["end_date"] = Iso(start.AddDays(days)),
                    ["iteration"] = iteration
                });
            }
            return list;
        }

        /// <summary>The packs held of those asked for.</summary>
        private JsonObject PacksLoad(JsonNode request)
        {
            List<string> wanted = Strings(request, "pack_references");
            var found = new JsonArray();
            foreach (JsonNode pack in packs ?? new JsonArray())
            {
                if (wanted.Contains(Str(pack, "reference"))) found.Add(pack.DeepClone());
            }
            return Event("PacksLoad", new JsonObject { ["packs"] = found });
        }

        /// <summary>A bundle named by the content, at /asset_bundles/PLATFORM/NAME/vVERSION/NAME: placeholder bytes, no art.</summary>
        private Reply AssetBundle(string path)
        {
            string[] parts = path.Split('/');
            return parts.Length == 6 && assetBundles.Contains(parts[5])
                ? new Reply(200, "application/octet-stream", "placeholder asset bundle " + parts[5])
                : Reply.Json(404, new JsonObject { ["error"] = "no asset bundle " + path });
        }
    }
}
