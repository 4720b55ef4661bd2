/*
 * Moves the hard_currency quantity into soft_currency: it reads the hard amount, sets it to zero,
 * then adds it to the soft row, inserting that row when none exists.
 */
using Mono.Data.Sqlite;

public class TurnHardCurrencySoft : IMigration
{
    public TurnHardCurrencySoft()
    {
    }

    public void Migrate(SqliteCommand command)
    {
        command.CommandText = @"SELECT quantity FROM player_items WHERE reference = ""hard_currency""";

        int quantity;
        using (var reader = command.ExecuteReader())
        {
            reader.Read();
            quantity = reader.GetInt32(0);
        }

        // sync_status 2 is set on each row changed here, as other migrations do when they rewrite
        // existing rows.
        command.CommandText = @"UPDATE player_items SET quantity = 0, sync_status = 2 where reference = ""hard_currency""";
        command.ExecuteNonQuery();

        command.CommandText = @"UPDATE player_items SET quantity = quantity + @quantity, sync_status = 2 WHERE reference = ""soft_currency""";
        command.Parameters.AddWithValue("@quantity", quantity);
        // ExecuteNonQuery returns the number of rows changed, so 0 means no soft_currency row
        // existed.
        int updated = command.ExecuteNonQuery();
        command.Parameters.Clear();
        if (updated == 0)
        {
            // The quantity is formatted into the SQL as an int and sync_status takes its default;
            // for example, hard 40 with no soft row ends as hard 0 and a new soft row of 40.
            command.CommandText = string.Format(@"INSERT INTO player_items (reference, quantity) VALUES (""soft_currency"", {0})", quantity);
            command.ExecuteNonQuery();
        }
    }
}
