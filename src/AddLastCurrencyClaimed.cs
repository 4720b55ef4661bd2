/*
 * Adds a last_currency_claim entry to user_data, starting as the fixed text 01-01-01.
 */
using Mono.Data.Sqlite;

public class AddLastCurrencyClaimed : IMigration
{
    public AddLastCurrencyClaimed()
    {
    }

    public void Migrate(SqliteCommand command)
	{
		command.CommandText = @"INSERT INTO user_data (reference, value) VALUES (""last_currency_claim"", ""01-01-01"")";
		command.ExecuteNonQuery();
	}
}
