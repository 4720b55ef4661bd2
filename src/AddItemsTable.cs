/*
 * Creates player_items, a table of quantities keyed by reference; quantity is 0 when an insert
 * omits it.
 */
using Mono.Data.Sqlite;

public class AddItemsTable : IMigration
{
    public AddItemsTable()
    {
    }

    public void Migrate(SqliteCommand command)
	{
		command.CommandText = @"CREATE TABLE player_items (
                              reference TEXT PRIMARY KEY NOT NULL,
                              quantity INTEGER NOT NULL DEFAULT 0
                            );";
		command.ExecuteNonQuery();
	}
}
