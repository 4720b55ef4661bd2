/*
 * Adds a global_content flag to packs, set to 1 on every existing pack and by default.
 */
using Mono.Data.Sqlite;

public class AddGlobalContentFieldToPack : IMigration
{
    public AddGlobalContentFieldToPack()
    {
    }

    public void Migrate(SqliteCommand command)
    {
        command.CommandText = @"ALTER TABLE packs ADD COLUMN global_content BOOLEAN NOT NULL DEFAULT 1;";
        command.ExecuteNonQuery();
    }
}
