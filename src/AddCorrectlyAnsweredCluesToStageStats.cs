/*
 * Adds an integer correct_answers column to stage_stats and fills 0 into every existing row.
 */
using Mono.Data.Sqlite;

public class AddCorrectlyAnsweredCluesToStageStats : IMigration
{
    public AddCorrectlyAnsweredCluesToStageStats()
    {
    }

    public void Migrate(SqliteCommand command)
	{
		command.CommandText = @"ALTER TABLE stage_stats ADD COLUMN correct_answers INTEGER NOT NULL DEFAULT 0";
		command.ExecuteNonQuery();
	}
}
