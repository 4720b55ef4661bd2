/*
 * Adds correct_rate to categories; existing rows and inserts that omit it start at 0.5.
 */
using Mono.Data.Sqlite;

public class AddCorrectRateToCategoriesTable : IMigration
{
    public AddCorrectRateToCategoriesTable()
    {
    }

    public void Migrate(SqliteCommand command)
    {
        command.CommandText = @"ALTER TABLE categories ADD COLUMN correct_rate REAL NOT NULL DEFAULT 0.5";
        command.ExecuteNonQuery();
    }
}
