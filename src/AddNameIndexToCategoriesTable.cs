/*
 * Creates an index on categories.name so queries that filter or sort categories by name can use
 * it.
 */
using Mono.Data.Sqlite;

public class AddNameIndexToCategoriesTable : IMigration
{
    public AddNameIndexToCategoriesTable()
    {
    }

    public void Migrate(SqliteCommand command)
    {
        command.CommandText = @"CREATE INDEX categories_name_idx ON categories (name);";
        command.ExecuteNonQuery();
    }
}
