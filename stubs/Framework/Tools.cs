// Stand-in for the robot host's Api.Framework.Tools: the SQL helpers that the plug-in calls on a
// SqlSugarClient, the entity base class, the grid caption attribute and the JSON settings reader.
using Api.Framework.Model;
using Newtonsoft.Json;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Api.Framework.Tools
{
    public class base_model
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class DataViewAtrribute : Attribute
    {
        public string Name { get; set; }
    }

    public static class Util
    {
        /// <summary>
        /// Reads the JSON that the host saved under this name in its config folder, or a new T
        /// when there is none.
        /// </summary>
        public static T Read<T>(string name) where T : new()
        {
            string path = Path.Combine(PluginExtend.ConfigFolder, name + ".json");
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path, Encoding.UTF8)) : new T();
        }
    }

    public static class SqlSugarExtend
    {
        public static int ExcuteSQL(this SqlSugarClient session, string sql, object param = null)
        {
            return session.Execute(sql, param);
        }

        public static DataTable FindTable(this SqlSugarClient session, string sql, object param = null)
        {
            return session.Query(sql, param);
        }

        /// <summary>
        /// Maps each row onto a new T by column name, case-insensitively. A property's SugarColumn
        /// name is used when it has one, without its backticks, and enums are read from integers.
        /// </summary>
        public static List<T> Find<T>(this SqlSugarClient session, string sql, object param = null) where T : new()
        {
            DataTable table = session.Query(sql, param);
            // Each property is matched to its column once for the whole result.
            var columns = typeof(T).GetProperties().Where(x => x.CanWrite)
                .Select(x => new { p = x, index = table.Columns.IndexOf(ColumnName(x)) }).Where(x => x.index >= 0).ToList();
            List<T> list = new List<T>();
            foreach (DataRow row in table.Rows)
            {
                T item = new T();
                foreach (var column in columns)
                {
                    PropertyInfo p = column.p;
                    if (row.IsNull(column.index))
                    {
                        continue;
                    }
                    object value = row[column.index];
                    Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    p.SetValue(item, type.IsEnum ? System.Enum.ToObject(type, Convert.ToInt64(value))
                        : Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture));
                }
                list.Add(item);
            }
            return list;
        }

        public static bool TableExist<T>(this SqlSugarClient session)
        {
            DataTable table = session.Query("select count(*) from information_schema.tables where table_schema = database() and table_name = @name", new { name = typeof(T).Name });
            return Convert.ToInt64(table.Rows[0][0]) > 0;
        }

        /// <summary>
        /// Builds the table from T's public properties: strings TEXT, numbers INT, BIGINT or
        /// DOUBLE, DateTime DATETIME, bool and enums INT, and a property id as the key.
        /// </summary>
        public static void CreateTable<T>(this SqlSugarClient session)
        {
            List<string> columns = new List<string>();
            foreach (PropertyInfo p in typeof(T).GetProperties().Where(x => x.CanWrite))
            {
                Type type = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                string sqlType = type == typeof(string) ? "TEXT"
                    : type == typeof(DateTime) ? "DATETIME"
                    : type == typeof(double) || type == typeof(float) || type == typeof(decimal) ? "DOUBLE"
                    : type == typeof(long) ? "BIGINT"
                    : "INT";
                columns.Add(p.Name == "id" ? "`id` BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY" : "`" + ColumnName(p) + "` " + sqlType + " NULL");
            }
            session.Execute("CREATE TABLE IF NOT EXISTS `" + typeof(T).Name + "` (" + string.Join(",", columns) + ") DEFAULT CHARSET=utf8mb4", null);
        }

        public static List<fl_robot_info> FindRobots(this SqlSugarClient session, bool refresh)
        {
            // The host keeps a cache of its robots; this stand-in reads the table every time.
            return session.Find<fl_robot_info>("select * from fl_robot_info order by id");
        }

        private static string ColumnName(PropertyInfo p)
        {
            SugarColumnAttribute column = p.GetCustomAttribute<SugarColumnAttribute>();
            return column != null && !string.IsNullOrEmpty(column.ColumnName) ? column.ColumnName.Trim('`') : p.Name;
        }
    }
}
