// Stand-in for Mono's SQLite provider (Mono.Data.Sqlite) as Unity ships it, not the real one: it hands
// on to Microsoft.Data.Sqlite and keeps the behaviours of Mono's provider that the game relies on:
// Mono's connection strings, double-quoted string literals ("URI=file:..." and "Data Source=...;Version=3"), a command that runs again
// after its transaction was committed, a command without a transaction joining the connection's open
// one, a null parameter binding NULL and a BOOLEAN column reading as bool.
using System;
using System.Collections.Generic;
using Ms = Microsoft.Data.Sqlite;

namespace Mono.Data.Sqlite
{
    public class SqliteConnection : IDisposable
    {
        internal readonly Ms.SqliteConnection Inner;
        internal SqliteTransaction OpenTransaction;

        public SqliteConnection(string connectionString)
        {
            Inner = new Ms.SqliteConnection(Translate(connectionString));
        }

        /// <summary>
        /// Rewrites Mono's keywords into Microsoft.Data.Sqlite's: URI becomes Data Source; Version goes; and
        /// no pooling, as in Mono's provider, so a closed connection lets go of its file.
        /// </summary>
        static string Translate(string connectionString)
        {
            var parts = new List<string> { "Pooling=False" };
            foreach (var part in connectionString.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var pair = part.Split(new[] { '=' }, 2);
                var key = pair[0].Trim();
                var value = pair.Length > 1 ? pair[1].Trim() : "";
                if (key.Equals("URI", StringComparison.OrdinalIgnoreCase))
                    parts.Add("Data Source=" + (value.StartsWith("file:") ? value.Substring(5) : value));
                else if (!key.Equals("Version", StringComparison.OrdinalIgnoreCase))
                    parts.Add(part);
            }
            return string.Join(";", parts);
        }

        /// <summary>
        /// Opens with SQLite's legacy reading of double-quoted strings as literals where no column has the
        /// name, which the SQLite that Unity ships allows and the game's migrations use.
        /// </summary>
        public void Open()
        {
            Inner.Open();
            int result;
            SQLitePCL.raw.sqlite3_db_config(Inner.Handle, SQLITE_DBCONFIG_DQS_DML, 1, out result);
            SQLitePCL.raw.sqlite3_db_config(Inner.Handle, SQLITE_DBCONFIG_DQS_DDL, 1, out result);
        }

        const int SQLITE_DBCONFIG_DQS_DML = 1013;
        const int SQLITE_DBCONFIG_DQS_DDL = 1014;

        public void Close()
        {
            Inner.Close();
        }

        public SqliteCommand CreateCommand()
        {
            return new SqliteCommand(this);
        }

        public SqliteTransaction BeginTransaction()
        {
            OpenTransaction = new SqliteTransaction(this, Inner.BeginTransaction());
            return OpenTransaction;
        }

        public void Dispose()
        {
            Inner.Dispose();
        }
    }

    public class SqliteTransaction : IDisposable
    {
        readonly SqliteConnection connection;
        internal Ms.SqliteTransaction Inner;

        internal SqliteTransaction(SqliteConnection connection, Ms.SqliteTransaction inner)
        {
            this.connection = connection;
            Inner = inner;
        }

        public void Commit()
        {
            Inner.Commit();
            End();
        }

        public void Rollback()
        {
            Inner.Rollback();
            End();
        }

        void End()
        {
            Inner.Dispose();
            Inner = null;
            if (connection.OpenTransaction == this)
                connection.OpenTransaction = null;
        }

        public void Dispose()
        {
            if (Inner != null)
                Rollback();
        }
    }

    public class SqliteParameterCollection
    {
        readonly Ms.SqliteParameterCollection inner;

        internal SqliteParameterCollection(Ms.SqliteParameterCollection inner)
        {
            this.inner = inner;
        }

        public void AddWithValue(string parameterName, object value)
        {
            inner.AddWithValue(parameterName, value ?? DBNull.Value);
        }

        public void Clear()
        {
            inner.Clear();
        }
    }

    public class SqliteCommand : IDisposable
    {
        readonly SqliteConnection connection;
        readonly Ms.SqliteCommand inner;

        internal SqliteCommand(SqliteConnection connection)
        {
            this.connection = connection;
            inner = connection.Inner.CreateCommand();
            Parameters = new SqliteParameterCollection(inner.Parameters);
        }

        public string CommandText
        {
            get { return inner.CommandText; }
            set { inner.CommandText = value; }
        }

        public SqliteTransaction Transaction { get; set; }

        public SqliteParameterCollection Parameters { get; private set; }

        /// <summary>A finished transaction is dropped; without one the command joins the connection's open one.</summary>
        Ms.SqliteCommand Prepared()
        {
            var transaction = Transaction != null && Transaction.Inner != null ? Transaction : connection.OpenTransaction;
            inner.Transaction = transaction == null ? null : transaction.Inner;
            return inner;
        }

        public int ExecuteNonQuery()
        {
            return Prepared().ExecuteNonQuery();
        }

        public object ExecuteScalar()
        {
            return Prepared().ExecuteScalar();
        }

        public SqliteDataReader ExecuteReader()
        {
            return new SqliteDataReader(Prepared().ExecuteReader());
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }

    public class SqliteDataReader : IDisposable
    {
        readonly Ms.SqliteDataReader inner;

        internal SqliteDataReader(Ms.SqliteDataReader inner)
        {
            this.inner = inner;
        }

        public int FieldCount
        {
            get { return inner.FieldCount; }
        }

        public bool Read()
        {
            return inner.Read();
        }

        public string GetName(int ordinal)
        {
            return inner.GetName(ordinal);
        }

        public bool IsDBNull(int ordinal)
        {
            return inner.IsDBNull(ordinal);
        }

        public int GetInt32(int ordinal)
        {
            return inner.GetInt32(ordinal);
        }

        public long GetInt64(int ordinal)
        {
            return inner.GetInt64(ordinal);
        }

        public string GetString(int ordinal)
        {
            return inner.GetString(ordinal);
        }

        /// <summary>As Mono's provider: a column declared BOOLEAN reads as bool, NULL as DBNull.</summary>
        public object GetValue(int ordinal)
        {
            if (!inner.IsDBNull(ordinal) && string.Equals(inner.GetDataTypeName(ordinal), "BOOLEAN", StringComparison.OrdinalIgnoreCase))
                return inner.GetBoolean(ordinal);
            return inner.GetValue(ordinal);
        }

        public void Close()
        {
            inner.Close();
        }

        public void Dispose()
        {
            inner.Dispose();
        }
    }
}
