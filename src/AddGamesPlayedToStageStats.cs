/*
 * Adds games_played to stage_stats; rows present at migration time count as 1 game.
 */
using Mono.Data.Sqlite;

public class AddGamesPlayedToStageStats : IMigration
{
	public AddGamesPlayedToStageStats()
	{
	}

	public void Migrate(SqliteCommand command)
	{
		command.CommandText = @"ALTER TABLE stage_stats ADD COLUMN games_played INTEGER NOT NULL DEFAULT 1";
		command.ExecuteNonQuery();
	}
}
