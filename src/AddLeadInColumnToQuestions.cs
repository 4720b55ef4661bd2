/*
 * Adds a NOT NULL lead_in text column to questions, with the literal '' as the default for all
 * rows.
 */
using Mono.Data.Sqlite;

public class AddLeadInColumnToQuestions : IMigration
{
    public AddLeadInColumnToQuestions()
    {
    }

    public void Migrate(SqliteCommand command)
    {
        command.CommandText = @"ALTER TABLE questions ADD COLUMN lead_in TEXT NOT NULL DEFAULT ''";
        command.ExecuteNonQuery();
    }
}
