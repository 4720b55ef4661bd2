/*
 * Adds a tournament_bucket_number column to player_tournament_participations, then sets bucket 1
 * and sync_status 2 on every existing row.
 */
using Mono.Data.Sqlite;

public class AddBucketNumberToPlayerTournamentParticipation: IMigration
{
	public AddBucketNumberToPlayerTournamentParticipation ()
	{
	}

	public void Migrate (SqliteCommand command)
	{
		command.CommandText = @"ALTER TABLE player_tournament_participations ADD COLUMN tournament_bucket_number INTEGER NOT NULL DEFAULT 1";
		command.ExecuteNonQuery ();

		// The column default already gives existing rows bucket 1, so the visible effect of this
		// update on them is the sync_status change to 2.
		command.CommandText = @"UPDATE player_tournament_participations SET tournament_bucket_number = 1, sync_status = 2";
		command.ExecuteNonQuery ();
	}
}
