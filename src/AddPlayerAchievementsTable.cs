/*
 * Creates player_achievements, one row per achievement_reference, holding a complete flag plus the
 * guid and sync_status columns that synced tables share.
 */
using Mono.Data.Sqlite;

public class AddPlayerAchievementsTable : IMigration
{
    public AddPlayerAchievementsTable()
    {
    }

    public void Migrate(SqliteCommand command)
	{
		command.CommandText = @"CREATE TABLE player_achievements (
                              achievement_reference TEXT PRIMARY KEY NOT NULL,
                              complete INTEGER NOT NULL default 0,
                              guid TEXT DEFAULT '',
                              sync_status INTEGER NOT NULL default 1
                            );";
		command.ExecuteNonQuery();
    }
}
