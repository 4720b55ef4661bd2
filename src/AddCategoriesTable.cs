/*
 * Turns on foreign key enforcement for the connection, then creates categories, whose
 * pack_reference has to match a reference in packs.
 */
using Mono.Data.Sqlite;

public class AddCategoriesTable : IMigration
{
    public AddCategoriesTable()
    {
    }

    public void Migrate(SqliteCommand command)
    {
        command.CommandText = @"PRAGMA foreign_keys = 1";
        command.ExecuteNonQuery();

        // SQLite accepts the REFERENCES clause even though packs is created by the next migration
        // in MigrationManager's key order.
        command.CommandText = @"CREATE TABLE categories (
                              reference TEXT PRIMARY KEY NOT NULL,
                              pack_reference TEXT NOT NULL,
                              name TEXT NOT NULL,
                              questions TEXT NOT NULL,
                              used BOOLEAN NOT NULL DEFAULT 0,
                              FOREIGN KEY(pack_reference) REFERENCES packs(reference)
                            );";
        command.ExecuteNonQuery();
    }
}
