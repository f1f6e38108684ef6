/*
 * Holds the one open SQLite connection that the repositories use, and runs their statements with
 * the values passed as parameters.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace TextExp.Services.Repositories
{
    public class DatabaseManager
    {
        private static DatabaseManager instance;
        private SQLiteConnection connection;

        public static DatabaseManager GetInstance()
        {
            if (instance == null)
            {
                instance = new DatabaseManager();
            }
            return instance;
        }

        public void Open(string path)
        {
            connection?.Dispose();
            connection = new SQLiteConnection("Data Source=" + path);
            connection.Open();
        }

        /// <summary>
        /// Runs a statement whose parameters are named @p0, @p1 and so on, in the order given.
        /// </summary>
        internal static void Execute(string sql, params object[] values)
        {
            using (SQLiteCommand command = CreateCommand(sql, values))
            {
                command.ExecuteNonQuery();
            }
        }

        internal static int Count(string sql)
        {
            using (SQLiteCommand command = CreateCommand(sql))
            {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// Reads every row into a list first, so the caller may run other statements while it
        /// goes through them.
        /// </summary>
        internal static List<T> Query<T>(string sql, Func<SQLiteDataReader, T> read, params object[] values)
        {
            List<T> rows = new List<T>();
            using (SQLiteCommand command = CreateCommand(sql, values))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    rows.Add(read(reader));
                }
            }
            return rows;
        }

        private static SQLiteCommand CreateCommand(string sql, params object[] values)
        {
            SQLiteCommand command = new SQLiteCommand(sql, GetInstance().connection);
            for (int i = 0; i < values.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, values[i]);
            }
            return command;
        }
    }
}
