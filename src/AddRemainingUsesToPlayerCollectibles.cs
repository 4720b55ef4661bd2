/*
 * Adds remaining_uses to player_collectibles, 0 on every existing row; the later rebuild in
 * RemoveTemporaryCollectibleColumns does not copy this column.
 */
using Mono.Data.Sqlite;

public class AddRemainingUsesToPlayerCollectibles : IMigration
{
    public AddRemainingUsesToPlayerCollectibles()
    {
    }

    public void Migrate(SqliteCommand command)
    {
        command.CommandText = @"ALTER TABLE player_collectibles ADD COLUMN remaining_uses INTEGER NOT NULL DEFAULT 0;";
		command.ExecuteNonQuery();
    }
}
