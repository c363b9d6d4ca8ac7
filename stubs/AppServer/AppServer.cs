// Stand-in for the companion app's server (the HTTP API under /software, the update list under
// /plugins and the sync socket at /websocket), all on one loopback port. Its state is held in
// memory, seeded from a JSON data file, and every answer is computed from that state and from the
// request. The real sync service commands many machines; this one only pushes what it is given
// through POST /push, and prints every message a client sends back.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using WebSocketSharp;
using WebSocketSharp.Net;
using WebSocketSharp.Server;

namespace AppServer
{
    public class AppServer
    {
        private readonly object gate = new object();
        private readonly JObject data;
        private readonly HashSet<string> users;
        private readonly HashSet<string> usedCodes = new HashSet<string>();
        private readonly Dictionary<string, int> findmissCounts = new Dictionary<string, int>();
        private HttpServer server;
        private int keys = 0;

        /// <summary>
        /// Every request as "path body", and every message the clients sent on the socket.
        /// </summary>
        public readonly List<string> Requests = new List<string>();
        public readonly List<string> SocketMessages = new List<string>();

        public AppServer(string dataFile)
        {
            // The plug-in sends "charset=utf8", a name that .NET does not know on its own.
            Encoding.RegisterProvider(new Utf8Alias());
            data = JObject.Parse(File.ReadAllText(dataFile, Encoding.UTF8));
            users = new HashSet<string>(data["users"].ToObject<List<string>>());
        }

        public void Start(int port)
        {
            server = new HttpServer(System.Net.IPAddress.Loopback, port);
            server.AddWebSocketService<SyncService>("/websocket", () => new SyncService(this));
            server.OnGet += (sender, e) => Reply(e, "GET");
            server.OnPost += (sender, e) => Reply(e, "POST");
            server.Start();
            Console.WriteLine("[AppServer] http://127.0.0.1:" + port + "  ws://127.0.0.1:" + port + "/websocket");
        }

        public void Stop()
        {
            server.Stop();
        }

        /// <summary>
        /// Sends body to every connected client, as the sync service pushes a command.
        /// </summary>
        public void Push(string body)
        {
            server.WebSocketServices["/websocket"].Sessions.Broadcast(body);
        }

        public List<string> RequestsTo(string path)
        {
            lock (gate)
            {
                return Requests.Where(r => r.StartsWith(path + " ")).Select(r => r.Substring(path.Length + 1)).ToList();
            }
        }

