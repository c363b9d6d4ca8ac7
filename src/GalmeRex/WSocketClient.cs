/*
 * Keeps a WebSocketSharp connection to a server open and carries out the numbered commands the
 * server sends as JSON text. The constructor hooks the socket events; Start connects and starts a
 * thread that reconnects every 5 seconds while myAutoConnet is set, which Close clears and
 * connect, Start and the constructor set. Each incoming text goes through
 * WebSocket_MessageReceived to onmessage, which reads "code" and "uuid" and switches on the code:
 * 1001, "0" and "1" trade account, MAC address and key with the server, and most 2000-range codes
 * change orders, members or points through Client, Class1 and ModelExtend helpers. For most of
 * those codes, a uuid that Class1.list_uuidData saved less than 7 days ago skips the work. Applied
 * commands record their uuid through Class1.adduuidlist, and most branches send the message back
 * as a reply. The flags key, tryNum, myClientIsAlive and myAutoConnet are written from socket
 * event threads and from the checker thread.
 */
using System;
using System.Collections.Generic;
using WebSocketSharp;
using Console = System.Console;
using Newtonsoft.Json.Linq;
using Api.Framework;
using System.Collections.Concurrent;
using System.Threading;
using Newtonsoft.Json;
using Api.Framework.Model;
using Api.Framework.Enums;
using Api.Framework.Tools;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics;

namespace DraroRio.GalmeRex
{
    public class WSocketClient : Client, IDisposable
    {
        /// <summary>
        /// Thread running CheckConnection. Each call to Start creates a new thread and overwrites
        /// this reference, so Dispose can abort only the most recent one.
        /// </summary>
        private Thread _thread;
        private string GApplicationCookie = "";
        private readonly static object Lock_object = new object();
        /// <summary>
        /// Loop condition for CheckConnection. Start sets it and Dispose clears it. The loop tests
        /// it only after each 5-second sleep, so clearing it alone can leave the thread alive for
        /// up to one more pass.
        /// </summary>
        private bool _isRunning = true;
        public event Action<string> MessageReceived;


        /// <summary>
        /// 服务器运行路径
        /// </summary>
        public string ServerPath { get; set; }
        /// <summary>
        /// Sets up state but does not connect; Start does that. The four handlers are attached once
        /// to the client inherited from Client, so later Connect calls on the same client reuse
        /// them and nothing has to resubscribe after a reconnect.
        /// </summary>
        public WSocketClient()
        {
       
            // session and strMacAddress are static on Client, so every construction overwrites the
            // values that all instances share. The 2006 and 2018 handlers later pass session to
            // FindRobots, and the MAC address goes into the 1001 and "1" replies.
            Client.session = ApiClient.GetSession();
            Client.strMacAddress = Client.GetMacAddress();
            // Starts empty. The server's code "0" message fills it, and every later code "1" reply
            // sends it back, so a "1" that arrives before any "0" replies with an empty key.
            key = "";

            // The 1001 handler reads tryNum to choose between the reconnect and first-connect log
            // texts, then resets it to 0 after a reconnect.
            tryNum = 0;
            myClientIsAlive = false;

            //自动通信开关
            myAutoConnet = true;                //默认是开的

            // Not read anywhere in this class; it is only given its starting value here.
            myConnetPush = false;               //默认没有超级推送   
            // The handler order does not matter, because WebSocketSharp raises each event
            // separately on its own thread.
            client.OnOpen += WebSocket_Opened;
            client.OnError += WebSocket_Error;
            client.OnClose += WebSocket_Closed;
            client.OnMessage += WebSocket_MessageReceived;
            
           

        }

        /// <summary>
        /// Returns false only when Connect or starting the thread throws. In that case no checker
        /// thread runs, yet myAutoConnet is still set to true below, so nothing reconnects until
        /// connect or Start is called again.
        /// </summary>
        public override bool Start()
        {

            Boolean sta = true;
            try
            {
                // This first attempt runs before the checker thread exists. If it leaves the
                // socket closed without throwing, the thread's first pass, which runs at once,
                // tries again.
                client.Connect();
                // Setting this again allows a restart after Dispose cleared it, because the new
                // thread's do-while loop relies on it to keep going.
                _isRunning = true;
                _thread = new Thread(CheckConnection);
                _thread.Start();
            }
            catch (Exception ex)
            {
                logPant.Write("webSocketService-----------Start------异常-------------" + ex.ToString());
                sta = false;
            }
            // This runs on both the success and the failure path, so a failed Start still leaves
            // auto-reconnect switched on.
            myAutoConnet = true;
            return sta;
        }


