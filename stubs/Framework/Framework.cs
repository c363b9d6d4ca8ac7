// Stand-in for the robot host's Api.Framework: the plug-in base class, the host's plug-in list,
// its log and config helpers, and ApiClient (database session, short links, sending messages).
// The host itself is not to be had; stubs/Host loads the plug-in through these.
using Api.Framework.Model;
using Api.Framework.SDK;
using Api.Framework.Tools;
using Newtonsoft.Json;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Api.Framework
{
    public abstract class Plugin
    {
        public Image Logo { get; set; }
        public string Name { get; set; }
        public string Note { get; set; }
        public int Level { get; set; }
        public virtual void Start() { }
        public virtual void Stop() { }
        public virtual void ShowForm() { }
    }

    public static class PluginClient
    {
        public static List<Plugin> Plugins = new List<Plugin>();

        /// <summary>
        /// Moves plugin to the place that target holds in the host's list.
        /// </summary>
        public static void MovePlugin(Plugin plugin, Plugin target)
        {
            int index = Plugins.IndexOf(target);
            if (index < 0 || !Plugins.Remove(plugin))
            {
                return;
            }
            Plugins.Insert(Math.Min(index, Plugins.Count), plugin);
        }
    }

    public static class PluginExtend
    {
        /// <summary>
        /// The host keeps each plug-in's settings as JSON files in this folder beside its exe.
        /// </summary>
        public static string ConfigFolder
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config"); }
        }

        public static void OnLog(this Plugin plugin, string text)
        {
            Console.WriteLine("[日志][" + (plugin == null ? "" : plugin.Name) + "] " + text);
        }

        /// <summary>
        /// Reads the file named by T's [Config(Name = …)], or gives a new T when there is none.
        /// </summary>
        public static T ReadConfig<T>(this Plugin plugin) where T : new()
        {
            ConfigAttribute config = typeof(T).GetCustomAttribute<ConfigAttribute>();
            return config == null ? new T() : Util.Read<T>(config.Name);
        }
    }

    public static class ApiClient
    {
        /// <summary>
        /// Set by the host stand-in from its start arguments.
        /// </summary>
        public static string ConnectionString = "Server=127.0.0.1;Port=3306;Database=draro;User ID=draro;Password=draro;CharSet=utf8mb4";
        private static bool tablesReady = false;

        /// <summary>
        /// A session on the host's database. The first call creates the host's own tables when
        /// they are missing.
        /// </summary>
        public static SqlSugarClient GetSession(string name = null, bool isNew = false)
        {
            SqlSugarClient session = new SqlSugarClient(ConnectionString);
            if (!tablesReady)
            {
                session.CreateTable<fl_member_info>();
                session.CreateTable<fl_member_group>();
                session.CreateTable<fl_robot_info>();
                session.CreateTable<fl_group_person>();
                session.CreateTable<fl_point_hist>();
                session.CreateTable<fl_order_alimama>();
                session.CreateTable<fl_order_jingdong>();
                session.CreateTable<fl_order_pinduoduo>();
                tablesReady = true;
            }
            return session;
        }

        /// <summary>
        /// The host's link shortener; the stand-in derives a stable short code from the url.
        /// </summary>
        public static Task<string> ShortURL(string url)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(url ?? ""));
                return Task.FromResult("http://s.localhost/" + string.Concat(hash.Take(4).Select(b => b.ToString("x2"))));
            }
        }

        /// <summary>
        /// The host sends the text through the robot's WeChat; the stand-in prints it.
        /// </summary>
        public static void SendMessage(fl_robot_info robot, string wxid, string text, string extra = "")
        {
            Console.WriteLine("[发送][" + (robot == null ? "" : robot.name) + " -> " + wxid + "] " + text);
        }
    }
}
