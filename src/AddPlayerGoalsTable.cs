/*
 * Creates player_goals, keyed by an integer number, where each row holds a goal reference, its
 * progress, the progress last seen, a claimed flag and the sync fields.
 */
using Mono.Data.Sqlite;

public class AddPlayerGoalsTable : IMigration
{
    public AddPlayerGoalsTable()
    {
    }

    public void Migrate(SqliteCommand command)
    {
        command.CommandText = @"CREATE TABLE player_goals (
                              number INTEGER PRIMARY KEY NOT NULL DEFAULT 0,
                              reference TEXT NOT NULL,
                              progress INTEGER NOT NULL DEFAULT 0,
                              progress_last_seen INTEGER NOT NULL DEFAULT 0,
                              claimed INTEGER NOT NULL DEFAULT 0,
                              guid TEXT DEFAULT '',
                              sync_status INTEGER NOT NULL default 1
                            );";
        command.ExecuteNonQuery();
    }
}
