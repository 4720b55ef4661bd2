/*
 * Checks the schema migrations on a new SQLite file. One connection and command are shared by the
 * migration runs and by Column, which reuses the command for each query and collects the first
 * column of every row as a string. The first run must record one row per migration step and create
 * the listed tables. A second run on the same file must add no migration rows and leave the schema
 * text unchanged.
 */
using System.Collections.Generic;
using Mono.Data.Sqlite;
using Xunit;

namespace Game.Tests
{
    public class MigrationTests
    {
        static List<string> Column(SqliteCommand command, string sql)
        {
            var values = new List<string>();
            command.CommandText = sql;
            using (var reader = command.ExecuteReader())
                while (reader.Read())
                    values.Add(reader.GetString(0));
            return values;
        }

        [Fact]
        public void MigrateCreatesEveryStepOnceOnANewFile()
        {
            using (var connection = new SqliteConnection("URI=file:" + TestSetup.NewFile(".db")))
            {
                connection.Open();
                var command = connection.CreateCommand();
                MigrationManager.Migrate(connection, command);

                Assert.Equal(40, Column(command, "SELECT timestamp FROM migrations").Count);
                var tables = Column(command, "SELECT name FROM sqlite_master WHERE type = 'table' ORDER BY name");
                foreach (var table in new[] { "user_data", "player_items", "categories", "packs", "questions", "stage_stats", "mailbox_messages",
                    "player_collectibles", "player_achievements", "player_event_participations", "player_tournament_participations",
                    "player_goals", "player_offers" })
                    Assert.Contains(table, tables);
                // The full SQL of every schema object, joined in name order, is kept here so the
                // second run's schema can be compared with it as one string.
                var schema = string.Join("\n", Column(command, "SELECT sql FROM sqlite_master WHERE sql IS NOT NULL ORDER BY name"));

                // Migrate runs again on the same file, where every step is already recorded.
                MigrationManager.Migrate(connection, command);

                Assert.Equal(40, Column(command, "SELECT timestamp FROM migrations").Count);
                Assert.Equal(schema, string.Join("\n", Column(command, "SELECT sql FROM sqlite_master WHERE sql IS NOT NULL ORDER BY name")));
            }
        }
    }
}
