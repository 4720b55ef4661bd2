/*
 * Creates player_tournament_participations, which records the bucket reference, last unlocked
 * stage and matches played for each tournament and iteration, plus sync fields.
 */
using Mono.Data.Sqlite;

public class AddPlayerTournamentParticipationsTable: IMigration
{
	public AddPlayerTournamentParticipationsTable ()
	{
	}

	public void Migrate (SqliteCommand command)
	{
		command.CommandText = @"CREATE TABLE player_tournament_participations (
                              tournament_reference TEXT NOT NULL,
                              tournament_bucket_reference TEXT NOT NULL,
                              last_unlocked_stage_reference TEXT NOT NULL,
                              num_matches_played INTEGER NOT NULL default 0,
                              tournament_iteration INTEGER NOT NULL default 0,
                              guid TEXT DEFAULT '',
                              sync_status INTEGER NOT NULL default 1,
                              PRIMARY KEY (tournament_reference, tournament_iteration)
                            );";
		command.ExecuteNonQuery();
	}
}
