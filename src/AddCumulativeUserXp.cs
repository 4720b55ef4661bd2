/*
 * Swaps the xp_remaining entry in user_data for a cumulative_xp entry that starts as the text 0.
 */
using Mono.Data.Sqlite;

public class AddCumulativeUserXp : IMigration
{
    public AddCumulativeUserXp()
    {
    }

    public void Migrate(SqliteCommand command)
	{
		//kill malformed xp_remaining value
		command.CommandText = @"DELETE FROM user_data WHERE reference = ""xp_remaining"";";
		command.ExecuteNonQuery();

		//init cumulative value to 0
		command.CommandText = @"INSERT INTO user_data (reference, value) VALUES (""cumulative_xp"", ""0"")";
		command.ExecuteNonQuery();
	}
}
