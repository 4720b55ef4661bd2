/*
 * Creates an index on questions.category_reference so fetching one category's questions need not
 * scan the whole table.
 */
using Mono.Data.Sqlite;

public class AddCategoryIndexToQuestions : IMigration
{
	public AddCategoryIndexToQuestions()
	{
	}

	public void Migrate(SqliteCommand command)
	{
		command.CommandText = @"CREATE INDEX questions_category_reference_idx ON questions (category_reference)";
		command.ExecuteNonQuery();
	}
}
