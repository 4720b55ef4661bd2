/*
 * Creates mailbox_messages, one row per message keyed by guid, holding its type, text payload,
 * received date, seen and read flags and a sync_status.
 */
using Mono.Data.Sqlite;

public class AddMailboxMessagesTable : IMigration
{
    public AddMailboxMessagesTable()
    {
    }

    public void Migrate(SqliteCommand command)
    {
        // guid is the key, so each stored message needs its own guid value; seen, read and
        // sync_status fall back to 0, 0 and 1.
        command.CommandText = @"CREATE TABLE mailbox_messages (
                              message_type TEXT NOT NULL,
                              data TEXT NOT NULL,
                              received_date TEXT NOT NULL,
                              guid TEXT DEFAULT '' PRIMARY KEY,
                              seen INTEGER NOT NULL default 0,
                              read INTEGER NOT NULL default 0,
                              sync_status INTEGER NOT NULL default 1
                            );";
        command.ExecuteNonQuery();
    }
}
