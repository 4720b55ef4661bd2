/*
 * Creates packs, keyed by reference, with a required integer version; categories rows point at it
 * through pack_reference.
 */
using Mono.Data.Sqlite;

public class AddPacksTable : IMigration
{
    public AddPacksTable()
    {
    }

    public void Migrate(SqliteCommand command)
    {
        command.CommandText = @"CREATE TABLE packs (
                              reference TEXT PRIMARY KEY NOT NULL,
                              version INTEGER NOT NULL
                            );";
        command.ExecuteNonQuery();
    }
}
