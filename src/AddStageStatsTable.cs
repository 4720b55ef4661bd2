/*
 * Creates stage_stats, one row per stage_reference, with average_rtp and win_loss_streak starting
 * at 0; later migrations add more per-stage columns.
 */
using Mono.Data.Sqlite;

public class AddStageStatsTable : IMigration
{
    public AddStageStatsTable()
    {
    }

    public void Migrate(SqliteCommand command)
	{
		command.CommandText = @"CREATE TABLE stage_stats (
                              stage_reference TEXT NOT NULL PRIMARY KEY,
                              average_rtp REAL NOT NULL default 0,
                              win_loss_streak INTEGER NOT NULL default 0,
                              guid TEXT DEFAULT '',
                              sync_status INTEGER NOT NULL default 1
                            );";
		command.ExecuteNonQuery();
    }
}
