/*
 * Rebuilds player_collectibles without its next_claim_time and remaining_uses columns: it renames
 * the table aside, creates the narrower table under the old name, copies the kept columns and then
 * drops the renamed table.
 */
using Mono.Data.Sqlite;

public class RemoveTemporaryCollectibleColumns : IMigration
{
    public RemoveTemporaryCollectibleColumns()
    {
    }

    public void Migrate(SqliteCommand command)
    {
        command.CommandText = @"ALTER TABLE player_collectibles RENAME TO player_collectibles_bak";
        command.ExecuteNonQuery();

        command.CommandText = @"CREATE TABLE player_collectibles (
                              collectible_reference TEXT NOT NULL,
                              level INTEGER NOT NULL DEFAULT 0,
                              quantity INTEGER NOT NULL DEFAULT 0,
                              equipped INTEGER NOT NULL DEFAULT 0,
                              guid TEXT default '',
                              sync_status INTEGER NOT NULL DEFAULT 1,
                              PRIMARY KEY (collectible_reference, level)
                            );";
        command.ExecuteNonQuery();

        // Only the six listed columns are copied, so next_claim_time and remaining_uses values are
        // discarded; the composite key is unchanged, so every old row fits the new key.
        command.CommandText = @"INSERT INTO player_collectibles
                            (collectible_reference, level, quantity, equipped, guid, sync_status)
                            SELECT collectible_reference, level, quantity, equipped, guid, sync_status FROM player_collectibles_bak";
        command.ExecuteNonQuery();

        // The drop runs after the copy, inside the single transaction MigrationManager opens for
        // this migration.
        command.CommandText = @"DROP TABLE player_collectibles_bak";
        command.ExecuteNonQuery();
    }
}
