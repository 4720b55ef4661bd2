/*
 * Names the SQLite table a class maps to.
 */
using System;

[AttributeUsage(AttributeTargets.Class)]
public class SQLiteTableNameAttribute : Attribute 
{
	public SQLiteTableNameAttribute(string tableName) {
		TableName = tableName;
	}

	public string TableName { get; private set; }
}