        /// <summary>
        /// Runs on WebSocketSharp's receive thread. Text that arrives while the socket is no longer
        /// Open is logged and dropped. onmessage parses JSON and reads "code" before its own try
        /// block, so malformed JSON or a missing "code" ends up in this catch, which logs only the
        /// exception message and not the text.
        /// </summary>
        void WebSocket_MessageReceived(object sender, MessageEventArgs e)
        {
            try
            {
                if (client != null && client.ReadyState == WebSocketState.Open)
                {
                    // e.Data is the frame payload as text, and onmessage expects it to be one JSON
                    // object.
                    onmessage(client, e.Data);
                }
                else 
                {
                    logPant.Write("------client为空 或没有打开------------");

                }
            }
            catch (Exception ex)
            {
                logPant.Write("WebSocket_MessageReceived-----[ws异常]----------" + ex.Message);
            }
        }
        /// <summary>
        /// Serializes any object to JSON with 24-hour dates in yyyy-MM-dd HH:mm:ss form and skips
        /// reference loops instead of throwing. It is used to log the close event and a saved uuid
        /// entry.
        /// </summary>
        public string ToJsonString(object obj)
        {
            var str = JsonConvert.SerializeObject(obj, new JsonSerializerSettings()//第一个参数 是序列化的对象 第二个参数是 序列化的设置 忽略循环引用
            {
                DateFormatString = "yyyy-MM-dd HH:mm:ss",
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            });
            return str;
        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' literal in the SQL text
        /// built below. For example, a'b becomes a''b, and null becomes an empty string, so the SQL
        /// then compares against ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>  
        /// 读取服务器数据  
        /// </summary>  
        /// <param name="client">websocket客户端</param>  
        /// <param name="msg">消息</param>  
        private void onmessage(WebSocket client, string msg)
        {
           
            // Holds replies that this method builds by string concatenation (for 1001, "1" and
            // 2014). Most other branches reply by sending back the received text unchanged.
            string _msg = "";
            
            


            logPant.Write("----接收服务器发送的消息msg为------" + msg);
            // Parsing happens outside this method's try. Invalid JSON, or a missing "code"
            // (indexing gives null, then ToString throws), propagates to WebSocket_MessageReceived
            // instead of reaching the catch at the end of this method.
            JObject res = JObject.Parse(msg);
          
            logPant.Write("-----接收的消息msg解析后的结果res为-----" + res.ToString());
            string code = res["code"].ToString();
            // When the message has no uuid, this stays empty, and the lookup below then matches
            // any saved entry whose uuid is also empty.
            string uuid = "";
            if (res.Property("uuid") != null)
                uuid = res["uuid"].ToString();
            try
            {
                // Finds the first saved entry with this uuid, or null. Every deduplicated branch
                // uses the same test: run when the entry is null or savetime plus 7 days is
                // already past. For example, an entry saved 8 days ago is run again, and one saved
                // 5 days ago is skipped. An entry with a null uuid would make Equals throw, and
                // this catch would log it.
                PostInfo.SaveUuidInfo uuidData = Class1.list_uuidData.Find(delegate (PostInfo.SaveUuidInfo o) { return o.uuid.Equals(uuid); });
                // Shared by the branches to hold the last helper result. Each branch that relies
                // on it assigns it before reading it.
                var rel = false;


                switch (code)
                {
                    case "1001":

                        // 1001 is the server's greeting. It marks the client alive and starts the
                        // login exchange by replying with code 0.
                        myClientIsAlive = true;
                        //登陆成功显示一个日志
                        if (tryNum > 0)
                        {
                            Class1._myOnLog(DateTime.Now + "-->超级APP链接：自动通信成功");
                        }
                        else 
                        {
                            Class1._myOnLog(DateTime.Now + "-->超级APP链接：测试通信成功"); //显示超级app链接成功
                        }                       
                        if (tryNum >= 1)
                        {
                            // For an int, tryNum > 0 and tryNum >= 1 are the same test, so this
                            // reset happens exactly when the reconnect text was logged just above.
                            tryNum = 0;    //说断线后重连，二次登陆，要把断线计数清0，否则断线后没命令可执行
                        }


                        // The code 0 login reply carries the team id, the MAC address, platform
                        // "client" and an always-empty key. The server's answer with code "0"
                        // supplies the key that later "1" replies use.
                        _msg = "{\"code\":0,\"account\":\"" + Class1.myOperatorInfo.teamId + "\",\"macAddr\":\"" + Client.strMacAddress + "\",\"platform\":\"client\",\"key\":\"" + "" + "\"}";

                        // After the login reply, the two Class1 helpers below are started. Each
                        // 1001, including the one after every reconnect, calls them again.
                        client.Send(_msg);
                        //启动上传线程,循环发送
                        Class1._mysendAppData();

                        //添加本地的uuidlog,50条以存数据库的uuidlist；其余的进行删除；

                        Class1._myuuidData();
                        break;

                    case "0":  //这个登陆成功后有个返回，然后如果id 和 key 允许则会返回一个 code 为 2000 的 传递任务给我们
                                //key是服务器下发的，一直不会更新的[放到全局变量里去]
                        key = res["key"].ToString();
                        logPant.Write("case 0--------------" + res.ToString());

                        break;

                    // These server error codes are received and ignored. No reply is sent and no
                    // state changes.
                    case "-3001":
                    case "-3002":  //没有执行2000 如果没我们不会执行uuid
                    case "-3003":  //没有找到key
                    case "-3004":

                        break;

                    case "1":   //读取Key

                        // Key request reply: the same fields as the login reply plus the stored
                        // key and an empty data field, all built as raw JSON text.
                        _msg = "{\"code\":1,\"account\":\"" + Class1.myOperatorInfo.teamId + "\",\"macAddr\":\"" + Client.strMacAddress + "\",\"platform\":\"client\",\"key\":\"" + key + "\",\"data\":\"" + "" + "\"}";

                        logPant.Write("1-----:" + _msg);
                        client.Send(_msg);
                        break;

                    case "2000":

                        if (uuidData == null || (uuidData.savetime.AddDays(7) < DateTime.Now))
                        {
                            // data is converted to text and parsed again, so it may arrive either
                            // as a JSON object or as a string holding one. The result is only
                            // logged; operationContent is read separately from the top level of
                            // the message.
                            JObject res_2000 = JObject.Parse(res["data"].ToString());
                            logPant.Write("---【服务器传递code为2000】---解析data的结果res_2000为------" + res_2000.ToString());

                            // operationContent must be a top-level field holding a JSON object,
                            // and its uid is what gets locked below.
                            JObject res_2000_Content = JObject.Parse(res["operationContent"].ToString());
                            logPant.Write("-------【服务器传递code为2000】---解析operationContent的结果res_2000_Content为---------" + res_2000_Content.ToString());
                            // Checking before adding keeps this path from putting the same uid
                            // into tiXianLock twice.
                            if (!Class1.tiXianLock.Contains(res_2000_Content["uid"].ToString()))
                            {
                                Class1.tiXianLock.Add(res_2000_Content["uid"].ToString()); //+
                                logPant.Write("=====【服务器传递code为2000】往tiXianLock中添加的uid为------"
                                    + res_2000_Content["uid"].ToString());
                            }


                            // Records the uuid together with the previous entry (null when the
                            // uuid was never seen), so a repeat within 7 days takes the else path.
                            Class1.adduuidlist(uuid, uuidData);
                            logPant.Write("------【服务器传递code为2000】添加入uuidlist中的uuid为-----" + uuid + "------uuidData为------" + uuidData);
                        }
                        else
                        {
                            logPant.Write("-----【服务器传递code为2000】uuidData不为null或者uuidData保存时间大于7天不处理--------uuidData为----");
                        }


                        logPant.Write("----【服务器传递code为2000】客户端发送的消息2000msg为---------" + msg);
                        // The message is echoed whether it was applied or skipped as a repeat, so
                        // the server gets the same reply for both.
                        client.Send(msg);
                        break;


                    case "2001":
                        // Same flow as 2000. Here the echo is sent before the log line, and it is
                        // sent in both the applied and the repeat case.
                        if (uuidData == null || (uuidData.savetime.AddDays(7) < DateTime.Now))
                        {
                            JObject res_2001 = JObject.Parse(res["data"].ToString());

                            logPant.Write("-----【服务器传递code为2001】 内容转化为字符串------" + res_2001.ToString());
                            JObject res_2001_Content = JObject.Parse(res["operationContent"].ToString());

                            logPant.Write("-------【服务器传递code为2001】取出json中operationContent内容为---------" + res_2001_Content.ToString());

                            if (!Class1.tiXianLock.Contains(res_2001_Content["uid"].ToString()))
                            {
                                Class1.tiXianLock.Add(res_2001_Content["uid"].ToString());
                                logPant.Write("----【服务器传递code为2001】内容中的uid为------" + res_2001_Content["uid"].ToString());
                            }


                            Class1.adduuidlist(uuid, uuidData);
                            logPant.Write("----【服务器传递code为2001】放到uuidlist中的uuid为-----" + uuid + "------uuidData为------" + uuidData);

                        }
                        else
                        {
                            logPant.Write("-----【服务器传递code为2001】uuidData不为null或者uuidData保存时间大于7天------------");

                        }
                        client.Send(msg);
                        logPant.Write("------【服务器传递code为2001】客户端发送的消息msg2001为----------" + msg);

                        break;

                    case "2002":    //解除绑定

                        break;

                    case "2003":

                        //任务余额

                        break;

                    case "2004":
                        //二级包余额


                        break;

                    case "2005":
                        //二级包转任务


                        break;

                    case "2006":

                        if (uuidData == null || (uuidData.savetime.AddDays(7) < DateTime.Now))
                        {

                            // Parsed only for the log line. The fields below are read directly
                            // from res["data"], so data must be a JSON object here, not a string.
                            JObject res_2006 = JObject.Parse(res["data"].ToString());
                            string res_2006_wxId = res["data"]["wxid"].ToString(); //阿里订单的微信id
                            string orderId = res["data"]["orderId"].ToString(); //阿里订单的id
                            string platform = res["data"]["platform"].ToString(); //平台
                            string orderFree = res["data"]["orderFree"].ToString();//免单
                            // double.Parse uses the current culture's number format to read the
                            // commission ratio. A missing or non-numeric value throws before any
                            // order is touched.
                            double comm = double.Parse(res["data"]["userCommision"].ToString());//返佣比例 0.5 0.8
                            logPant.Write("--【服务器传递code2006】解析data得到的--res_2006为-------" + res_2006);
                            // First() throws when no robot exists. The catch below then logs it,
                            // and nothing is recorded or echoed for this uuid.
                            fl_robot_info robot = ModelExtend.FindRobots(Client.session, false).First();

                            Class1.logJournal.Write("-------服务器传过来的orderFree为-------------" + orderFree);

                            rel = false;
                            // Branches on the platform code in data: "0" and "2" each have an
                            // order-free path and a normal binding path, "1" has a single update,
                            // and any other value does nothing and sends no reply.
                            switch (platform)
                            {
                                case "0"://阿里
                                    // An exact, case-sensitive match. A JSON true converts to
                                    // "True" and matches, but the string "true" does not, so it
                                    // takes the binding path.
                                    if (orderFree.Equals("True"))
                                    {
                                        // The order-free update receives the full order id and the
                                        // commission ratio. Only a true result leads to the
                                        // notification and the reply.
                                        rel = updateAliOrderFree(res_2006_wxId, orderId, comm);
                                        Class1.logJournal.Write("-------updateAliOrderFree的返回值rel为-----------" + rel.ToString());
                                        if (rel)
                                        {


                                            fl_order_alimama order = getAliOrderByTradeId(orderId);
                                            if (order == null)
                                            {
                                                Class1.logJournal.Write("-----通过子订单号获取的order类为null--------");
                                                // This return happens after the order-free update
                                                // has already succeeded. The uuid is not recorded
                                                // and no reply is sent, so a resend of the same
                                                // message runs the update again.
                                                return;
                                            }
                                            string orderStatusInfo = "";
                                            // Maps tk_status to a label: 3 settled, 12 paid, 13
                                            // invalid, 14 succeeded, and anything else unknown.
                                            // For example, 12 fills [订单状态] with 订单付款.
                                            switch (order.tk_status)
                                            {
                                                case 3:
                                                    orderStatusInfo = "订单结算";
                                                    break;
                                                case 12:
                                                    orderStatusInfo = "订单付款";
                                                    break;
                                                case 13:
                                                    orderStatusInfo = "订单失效";
                                                    break;
                                                case 14:
                                                    orderStatusInfo = "订单成功";
                                                    break;
                                                default:
                                                    orderStatusInfo = "未知状态";
                                                    break;

                                            }
                                            // Each Replace swaps every occurrence of its
                                            // placeholder in the template. A null field value,
                                            // such as a null title, removes that placeholder,
                                            // because string.Replace treats a null new value as
                                            // empty.
                                            string content = Class1.messageConfig.OrderFreeTip

                                                            .Replace("[商品标题]", order.item_title)
                                                            .Replace("[订单号]", order.trade_parent_id)
                                                            .Replace("[付款金额]", order.alipay_total_price.ToString())
                                                            .Replace("[订单状态]", orderStatusInfo)
                                                            .Replace("[返利积分]", order.db_userpoint.ToString())
                                                            .Replace("[积分名称]", Class1.systemConfig.PointName);

                                            // Sends the notice to the order's wxid through the
                                            // first robot found above.
                                            ApiClient.SendMessage(robot, res_2006_wxId, content, "");

                                            // The uuid is recorded and the message echoed only on
                                            // this success path. When the update fails, the branch
                                            // only logs, and the server gets no reply.
                                            Class1.adduuidlist(uuid, uuidData);
                                            client.Send(msg);

                                        }
                                        else
                                        {
                                            logPant.Write("----【服务器发送code为2006】--updateAliOrder方法执行返回false------");
                                        }
                                    }
                                    else
                                    {
                                        // Binding is attempted only after this check passes. A
                                        // false result returns with no uuid recorded and no reply.
                                        if (!isBindableAliOrders(orderId, res_2006_wxId))
                                        {
                                            Class1.logJournal.Write("---判断阿里订单是否可以绑定方法 isBindableAliOrders返回false，不可以被绑定------(返回true,为可以绑定；返回false,为不可以绑定)----");
                                            return;
                                        }
                                        rel = updateAliOrder(res_2006_wxId, orderId);

                                        if (rel)
                                        {
                                            List<fl_order_alimama> orders = getAliOrderList(orderId);
                                            // The list is logged before its null check; a null
                                            // list logs as empty text and skips the loop.
                                            Class1.logJournal.Write("-----orders的值为--------" + orders);
                                            // Declared outside the loop and reassigned for every
                                            // order that is not skipped, so the value from the
                                            // previous order never carries over.
                                            string orderStatusInfo = "";
                                            if (orders != null)
                                            {
                                                foreach (fl_order_alimama order in orders)
                                                {
                                                    // Orders carrying the placeholder title for free
                                                    // items get no notice. A null title makes Equals
                                                    // throw after the binding update has already run,
                                                    // and the catch below logs it.
                                                    if (order.item_title.Equals("【APP免单商品】"))
                                                    {

                                                        continue;
                                                    }
                                                    switch (order.tk_status)
                                                    {
                                                        case 3:
                                                            orderStatusInfo = "订单结算";
                                                            break;
                                                        case 12:
                                                            orderStatusInfo = "订单付款";
                                                            break;
                                                        case 13:
                                                            orderStatusInfo = "订单失效";
                                                            break;
                                                        case 14:
                                                            orderStatusInfo = "订单成功";
                                                            break;
                                                        default:
                                                            orderStatusInfo = "未知状态";
                                                            break;
                                                    }
                                                    string content = Class1.messageConfig.AddOrderTip
                                                        .Replace("[商品标题]", order.item_title)
                                                        .Replace("[订单号]", order.trade_parent_id)
                                                        .Replace("[付款金额]", order.alipay_total_price.ToString())
                                                        .Replace("[订单状态]", orderStatusInfo)
                                                        .Replace("[返利积分]", order.db_userpoint.ToString())
                                                        .Replace("[积分名称]", Class1.systemConfig.PointName);

                                                    // One notice for each order that is not skipped. An
                                                    // empty or null list sends no notices, but the uuid
                                                    // is still recorded and the message echoed.
                                                    ApiClient.SendMessage(robot, res_2006_wxId, content, "");
                                                }
                                            }

                                            Class1.adduuidlist(uuid, uuidData);
                                            client.Send(msg);

                                        }else
                                        {
                                            logPant.Write("----【服务器发送code为2006】--updateAliOrder方法执行返回false------");
                                        }



                                    }
                                    break;
                                case "1"://拼多多
                                    // Platform "1" echoes on success but never records the uuid
                                    // and sends no notice, so a repeat of this uuid runs the
                                    // update again.
                                    rel = updatePddOrder(res_2006_wxId, orderId);
                                    if (rel)
                                    {
                                        client.Send(msg);
                                    }
                                    break;
                                case "2":
                                    //京东
                                    if (orderFree.Equals("True"))
                                    {

                                        // The update receives the combined "orderId+skuId" text,
                                        // and only after it succeeds is the text split to look up
                                        // the item.
                                        rel = updateJdOrderFree(res_2006_wxId, orderId, comm);
                                        if (rel)
                                        {
                                            // For JD, orderId has the form "orderId+skuId". For
                                            // example, "123+456" gives order 123 and sku 456. With
                                            // no '+', indexing [1] throws, and that is caught by
                                            // the outer handler after the update has already run.
                                            string[] orderIdAndSkuId = orderId.Split('+');
                                            string jdorderId = orderIdAndSkuId[0];
                                            string skuId = orderIdAndSkuId[1];
                                            fl_order_jingdong order = getJdOrderBySkuId(jdorderId, skuId);
                                            // Unlike the "0" order-free branch, a missing order
                                            // only skips the notice; the uuid is still recorded
                                            // and the message echoed.
                                            if (order != null)
                                            {
                                                string content = Class1.messageConfig.OrderFreeTip
                                                            .Replace("[商品标题]", order.skuName)
                                                            .Replace("[订单号]", order.orderId.ToString())
                                                            .Replace("[付款金额]", order.estimateCosPrice.ToString())
                                                            .Replace("[订单状态]", order.db_status.ToString())
                                                            .Replace("[返利积分]", order.db_userpoint.ToString())
                                                            .Replace("[积分名称]", Class1.systemConfig.PointName);

                                                ApiClient.SendMessage(robot, res_2006_wxId, content, "");
                                            }


                                            Class1.adduuidlist(uuid, uuidData);
                                            client.Send(msg);
                                        }
                                    }
                                    else
                                    {
                                        // Same gate as on platform "0": a false result returns
                                        // with no update, no record and no reply.
                                        if (!isBindableJdOrders(orderId, res_2006_wxId))
                                        {
                                            Class1.logJournal.Write("----是否可以绑定京东订单方法 isBindableJdOrders 返回false,不可以被绑定，无需往下执行------(返回true,为可以绑定；返回false,为不可以绑定)------");

                                            return;
                                        }
                                        rel = updateJdOrder(res_2006_wxId, orderId);
                                        if (rel)
                                        {
                                            // Looks up every item under the order id that was
                                            // bound, and sends a notice for each one except the
                                            // placeholder free item.
                                            List<fl_order_jingdong> jdOrders = getJdOrderList(orderId);
                                            if (jdOrders != null)
                                            {
                                                foreach (fl_order_jingdong jdOrder in jdOrders)
                                                {
                                                    // A null skuName throws here after the update, and
                                                    // the catch below logs it. Items before that one
                                                    // have already had their notices sent.
                                                    if (jdOrder.skuName.Equals("【APP免单商品】"))
                                                    {

                                                        continue;
                                                    }
                                                    string content = Class1.messageConfig.AddOrderTip
                                                        .Replace("[商品标题]", jdOrder.skuName)
                                                        .Replace("[订单号]", jdOrder.orderId.ToString())
                                                        .Replace("[付款金额]", jdOrder.estimateCosPrice.ToString())
                                                        .Replace("[订单状态]", jdOrder.db_status.ToString())
                                                        .Replace("[返利积分]", jdOrder.db_userpoint.ToString())
                                                        .Replace("[积分名称]", Class1.systemConfig.PointName);

                                                    ApiClient.SendMessage(robot, res_2006_wxId, content, "");
                                                }
                                            }

                                            Class1.adduuidlist(uuid, uuidData);
                                            client.Send(msg);
                                        }
                                    }

                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // A repeat within 7 days is acknowledged by echoing the message
                            // without applying it again.
                            Class1.logJournal.Write("---code2006--接收到的uuid重复------");
                            client.Send(msg);
                        }

                        break;

                    case "2007":             //状态2007：找回


                        if (uuidData == null || (uuidData.savetime.AddDays(7) < DateTime.Now))
                        {
                            // platform, parentId and uid are all read from the parsed data. The
                            // result of the check is written back into the original res, not into
                            // this copy.
                            JObject res_2007 = JObject.Parse(res["data"].ToString());
                            rel = false;
                            switch (res_2007["platform"].ToString())
                            {
                                case "0":
                                    // Asks whether the order under parentId can be recovered for
                                    // the uid. The result decides both the reply and whether the
                                    // order is reassigned.
                                    rel = isBindableAli(res_2007["parentId"].ToString(), res_2007["uid"].ToString());
                                    Class1.logJournal.Write("--------是否可以找回isBindableAli方法返回的值rel为------------" + rel.ToString()      + "----(不能找回，返回false;可以找回，返回true)------");
                                    // The reply is the modified res, not the received text.
                                    // Because nothing is sent when rel is false, every reply from
                                    // this branch carries isActiv true.
                                    res["data"]["isActiv"] = rel;

                                    if (rel)
                                    {
                                        // When isDoualUser returns true for the uid, every order
                                        // under this parent id is set to db_userid 99999 through
                                        // updateOrder99999, and that call's result is ignored.
                                        if (isDoualUser(res_2007["uid"].ToString()))
                                        {
                                            //再次点击找回，添加其实之前那个账户的被找回订单
                                            updateOrder99999("update fl_order_alimama set db_userid = 99999 where trade_parent_id = '" + SqlText(res_2007["parentId"].ToString()) + "'");
                                        }


                                        Class1.adduuidlist(uuid, uuidData);
                                        logPant.Write("----2007给服务器回传的信息 res为----------" + res.ToString());
                                        client.Send(res.ToString());
                                    }

                                    break;
                                case "2":
                                    rel = isBindableJd(res_2007["parentId"].ToString(), res_2007["uid"].ToString());
                                    Class1.logJournal.Write("--------是否可以找回isBindableJd方法返回的值rel为------------" + rel.ToString() + "----(不能找回，返回false;可以找回，返回true)------");

                                    // Same as platform "0", but for fl_order_jingdong, matched on
                                    // orderId. Platform values other than "0" and "2" send no
                                    // reply.
                                    res["data"]["isActiv"] = rel;
                                    if (rel)
                                    {

                                        if (isDoualUser(res_2007["uid"].ToString()))
                                        {
                                            //再次点击找回，添加其实之前那个账户的被找回订单
                                            updateOrder99999("update fl_order_jingdong set db_userid = 99999 where orderId = '" + SqlText(res_2007["parentId"].ToString()) + "'");
                                        }



                                        Class1.adduuidlist(uuid, uuidData);
                                        logPant.Write("----2007给服务器回传的信息 res为----------" + res.ToString());
                                        client.Send(res.ToString());
                                    }
                                    break;
                                default:
                                    break;

                            }

                        }
                        else
                        {
                            // A repeat within 7 days is echoed as received, without isActiv added.
                            client.Send(msg);
                        }


                        break;



                    case "2008":                                                                        //状态2008：扣款
                        if (uuidData == null || (uuidData.savetime.AddDays(7) < DateTime.Now))
                        {
                            // Used as a JToken without parsing again, so data must be a JSON
                            // object. A string holding JSON would make the indexers below throw.
                            JToken res_2008 = res["data"];
                            logPant.Write("----【服务器传递code为2008】----解析data的结果res_2008为---------" + res_2008.ToString());

                            // All amounts go to updateMemberCurpoint as text, with an empty sixth
                            // argument. When it returns false, nothing is recorded and no reply is
                            // sent.
                            if (Client.updateMemberCurpoint(res_2008["wxId"].ToString(), res_2008["changeMoney"].ToString(),
                                res_2008["newCanDraw"].ToString(), res_2008["oldCanDraw"].ToString(), res_2008["reasonStr"].ToString()
                                  ,"", res_2008["reasonCode"].ToString()))
                            {
                                logPant.Write("--【服务器传递code为2008】---解析得到的uuid为-------" + uuid + "-----uuidData为-----" + uuidData);
                                Class1.adduuidlist(uuid, uuidData);
                                logPant.Write("---【服务器传递code为2008】--客户端发送的msg为----------" + msg);
                                client.Send(msg);

                            }
                        }
                        else
                        {
                            // The saved entry is logged as JSON through ToJsonString, so its
                            // savetime shows in the date format set there.
                            logPant.Write("-----【服务器传递code为2008】uuidData不为null或者uuidData保存时间大于7天-----uuidData为------" + ToJsonString(uuidData));

                            logPant.Write("---【服务器传递code为2008】--客户端发送的msg为----------" + msg);

                            client.Send(msg);
                        }
                        break;





                    case "2009":        //状态2009：会员信息推送，同步数据
                        if (uuidData == null || (uuidData.savetime.AddDays(7) < DateTime.Now))
                        {
                            // Passes the whole data text to updateMember. The uuid is recorded and
                            // the message echoed only when it reports success.
                            rel = updateMember(res["data"].ToString());

                            logPant.Write("--------2009rel------" + rel.ToString());

                            if (rel)
                            {
                                Class1.adduuidlist(uuid, uuidData);
                                logPant.Write("---uuid----" + uuid + "----uuidData------" + uuidData);
                                logPant.Write("-------2009msg--------" + msg);
                                client.Send(msg);

                            }
                        }
                        else
                        {
                            logPant.Write("-------2009msg----------" + msg);
                            client.Send(msg);

                        }



                        break;


                    case "2010":
                        if (uuidData == null || (uuidData.savetime.AddDays(7) < DateTime.Now))
                        {
                            JObject res_2010 = JObject.Parse(res["data"].ToString());
                            rel = false;
                            switch (res_2010["platform"].ToString())
                            {
                                case "0":
                                    // Reassigns the orders under parentId to the highest member id
                                    // whose username equals wxid. For example, if members 5 and 9
                                    // share that username, db_userid becomes 9. When no member
                                    // matches, the subquery gives NULL.
                                    rel = updateOrder99999("update fl_order_alimama set db_userid = (select max(id) from fl_member_info where username = '" + SqlText(res_2010["wxid"].ToString()) + "' ) where trade_parent_id = '" + SqlText(res_2010["parentId"].ToString()) + "'");
                                    if (rel)
                                    {
                                        Class1.adduuidlist(uuid, uuidData);
                                        client.Send(msg);
                                    }
                                    break;
                                case "2":
                                    // Same reassignment for fl_order_jingdong, matched on orderId.
                                    // Platform values other than "0" and "2" send no reply.
                                    rel = updateOrder99999("update fl_order_jingdong set db_userid = (select max(id) from fl_member_info where username = '" + SqlText(res_2010["wxid"].ToString()) + "' ) where orderId = '" + SqlText(res_2010["parentId"].ToString()) + "'");
                                    if (rel)
                                    {
                                        Class1.adduuidlist(uuid, uuidData);
                                        client.Send(msg);
                                    }
                                    break;
                                default:
                                    break;

                            }
                        }
                        else
                        {
                            client.Send(msg);
                        }

                        break;
                    case "2011":

                        if (uuidData == null || (uuidData.savetime.AddDays(7) < DateTime.Now))
                        {


                            // Passes the whole data text to updateOrerForExemption, and records
                            // and echoes only when it returns true.
                            rel = updateOrerForExemption(res["data"].ToString());
                            if (rel)
                            {


                                Class1.adduuidlist(uuid, uuidData);
                                client.Send(msg);

                            }
                        }
                        else
                        {
                            client.Send(msg);
                        }

                        break;

                    case "2012"://更新订单可提截止时间
                        if (uuidData == null || (uuidData.savetime.AddDays(7) < DateTime.Now))
                        {
                            JObject res_2012 = JObject.Parse(res["data"].ToString());
                            // platform, parentId, orderId and unfreezeDate are passed as text to
                            // updateOrderForEndtime, which applies the new deadline.
                            rel = Client.updateOrderForEndtime(res_2012["platform"].ToString(), res_2012["parentId"].ToString(),
                                res_2012["orderId"].ToString(), res_2012["unfreezeDate"].ToString());
                            if (rel)
                            {

                                Class1.adduuidlist(uuid, uuidData);
                                client.Send(msg);
                            }
                        }
                        else
                        {
                            client.Send(msg);


                        }
                        break;

                    case "2014"://返回剩余余额给服务端
                        if (uuidData == null || (uuidData.savetime.AddDays(7) < DateTime.Now))
                        {
                            JObject res_2014 = JObject.Parse(res["data"].ToString());
                            // Unlike the other codes, this one replies with a new message: code
                            // 2014, the team id, the received uuid and a data object holding wxid,
                            // teamId and the balance from getCurPoint. All of it is joined as raw
                            // text.
                            _msg = "{\"code\":2014,\"account\":\"" + Class1.myOperatorInfo.teamId + "\",\"uuid\":\"" + uuid + "\",\"data\":{\"wxid\":\"" +
                          res_2014["wxid"].ToString() + "\",\"teamId\":\"" + Class1.myOperatorInfo.teamId + "\",\"moneyCanDraw\":\"" + getCurPoint(res_2014["wxid"].ToString()) + "\"}}";
                            // The uuid is recorded before sending, whether or not the send
                            // succeeds.
                            Class1.adduuidlist(uuid, uuidData);
                            client.Send(_msg);
                        }
                        else
                        {
                            client.Send(msg);
                        }
                        break;

                    case "2015":    //返回备注名给服务端

                        // No uuid check is made and nothing is sent back over the socket. data is
                        // expected to be an array of wxids, and each one is handled on its own.
                        Class1.logJournal.Write("-----进入2015，传递的数据res[data]为----------" + res["data"].ToString() + "------res[data].Count-----" + res["data"].Count());
                        for (var i = 0; i < res["data"].Count(); i++)
                        {
                            Class1.logJournal.Write("------传递数据的每一项为res[data][i]-------" + res["data"][i].ToString());

                            // Blank entries are skipped so that no member lookup is made with an
                            // empty wxid.
                            if (string.IsNullOrEmpty(res["data"][i].ToString()))
                            {
                                Class1.logJournal.Write("-----查到的wxid为空，继续下次循环--------");
                                continue;
                            }

                            fl_member_info modelRm = Client.getMemberInfo(res["data"][i].ToString());
                            if (modelRm == null)
                            {
                                Class1.logJournal.Write("----根据上面的wxid---" + res["data"][i].ToString() + "查到的memberInfo为空----继续下次循环-----");
                                continue;
                            }
                            // A null usernick makes Trim throw. That ends the loop in the catch
                            // below, so the entries after it are not sent.
                            if (string.IsNullOrEmpty(modelRm.usernick.Trim()))
                            {
                                Class1.logJournal.Write("----查到的memberInfo表里的昵称为空-----------");
                                continue;
                            }
                            // Only the nickname is URL-escaped: for example, a b becomes a%20b.
                            // The wxid and the team id go into the query text as they are.
                            APIUrl.sendNickName(string.Format("wxid={0}&nickName={1}&teamId={2}",
                              res["data"][i], Uri.EscapeDataString(modelRm.usernick), Class1.myOperatorInfo.teamId));


                        }

                        break;


                    case "2017":
                        if (uuidData == null || (uuidData.savetime.AddDays(7) < DateTime.Now))
                        {
                            JObject res_2017 = JObject.Parse(res["data"].ToString());
                            string res_2017_wxId = res["data"]["wxid"].ToString(); //阿里订单的微信id
                            string orderId = res["data"]["orderId"].ToString(); //阿里订单的id
                            string platform = res["data"]["platform"].ToString(); //平台
                            string orderFree = res["data"]["orderFree"].ToString();//免单
                            // Parsed even though only platform and orderId are used below, so a
                            // missing or non-numeric userCommision throws before any unbind runs.
                            double comm = double.Parse(res["data"]["userCommision"].ToString());//返佣比例 0.5 0.8

                            // Unbinds by order id on platform "0", "1" or "2". This code never
                            // records its uuid and never replies, so a repeat inside 7 days is run
                            // again unless another path has saved that uuid.
                            switch (platform)
                            {
                                case "0":
                                    //阿里
                                    unbindAliOrders(orderId);
                                    break;

                                case "1":
                                    //拼多多
                                    unbindPddOrders(orderId);
                                    break;

                                case "2":
                                    //京东

                                    unbindJdOrders(orderId);

                                    break;


                                default:
                                    break;
                            }





                        }
                        break;







                    case "2018":
                        if (uuidData == null || (uuidData.savetime.AddDays(7) < DateTime.Now))
                        {
                            JObject res_2018 = JObject.Parse(res["data"].ToString());
                            string res_2018_wxId = res["data"]["wxid"].ToString(); //阿里订单的微信id
                            string orderId = res["data"]["orderId"].ToString(); //阿里订单的id
                            string platform = res["data"]["platform"].ToString(); //平台
                            string orderFree = res["data"]["orderFree"].ToString();//免单
                            // Same flow as 2006, except the ratio is rounded to 2 decimals first:
                            // for example, 0.456 becomes 0.46. The log lines in this branch reuse
                            // the 2006 label.
                            double comm = Math.Round(double.Parse(res["data"]["userCommision"].ToString()), 2);//返佣比例 0.5 0.8
                            logPant.Write("--【服务器传递code2006】解析data得到的--res_2018为-------" + res_2018);
                            // As in 2006, no robot makes First() throw, and nothing is recorded or
                            // replied for this uuid.
                            fl_robot_info robot = ModelExtend.FindRobots(Client.session, false).First();

                            Class1.logJournal.Write("-------服务器传过来的orderFree为-------------" + orderFree);

                            rel = false;
                            switch (platform)
                            {
                                case "0"://阿里
                                    if (orderFree.Equals("True"))
                                    {
                                        rel = updateAliOrderFree(res_2018_wxId, orderId, comm);
                                        Class1.logJournal.Write("-------updateAliOrderFree的返回值rel为-----------" + rel.ToString());
                                        if (rel)
                                        {


                                            fl_order_alimama order = getAliOrderByTradeId(orderId);
                                            if (order == null)
                                            {
                                                Class1.logJournal.Write("-----通过子订单号获取的order类为null--------");
                                                // Returns after a successful order-free update
                                                // without recording the uuid or replying, as in the
                                                // 2006 branch.
                                                return;
                                            }
                                            string orderStatusInfo = "";
                                            switch (order.tk_status)
                                            {
                                                case 3:
                                                    orderStatusInfo = "订单结算";
                                                    break;
                                                case 12:
                                                    orderStatusInfo = "订单付款";
                                                    break;
                                                case 13:
                                                    orderStatusInfo = "订单失效";
                                                    break;
                                                case 14:
                                                    orderStatusInfo = "订单成功";
                                                    break;
                                                default:
                                                    orderStatusInfo = "未知状态";
                                                    break;

                                            }
                                            string content = Class1.messageConfig.OrderFreeTip

                                                            .Replace("[商品标题]", order.item_title)
                                                            .Replace("[订单号]", order.trade_parent_id)
                                                            .Replace("[付款金额]", order.alipay_total_price.ToString())
                                                            .Replace("[订单状态]", orderStatusInfo)
                                                            .Replace("[返利积分]", order.db_userpoint.ToString())
                                                            .Replace("[积分名称]", Class1.systemConfig.PointName);

                                            ApiClient.SendMessage(robot, res_2018_wxId, content, "");

                                            Class1.adduuidlist(uuid, uuidData);
                                            client.Send(msg);

                                        }
                                        else
                                        {
                                            logPant.Write("----【服务器发送code为2006】--updateAliOrder方法执行返回false------");
                                        }
                                    }
                                    else
                                    {
                                        if (!isBindableAliOrders(orderId, res_2018_wxId))
                                        {
                                            Class1.logJournal.Write("---判断阿里订单是否可以绑定方法 isBindableAliOrders返回false，不可以被绑定------(返回true,为可以绑定；返回false,为不可以绑定)----");

                                            // A binding check that fails ends the handler with no
                                            // update, no record and no reply.
                                            return;
                                        }
                                        rel = updateAliOrder(res_2018_wxId, orderId);

                                        if (rel)
                                        {
                                            List<fl_order_alimama> orders = getAliOrderList(orderId);
                                            Class1.logJournal.Write("-----orders的值为--------" + orders);
                                            string orderStatusInfo = "";
                                            if (orders != null)
                                            {
                                                foreach (fl_order_alimama order in orders)
                                                {
                                                    // A null item_title throws here after the binding
                                                    // update, and the catch below logs it.
                                                    if (order.item_title.Equals("【APP免单商品】"))
                                                    {

                                                        continue;
                                                    }
                                                    switch (order.tk_status)
                                                    {
                                                        case 3:
                                                            orderStatusInfo = "订单结算";
                                                            break;
                                                        case 12:
                                                            orderStatusInfo = "订单付款";
                                                            break;
                                                        case 13:
                                                            orderStatusInfo = "订单失效";
                                                            break;
                                                        case 14:
                                                            orderStatusInfo = "订单成功";
                                                            break;
                                                        default:
                                                            orderStatusInfo = "未知状态";
                                                            break;
                                                    }
                                                    string content = Class1.messageConfig.AddOrderTip
                                                        .Replace("[商品标题]", order.item_title)
                                                        .Replace("[订单号]", order.trade_parent_id)
                                                        .Replace("[付款金额]", order.alipay_total_price.ToString())
                                                        .Replace("[订单状态]", orderStatusInfo)
                                                        .Replace("[返利积分]", order.db_userpoint.ToString())
                                                        .Replace("[积分名称]", Class1.systemConfig.PointName);

                                                    ApiClient.SendMessage(robot, res_2018_wxId, content, "");
                                                }
                                            }

                                            Class1.adduuidlist(uuid, uuidData);
                                            client.Send(msg);

                                        }
                                        else
                                        {
                                            logPant.Write("----【服务器发送code为2006】--updateAliOrder方法执行返回false------");
                                        }



                                    }
                                    break;
                                case "1"://拼多多
                                    // As in 2006, platform "1" echoes on success but does not
                                    // record the uuid.
                                    rel = updatePddOrder(res_2018_wxId, orderId);
                                    if (rel)
                                    {
                                        client.Send(msg);
                                    }
                                    break;
                                case "2":
                                    //京东
                                    if (orderFree.Equals("True"))
                                    {

                                        rel = updateJdOrderFree(res_2018_wxId, orderId, comm);
                                        if (rel)
                                        {
                                            // orderId must contain '+'. Without it, indexing [1]
                                            // throws after updateJdOrderFree has already
                                            // succeeded, and no reply is sent.
                                            string[] orderIdAndSkuId = orderId.Split('+');
                                            string jdorderId = orderIdAndSkuId[0];
                                            string skuId = orderIdAndSkuId[1];
                                            fl_order_jingdong order = getJdOrderBySkuId(jdorderId, skuId);
                                            // A missing item skips only the notice; the uuid is
                                            // still recorded and the message echoed.
                                            if (order != null)
                                            {
                                                string content = Class1.messageConfig.OrderFreeTip
                                                            .Replace("[商品标题]", order.skuName)
                                                            .Replace("[订单号]", order.orderId.ToString())
                                                            .Replace("[付款金额]", order.estimateCosPrice.ToString())
                                                            .Replace("[订单状态]", order.db_status.ToString())
                                                            .Replace("[返利积分]", order.db_userpoint.ToString())
                                                            .Replace("[积分名称]", Class1.systemConfig.PointName);

                                                ApiClient.SendMessage(robot, res_2018_wxId, content, "");
                                            }


                                            Class1.adduuidlist(uuid, uuidData);
                                            client.Send(msg);
                                        }
                                    }
                                    else
                                    {
                                        if (!isBindableJdOrders(orderId, res_2018_wxId))
                                        {
                                            Class1.logJournal.Write("----是否可以绑定京东订单方法 isBindableJdOrders 返回false,不可以被绑定，无需往下执行------(返回true,为可以绑定；返回false,为不可以绑定)------");
                                            // Returning here means the server gets no reply for an
                                            // order that cannot be bound.
                                            return;
                                        }
                                        rel = updateJdOrder(res_2018_wxId, orderId);
                                        if (rel)
                                        {
                                            List<fl_order_jingdong> jdOrders = getJdOrderList(orderId);
                                            if (jdOrders != null)
                                            {
                                                foreach (fl_order_jingdong jdOrder in jdOrders)
                                                {
                                                    if (jdOrder.skuName.Equals("【APP免单商品】"))
                                                    {

                                                        continue;
                                                    }
                                                    string content = Class1.messageConfig.AddOrderTip
                                                        .Replace("[商品标题]", jdOrder.skuName)
                                                        .Replace("[订单号]", jdOrder.orderId.ToString())
                                                        .Replace("[付款金额]", jdOrder.estimateCosPrice.ToString())
                                                        .Replace("[订单状态]", jdOrder.db_status.ToString())
                                                        .Replace("[返利积分]", jdOrder.db_userpoint.ToString())
                                                        .Replace("[积分名称]", Class1.systemConfig.PointName);

                                                    ApiClient.SendMessage(robot, res_2018_wxId, content, "");
                                                }
                                            }

                                            Class1.adduuidlist(uuid, uuidData);
                                            client.Send(msg);
                                        }
                                    }

                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            // A repeat within 7 days is echoed without applying it again.
                            Class1.logJournal.Write("---code2006--接收到的uuid重复------");
                            client.Send(msg);
                        }

                        break;

                    case "2019":  //变更会员组
                        // This code has no uuid check and sends no reply in any path. It first
                        // syncs the member's group, then the lock flag on group updates.
                        JObject res_2019 = JObject.Parse(res["data"].ToString());
                        string wxId = res["data"]["wxId"].ToString();
                        string teamId = res["data"]["teamId"].ToString();
                        string levText = res["data"]["levText"].ToString();
                        // bool.Parse accepts "True" or "False" in any letter case, and a JSON
                        // boolean converts to one of them. Any other text throws, and the catch
                        // below logs it.
                        bool levLock = bool.Parse(res["data"]["levLock"].ToString());
                        // Looks up the group by its level text using a new session from ApiClient,
                        // not the shared Client.session.
                        fl_member_group memberGroup = Api.Framework.Model.ModelExtend.FindGroup(Api.Framework.ApiClient.GetSession(), levText);
                        if (memberGroup == null)
                        {
                            Class1.logJournal.Write("----通过用户等级---" + levText + "---查到的会员组信息memberGroup为空，跳出2019-----");
                            // Here and below, return works the same as break, because nothing
                            // follows the switch except the catch.
                            return;
                        }
                        fl_member_info member = getMemberInfo(wxId);
                        if (member == null)
                        {
                            Class1.logJournal.Write("----通过wxid--" + wxId + "---查到的成员信息memberinfo为空，跳出2019--------");
                            return;
                        }


                        // group_id is written only when it differs from the group found for
                        // levText, so an unchanged level causes no update.
                        if (memberGroup.id != member.group_id)
                        {
                            Class1.logJournal.Write("----2019服务器传过来的会员组id和memberinfo表里的group_id不一致，需要修改会员信息表-------");
                            Api.Framework.ApiClient.GetSession().ExcuteSQL("update fl_member_info set group_id = " + memberGroup.id + "  where username = '" + SqlText(wxId) + "'");

                        }



                        // Brings ignore_group_update in line with levLock. The early returns skip
                        // the update when the stored value already matches, and they come after
                        // any group_id change has been made.
                        if (levLock)
                        {
                            if (SwitchType.On.Equals(member.ignore_group_update))
                            {

                                Class1.logJournal.Write("----2019服务器传过来的锁定信息与成员信息表里的一致，无需修改-------");
                                return;
                            }

                            Class1.logJournal.Write("----2019服务器传过来的锁定信息与成员信息表里的不一致，需要修改-------");
                            // The enum is written as its int value. The wxid goes into the literal
                            // through SqlText.
                            Api.Framework.ApiClient.GetSession().ExcuteSQL("update fl_member_info set ignore_group_update = " + (int)SwitchType.On + "  where username = '" + SqlText(wxId) + "'");

                        }
                        else
                        {
                            if (SwitchType.Off.Equals(member.ignore_group_update))
                            {
                                Class1.logJournal.Write("----2019服务器传过来的锁定信息与成员信息表里的一致，无需修改-------");
                                return;

                            }
                            Class1.logJournal.Write("----2019服务器传过来的锁定信息与成员信息表里的不一致，需要修改-------");
                            Api.Framework.ApiClient.GetSession().ExcuteSQL("update fl_member_info set ignore_group_update = " + (int)SwitchType.Off + "  where username = '" + SqlText(wxId) + "'");

                        }


                        break;

                    case "2020"://修改群昵称

                       
                        break;


                    // Unknown codes are ignored without any reply.
                    default:
                        break;
                }


            }
            catch (Exception e)
            {
                // Logs the code, the full message, and the exception's message and stack. The
                // command stays unacknowledged, because the reply calls in each branch come after
                // the work that threw.
                logPant.Write("[onmessage---Exception]>>----client err code=" + code + " msg=" + msg + " ex.Message=" + e.Message + " ex.StackTrace=" + e.StackTrace);
            }


           
        }

        //ws关闭
        private void WebSocket_Closed(object sender, CloseEventArgs e)
        {
            // Only logs the close code and reason along with the event serialized as JSON.
            // Reconnecting is left to CheckConnection, which finds the closed state within 5
            // seconds.
            if (e != null)
            {
                logPant.Write("websocket---Ws_OnClose-----" + e.Code + "-----" + e.Reason + ToJsonString(e));
             
            }
           

        }
        //ws抛出了异常
        private void WebSocket_Error(object sender, WebSocketSharp.ErrorEventArgs e)
        {
            // Only logs. The state the error leaves behind is handled by the same reconnect check.
            logPant.Write("websocket_Error:" + e.Exception.ToString());
        }
        //ws已连接
        private void WebSocket_Opened(object sender, EventArgs e)
        {
            logPant.Write(" websocket_Opened");
        }

        /// <summary>
        /// Runs on its own thread until Dispose clears _isRunning. Every 5 seconds it reconnects
        /// unless the socket is open or still connecting, or auto-connect is off (Close clears it).
        /// Close comes before Connect so the old connection is shut down first.
        /// </summary>
        private void CheckConnection()
        {
            do
            {
                try
                {

                    // Reconnects only when the socket is neither Open nor Connecting. For example,
                    // Closing or Closed leads to Close and then Connect, while Connecting is left
                    // to finish.
                    if (myAutoConnet && client.ReadyState != WebSocketState.Open && client.ReadyState != WebSocketState.Connecting)
                    {
                        logPant.Write(" [发现wss重连]Reconnect websocket WebSocketState:" + client.ReadyState);
                        client.Close();
                        client.Connect();
                        Console.WriteLine("正在重连");
                       
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions are logged, and the loop keeps going so that the next pass can
                    // try again.
                    logPant.Write("CheckConnection-------------[wss发生异常:]" + ex.ToString());
                }
                // The sleep comes before the _isRunning test, so the first pass runs at once, and
                // the loop always makes at least one pass.
                Thread.Sleep(5000);
            } while (_isRunning);
        }
        /// <summary>
        /// Sends on a thread-pool task and returns at once. The message is dropped without notice
        /// when the socket is not Open. Separate calls run as separate tasks, so their send order
        /// is not guaranteed, and exceptions inside the task are not seen by the caller.
        /// </summary>
        public void SendMessage(string Message)
        {
            Task.Factory.StartNew(() =>
            {
                if (client != null)
                {
                    if (client.ReadyState == WebSocketState.Open)
                    {
                        client.Send(Message);
                    }
                }
            });
        }

        /// <summary>
        /// Clears auto-connect and the loop flag before stopping the thread, so no further
        /// reconnect pass can start. The connection is closed last.
        /// </summary>
        public  override void Dispose()
        {
            myAutoConnet = false;
            this._isRunning = false;
            logPant.Write("websocket释放--------------------");
            try
            {
                // On runtimes that do not support Thread.Abort it throws, and if Start never ran,
                // _thread is null. The empty catch absorbs both cases, so Dispose always goes on
                // to Close.
                this._thread.Abort();
            }
            catch
            {

            }
            client.Close();
        }

        /// <summary>
        /// Reads IsAlive, which in WebSocketSharp sends a ping. When the ping gets no answer, this
        /// switches auto-connect back on and connects directly, without starting a checker thread.
        /// </summary>
        public  override void connect()
        {
      
            if (client.IsAlive)
            {
                logPant.Write("------client.IsAlive客户端活动状态为true------------");
            }
            else
            {
                myAutoConnet = true;
                client.Connect();//设置开关，只有前面负责关闭控制权限的点击了才允许这边重新开启
            }
        }

    


        /// <summary>
        /// Clears auto-connect before anything else, so the checker thread stops reconnecting even
        /// when the socket is already down. Only connect or Start turns it back on.
        /// </summary>
        public  override void Close()
        {
            myAutoConnet = false;
            if (!client.IsAlive)
            {
                return;
            }
            else
            {
                // Reached only when the ping behind IsAlive gets an answer. An already dead socket
                // is not closed again.
                client.Close();
            }
        }

    }
}
