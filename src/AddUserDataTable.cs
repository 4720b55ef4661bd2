/*
 * Creates user_data as a reference-to-text key-value table and seeds it with an energy entry and a
 * last_energy_update entry.
 */
using Mono.Data.Sqlite;

public class AddUserDataTable : IMigration
{
    public AddUserDataTable()
    {
    }

    public void Migrate(SqliteCommand command)
	{
		// value is TEXT for every entry, so numeric entries such as energy are stored as strings,
		// here the string 0.
		command.CommandText = @"CREATE TABLE user_data (
                              reference TEXT PRIMARY KEY NOT NULL,
                              value TEXT NOT NULL
                            );";
		command.ExecuteNonQuery();

		command.CommandText = @"INSERT INTO user_data (reference, value) VALUES (""energy"", ""0"")";
		command.ExecuteNonQuery();

		command.CommandText = @"INSERT INTO user_data (reference, value) VALUES (""last_energy_update"", ""01-01-01"")";
		command.ExecuteNonQuery();
	}
}
