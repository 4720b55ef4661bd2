/*
 * Adds a REAL average_score column to stage_stats, so every row present at migration time reads 0.
 */
using Mono.Data.Sqlite;

public class AddAverageScoreToStageStats : IMigration
{
    public AddAverageScoreToStageStats()
    {
    }

    public void Migrate(SqliteCommand command)
	{
		command.CommandText = @"ALTER TABLE stage_stats ADD COLUMN average_score REAL NOT NULL DEFAULT 0";
		command.ExecuteNonQuery();
	}
}
