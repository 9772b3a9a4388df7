/*
 * Part of the SQL Server stand-in: the in-memory SQLite database that the procedures run over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    public class Database
    {
        private readonly SqliteConnection connection = new SqliteConnection("Data Source=:memory:");
        private readonly string procedureFolder;

        public Database(string sqlFolder)
        {
            procedureFolder = Path.Combine(sqlFolder, "procedures");
            connection.Open();
            foreach (string file in new[] { "schema.sql", "seed.sql" })
            {
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = File.ReadAllText(Path.Combine(sqlFolder, file));
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Runs the procedure's statement with the given parameters (a parameter it names and is not
        /// given is NULL); returns the column names, or null for a statement with no result.
        /// </summary>
        public string[] Execute(string procedure, IDictionary<string, object> parameters, out List<object[]> rows)
        {
            // Only a dbo prefix is stripped; another schema, as in "sales.Report", fails the \w+
            // test and is reported as not found, whereas SQL Server would look in that schema.
            string name = Regex.Replace(procedure, @"^\[?dbo\]?\.|[\[\]]", "", RegexOptions.IgnoreCase).ToLowerInvariant();
            string path = Path.Combine(procedureFolder, name + ".sql");
            if (!Regex.IsMatch(name, @"^\w+$") || !File.Exists(path))
            {
                throw new KeyNotFoundException("Could not find stored procedure '" + procedure + "'.");
            }

            rows = null;
            // Calls from all connections run one at a time on a single SQLite connection, unlike
            // SQL Server's concurrent sessions.
            lock (connection)
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = File.ReadAllText(path);
                foreach (Match match in Regex.Matches(command.CommandText, @"@(\w+)"))
                {
                    string key = match.Groups[1].Value.ToLowerInvariant();
                    if (command.Parameters.Contains("@" + match.Groups[1].Value)) continue;
                    object value;
                    parameters.TryGetValue(key, out value);
                    command.Parameters.AddWithValue("@" + match.Groups[1].Value, value ?? DBNull.Value);
                }

                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    if (reader.FieldCount == 0) return null;
                    var columns = new string[reader.FieldCount];
                    for (int i = 0; i < columns.Length; i++) columns[i] = reader.GetName(i);
                    rows = new List<object[]>();
                    while (reader.Read())
                    {
                        var row = new object[columns.Length];
                        for (int i = 0; i < row.Length; i++) row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                        rows.Add(row);
                    }
                    return columns;
                }
            }
        }
    }
}
