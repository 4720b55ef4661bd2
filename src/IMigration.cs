/*
 * One migration step, which runs through the SqliteCommand it is given.
 */
using Mono.Data.Sqlite;

public interface IMigration
{
	void Migrate(SqliteCommand command);
}
