// Stand-in for the WeChat rebate-robot host program, which is not to be had. It does the host's
// part and no more: it points the plug-in at the app server and the database, loads and starts it,
// shows its window, turns typed lines into the host's chat, order and point events, and stops it.
// Replies, sent messages and log lines are printed by the stand-in SDK.
using Api.Framework;
using Api.Framework.Enums;
using Api.Framework.Events;
using Api.Framework.Model;
using Api.Framework.Tools;
using DraroRio;
using DraroRio.GalmeRex;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace Host
{
    public static class Program
    {
        private static Class1 plugin;

        [STAThread]
        public static void Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            Console.InputEncoding = new UTF8Encoding(false);
            string api = args.Length > 0 ? args[0] : "http://127.0.0.1:8090";
            if (args.Length > 1)
            {
                ApiClient.ConnectionString = args[1];
            }
            APIUrl.Api_Url = api;
            Client.Ws_Url = "ws" + api.Substring(api.IndexOf(':')) + "/websocket";

            // The host's own tables come with its first session; a new database gets the demo data.
            string seed = Path.Combine(Application.StartupPath, "seed.sql");
            if (!ApiClient.GetSession().FindRobots(false).Any() && File.Exists(seed))
            {
                ApiClient.GetSession().ExcuteSQL(File.ReadAllText(seed, Encoding.UTF8));
            }

            SynchronizationContext ui = new WindowsFormsSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(ui);
            plugin = new Class1();
            PluginClient.Plugins.Add(plugin);
            plugin.Start();
            plugin.ShowForm();

            Thread input = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string typed = line.Trim();
                    ui.Send(_ => Handle(typed), null);
                }
            });
            input.IsBackground = true;
            input.Start();
            Application.Run();
        }

        /// <summary>
        /// One typed line: msg, order, point, show or quit.
        /// </summary>
        private static void Handle(string line)
        {
            string[] parts = line.Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            try
            {
                switch (parts.Length > 0 ? parts[0] : "")
                {
                    case "msg":
                        ReciveIMEvent message = new ReciveIMEvent { Username = parts[1], NickName = parts[2], Message = parts[3], ChatType = ChatType.私聊 };
                        Api.Framework.SDK.SDK.Raise(message);
                        Console.WriteLine(message.Cancel ? "[消息] 已被插件拦截" : "[消息] 放行给其它插件");
                        break;
                    case "order":
                        fl_member_info member = Client.getMemberInfo(parts[1]);
                        object order = Client.getAliOrder(parts[2]);
                        CpsType cpsType = CpsType.淘宝;
                        if (order == null)
                        {
                            order = Client.getJdOrderList(parts[2])?.FirstOrDefault();
                            cpsType = CpsType.京东;
                        }
                        if (member == null || order == null)
                        {
                            Console.WriteLine("[订单] 找不到会员或订单");
                            break;
                        }
                        Api.Framework.SDK.SDK.Raise(new OrderNoticeEvent { OrderNoticeType = OrderNoticeType.订单成功, ChatType = cpsType, Order = order, Member = member });
                        Console.WriteLine("[订单] 已通知订单成功");
                        break;
                    case "point":
                        string[] point = line.Split(new[] { ' ' }, 5, StringSplitOptions.RemoveEmptyEntries);
                        Api.Framework.SDK.SDK.Raise(new MemberPointChangeEvent { Point = new fl_point_hist { uid = long.Parse(point[1]), type = point[2], point = double.Parse(point[3]), message = point[4] } });
                        Console.WriteLine("[积分] 已通知积分变动");
                        break;
                    case "show":
                        plugin.ShowForm();
                        break;
                    case "quit":
                        plugin.Stop();
                        Application.Exit();
                        Environment.Exit(0);
                        break;
                    default:
                        Console.WriteLine("可用命令：msg <wxid> <昵称> <内容> | order <wxid> <订单号> | point <uid> <类型> <积分> <说明> | show | quit");
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("[错误] " + ex.Message);
            }
        }
    }
}
