/*
 * Adds integer progress and claimed columns to player_achievements, both 0 on existing rows;
 * SQLite's ALTER TABLE adds one column per statement, so two commands are needed.
 */
using Mono.Data.Sqlite;

public class AddProgressAndClaimToPlayerAchievements : IMigration
{
    public AddProgressAndClaimToPlayerAchievements()
    {
    }

    public void Migrate(SqliteCommand command)
    {
        command.CommandText = @"ALTER TABLE player_achievements ADD COLUMN progress INTEGER NOT NULL DEFAULT 0";
        command.ExecuteNonQuery();

        command.CommandText = @"ALTER TABLE player_achievements ADD COLUMN claimed INTEGER NOT NULL DEFAULT 0";
        command.ExecuteNonQuery();
    }
}
