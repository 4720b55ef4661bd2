/*
 * Seeds player_items with a hard_currency row of quantity 0; it fails if that reference already
 * exists.
 */
using Mono.Data.Sqlite;

public class AddCurrencies : IMigration
{
    public AddCurrencies()
    {
    }

    public void Migrate(SqliteCommand command)
	{
		command.CommandText = @"INSERT INTO player_items (reference, quantity) VALUES (""hard_currency"", 0)";
		command.ExecuteNonQuery();
	}
}
