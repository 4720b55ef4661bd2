/// <summary>
/// Migration that rebuilds categories with only its five listed columns: it copies them into a new
/// table, drops the old table and renames the copy. Any other columns and table constraints are
/// lost, since CREATE TABLE AS keeps only the selected columns.
/// </summary>
public class RemoveRedundantCategoriesQuestion : IMigration {
  public void Migrate(Mono.Data.Sqlite.SqliteCommand command) {
    command.CommandText = "CREATE TABLE copyCategories AS SELECT reference, pack_reference, name, used, correct_rate FROM categories";
    command.ExecuteNonQuery();
    command.CommandText = "DROP TABLE categories";
    command.ExecuteNonQuery();
    command.CommandText = "ALTER TABLE copyCategories RENAME TO categories";
    command.ExecuteNonQuery();
  }
}
