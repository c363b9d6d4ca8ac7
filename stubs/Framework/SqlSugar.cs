// Stand-in for the ORM SqlSugar: a client that runs SQL on MariaDB through MySqlConnector.
// Only the members that the plug-in calls are here; the queries themselves are in SqlSugarExtend.
using MySqlConnector;
using System;
using System.Data;
using System.Reflection;

namespace SqlSugar
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SugarColumnAttribute : Attribute
    {
        public string ColumnName { get; set; }
    }

    public class SqlSugarClient
    {
        public string ConnectionString { get; private set; }

        public SqlSugarClient(string connectionString)
        {
            ConnectionString = connectionString;
        }

        /// <summary>
        /// Opens a pooled connection and a command whose parameters are the public properties of
        /// param, each bound as @name.
        /// </summary>
        internal MySqlCommand Command(string sql, object param)
        {
            MySqlConnection conn = new MySqlConnection(ConnectionString);
            conn.Open();
            MySqlCommand cmd = new MySqlCommand(sql, conn);
            if (param != null)
            {
                foreach (PropertyInfo p in param.GetType().GetProperties())
                {
                    cmd.Parameters.AddWithValue("@" + p.Name, p.GetValue(param) ?? DBNull.Value);
                }
            }
            return cmd;
        }

        internal int Execute(string sql, object param)
        {
            using (MySqlCommand cmd = Command(sql, param))
            using (cmd.Connection)
            {
                return cmd.ExecuteNonQuery();
            }
        }

        internal DataTable Query(string sql, object param)
        {
            using (MySqlCommand cmd = Command(sql, param))
            using (cmd.Connection)
            using (MySqlDataReader reader = cmd.ExecuteReader())
            {
                DataTable table = new DataTable();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                }
                while (reader.Read())
                {
                    object[] values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    table.Rows.Add(values);
                }
                return table;
            }
        }
    }
}
