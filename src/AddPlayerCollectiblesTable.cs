/*
 * Drops the collectibles table with all its rows, then creates player_collectibles, where one
 * subject can hold several rows, one for each level.
 */
using Mono.Data.Sqlite;

public class AddPlayerCollectiblesTable : IMigration
{
    public AddPlayerCollectiblesTable()
    {
    }

    public void Migrate(SqliteCommand command)
	{
		// Nothing is copied out of collectibles before the drop, so its rows are discarded.
		command.CommandText = @"DROP TABLE collectibles;";
		command.ExecuteNonQuery();

		// The composite key (subject, level) allows exactly one row for each pair.
		command.CommandText = @"CREATE TABLE player_collectibles (
                              subject TEXT NOT NULL,
                              level INTEGER NOT NULL DEFAULT 0,
                              quantity INTEGER NOT NULL DEFAULT 0,
                              next_claim_time TEXT NOT NULL,
                              equipped INTEGER NOT NULL DEFAULT 0,
                              PRIMARY KEY (subject, level)
                            );";
		command.ExecuteNonQuery();
	}
}
