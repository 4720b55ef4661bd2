/*
 * Creates player_offers with one row per offer_group, recording the chosen offer, its expiry text
 * and how many times it was activated, plus the guid and sync_status fields.
 */
using Mono.Data.Sqlite;

public class AddPlayerOffersTable : IMigration
{
	public AddPlayerOffersTable()
	{
	}

	public void Migrate(SqliteCommand command)
	{
		command.CommandText = @"CREATE TABLE player_offers (
                              offer_group TEXT PRIMARY KEY NOT NULL,
                              offer TEXT NOT NULL default '',
                              expires_at TEXT NOT NULL default '',
                              times_activated INTEGER NOT NULL default 0,
                              guid TEXT DEFAULT '',
                              sync_status INTEGER NOT NULL default 1
                            );";
		command.ExecuteNonQuery();
	}
}
