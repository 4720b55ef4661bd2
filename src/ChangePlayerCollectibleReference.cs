/*
 * Renames the player_collectibles.subject column to collectible_reference by rebuilding the table:
 * the old table is renamed aside, a new one is created under the old name, the rows are copied
 * across and the renamed table is dropped.
 */
using Mono.Data.Sqlite;

public class ChangePlayerCollectibleReference : IMigration
{
    public ChangePlayerCollectibleReference()
    {
    }

    public void Migrate(SqliteCommand command)
    {
        // Renaming first frees the player_collectibles name for the new table while the old rows
        // stay readable for the copy.
        command.CommandText = @"ALTER TABLE player_collectibles RENAME TO player_collectibles_bak";
        command.ExecuteNonQuery();

        command.CommandText = @"CREATE TABLE player_collectibles (
                              collectible_reference TEXT NOT NULL,
                              level INTEGER NOT NULL DEFAULT 0,
                              quantity INTEGER NOT NULL DEFAULT 0,
                              next_claim_time TEXT NOT NULL,
                              equipped INTEGER NOT NULL DEFAULT 0,
                              guid TEXT default '',
                              sync_status INTEGER NOT NULL DEFAULT 1,
                              PRIMARY KEY (collectible_reference, level)
                            );";
        command.ExecuteNonQuery();

        // Columns are matched by their position in the two lists, so subject lands in
        // collectible_reference and the other columns keep their names.
        command.CommandText = @"INSERT INTO player_collectibles
                            (collectible_reference, level, quantity, next_claim_time, equipped, guid, sync_status)
                            SELECT subject, level, quantity, next_claim_time, equipped, guid, sync_status FROM player_collectibles_bak";
        command.ExecuteNonQuery();

        // All four statements run inside the single transaction MigrationManager opens for this
        // migration, and the drop comes only after the copy has run.
        command.CommandText = @"DROP TABLE player_collectibles_bak";
        command.ExecuteNonQuery();
    }
}
