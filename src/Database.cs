/*
 * Every public query goes through Command, which opens the connection on first use and binds
 * arguments as @0, @1, … in order. Rows come back through ReadRow, which converts each value with
 * FromDb for the member its column maps to. Members are found by Columns and cached per type. The
 * connection and the current transaction are static state shared by every caller. SaveAll joins a
 * transaction already open instead of starting its own. Store.Database only forwards Delete to
 * this class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;
using UnityEngine;

/// <summary>
/// The device's SQLite database: one connection to the file under persistentDataPath, migrated when
/// it opens, and rows mapped to classes through [SQLiteTableName] and [SQLiteColumnName] (inherited
/// and private members too). Values are always bound as parameters; bools are stored as 0/1 and
/// enums as their int.
/// </summary>
public static class Database
{
    /// <summary>
    /// One mapped member of a row type: Columns sets either Field or Property, never both, and the
    /// other stays null.
    /// </summary>
    class Column
    {
        public string Name;
        public FieldInfo Field;
        public PropertyInfo Property;

        public Type Type
        {
            get { return Field != null ? Field.FieldType : Property.PropertyType; }
        }

        public object Get(object row)
        {
            return Field != null ? Field.GetValue(row) : Property.GetValue(row, null);
        }

        public void Set(object row, object value)
        {
            if (Field != null)
                Field.SetValue(row, value);
            else
                Property.SetValue(row, value, null);
        }
    }

    /// <summary>
    /// Null until the first Load and again after Close; Command and StartTransaction call Load, so
    /// callers never need to open it themselves.
    /// </summary>
    static SqliteConnection connection;
    /// <summary>
    /// Non-null between StartTransaction and Commit or Abort; SaveAll reads it to tell whether it
    /// must open and commit its own.
    /// </summary>
    static SqliteTransaction transaction;
    /// <summary>
    /// Built lazily per runtime type and never cleared, so reflection runs once per type.
    /// </summary>
    static readonly Dictionary<Type, List<Column>> columnsByType = new Dictionary<Type, List<Column>>();

    public static string DBPath
    {
        get { return Path.Combine(Application.persistentDataPath, "local.db"); }
    }

    /// <summary>Opens (creating it when new) and migrates the database; does nothing when it is open, unless forced.</summary>
    public static void Load(bool force = false)
    {
        // A forced load closes and reopens the file, so migration runs again on the new
        // connection.
        if (connection != null && !force)
            return;
        Close();
        connection = new SqliteConnection("URI=file:" + DBPath);
        connection.Open();
        using (var command = connection.CreateCommand())
            MigrationManager.Migrate(connection, command);
    }

    /// <summary>Closes the connection and deletes the database file; the next Load starts a new one.</summary>
    public static void Delete()
    {
        Close();
        if (File.Exists(DBPath))
            File.Delete(DBPath);
    }

    static void Close()
    {
        if (connection == null)
            return;
        // Cleared before disposing so that after a reopen SaveAll does not take a transaction of
        // the old connection as still open.
        transaction = null;
        connection.Dispose();
        connection = null;
    }

    public static void StartTransaction()
    {
        Load();
        transaction = connection.BeginTransaction();
    }

    public static void CommitTransaction()
    {
        // StartTransaction must come first; with no open transaction this dereferences null.
        transaction.Commit();
        transaction = null;
    }

    public static void AbortTransaction()
    {
        transaction.Rollback();
        transaction = null;
    }

    static string Table<T>()
    {
        // Passing true lets a subclass use the table name declared on its base class.
        var attribute = typeof(T).GetCustomAttributes(typeof(SQLiteTableNameAttribute), true).FirstOrDefault() as SQLiteTableNameAttribute;
        if (attribute == null)
            throw new ArgumentException(typeof(T).Name + " has no [SQLiteTableName]");
        return attribute.TableName;
    }

    static List<Column> Columns(Type type)
    {
        List<Column> columns;
        if (columnsByType.TryGetValue(type, out columns))
            return columns;
        columns = new List<Column>();
        // DeclaredOnly with the walk up BaseType reads each level's members once, including base
        // classes' private ones, which a single GetFields call would miss; the derived type's
        // columns come first.
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var t = type; t != null && t != typeof(object); t = t.BaseType)
        {
            foreach (var field in t.GetFields(flags))
            {
                var attribute = field.GetCustomAttribute<SQLiteColumnNameAttribute>();
                if (attribute != null)
                    columns.Add(new Column { Name = attribute.ColumnName, Field = field });
            }
            foreach (var property in t.GetProperties(flags))
            {
                var attribute = property.GetCustomAttribute<SQLiteColumnNameAttribute>();
                if (attribute != null)
                    columns.Add(new Column { Name = attribute.ColumnName, Property = property });
            }
        }
        columnsByType[type] = columns;
        return columns;
    }

    static object ToDb(object value)
    {
        if (value == null)
            return null;
        if (value is Enum)
            return Convert.ToInt32(value);
        return value;
    }

    static object FromDb(object value, Type type)
    {
        var target = Nullable.GetUnderlyingType(type) ?? type;
        // NULL becomes the default of a non-nullable value type (int gives 0, bool false), and
        // null for Nullable and reference types.
        if (value == null || value is DBNull)
            return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
        if (target.IsEnum)
            return Enum.ToObject(target, Convert.ToInt64(value));
        if (target == typeof(bool))
            return value is bool ? value : Convert.ToInt64(value) != 0;
        if (target == typeof(string))
            return value.ToString();
        return Convert.ChangeType(value, target);
    }

    static SqliteCommand Command(string sql, IList<object> args)
    {
        Load();
        var command = connection.CreateCommand();
        command.CommandText = sql;
        // The name @i matches the argument's index, so SQL built by Placeholders lines up with
        // args.
        for (int i = 0; i < args.Count; i++)
            command.Parameters.AddWithValue("@" + i, ToDb(args[i]));
        return command;
    }

    static string Placeholders(int from, int count)
    {
        // For example, Placeholders(1, 3) gives "@1, @2, @3".
        return string.Join(", ", Enumerable.Range(from, count).Select(i => "@" + i));
    }

    public static SqliteDataReader ReadTable<T>()
    {
        // The caller owns the returned reader, must dispose it, and reads rows with ReadRow.
        return Command("SELECT * FROM " + Table<T>(), new object[0]).ExecuteReader();
    }

    /// <summary>A new T from the reader's current row; columns without a mapped member are skipped, and of a name a join selects twice the first (the selected table's own) is read.</summary>
    public static T ReadRow<T>(SqliteDataReader reader)
    {
        // Passing true allows a non-public parameterless constructor.
        var row = (T)Activator.CreateInstance(typeof(T), true);
        var columns = Columns(typeof(T));
        var read = new HashSet<string>();
        for (int i = 0; i < reader.FieldCount; i++)
        {
            var column = columns.FirstOrDefault(c => c.Name == reader.GetName(i));
            // HashSet.Add returns false for a name already read, so a duplicate column name is
            // ignored after its first occurrence.
            if (column != null && read.Add(column.Name))
                column.Set(row, FromDb(reader.GetValue(i), column.Type));
        }
        return row;
    }

    public static List<T> Query<T>(string sql, params object[] args)
    {
        var rows = new List<T>();
        using (var command = Command(sql, args))
        using (var reader = command.ExecuteReader())
            while (reader.Read())
                rows.Add(ReadRow<T>(reader));
        return rows;
    }

    public static int CountQuery(string sql, params object[] args)
    {
        using (var command = Command(sql, args))
            return Convert.ToInt32(command.ExecuteScalar());
    }

    public static int NonQuery(string sql, params object[] args)
    {
        using (var command = Command(sql, args))
            return command.ExecuteNonQuery();
    }

    public static List<T> All<T>()
    {
        return Query<T>("SELECT * FROM " + Table<T>());
    }

    public static List<T> Limit<T>(int count)
    {
        return Query<T>("SELECT * FROM " + Table<T>() + " LIMIT @0", count);
    }

    public static List<T> Where<T>(string column, object value, string op = "=")
    {
        return Query<T>("SELECT * FROM " + Table<T>() + " WHERE " + column + " " + op + " @0", value);
    }

    public static List<T> WhereNot<T>(string column, object value)
    {
        return Where<T>(column, value, "!=");
    }

    public static List<T> WhereIn<T>(string column, object[] values)
    {
        return Query<T>("SELECT * FROM " + Table<T>() + " WHERE " + column + " IN (" + Placeholders(0, values.Length) + ")", values);
    }

    public static bool Exists<T>(string column, object value)
    {
        return CountQuery("SELECT COUNT(*) FROM " + Table<T>() + " WHERE " + column + " = @0", value) > 0;
    }

    /// <summary>Sets one column to a value in every row whose whereColumn holds one of the values.</summary>
    public static void UpdateAll<T>(string whereColumn, object[] whereValues, string setColumn, object setValue)
    {
        if (whereValues == null || whereValues.Length == 0)
            return;
        // setValue takes @0, so the where values start at @1; two values give "IN (@1, @2)".
        var args = new List<object> { setValue };
        args.AddRange(whereValues);
        NonQuery("UPDATE " + Table<T>() + " SET " + setColumn + " = @0 WHERE " + whereColumn + " IN (" + Placeholders(1, whereValues.Length) + ")", args.ToArray());
    }

    public static void Delete<T>(string column, object value)
    {
        NonQuery("DELETE FROM " + Table<T>() + " WHERE " + column + " = @0", value);
    }

    public static void DeleteAll<T>()
    {
        NonQuery("DELETE FROM " + Table<T>());
    }

    /// <summary>Inserts the row, or replaces the stored row with the same key.</summary>
    public static void Save<T>(T row)
    {
        // Columns come from the runtime type, so a subclass's extra mapped members are written
        // too, while the table comes from T.
        var columns = Columns(row.GetType());
        // On a key conflict SQLite deletes the old row before inserting, so a table column with no
        // mapped member falls back to its default.
        NonQuery("INSERT OR REPLACE INTO " + Table<T>() + " (" + string.Join(", ", columns.Select(c => c.Name)) + ") VALUES (" +
            Placeholders(0, columns.Count) + ")", columns.Select(c => c.Get(row)).ToArray());
    }

    /// <summary>
    /// Saves every row in one transaction (or in the one already open). With a key column and columns
    /// to omit, a row already stored under its key is updated without touching the omitted columns.
    /// </summary>
    public static void SaveAll<T>(List<T> rows, string keyColumn = null, HashSet<string> columnsToOmit = null)
    {
        var own = transaction == null;
        if (own)
            StartTransaction();
        foreach (var row in rows)
        {
            if (keyColumn == null || columnsToOmit == null)
            {
                Save(row);
                continue;
            }
            var columns = Columns(row.GetType());
            // Throws when no mapped member carries keyColumn.
            var key = columns.First(c => c.Name == keyColumn);
            var updated = columns.Where(c => c != key && !columnsToOmit.Contains(c.Name)).ToList();
            var args = new List<object> { key.Get(row) };
            args.AddRange(updated.Select(c => c.Get(row)));
            // The key is @0 and the updated columns follow from @1; updated [name, score] gives
            // "name = @1, score = @2".
            var sets = string.Join(", ", updated.Select((c, i) => c.Name + " = @" + (i + 1)));
            // No row changed means nothing is stored under that key, so the full Save inserts it,
            // omitted columns included.
            if (NonQuery("UPDATE " + Table<T>() + " SET " + sets + " WHERE " + keyColumn + " = @0", args.ToArray()) == 0)
                Save(row);
        }
        // A transaction opened by the caller is left for the caller to commit or abort.
        if (own)
            CommitTransaction();
    }
}

namespace Store
{
    /// <summary>The database under the name the environment screen uses.</summary>
    public static class Database
    {
        /// <summary>
        /// global:: is needed because inside namespace Store the name Database means this class.
        /// </summary>
        public static void Delete()
        {
            global::Database.Delete();
        }
    }
}
