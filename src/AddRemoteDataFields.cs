/*
 * Gives player_items, player_collectibles and user_data the guid and sync_status columns that
 * later synced tables declare at creation, with two ALTER statements per table.
 */
using Mono.Data.Sqlite;

public class AddRemoteDataFields : IMigration
{
    public AddRemoteDataFields()
    {
    }

    public void Migrate(SqliteCommand command)
	{
		// guid is nullable with a '' default, while sync_status is NOT NULL and starts at 1 on
		// existing rows.
		command.CommandText = @"ALTER TABLE player_items ADD COLUMN guid TEXT DEFAULT '';";
		command.ExecuteNonQuery();

		command.CommandText = @"ALTER TABLE player_items ADD COLUMN sync_status INTEGER NOT NULL DEFAULT 1;";
		command.ExecuteNonQuery();

		command.CommandText = @"ALTER TABLE player_collectibles ADD COLUMN guid TEXT DEFAULT '';";
		command.ExecuteNonQuery();

		command.CommandText = @"ALTER TABLE player_collectibles ADD COLUMN sync_status INTEGER NOT NULL DEFAULT 1;";
		command.ExecuteNonQuery();

		command.CommandText = @"ALTER TABLE user_data ADD COLUMN guid TEXT DEFAULT '';";
		command.ExecuteNonQuery();

		command.CommandText = @"ALTER TABLE user_data ADD COLUMN sync_status INTEGER NOT NULL DEFAULT 1;";
		command.ExecuteNonQuery();
	}
}
