/*
 * Wraps one SQLite connection, which the constructor opens and CloseSqlConnection closes, and
 * builds SQL text for reads, inserts, updates and deletes. Table names, column names and
 * conditions are pasted into the text as given. Most data values instead go through MakeCommand as
 * parameters named @p0, @p1 and so on, in array order. The single-statement methods all end in
 * ExecuteQuery and return its reader. The two Transaction methods run many parameterised
 * statements inside one transaction and commit once, after every row.
 */
using System;
using System.Collections.Generic;
using Mono.Data.Sqlite;

public class DbAccess
{
	private SqliteConnection dbConnection;

	public DbAccess(string connectionString)
	{
		dbConnection = new SqliteConnection(connectionString);
		dbConnection.Open();
	}

	public void CloseSqlConnection()
	{
		if (dbConnection != null)
		{
			dbConnection.Close();
			// Once this runs, dbConnection is null, so any later query or transaction would fail
			// on the null connection.
			dbConnection = null;
		}
	}

	// Runs sql with the values bound to @p0, @p1, ...; the reader owns the command.
	public SqliteDataReader ExecuteQuery(string sql, params object[] values)
	{
		using (SqliteCommand cmd = MakeCommand(sql, values))
		{
			return cmd.ExecuteReader();
		}
	}

	private SqliteCommand MakeCommand(string sql, object[] values)
	{
		// Parameter names follow array position, so values[i] always binds to @pi; Marks produces
		// the same names for the SQL text.
		SqliteCommand cmd = dbConnection.CreateCommand();
		cmd.CommandText = sql;
		for (int i = 0; i < values.Length; i++)
		{
			cmd.Parameters.Add(new SqliteParameter("@p" + i, values[i]));
		}
		return cmd;
	}

	private static string Marks(int start, int count)
	{
		// Marks(0, 3) gives "@p0, @p1, @p2"; a count of 0 gives an empty string.
		string[] marks = new string[count];
		for (int i = 0; i < count; i++)
		{
			marks[i] = "@p" + (start + i);
		}
		return string.Join(", ", marks);
	}

	private static string Where(string condition)
	{
		// An empty condition stays empty, and text already starting with "where " is kept as it
		// is; for example "id = 3" becomes " where id = 3". A null condition throws at TrimStart.
		string c = condition.TrimStart();
		if (c.Length == 0 || c.StartsWith("where ", StringComparison.OrdinalIgnoreCase))
		{
			return " " + c;
		}
		return " where " + c;
	}

	public SqliteDataReader ReadFullTable(string tableName, string condition)
	{
		// The condition is appended raw, not through Where, so it must bring its own leading space
		// and keyword, such as " where id = 1".
		return ExecuteQuery("select * from " + tableName + condition);
	}

	public SqliteDataReader ReadMaxColumnFromTable(string tableName, string column, string condition)
	{
		return ExecuteQuery("select max(" + column + ") from " + tableName + condition);
	}

	public SqliteDataReader InsertInto(string tableName, string[] values)
	{
		// One parameter per column, filling every column in table order. The "or ignore" form
		// below makes SQLite skip rows that break a constraint instead of failing.
		return ExecuteQuery("insert into " + tableName + " values (" + Marks(0, values.Length) + ")", values);
	}

	public SqliteDataReader InsertOrIgnoreInto(string tableName, string[] values)
	{
		return ExecuteQuery("insert or ignore into " + tableName + " values (" + Marks(0, values.Length) + ")", values);
	}

	public SqliteDataReader UpdateInto(string tableName, string[] cols, int[] colsValues, string selectKey, int selectValue)
	{
		// The key value goes in the slot at index cols.Length. For example, cols {a, b} give "set
		// a = @p0, b = @p1 where key = @p2".
		object[] values = new object[colsValues.Length + 1];
		string[] sets = new string[cols.Length];
		for (int i = 0; i < cols.Length; i++)
		{
			sets[i] = cols[i] + " = @p" + i;
			values[i] = colsValues[i];
		}
		values[cols.Length] = selectValue;
		return ExecuteQuery("update " + tableName + " set " + string.Join(", ", sets) + " where " + selectKey + " = @p" + cols.Length, values);
	}

	public SqliteDataReader UpdateInto(string tableName, string[] cols, string[] colsValues, string condition)
	{
		string[] sets = new string[cols.Length];
		for (int i = 0; i < cols.Length; i++)
		{
			sets[i] = cols[i] + " = @p" + i;
		}
		// colsValues bind to @p0 onward by position. Passing the condition through Where lets "id
		// = 1" and "where id = 1" both work.
		return ExecuteQuery("update " + tableName + " set " + string.Join(", ", sets) + Where(condition), colsValues);
	}

	// The values are SQL expressions of the caller ("count+1"), kept as text.
	public SqliteDataReader UpdateOrIgnore(string tableName, string[] cols, string[] expressions, string condition)
	{
		string[] sets = new string[cols.Length];
		for (int i = 0; i < cols.Length; i++)
		{
			sets[i] = cols[i] + " = " + expressions[i];
		}
		// Nothing is bound here: ExecuteQuery gets no values, so the expressions run as SQL.
		return ExecuteQuery("update or ignore " + tableName + " set " + string.Join(", ", sets) + Where(condition));
	}

	public SqliteDataReader DeleteContents(string tableName)
	{
		return ExecuteQuery("delete from " + tableName);
	}

	public void TransactionUpdateInto(string tableName, string keyCol, string valueCol, Dictionary<string, object> values)
	{
		// For each key, the update runs first with @p0 = key and @p1 = value; only when it changes
		// no row is the insert run. If an exception occurs before Commit, disposing the
		// transaction rolls back every key.
		string update = "update " + tableName + " set " + valueCol + " = @p1 where " + keyCol + " = @p0";
		string insert = "insert into " + tableName + " (" + keyCol + ", " + valueCol + ") values (@p0, @p1)";
		using (SqliteTransaction tr = dbConnection.BeginTransaction())
		{
			foreach (KeyValuePair<string, object> kvp in values)
			{
				object[] row = new object[]{ kvp.Key, kvp.Value };
				bool found;
				using (SqliteCommand cmd = MakeCommand(update, row))
				{
					found = cmd.ExecuteNonQuery() > 0;
				}
				if (!found)
				{
					using (SqliteCommand cmd = MakeCommand(insert, row))
					{
						cmd.ExecuteNonQuery();
					}
				}
			}
			tr.Commit();
		}
	}

	public void TransactionIntertInto(string tableName, CoinPusherObject[] objects)
	{
		// Nine placeholders match the nine named columns, and each row is filled from the object's
		// getters in that same order.
		string insert = "insert into " + tableName + " (category, number, type, px, py, pz, rx, ry, rz) values (" + Marks(0, 9) + ")";
		using (SqliteTransaction tr = dbConnection.BeginTransaction())
		{
			foreach (CoinPusherObject o in objects)
			{
				object[] row = new object[]{ o.getCategory(), o.getNumber(), o.getType(),
					o.getPositionX(), o.getPositionY(), o.getPositionZ(),
					o.getRotationX(), o.getRotationY(), o.getRotationZ() };
				using (SqliteCommand cmd = MakeCommand(insert, row))
				{
					cmd.ExecuteNonQuery();
				}
			}
			tr.Commit();
		}
	}
}
