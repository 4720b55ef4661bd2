/*
 * Creates player_event_participations, one row per event_reference tracking points earned, the
 * last points total seen and the last tier claimed, all starting at 0, plus guid and sync_status
 * for syncing.
 */
using Mono.Data.Sqlite;

public class AddPlayerEventParticipationsTable: IMigration
{
	public AddPlayerEventParticipationsTable ()
	{
	}

	public void Migrate (SqliteCommand command)
	{
		command.CommandText = @"CREATE TABLE player_event_participations (
                              event_reference TEXT PRIMARY KEY NOT NULL,
                              points_earned INTEGER NOT NULL default 0,
                              last_points_seen INTEGER NOT NULL default 0,
                              last_tier_claimed INTEGER NOT NULL default 0,
                              guid TEXT DEFAULT '',
                              sync_status INTEGER NOT NULL default 1
                            );";
		command.ExecuteNonQuery();
	}
}
