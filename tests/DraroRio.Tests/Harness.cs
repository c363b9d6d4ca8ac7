using Api.Framework;
using Api.Framework.Tools;
using DraroRio;
using DraroRio.GalmeRex;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using WebSocketSharp;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DraroRio.Tests
{
    /// <summary>
    /// What the host gives the plug-in, for the tests: the app-server stand-in on a loopback port,
    /// a clean database with the seed data, the config folder and LevelUpdate.xml, one plug-in
    /// instance started once, and a UI thread whose timer closes message boxes as a user would,
    /// keeping their text.
    /// </summary>
    public static class H
    {
        public static readonly string Dir = AppDomain.CurrentDomain.BaseDirectory;
        public static readonly int Port = 18091;
        public static AppServer.AppServer Server;
        public static Class1 Plugin;
        public static readonly List<string> Boxes = new List<string>();
        private static StringWriter output = new StringWriter();
        private static int mark;
        private static SynchronizationContext ui;

        private static bool ready;

        /// <summary>
        /// Sets all of it up once, before the first test.
        /// </summary>
        public static void Init()
        {
            if (ready) return;
            ready = true;
            Console.SetOut(TextWriter.Synchronized(output));
            ApiClient.ConnectionString = Environment.GetEnvironmentVariable("DRARO_TEST_DB") ?? "Server=127.0.0.1;Port=3306;Database=draro_test;User ID=draro;Password=draro;CharSet=utf8mb4";
            Server = new AppServer.AppServer(Path.Combine(Dir, "data.json"));
            Server.Start(Port);
            APIUrl.Api_Url = "http://127.0.0.1:" + Port;
            Client.Ws_Url = "ws://127.0.0.1:" + Port + "/websocket";
            // The test runner's exe lives elsewhere, so the plug-in is shown this folder as the host's.
            typeof(UpdatePluginService).GetField("WorkPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, Dir.TrimEnd('/'));
            WriteLevelUpdate("2026.12.1.1");
            Reset();

            ManualResetEvent started = new ManualResetEvent(false);
            Thread thread = new Thread(() =>
            {
                ui = new WindowsFormsSynchronizationContext();
                SynchronizationContext.SetSynchronizationContext(ui);
                System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 100 };
                closer.Tick += (s, e) =>
                {
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                    {
                        lock (Boxes) Boxes.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                        box.Close();
                    }
                };
                closer.Start();
                started.Set();
                Application.Run();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
            started.WaitOne();

            Plugin = new Class1();
            PluginClient.Plugins.Add(Plugin);
            StartPlugin();
        }

        public static void WriteLevelUpdate(string version, string name = "增强插件列表", string dir = null)
        {
            File.WriteAllText(Path.Combine(dir ?? Dir, "LevelUpdate.xml"), "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<Files>\n  <File Name=\"" + name + "\" Version=\"" + version
                + "\" Url=\"http://127.0.0.1:" + Port + "/plugins/SuperappUpdate.xml\" />\n</Files>\n");
        }

        /// <summary>
        /// Empties every table, loads the seed data and clears the plug-in's in-memory lists.
        /// </summary>
        public static void Reset()
        {
            foreach (DataRow row in Sql("select table_name from information_schema.tables where table_schema = database()").Rows)
            {
                Exec("TRUNCATE TABLE `" + row[0] + "`");
            }
            ApiClient.GetSession().ExcuteSQL(File.ReadAllText(Path.Combine(Dir, "seed.sql"), Encoding.UTF8));
            lock (Class1.list_apiData) Class1.list_apiData.Clear();
            lock (Class1.list_uuidData) Class1.list_uuidData.Clear();
            Class1.tiXianLock.Clear();
            lock (Boxes) Boxes.Clear();
            // A test that stopped the plug-in and failed leaves it for the next one started.
            if (Plugin != null && (!Class1.logined || Socket().ReadyState != WebSocketState.Open)) Restart();
            Output();
        }

        public static DataTable Sql(string sql, object param = null)
        {
            return ApiClient.GetSession().FindTable(sql, param);
        }

        public static object Scalar(string sql, object param = null)
        {
            DataTable table = Sql(sql, param);
            return table.Rows.Count == 0 ? null : table.Rows[0][0];
        }

        public static void Exec(string sql, object param = null)
        {
            ApiClient.GetSession().ExcuteSQL(sql, param);
        }

        public static void AddDualUser(string account, string nick, int explain = 2, string syntime = "2026/12/01 10:00:00", string link = "http://s.localhost/abc")
        {
            Exec("insert into fl_dualuser_info(SNumber,Account,Nick,UserType,Remarks,State,Syntime,InvitationLinks,SynsecurityCode,`Explain`) values((select ifnull(max(s.SNumber),0)+1 from fl_dualuser_info s),@a,@n,'私聊','','',@t,@l,'',@x)",
                new { a = account, n = nick, t = syntime, l = link, x = explain });
        }

        /// <summary>
        /// What was printed since the last call: replies, sent messages and log lines.
        /// </summary>
        public static string Output()
        {
            lock (output)
            {
                string all = output.ToString();
                string text = all.Substring(mark);
                mark = all.Length;
                return text;
            }
        }

        public static Api.Framework.Events.ReciveIMEvent Say(string wxid, string nick, string text)
        {
            Api.Framework.Events.ReciveIMEvent e = new Api.Framework.Events.ReciveIMEvent { Username = wxid, NickName = nick, Message = text, ChatType = Api.Framework.Enums.ChatType.私聊 };
            Api.Framework.SDK.SDK.Raise(e);
            return e;
        }

        public static bool WaitFor(Func<bool> done, int ms = 8000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!done())
            {
                if (DateTime.Now > end) return false;
                Thread.Sleep(50);
            }
            return true;
        }

        public static List<string> Sent()
        {
            lock (Server.SocketMessages) return Server.SocketMessages.ToList();
        }

        /// <summary>
        /// Pushes a command over the sync socket and gives the messages the plug-in sent back within
        /// the wait (the wait ends early at the first one when expectReply is set).
        /// </summary>
        public static List<string> Push(string json, bool expectReply = true)
        {
            int before = Sent().Count;
            Server.Push(json);
            WaitFor(() => Sent().Count > before, expectReply ? 8000 : 1500);
            Thread.Sleep(200);
            return Sent().Skip(before).ToList();
        }

        public static void OnUi(Action action)
        {
            Exception error = null;
            ui.Send(_ => { try { action(); } catch (Exception e) { error = e; } }, null);
            if (error != null) throw new Exception("UI: " + error.Message, error);
        }

        public static WebSocket Socket()
        {
            Client client = (Client)typeof(Class1).GetField("client", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Plugin);
            return client.client;
        }

        /// <summary>
        /// Starts the plug-in and waits for its hello on the sync link.
        /// </summary>
        public static void StartPlugin()
        {
            int before = Sent().Count(m => m.Contains("\"code\":0,"));
            Plugin.Start();
            Assert.True(WaitFor(() => Sent().Count(m => m.Contains("\"code\":0,")) > before), "no hello after Start");
        }

        public static void Restart()
        {
            OnUi(() => Plugin.Stop());
            StartPlugin();
        }

        /// <summary>
        /// Opens the plug-in's window fresh, the way the host does when the user opens the plug-in.
        /// </summary>
        public static MainForm ShowMain()
        {
            MainForm form = null;
            OnUi(() =>
            {
                foreach (MainForm open in Application.OpenForms.OfType<MainForm>().ToList()) open.Close();
                Plugin.ShowForm();
                form = Application.OpenForms.OfType<MainForm>().Single();
            });
            return form;
        }

        /// <summary>
        /// Runs the steps on the UI thread's timer, each once its form is open, then clicks the
        /// button that opens them; returns when the click returns.
        /// </summary>
        public static void Click(Button button, params Func<bool>[] steps)
        {
            OnUi(() =>
            {
                int next = 0;
                bool busy = false;
                System.Windows.Forms.Timer driver = new System.Windows.Forms.Timer { Interval = 150 };
                driver.Tick += (s, e) =>
                {
                    if (busy || next >= steps.Length || Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "MessageBoxForm")) return;
                    busy = true;
                    try { if (steps[next]()) next++; } finally { busy = false; }
                };
                driver.Start();
                button.PerformClick();
                driver.Stop();
                Assert.Equal(steps.Length, next);
            });
        }

        public static T Open<T>() where T : Form
        {
            return Application.OpenForms.OfType<T>().FirstOrDefault();
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static List<string> Requests(string path)
        {
            return Server.RequestsTo(path);
        }
    }
}
