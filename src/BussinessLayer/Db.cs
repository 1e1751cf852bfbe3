using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BussinessLayer
{
    /// <summary>
    /// The data-access helper over the SQLite file of the "ValviZa" connection string (environment variables in it
    /// are expanded). The embedded Schema.sql is applied once per process. Each value goes in as a parameter: the
    /// properties of an object, the keys of a dictionary or the fields of a JSON object become @Name.
    /// </summary>
    public static class Db
    {
        private static readonly object gate = new object();
        private static bool schemaApplied;

        public static SqliteConnection Open()
        {
            string cs = Environment.ExpandEnvironmentVariables(ConfigurationManager.ConnectionStrings["ValviZa"].ConnectionString);
            var con = new SqliteConnection(cs);
            con.Open();
            using (var pragma = new SqliteCommand("PRAGMA busy_timeout=10000;", con)) pragma.ExecuteNonQuery();
            lock (gate)
            {
                if (!schemaApplied)
                {
                    using (var reader = new StreamReader(typeof(Db).Assembly.GetManifestResourceStream("Schema.sql")))
                    using (var cmd = new SqliteCommand(reader.ReadToEnd(), con)) cmd.ExecuteNonQuery();
                    schemaApplied = true;
                }
            }
            return con;
        }

        private static SqliteCommand Command(SqliteConnection con, string sql, object args)
        {
            var cmd = new SqliteCommand(sql, con);
            foreach (var pair in Values(args))
                cmd.Parameters.AddWithValue("@" + pair.Key, pair.Value ?? DBNull.Value);
            return cmd;
        }

        private static IEnumerable<KeyValuePair<string, object>> Values(object args)
        {
            if (args == null) yield break;
            if (args is JObject json)
            {
                foreach (var p in json.Properties())
                    yield return new KeyValuePair<string, object>(p.Name, p.Value is JValue v ? v.Value : p.Value.ToString(Formatting.None));
            }
            else if (args is IDictionary<string, object> dict)
            {
                foreach (var p in dict) yield return p;
            }
            else
            {
                foreach (var p in args.GetType().GetProperties())
                    yield return new KeyValuePair<string, object>(p.Name, p.GetValue(args));
            }
        }

        /// <summary>The rows as a JSON array of objects, one property a column.</summary>
        public static string QueryJson(string sql, object args = null)
        {
            return QueryArray(sql, args).ToString(Formatting.None);
        }

        public static JArray QueryArray(string sql, object args = null)
        {
            var rows = new JArray();
            using (var con = Open())
            using (var cmd = Command(con, sql, args))
            using (var reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    var row = new JObject();
                    for (int i = 0; i < reader.FieldCount; i++)
                        row[reader.GetName(i)] = reader.IsDBNull(i) ? JValue.CreateNull() : JToken.FromObject(reader.GetValue(i));
                    rows.Add(row);
                }
            }
            return rows;
        }

        public static List<T> Query<T>(string sql, object args = null)
        {
            return QueryArray(sql, args).ToObject<List<T>>();
        }

        public static int Execute(string sql, object args = null)
        {
            using (var con = Open())
            using (var cmd = Command(con, sql, args))
                return cmd.ExecuteNonQuery();
        }

        /// <summary>Runs an INSERT and gives the id of the new row.</summary>
        public static long Insert(string sql, object args = null)
        {
            using (var con = Open())
            using (var cmd = Command(con, sql + "; SELECT last_insert_rowid();", args))
                return Convert.ToInt64(cmd.ExecuteScalar());
        }
    }
}
