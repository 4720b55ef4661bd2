using Mono.Data.Sqlite;
using System.Collections.Generic;

public static class MigrationManager
{
    /// <summary>
    /// Keys are 14-digit timestamp strings; SortedDictionary enumerates them in key order, whatever
    /// order they were added in, and the dictionary is rebuilt on every Migrate call.
    /// </summary>
    private static SortedDictionary<string, IMigration> migrationsDict;
    /// <summary>
    /// The command has to run on this connection, because the transactions it is given come from
    /// connection.BeginTransaction.
    /// </summary>
    public static void Migrate(SqliteConnection connection, SqliteCommand command)
    {
        // user_version is an integer in the database header, 0 in a new file, and it is read once
        // before any migration runs.
        command.CommandText = "PRAGMA user_version";
        var result = command.ExecuteReader();
        result.Read();
        var userVersion = result.GetInt32(0);
        // The reader is closed before the same command is reused for the next statement.
        result.Close();

        // This runs outside any transaction, and IF NOT EXISTS makes it a no-op once the table
        // exists.
        CreateMigrationsTableIfDoesntExist(command);
        InitMigrationsDictionary();

        var migrationsThatHaveRun = new HashSet<string>();
        // The migrations table has a single column, so column 0 is the recorded key.
        command.CommandText = "SELECT * FROM migrations;";
        using (var migrations = command.ExecuteReader())
            while (migrations.Read())
                migrationsThatHaveRun.Add(migrations.GetString(0));

        // i is the entry's 1-based position in key order, and skipped entries are counted too, so
        // the position is always compared against user_version.
        var i = 0;
        foreach (var kvp in migrationsDict)
        {
            i++;
            // Keys that are already recorded are skipped without opening a transaction.
            if (migrationsThatHaveRun.Contains(kvp.Key))
                continue;

            // The migration's changes and its record are committed together; if Migrate throws,
            // the commit is never reached.
            command.Transaction = connection.BeginTransaction();
            // Example: with user_version 3 and an empty migrations table, keys 20160101000000 to
            // 20160103000000 have i of 1 to 3 and are only recorded, while the fourth key onward
            // actually run.
            if (i > userVersion)
                kvp.Value.Migrate(command);

            // The key is recorded even when Migrate was skipped, so later runs treat it as done.
            TagMigrationComplete(command, kvp.Key);
            command.Transaction.Commit();
        }
    }

    static void CreateMigrationsTableIfDoesntExist(SqliteCommand command)
    {
        // timestamp is the primary key, so each migration key is stored at most once.
        command.CommandText = @"CREATE TABLE IF NOT EXISTS migrations (
                              timestamp TEXT PRIMARY KEY NOT NULL
                            );";
        command.ExecuteNonQuery();
    }

    static void TagMigrationComplete(SqliteCommand command, string timestamp)
    {
        // OR IGNORE turns an already-present key into a no-op instead of a constraint error.
        command.CommandText = @"INSERT OR IGNORE INTO migrations (timestamp) VALUES (@timestamp);";
        command.Parameters.AddWithValue("@timestamp", timestamp);
        command.ExecuteNonQuery();
        command.Parameters.Clear();
    }

    /// <summary>
    /// Run order follows the keys, not these Add calls, and positions shift for every later entry
    /// when a key sorts between existing ones; Add throws on a duplicate key.
    /// </summary>
    static void InitMigrationsDictionary()
    {
        migrationsDict = new SortedDictionary<string, IMigration>();
        migrationsDict.Add("20160101000000", new AddItemsTable());
        migrationsDict.Add("20160102000000", new AddCurrencies());
        migrationsDict.Add("20160103000000", new AddUserDataTable());
        migrationsDict.Add("20160104000000", new AddUserLevel());
        migrationsDict.Add("20160105000000", new AddCumulativeUserXp());
        migrationsDict.Add("20160106000000", new AddCollectiblesTable());
        migrationsDict.Add("20160107000000", new RemoveEnergyFromUserData());
        migrationsDict.Add("20160108000000", new AddLastCurrencyClaimed());
        migrationsDict.Add("20160110000000", new AddPlayerCollectiblesTable());
        migrationsDict.Add("20160111000000", new AddCategoriesTable());
        migrationsDict.Add("20160112000000", new AddPacksTable());
        migrationsDict.Add("20160113000000", new AddRemoteDataFields());
        migrationsDict.Add("20160115000000", new AddStageStatsTable());
        migrationsDict.Add("20160420000000", new TurnHardCurrencySoft());
        migrationsDict.Add("20160422113208", new AddQuestionsTable());
        migrationsDict.Add("20160425152927", new ChangePlayerCollectibleReference());
        migrationsDict.Add("20160428113208", new RemoveQuestionsAndSeenColumnsFromCategoriesTable());
        migrationsDict.Add("20160503152927", new AddRemainingUsesToPlayerCollectibles());
        migrationsDict.Add("20160518135350", new AddMailboxMessagesTable());
        migrationsDict.Add("20160622160132", new AddPlayerAchievementsTable());
        migrationsDict.Add("20160704121729", new AddLeadInColumnToQuestions());
        migrationsDict.Add("20160713165534", new AddAverageScoreToStageStats());
        migrationsDict.Add("20160809152809", new AddGlobalContentFieldToPack());
        migrationsDict.Add("20161110120541", new AddNameIndexToCategoriesTable());
        migrationsDict.Add("20161219161846", new RemoveTemporaryCollectibleColumns());
        migrationsDict.Add("20170119135409", new AddGamesPlayedToStageStats());
        // This key sorts before 20170119135409, so it runs before AddGamesPlayedToStageStats even
        // though it is added after it.
        migrationsDict.Add("20170110134812", new AddPlayerEventParticipationsTable());
        migrationsDict.Add("20170201133759", new AddPlayedStageToStageStats());
        migrationsDict.Add("20170203162129", new AddCategoryIndexToQuestions());
        migrationsDict.Add("20170313152500", new AddWinRateToStageStats());
        migrationsDict.Add("20170313164600", new AddCorrectRateToCategoriesTable());
        migrationsDict.Add("20170331000000", new AddPlayerTournamentParticipationsTable());
        migrationsDict.Add("20170331104500", new AddProgressAndClaimToPlayerAchievements());
        migrationsDict.Add("20170407142700", new AddPlayerGoalsTable());
        migrationsDict.Add("20170510144000", new AddProgressRequirementToPlayerGoalsTable());
        migrationsDict.Add("20170518145550", new RemoveRedundantCategoriesQuestion());
        migrationsDict.Add("20170524144441", new AddBucketNumberToPlayerTournamentParticipation());
        migrationsDict.Add("20170531094307", new AddPlayerOffersTable());
        migrationsDict.Add("20170605160652", new SetPrimaryKeyOnCategories());
        migrationsDict.Add("20170608110200", new AddCorrectlyAnsweredCluesToStageStats());
    }
}
