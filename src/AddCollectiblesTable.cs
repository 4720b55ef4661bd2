/*
 * Creates the collectibles table with one row per reference, holding a level, a next claim time
 * and an equipped flag; AddPlayerCollectiblesTable later drops it.
 */
using Mono.Data.Sqlite;

public class AddCollectiblesTable : IMigration
{
	public AddCollectiblesTable()
	{
	}

	public void Migrate(SqliteCommand command)
	{
		// next_claim_time has no default, so every insert has to supply it.
		command.CommandText = @"CREATE TABLE collectibles (
                              reference TEXT PRIMARY KEY NOT NULL,
                              level INTEGER NOT NULL DEFAULT 0,
                              next_claim_time TEXT NOT NULL,
                              equipped INTEGER NOT NULL DEFAULT 0
                            );";
		command.ExecuteNonQuery();
	}
}
