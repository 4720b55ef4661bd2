/*
 * Adds played_stage to stage_stats with default 0, then sets it to 1 and sync_status to 2 on rows
 * already present.
 */
using Mono.Data.Sqlite;

public class AddPlayedStageToStageStats : IMigration
{
	public AddPlayedStageToStageStats()
	{
	}

	public void Migrate(SqliteCommand command)
	{
		command.CommandText = @"ALTER TABLE stage_stats ADD COLUMN played_stage INTEGER NOT NULL DEFAULT 0";
		command.ExecuteNonQuery();

		// This runs after the ALTER, so only rows that existed before the migration change; later
		// inserts keep the default 0.
		command.CommandText = @"UPDATE stage_stats SET played_stage = 1, sync_status = 2";
		command.ExecuteNonQuery();
	}
}
