/*
 * Adds progress_requirement to player_goals; goals stored before the migration get 0 as their
 * requirement.
 */
using Mono.Data.Sqlite;

public class AddProgressRequirementToPlayerGoalsTable : IMigration
{
	public AddProgressRequirementToPlayerGoalsTable()
	{
	}

	public void Migrate(SqliteCommand command)
	{
		command.CommandText = @"ALTER TABLE player_goals ADD COLUMN progress_requirement INTEGER NOT NULL DEFAULT 0";
		command.ExecuteNonQuery();
	}
}
