/*
 * Names the SQLite column a field or property maps to.
 */
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class SQLiteColumnNameAttribute : Attribute {
	public SQLiteColumnNameAttribute(string columnName) {
		ColumnName = columnName;
	}

	public string ColumnName { get; private set; }
}