        private void Reply(HttpRequestEventArgs e, string method)
        {
            string path = e.Request.Url.AbsolutePath;
            string body = "";
            if (e.Request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(e.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
            }
            string answer;
            lock (gate)
            {
                Requests.Add(path + " " + body);
                answer = Answer(method, path, body);
            }
            Console.WriteLine("[HTTP] " + method + " " + path + " " + body + "\n    => " + answer);
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            e.Response.ContentType = path.EndsWith(".xml") ? "text/xml; charset=utf-8" : "application/json; charset=utf-8";
            e.Response.StatusCode = answer == null ? 404 : 200;
            e.Response.ContentLength64 = bytes.Length;
            e.Response.OutputStream.Write(bytes, 0, bytes.Length);
            e.Response.Close();
        }

        private static string Field(Dictionary<string, string> form, string name)
        {
            string value;
            return form.TryGetValue(name, out value) ? value : null;
        }

        private static string Json(int code, object payload, string msg = "")
        {
            return JsonConvert.SerializeObject(new { code = code, msg = msg, data = payload });
        }

        private string Answer(string method, string path, string body)
        {
            // Form fields are decoded as a form server does: '+' is a space, %XX a byte.
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (string[] pair in body.Split('&').Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2))
            {
                form[pair[0]] = Uri.UnescapeDataString(pair[1].Replace('+', ' '));
            }
            switch (path)
            {
                case "/plugins/SuperappUpdate.xml":
                    return "<History><Data Ver=\"" + data["version"] + "\"/></History>";
                case "/push":
                    Push(body);
                    return Json(0, "OK");
                case "/software/login":
                    JToken account = data["accounts"].FirstOrDefault(a => (string)a["name"] == Field(form, "name"));
                    if (account == null)
                    {
                        return Json(1424, null, "用户名不存在");
                    }
                    if (Convert.ToBase64String(Encoding.UTF8.GetBytes((string)account["pwd"])) != Field(form, "pwd"))
                    {
                        return Json(1502, null, "密码错误");
                    }
                    return Json(0, new { teamId = account["teamId"], leaderId = account["leaderId"], expire = account["expire"] });
                case "/software/user/regist":
                    string wxid = Field(form, "registerWxid");
                    if (string.IsNullOrEmpty(wxid) || users.Contains(wxid))
                    {
                        return Json(101, null, "用户名已存在");
                    }
                    users.Add(wxid);
                    // The new user and each of its uplines are wanted on the server.
                    List<string> wanted = new[] { wxid, Field(form, "lev1UpperWxid"), Field(form, "lev2UpperWxid"), Field(form, "lev3UpperWxid") }
                        .Where(w => !string.IsNullOrEmpty(w)).ToList();
                    return Json(0, new { registUrl = "http://127.0.0.1/app/regist?team=" + Field(form, "teamId") + "&wxid=" + wxid, clientWxIdlist = wanted });
                case "/software/usermoney/canDraw":
                    string user = Field(form, "wxid");
                    if (string.IsNullOrEmpty(user))
                    {
                        return Json(300, null, "用户id为空");
                    }
                    if (data["placeholders"].Any(p => (string)p == user))
                    {
                        return Json(299, null, "用户占位");
                    }
                    JToken balance = data["balances"][user];
                    return balance == null ? Json(198, null, "实际账户不存在") : Json(0, (double)balance);
                case "/software/orders/findmiss":
                    string uid = Field(form, "uid") ?? "";
                    int count;
                    findmissCounts.TryGetValue(uid, out count);
                    findmissCounts[uid] = ++count;
                    if (count > (int)data["findmissLimit"])
                    {
                        return Json(159, null, "提交过于频繁");
                    }
                    string orderId = Field(form, "orderId");
                    if (data["appOrders"].Any(o => (string)o == orderId))
                    {
                        return Json(6000, null, "订单已在APP绑定");
                    }
                    return data["wantedOrders"].Any(o => (string)o == orderId) ? Json(6002, null, "请上传订单") : Json(6001, null, "服务器无此订单");
                case "/software/toapp/isCodeUseful":
                case "/software/toapp/syncByCode":
                    string code = Field(form, "code");
                    if (!data["syncCodes"].Any(c => (string)c == code))
                    {
                        return Json(2, null, "同步码不存在");
                    }
                    if (usedCodes.Contains(code))
                    {
                        return Json(1, null, "同步码已被使用");
                    }
                    if (path.EndsWith("syncByCode"))
                    {
                        usedCodes.Add(code);
                    }
                    return Json(0, "同步码可用");
                case "/software/toapp/wallet":
                    JToken wallet = JObject.Parse(body)["data"];
                    data["balances"][(string)wallet["wxid"]] = wallet["cur_point"];
                    return Json(0, "OK");
                case "/software/orders/update":
                    return string.IsNullOrEmpty((string)JObject.Parse(body)["parentId"]) ? Json(1414, null, "参数不完整") : Json(0, "OK");
                case "/software/toapp/orders":
                case "/software/user/nickName":
                case "/software/toapp/grouplev/change":
                case "/software/usermoney/update":
                case "/software/orders/ordersuserchange":
                case "/software/teamsetinfo/softwaretoapp":
                case "/software/teamsetinfo/softwaretoapp/comm":
                case "/software/teamsetinfo/softwaretoapp/def":
                case "/software/teamsetinfo/softwaretoapp/drawSet":
                case "/software/teamsetinfo/softwaretoapp/lev":
                case "/software/teamsetinfo/softwaretoapp/teamInfo":
                    return Json(0, "OK");
                default:
                    return null;
            }
        }

        private class Utf8Alias : EncodingProvider
        {
            public override Encoding GetEncoding(string name)
            {
                return string.Equals(name, "utf8", StringComparison.OrdinalIgnoreCase) ? new UTF8Encoding(false) : null;
            }

            public override Encoding GetEncoding(int codepage)
            {
                return null;
            }
        }

        private class SyncService : WebSocketBehavior
        {
            private readonly AppServer owner;
            public SyncService(AppServer owner)
            {
                this.owner = owner;
            }

            protected override void OnOpen()
            {
                Send("{\"code\":1001}");
            }

            protected override void OnMessage(MessageEventArgs e)
            {
                lock (owner.gate)
                {
                    owner.SocketMessages.Add(e.Data);
                }
                Console.WriteLine("[WS] " + e.Data);
                JObject message = JObject.Parse(e.Data);
                if ((string)message["code"] == "0")
                {
                    Send("{\"code\":0,\"key\":\"K" + message["account"] + "-" + (++owner.keys) + "\"}");
                }
            }
        }

        public static void Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            AppServer appServer = new AppServer(args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json"));
            appServer.Start(port);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
