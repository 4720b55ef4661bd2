/*
 * Adds win_rate to stage_stats, defaulting to 0.33 for existing rows and for inserts that omit it.
 */
using Mono.Data.Sqlite;


public class AddWinRateToStageStats : IMigration
{
    public AddWinRateToStageStats()
    {
    }

    public void Migrate(SqliteCommand command)
    {
        command.CommandText = @"ALTER TABLE stage_stats ADD COLUMN win_rate REAL NOT NULL DEFAULT 0.33";
        command.ExecuteNonQuery();
    }
}
