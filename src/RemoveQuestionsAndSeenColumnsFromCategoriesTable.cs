/*
 * Adds an integer questions_remaining column to categories, 5 on existing rows and by default; no
 * column is dropped here.
 */
using Mono.Data.Sqlite;

public class RemoveQuestionsAndSeenColumnsFromCategoriesTable : IMigration
{
    public RemoveQuestionsAndSeenColumnsFromCategoriesTable()
    {
    }

    public void Migrate(SqliteCommand command)
    {
        command.CommandText = @"ALTER TABLE categories ADD COLUMN questions_remaining INTEGER NOT NULL DEFAULT 5";
        command.ExecuteNonQuery();
    }
}
