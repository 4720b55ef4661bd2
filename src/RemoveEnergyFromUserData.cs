/*
 * Deletes the energy and last_energy_update entries that AddUserDataTable seeded into user_data;
 * deleting an entry that is missing changes nothing.
 */
using Mono.Data.Sqlite;

public class RemoveEnergyFromUserData : IMigration
{
    public RemoveEnergyFromUserData()
    {
    }

    public void Migrate(SqliteCommand command)
	{
		command.CommandText = @"DELETE FROM user_data WHERE reference=""energy""";
		command.ExecuteNonQuery();

		command.CommandText = @"DELETE FROM user_data WHERE reference=""last_energy_update""";
		command.ExecuteNonQuery();
	}
}
