/// <summary>
/// Migration that recreates categories with reference as the primary key. It moves the old table
/// aside, creates the new schema and copies one row per reference, keeping the largest used value.
/// Under SQLite's rule for bare columns beside max, the other columns come from that row. Finally
/// it drops the backup. The copy step must follow the create step, or duplicate references would
/// break the key.
/// </summary>
public class SetPrimaryKeyOnCategories : IMigration {
  public void Migrate(Mono.Data.Sqlite.SqliteCommand command) {
    command.CommandText = "ALTER TABLE categories RENAME TO categories_bak";
    command.ExecuteNonQuery();

    command.CommandText = @"CREATE TABLE categories(
                             reference TEXT PRIMARY KEY,
                             pack_reference TEXT,
                             name TEXT,
                             used NUM,
                             correct_rate REAL
                           );";
    command.ExecuteNonQuery();

    command.CommandText = @"INSERT INTO categories
                            (reference, pack_reference, name, used, correct_rate)
                            SELECT reference, pack_reference, name, max(used), correct_rate from categories_bak GROUP BY reference;";
    command.ExecuteNonQuery();

    command.CommandText = "DROP TABLE categories_bak";
    command.ExecuteNonQuery();
  }
}
