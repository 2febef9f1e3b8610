/*
 * Opens one SQLite connection from a connection string and builds commands on it. Table and column
 * names are joined into the SQL text, while values are bound as parameters @p0, @p1, … in the
 * order given. The static constructor sends the native "sqlite3" import to libsqlite3.so.0 before
 * any connection is made. Some methods return the executed command as IDisposable for the caller
 * to dispose; the conditional UpdateInto and the transaction update dispose their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Mono.Data.Sqlite;

/// <summary>
/// SQLite access for the profile database; values it puts into SQL are parameters.
/// </summary>
public class DbAccess
{
    SqliteConnection connection;

    /// <summary>
    /// Runs once, before DbAccess is first used; returning IntPtr.Zero for any other name leaves
    /// that import to the default lookup.
    /// </summary>
    static DbAccess()
    {
        // Mono.Data.Sqlite imports "sqlite3"; without the dev package only libsqlite3.so.0 exists.
        NativeLibrary.SetDllImportResolver(typeof(SqliteConnection).Assembly, (name, assembly, path) =>
        {
            IntPtr handle;
            return name == "sqlite3" && NativeLibrary.TryLoad("libsqlite3.so.0", out handle) ? handle : IntPtr.Zero;
        });
    }

    public DbAccess(string connectionString)
    {
        connection = new SqliteConnection(connectionString);
        connection.Open();
    }

    SqliteCommand Command(string sql, IEnumerable<object> values)
    {
        SqliteCommand command = connection.CreateCommand();
        command.CommandText = sql;
        foreach (object value in values)
        {
            // The name comes from the current parameter count, so values get @p0, @p1, … in order,
            // matching the names Assign and the VALUES list use.
            command.Parameters.AddWithValue("@p" + command.Parameters.Count, value);
        }
        return command;
    }

    static string Assign(string[] cols)
    {
        // Assign(["a","b"]) gives "a=@p0,b=@p1".
        return string.Join(",", cols.Select((col, i) => col + "=@p" + i));
    }

    public SqliteDataReader ReadFullTable(string tableName, string whereClause)
    {
        // Has no parameters, and the where clause is appended as given, so it may be empty.
        return Command("SELECT * FROM " + tableName + " " + whereClause, new object[0]).ExecuteReader();
    }

    public IDisposable InsertIntoSpecific(string tableName, string[] cols, string[] values)
    {
        // Columns and values pair by index: the first column takes @p0, the first value.
        SqliteCommand command = Command("INSERT INTO " + tableName + " (" + string.Join(",", cols) + ") VALUES (" +
                                        string.Join(",", cols.Select((col, i) => "@p" + i)) + ")", values);
        command.ExecuteNonQuery();
        return command;
    }

    /// <summary>
    /// The condition is used as given, without the WHERE keyword. Returns the rows changed.
    /// </summary>
    public int UpdateInto(string tableName, string[] cols, int[] values, string condition)
    {
        using (SqliteCommand command = Command("UPDATE " + tableName + " SET " + Assign(cols) + " WHERE " + condition, values.Cast<object>()))
        {
            return command.ExecuteNonQuery();
        }
    }

    public IDisposable UpdateInto(string tableName, string[] cols, int[] values, string keyCol, string keyValue)
    {
        // The key parameter is numbered after the columns: with two columns the key is @p2, bound
        // to keyValue appended after the values.
        SqliteCommand command = Command("UPDATE " + tableName + " SET " + Assign(cols) + " WHERE " + keyCol + "=@p" + cols.Length,
                                        values.Cast<object>().Append(keyValue));
        command.ExecuteNonQuery();
        return command;
    }

    /// <summary>
    /// Sets count = values[i] on the row with aid = i, all in one transaction.
    /// </summary>
    public void TransactionUpdateInto(string tableName, List<int> values, string keyCol, string keyValue)
    {
        using (SqliteTransaction transaction = connection.BeginTransaction())
        {
            for (int i = 0; i < values.Count; i++)
            {
                // For values [5, 0], row aid 0 gets count 5 and row aid 1 gets count 0, both with
                // the same key.
                using (SqliteCommand command = Command("UPDATE " + tableName + " SET count=@p0 WHERE aid=@p1 AND " + keyCol + "=@p2",
                                                       new object[] { values[i], i, keyValue }))
                {
                    command.ExecuteNonQuery();
                }
            }
            // Commit runs only after every update succeeds; an exception skips it, and the using
            // block then disposes the uncommitted transaction.
            transaction.Commit();
        }
    }
}
