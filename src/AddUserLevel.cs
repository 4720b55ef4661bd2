/*
 * Seeds user_data with a level entry of 1 and an xp_remaining entry of 0, both stored as text;
 * AddCumulativeUserXp later deletes xp_remaining.
 */
using Mono.Data.Sqlite;

public class AddUserLevel : IMigration
{
    public AddUserLevel()
    {
    }

    public void Migrate(SqliteCommand command)
	{
		command.CommandText = @"INSERT INTO user_data (reference, value) VALUES (""level"", ""1"")";
		command.ExecuteNonQuery();

		command.CommandText = @"INSERT INTO user_data (reference, value) VALUES (""xp_remaining"", ""0"")";
		command.ExecuteNonQuery();
	}
}
