/*
 * Creates questions, keyed by reference; each row names its category_reference, clue and subject,
 * and holds an integer difficulty, answers text and a seen flag defaulting to 0.
 */
using Mono.Data.Sqlite;

public class AddQuestionsTable : IMigration
{
    public AddQuestionsTable()
    {
    }

    public void Migrate(SqliteCommand command)
	{
		command.CommandText = @"CREATE TABLE questions (
                              reference TEXT PRIMARY KEY NOT NULL,
                              category_reference TEXT NOT NULL,
                              clue TEXT NOT NULL,
                              subject TEXT NOT NULL,
                              difficulty INTEGER NOT NULL,
                              answers TEXT NOT NULL,
                              seen BOOLEAN NOT NULL DEFAULT 0
                            );";
		command.ExecuteNonQuery();
	}
}
