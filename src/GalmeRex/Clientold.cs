/*
 * Runs the client side of a WebSocket link and applies the server's commands to the local
 * database. The constructor hooks the socket's message, close and error events and resets the
 * shared static state kept on Client. Start opens the link; Close and Dispose shut it and switch
 * off automatic reconnection. Each incoming text is parsed as JSON and routed by its code field in
 * onmessage. The handlers call the static helpers below to bind, unbind or re-score rows in
 * fl_order_alimama, fl_order_jingdong and fl_order_pinduoduo, and to change member points in
 * fl_member_info and fl_point_hist. Many handlers skip a uuid already handled within seven days
 * and answer the server by sending its message back once the change succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Api.Framework.Model;
using Api.Framework.Tools;
using WebSocketSharp;
using System.Data;
using SqlSugar;
using Newtonsoft.Json.Linq;
using System.Management;
using Newtonsoft.Json;
using Api.Framework;
using ErrorEventArgs = WebSocketSharp.ErrorEventArgs;

namespace DraroRio.GalmeRex
{
    /// <summary>
    /// Concrete Client whose connection state lives in inherited members: the static session, key,
    /// tryNum, the alive, auto-connect and push flags, the logPant log, and the socket field
    /// client. Most static helpers here query through Client.session, which the constructor
    /// assigns. Those helpers therefore expect a Clientold to exist before they run, apart from the
    /// ones that call ApiClient.GetSession themselves.
    /// </summary>
    public class Clientold: Client
    {
        #region 构造函数
        /// <summary>
        /// Prepares a connection without opening it; connect or Start must be called afterwards.
        /// Each handler is added with +=, so building more than one Clientold over the same socket
        /// would run the handlers more than once.
        /// </summary>
        public Clientold()
        {
            // Helpers that read Client.session share this one session. unbindAliOrders,
            // unbindJdOrders, unbindPddOrders, getAliOrderList, getMemberInfo and the two
            // free-order updates fetch their own session instead.
            Client.session = ApiClient.GetSession();

            // GetMacAddress returns null when no adapter is found or WMI fails. String
            // concatenation turns that null into nothing, so the login messages in onmessage then
            // carry an empty macAddr value.
            Client.strMacAddress = Clientold.GetMacAddress();

            // Every inbound frame goes through Ws_OnMessage into onmessage. The close and error
            // handlers decide whether the main form is asked to rebuild the link.
            client.OnMessage += new EventHandler<MessageEventArgs>(Ws_OnMessage);
            client.OnClose += new EventHandler<CloseEventArgs>(Ws_OnClose);
            client.OnError += new EventHandler<ErrorEventArgs>(Ws_OnError);
            //key为链接的唯一密钥，用于验证是否客户端是否异地登录
            Client.key = "";
            // tryNum is read when code 1001 arrives to choose between the automatic-reconnect and
            // first-test log lines. It is cleared there once a link succeeds.
            Client.tryNum = 0;//重连计数 
            Client.myClientIsAlive = false;
            // Starting with auto-connect on means an unexpected close runs the reconnect path in
            // Ws_OnClose. Close turns it off before a deliberate shutdown.
            Client.myAutoConnet = true;
            Client.myConnetPush = false;
        }
        #region websocket事件
        /// <summary>
        /// Logs the error and closes the socket in both branches. The only difference is whether
        /// the event arguments could be serialised into the log line.
        /// </summary>
        private void Ws_OnError(object sender, ErrorEventArgs e)
        {
            if (e == null)
            {
                Client.logPant.Write("websocket--Ws_OnError-----ErrorEventArgs 对象为空！");

                client.Close();
            }
            else
            {
                // The whole ErrorEventArgs is serialised, so the log keeps its message and any
                // exception. Reference loops are skipped by ToJsonString instead of failing.
                Client.logPant.Write("websocket---Ws_OnError-----" + ToJsonString(e));
                client.Close();
            }
        }

        /// <summary>
        /// 将对象转换为Json字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public string ToJsonString(Object obj)
        {
            // Serialises any object for logging with a fixed date pattern. For example, a date of
            // noon on the first of a month prints like 2020-01-01 12:00:00 in the output.
            JsonSerializerSettings jsetting = new JsonSerializerSettings();
            jsetting.DateFormatString = "yyyy-MM-dd HH:mm:ss";
            // Ignore drops a property that would point back to an object already being written.
            // Objects such as exceptions or event args can then be logged without a
            // self-referencing loop error.
            jsetting.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            return JsonConvert.SerializeObject(obj,jsetting );
        }

        /// <summary>
        /// Runs whenever the socket closes, whether the server, an error or this class closed it.
        /// The close code and reason are logged only when arguments are present.
        /// </summary>
        private void Ws_OnClose(object sender, CloseEventArgs e)
        {
            if (e != null)
            {
                Client.logPant.Write("websocket---Ws_OnClose-----" + e.Code + "-----" + e.Reason+ToJsonString(e));
            }
            // myAutoConnet is false only after Close has run, so a deliberate shutdown ends here.
            // Any other close marks the link dead and hands recovery to the delegate held in
            // MainForm._mainFormInit.
            if (Client.myAutoConnet )
            {
                Client.logPant.Write("myAutoConnet----websocket---Ws_OnClose-----");
                // Clearing the alive flag before the callback lets the reconnect logic see the
                // link as down. Code 1001 sets it back to true once the server greets the client
                // again.
                Client.myClientIsAlive=false;

                MainForm._mainFormInit.Invoke();
            }

        }
        #endregion
       
        

        /// <summary>
        /// Turns off auto-reconnect first so that Ws_OnClose, if raised by this close, skips the
        /// reconnect path. A socket that is not alive is left untouched, so calling this twice is
        /// harmless.
        /// </summary>
        public override void Close()
        {
            Client.myAutoConnet = false;
            if (!client.IsAlive)
                return;
            client.Close();
        }

        /// <summary>
        /// Opens the socket only when it is not already alive; otherwise it just logs. Re-enabling
        /// myAutoConnet here undoes an earlier Close, so later unexpected drops will again trigger
        /// reconnection.
        /// </summary>
        public override void connect()
        {
            if (client.IsAlive)
            {
                Client.logPant.Write("------client.IsAlive客户端活动状态为true------------");
            }
            else
            {
                Client.myAutoConnet = true;
                client.Connect();
            }
        }


        /// <summary>
        /// Passes the text payload of each frame to onmessage together with the socket that replies
        /// go back on.
        /// </summary>
        private void Ws_OnMessage(object sender, MessageEventArgs e)
        {
            onmessage(client, e.Data);
        }

        /// <summary>
        /// Central dispatcher for server commands. msg must be a JSON object with a code field;
        /// uuid is optional. Replies go back on the same socket, most often by echoing msg
        /// unchanged. That echo is sent only after the matching helper reports success, so a failed
        /// change produces no reply.
        /// </summary>
        private void onmessage(WebSocket client, string msg)
        {
            string _msg = "";
            Client.logPant.Write("----接收服务器发送的消息msg为------" + msg);

            // The parse and the code lookup run before the try block below, so the catch there
            // only covers failures inside the switch.
            JObject res = JObject.Parse(msg);
            Client.logPant.Write("-----接收的消息msg解析后的结果res为-----" + res.ToString());
            string code = res["code"].ToString();
            // uuid stays empty when the message has none. The lookup below then searches
            // list_uuidData for a record keyed by the empty uuid.
            string uuid = "";
            if (res.Property("uuid") != null)
                uuid = res["uuid"].ToString();

            // Any exception inside a handler, such as a missing field or a number that fails to
            // parse, is logged with code and msg. In that case no reply is sent for the message.
            try
            {
                //以uuid为key记录处理的https信息，超过7天的忽略
                PostInfo.SaveUuidInfo uuidData = Class1.list_uuidData.Find(o => o.uuid.Equals(uuid));
                bool rel = false;
                // Deduplication rule shared by the command cases: work runs when no record exists
                // for the uuid or when its savetime is more than seven days old. Example: saved at
                // 10:00 on day 1, AddDays(7) gives 10:00 on day 8. A repeat at 11:00 on day 8 is
                // processed again, while one at 09:00 on day 8 is only echoed.
                switch (code)
                {
                   
                    // Server greeting after the socket opens. The client marks itself alive and
                    // answers with a code 0 login carrying the teamId account and the MAC address.
                    case "1001":
                        {
                            //与服务器建立连接后
                            //发送账户与MAC地址；
                            Client.myClientIsAlive = true;
                            // tryNum above zero means this link came from a reconnect attempt, so
                            // the success log line differs from the first manual test.
                            if (Client.tryNum > 0) {
                                Class1._myOnLog.Invoke(System.DateTime .Now + "-->超级APP链接：自动通信成功");
                            }
                            else{
                                Class1._myOnLog.Invoke(System.DateTime.Now + "-->超级APP链接：测试通信成功");
                            }
                            // Resetting the counter here means the next drop starts counting
                            // retries from zero.
                            if( Client.tryNum >=1)
                            {
                                Client.tryNum = 0;
                            }
                            // The login is sent with an empty key; the server's code 0 answer
                            // supplies the real key for later messages.
                            _msg = "{\"code\":0," +
                            "\"account\":\"" + Class1.myOperatorInfo.teamId + "\"," +
                            "\"macAddr\":\"" + Client.strMacAddress + "\"," +
                            "\"platform\":\"client\"," +
                            "\"key\":\"\"}";
                            // The login goes out before the two Class1 callbacks run, so anything
                            // they send follows it on the wire.
                            client.Send(_msg);
                            Class1._mysendAppData.Invoke();
                            Class1._myuuidData.Invoke();
                            break;
                        }
                    // Login acknowledgement. The key is kept in Client.key and reused in the code
                    // 1 reply, where it identifies this connection to the server.
                    case "0":
                        {
                            Client.key = res["key"].ToString();
                            Client.logPant.Write("case 0--------------" + res.ToString());
                            break;
                        }
                    // Codes -3001 to -3004 are accepted and ignored: nothing is sent back and no
                    // uuid is recorded.
                    case "-3001":
                        {
                            break;
                        }
                    case "-3002":
                        {
                            break;
                        }
                   
                    case "-3003":
                        {
                            break;
                        }
                    case "-3004":
                        {
                            break;
                        }
                    // Answers a code 1 request with the account, MAC, platform tag and the key
                    // stored from the code 0 message. The data field is left empty.
                    case "1"://电脑客户端该代码需要对接.... (版本同步)
                        {
                            _msg = "{\"code\":1," +
                            "\"account\":\"" + Class1.myOperatorInfo.teamId + "\"," +
                            "\"macAddr\":\"" + Client.strMacAddress + "\"," +
                            "\"platform\":\"client\"," +
                            "\"key\":\"" + Client.key + "\"," +
                            "\"data\":\"\"}";

                            Client.logPant.Write("1-----:" + _msg);
                            client.Send(_msg);
                            break;
                        }
                    // Handled only when the uuid is new or stale. Both data and operationContent
                    // must be JSON text, or the parse throws to the catch and no reply is sent.
                    case "2000"://阿里免单
                        {
                            if(uuidData == null || uuidData.savetime.AddDays(7) < DateTime.Now )
                            {
                                // res_2000 is parsed only to be logged; parsing it still makes a
                                // malformed data field abort the handler.
                                JObject res_2000 = JObject.Parse(res["data"].ToString());
                                Client.logPant.Write("---【服务器传递code为2000】---解析data的结果res_2000为------" + res_2000.ToString());
                                JObject res_2000_Content = JObject.Parse(res["operationContent"].ToString());
                                Client.logPant.Write("-------【服务器传递code为2000】---解析operationContent的结果res_2000_Content为---------" + res_2000_Content.ToString());
                                // The uid from operationContent is added to Class1.tiXianLock at
                                // most once. A uid already present is left as is.
                                if (!Class1.tiXianLock.Contains(res_2000_Content["uid"].ToString()))
                                {
                                    Class1.tiXianLock.Add(res_2000_Content["uid"].ToString());
                                    Client.logPant.Write("=====【服务器传递code为2000】往tiXianLock中添加的uid为------" + res_2000_Content["uid"].ToString());
                                }
                                // The record found earlier is passed along with the uuid; for a
                                // first-time uuid that record is null.
                                Class1.adduuidlist(uuid, uuidData);
                                Client.logPant.Write("------【服务器传递code为2000】添加入uuidlist中的uuid为-----" + uuid + "------uuidData为------" + uuidData);
                            }
                            else
                            {
                                Client.logPant.Write("-----【服务器传递code为2000】uuidData不为null或者uuidData保存时间大于7天不处理--------uuidData为----");
                            }
                            Client.logPant.Write("----【服务器传递code为2000】客户端发送的消息2000msg为---------" + msg);
                            // The original message is echoed in both branches, so the server gets
                            // the same answer for a fresh or a repeated uuid.
                            client.Send(msg);//发送回复信息
                            break;
                        }
                    // Same flow as code 2000: lock the uid from operationContent, record the uuid
                    // when fresh, and echo the message either way.
                    case "2001":
                        {
                            if (uuidData == null || uuidData.savetime.AddDays(7) < DateTime.Now)
                            {
                                JObject res_2001 = JObject.Parse(res["data"].ToString());
                                Client.logPant.Write("-----【服务器传递code为2001】 内容转化为字符串------" + res_2001.ToString());
                                JObject res_2001_Content = JObject.Parse(res["operationContent"].ToString());
                                Client.logPant.Write("-------【服务器传递code为2001】取出json中operationContent内容为---------" + res_2001_Content.ToString());
                                if (!Class1.tiXianLock.Contains(res_2001_Content["uid"].ToString()))
                                {
                                    Class1.tiXianLock.Add(res_2001_Content["uid"].ToString());
                                    Client.logPant.Write("----【服务器传递code为2001】内容中的uid为------" + res_2001_Content["uid"].ToString());
                                }
                                Class1.adduuidlist(uuid, uuidData);
                                Client.logPant.Write("----【服务器传递code为2001】放到uuidlist中的uuid为-----" + uuid + "------uuidData为------" + uuidData);
                            }
                            else
                            {
                                Client.logPant.Write("-----【服务器传递code为2001】uuidData不为null或者uuidData保存时间大于7天------------");
                            }
                            client.Send(msg);
                            Client.logPant.Write("------【服务器传递code为2001】客户端发送的消息msg2001为----------"+ msg);
                            break;
                        }
                    // Codes 2002 to 2005 are accepted and ignored with no reply, like the unknown
                    // codes caught by the default case.
                    case "2002":
                        {
                            break;
                        }
                    case "2003":
                        {
                            break;
                        }
                    case "2004":
                        {
                            break;
                        }
                    case "2005"://添加群成员
                        {
                            break;
                        }
                    // Binds an order to a member, or marks it as a free order. On success the
                    // member gets a chat message built from a template and the server gets the
                    // echo.
                    case "2006":
                        {
                            if (uuidData == null || uuidData.savetime.AddDays(7) < DateTime.Now)
                            {
                                JObject res_2006 = JObject.Parse(res["data"].ToString());
                                // All five data fields must be present. A missing one makes
                                // ToString run on null and the handler falls to the catch.
                                String user = res["data"]["wxid"].ToString();
                                String orderId = res["data"]["orderId"].ToString();
                                String platform = res["data"]["platform"].ToString();//0:淘宝 ，1拼多多，2京东 
                                String orderFree = res["data"]["orderFree"].ToString();//是否是免单
                                // double.Parse throws on text that is not a number, which aborts
                                // the handler before any database change.
                                double userCommision = double.Parse(res["data"]["userCommision"].ToString());//佣金提成

                                Client.logPant.Write("--【服务器传递code2006】解析data得到的--res_2006为-------"+ res_2006);

                                // The first robot from FindRobots sends the chat messages; First
                                // throws when there are none, so nothing is bound in that case.
                                fl_robot_info entity = ModelExtend.FindRobots(Client.session).First();
                                Class1.logJournal.Write("-------服务器传过来的orderFree为-------------" + orderFree);
                                rel = false;
                                switch (platform)
                                {
                                    case "0"://阿里订单
                                        {
                                            // A JSON boolean true becomes the text True through
                                            // Newtonsoft's ToString, so this matches both a
                                            // boolean and the literal string. Any other value
                                            // takes the normal binding path.
                                            if (orderFree.Equals("True"))
                                            {
                                                // The free path writes the item_title marker and
                                                // points for the trade_id row only. The other rows
                                                // of the parent order are not touched.
                                                rel = updateAliOrderFree(user, orderId, userCommision);

                                                Class1.logJournal.Write("-------updateAliOrderFree的返回值rel为-----------" + rel.ToString());

                                                if (rel)
                                                {
                                                    // The same trade_id is read back so the chat message
                                                    // shows the values just written, including
                                                    // db_userpoint set to userCommision.
                                                    fl_order_alimama aliOrder = getAliOrderByTradeId(orderId);
                                                    if (aliOrder == null)
                                                    {
                                                        Class1.logJournal.Write("-----通过子订单号获取的order类为null--------");

                                                        // A missing row returns without a reply or uuid
                                                        // record, so the server receives nothing for this
                                                        // message.
                                                        return;
                                                    }

                                                    string trackStatus = "";
                                                    // tk_status values other than 3, 12, 13 and 14 fall
                                                    // to the unknown-status label used in the message.
                                                    switch (aliOrder.tk_status)
                                                    {
                                                        case 3:
                                                            trackStatus = "订单结算";
                                                            break;
                                                        case 12:
                                                            trackStatus = "订单付款";
                                                            break;
                                                        case 13:
                                                            trackStatus = "订单失效";
                                                            break;
                                                        case 14:
                                                            trackStatus = "订单成功";
                                                            break;
                                                        default:
                                                            trackStatus = "未知状态";
                                                            break;
                                                    }
                                                    // Placeholders in the OrderFreeTip template are
                                                    // replaced one by one. A placeholder the template
                                                    // lacks is simply left out, and text with no
                                                    // placeholders is sent unchanged.
                                                    string msg_addOrder = Class1.messageConfig.OrderFreeTip
                                                        .Replace("[商品标题]", aliOrder.item_title)
                                                        .Replace("[订单号]", aliOrder.trade_parent_id)
                                                        .Replace("[付款金额]", aliOrder.alipay_total_price.ToString())
                                                        .Replace("[订单状态]", trackStatus)
                                                        .Replace("[返利积分]", aliOrder.db_userpoint.ToString())
                                                        .Replace("[积分名称]", Class1.systemConfig.PointName)
                                                        ;

                                                    ApiClient.SendMessage(entity, user, msg_addOrder);
                                                    // The uuid is recorded and the echo sent only after
                                                    // the chat message is handed to ApiClient, so a
                                                    // throwing send leaves both undone.
                                                    Class1.adduuidlist(uuid, uuidData);
                                                    client.Send(msg);
                                                }
                                                else
                                                {
                                                    Client.logPant.Write("----【服务器发送code为2006】--updateAliOrder方法执行返回false------");
                                                }
                                            }
                                            else
                                            {
                                                // An order that is not bindable returns without a
                                                // reply or uuid record, so the server receives
                                                // nothing.
                                                if (!isBindableAliOrders(orderId, user))
                                                {
                                                    Class1.logJournal.Write("---判断阿里订单是否可以绑定方法 isBindableAliOrders返回false，不可以被绑定------(返回true,为可以绑定；返回false,为不可以绑定)----");
                                                    return;
                                                }
                                                // updateAliOrder treats orderId as a parent order id
                                                // and re-scores every child row for this member.
                                                rel = updateAliOrder(user, orderId);

                                                if (rel)
                                                {
                                                    // Rows are listed again by trade_parent_id, so the
                                                    // member gets one message per child row of the
                                                    // parent order.
                                                    List<fl_order_alimama> orders = getAliOrderList(orderId);

                                                    Class1.logJournal.Write("-----orders的值为--------"+orders);
                                                    string trackStatus = "";
                                                    if (orders != null )
                                                    {
                                                        foreach (fl_order_alimama aliOrder in orders)
                                                        {
                                                            // Rows marked by updateAliOrderFree are skipped, so
                                                            // free items are never announced as ordinary orders.
                                                            if( aliOrder.item_title.Equals("【APP免单商品】"))
                                                            {
                                                                continue;
                                                            }
                                                            switch (aliOrder.tk_status)
                                                            {
                                                                case 3:
                                                                    trackStatus = "订单结算";
                                                                    break;
                                                                case 12:
                                                                    trackStatus = "订单付款";
                                                                    break;
                                                                case 13:
                                                                    trackStatus = "订单失效";
                                                                    break;
                                                                case 14:
                                                                    trackStatus = "订单成功";
                                                                    break;
                                                                default:
                                                                    trackStatus = "未知状态";
                                                                    break;
                                                            }
                                                            // Uses AddOrderTip rather than OrderFreeTip, with
                                                            // the same placeholders filled from each row.
                                                            string msg_addOrder = Class1.messageConfig.AddOrderTip
                                                                .Replace("[商品标题]", aliOrder.item_title)
                                                                .Replace("[订单号]", aliOrder.trade_parent_id)
                                                                .Replace("[付款金额]", aliOrder.alipay_total_price.ToString())
                                                                .Replace("[订单状态]", trackStatus)
                                                                .Replace("[返利积分]", aliOrder.db_userpoint.ToString())
                                                                .Replace("[积分名称]", Class1.systemConfig.PointName)
                                                                ;

                                                            ApiClient.SendMessage(entity, user, msg_addOrder);

                                                        }
                                                      
                                                        
                                                    }
                                                    // The reply goes out even when the list came back
                                                    // null, because binding already succeeded.
                                                    Class1.adduuidlist(uuid, uuidData);
                                                    client.Send(msg);
                                                }
                                                else
                                                {
                                                    Client.logPant.Write("----【服务器发送code为2006】--updateAliOrder方法执行返回false------");
                                                }
                                            }                                  

                                            break;
                                        }

                                    case "1":
                                        {
                                            // Only db_userid is set, with no point calculation or
                                            // chat message. The uuid is not recorded on this path,
                                            // so a repeated uuid would be handled again.
                                            rel = updatePddOrder(user, orderId);
                                            if (rel)
                                                client.Send(msg);
                                            break;
                                        }
                                    case "2":
                                        {

                                            if (orderFree.Equals("True"))
                                            {
                                                rel = updateJdOrderFree(user, orderId, userCommision);
                                                if (rel)
                                                {
                                                    //发送微信消息给客户
                                                    string[] orderIdArry = orderId.Split('+');
                                                    // orderId must have the form order+sku; for example
                                                    // 1000+20 gives strOrderId 1000 and skuId 20.
                                                    // Without a plus sign the index 1 access throws, and
                                                    // the catch ends the handler.
                                                    string strOrderId = orderIdArry[0];
                                                    string skuId = orderIdArry[1];
                                                    // The sku row is read back for the message. If it is
                                                    // gone, no message is sent, but the uuid is still
                                                    // recorded and the echo still goes out.
                                                    fl_order_jingdong jdOrder = getJdOrderBySkuId(strOrderId, skuId);
                                                    if (jdOrder != null)
                                                    {
                                                        string msg_addOrder = Class1.messageConfig.OrderFreeTip
                                                        .Replace("[商品标题]", jdOrder.skuName)
                                                        .Replace("[订单号]", jdOrder.orderId.ToString())
                                                        .Replace("[付款金额]", jdOrder.estimateCosPrice.ToString())
                                                        .Replace("[订单状态]", jdOrder.db_status.ToString())
                                                        .Replace("[返利积分]", jdOrder.db_userpoint.ToString())
                                                        .Replace("[积分名称]", Class1.systemConfig.PointName)
                                                        ;

                                                        ApiClient.SendMessage(entity, user, msg_addOrder);
                                                    }
                                                    Class1.adduuidlist(uuid, uuidData);
                                                    client.Send(msg);
                                                }
                                            }
                                            else
                                            {
                                                // For the normal path the whole orderId is compared
                                                // with the orderId column, with no sku split.
                                                if (!isBindableJdOrders(orderId, user))
                                                {
                                                    Class1.logJournal.Write("----是否可以绑定京东订单方法 isBindableJdOrders 返回false,不可以被绑定，无需往下执行------(返回true,为可以绑定；返回false,为不可以绑定)------");
                                                    return;
                                                }
                                                // Re-scores every sku row of the order for the
                                                // member, then messages the member once per row that
                                                // is not marked free.
                                                rel = updateJdOrder(user, orderId);

                                                if (rel)
                                                {
                                                    List<fl_order_jingdong> orders = getJdOrderList(orderId);
                                                    if (orders != null )
                                                    {
                                                        foreach (fl_order_jingdong jdOrder in orders)
                                                        {
                                                            if (jdOrder.skuName.Equals("【APP免单商品】"))
                                                            {
                                                                continue;
                                                            }
                                                            string msg_addOrder = Class1.messageConfig.AddOrderTip
                                                            .Replace("[商品标题]", jdOrder.skuName)
                                                            .Replace("[订单号]", jdOrder.orderId.ToString())
                                                            .Replace("[付款金额]", jdOrder.estimateCosPrice.ToString())
                                                            .Replace("[订单状态]", jdOrder.db_status.ToString())
                                                            .Replace("[返利积分]", jdOrder.db_userpoint.ToString())
                                                            .Replace("[积分名称]", Class1.systemConfig.PointName)
                                                            ;

                                                            ApiClient.SendMessage(entity, user, msg_addOrder);
                                                        }


                                                    }
                                                    Class1.adduuidlist(uuid, uuidData);
                                                    client.Send(msg);
                                                }
                                            }

                                           
                                            break;
                                        }
                                    // Unknown platform codes do nothing and send no reply.
                                    default:
                                        {
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                // Repeated uuid: nothing is changed and the original message is
                                // echoed.
                                Class1.logJournal.Write("---code2006--接收到的uuid重复------");
                                //重复信息不处理
                                client.Send(msg);
                            }
                            break;
                        }
                    case "2007":
                        {
                            if (uuidData == null || uuidData.savetime.AddDays(7) < DateTime.Now)
                            {
                                // Asks whether an order can be recovered for a uid. Instead of the
                                // raw echo, the server gets its own message back with data.isActiv
                                // set to the check result.
                                JObject res_2007 = JObject.Parse(res["data"].ToString());
                                rel = false;
                                switch (res_2007["platform"].ToString())
                                {
                                    case "0":
                                        {
                                            // isBindableAli is stricter than isBindableAliOrders:
                                            // every bound row must belong to this uid, and an
                                            // order with no rows gives false.
                                            rel = isBindableAli(res_2007["parentId"].ToString(), res_2007["uid"].ToString());
                                            Class1.logJournal.Write("--------是否可以找回isBindableAli方法返回的值rel为------------" + rel.ToString() + "----(不能找回，返回false;可以找回，返回true)------");
                                            // The result is written into res itself, so the
                                            // res.ToString sent below carries it.
                                            res["data"]["isActiv"] = rel;
                                            if (rel)
                                            {
                                                if (!isDoualUser(res_2007["uid"].ToString()))
                                                {
                                                    // When the order is recoverable and the uid has no
                                                    // fl_dualuser_info entry, every row of the parent is
                                                    // set to db_userid 99999. The result of that update
                                                    // is not checked.
                                                    updateOrder99999("update fl_order_alimama set db_userid = 99999 where trade_parent_id = @parentId", new { parentId = res_2007["parentId"].ToString() });
                                                }
                                            }
                                            //写回服务器
                                            Class1.adduuidlist(uuid, uuidData);
                                            Client.logPant.Write("----2007给服务器回传的信息 res为----------" + res.ToString());
                                            // The uuid is recorded whatever the check returned, so
                                            // only a stale repeat is checked again.
                                            client.Send(res.ToString());
                                            break;
                                        }
                                    case "2":
                                        {
                                            rel = isBindableJd(res_2007["parentId"].ToString(), res_2007["uid"].ToString());
                                            Class1.logJournal.Write("--------是否可以找回isBindableJd方法返回的值rel为------------" + rel.ToString() + "----(不能找回，返回false;可以找回，返回true)------");
                                            res["data"]["isActiv"] = rel;
                                            if (rel)
                                            {
                                                if (!isDoualUser(res_2007["uid"].ToString()))
                                                {
                                                    updateOrder99999("update fl_order_jingdong set db_userid = 99999 where orderId = @parentId", new { parentId = res_2007["parentId"].ToString() });
                                                }
                                            }
                                            //写回服务器
                                            Class1.adduuidlist(uuid, uuidData);
                                            Client.logPant.Write("----2007给服务器回传的信息 res为----------" + res.ToString());
                                            client.Send(res.ToString());
                                            break;
                                        }
                                    // Unknown platform codes send nothing, so the server gets no
                                    // reply.
                                    default:
                                        {
                                            break;
                                        }
                                    
                                }
                            }
                            else
                            {
                                // For a repeated uuid the raw message is echoed, without the
                                // isActiv field the first answer carried.
                                client.Send(msg);

                            }
                            break;
                        }
                    case "2008":
                        {
                            if (uuidData == null || uuidData.savetime.AddDays(7) < DateTime.Now)
                            {
                                JToken res_2008 = res["data"];
                                Client.logPant.Write("----【服务器传递code为2008】----解析data的结果res_2008为---------" + res_2008.ToString());
                                // Applies a point change pushed by the server. pddOrderId is
                                // passed empty, so only reasonStr and reasonCode shape the history
                                // text.
                                rel = updateMemberCurpoint(res_2008["wxId"].ToString(), res_2008["changeMoney"].ToString(), res_2008["newCanDraw"].ToString(), res_2008["oldCanDraw"].ToString(), res_2008["reasonStr"].ToString(), "",res_2008["reasonCode"].ToString());
                                // No reply is sent when the member is unknown, a number fails to
                                // parse or the reason code is not mapped. The server gets an
                                // answer only once the change is stored or found to be already
                                // applied.
                                if (rel)
                                {
                                    Client.logPant.Write("--【服务器传递code为2008】---解析得到的uuid为-------"+ uuid + "-----uuidData为-----"+ uuidData);
                                    Class1.adduuidlist(uuid, uuidData);
                                    Client.logPant.Write("---【服务器传递code为2008】--客户端发送的msg为----------" + msg);
                                    client.Send(msg);
                                }

                            }
                            else
                            {
                                Client.logPant.Write("-----【服务器传递code为2008】uuidData不为null或者uuidData保存时间大于7天-----uuidData为------"+ToJsonString(uuidData));
                                //重复的进行回复
                                Client.logPant.Write("---【服务器传递code为2008】--客户端发送的msg为----------" + msg);
                                // A repeated uuid is answered by echo without touching points
                                // again.
                                client.Send(msg);
                               
                            }
                            break;
                        }
                    case "2009":
                        {
                           
                            if (uuidData == null || uuidData.savetime.AddDays(7) < DateTime.Now)
                            {
                                // updateMember needs the data field as JSON text and an existing
                                // member. Otherwise it returns false and no reply is sent.
                                rel = updateMember(res["data"].ToString());
                                Client.logPant.Write("--------2009rel------" + rel.ToString());
                                if (rel){
                                    Class1.adduuidlist(uuid, uuidData);
                                    Client.logPant.Write("---uuid----" + uuid + "----uuidData------" + uuidData);
                                    Client.logPant.Write("-------2009msg--------" + msg);
                                    client.Send(msg);
                                }
                            }
                            else
                            {
                                Client.logPant.Write("-------2009msg----------" + msg);
                                // A repeat is answered so the server stops resending it.
                                client.Send(msg);//解决BUG处理重复发送问题

                            }

                            break;
                        }
                    case "2010":
                        {
                            if (uuidData == null || uuidData.savetime.AddDays(7) < DateTime.Now)
                            {
                                JObject res_2010 = JObject.Parse(res["data"].ToString());
                                rel = false;
                                switch (res_2010["platform"].ToString())
                                {
                                    case "0":
                                        {
                                            // Assigns every row of the parent order to the newest
                                            // member id with the given wxid. If no member matches,
                                            // the subquery yields null and that null is written.
                                            rel = updateOrder99999("update fl_order_alimama set db_userid = (select max(id) from fl_member_info where username = @wxid ) where trade_parent_id = @parentId", new { wxid = res_2010["wxid"].ToString(), parentId = res_2010["parentId"].ToString() });
                                            // updateOrder99999 reports true whenever the statement
                                            // does not throw, even if no row matched, so the echo
                                            // follows any statement that runs.
                                            if (rel)
                                            {
                                                Class1.adduuidlist(uuid, uuidData);
                                                client.Send(msg);
                                            }
                                            break;
                                        }
                                    case "2":
                                        {
                                            rel = updateOrder99999("update fl_order_jingdong set db_userid = (select max(id) from fl_member_info where username = @wxid ) where orderId = @parentId", new { wxid = res_2010["wxid"].ToString(), parentId = res_2010["parentId"].ToString() });
                                            if (rel) {
                                                Class1.adduuidlist(uuid, uuidData);
                                                client.Send(msg);
                                            }
                                            break;
                                        }
                                    default:
                                        {
                                            break;
                                        }
                                }


                            }
                            else
                            {
                                client.Send(msg);

                            }
                            break;
                        }
                    case "2011":
                        {
                            if (uuidData == null || uuidData.savetime.AddDays(7) < DateTime.Now)
                            {
                                // Raises the points of one order and its member by the diff in
                                // data; see updateOrerForExemption.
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
                        }
                    case "2012":
                        {
                            
                            if (uuidData == null || uuidData.savetime.AddDays(7) < DateTime.Now)
                            {
                                JObject res_2012 = JObject.Parse(res["data"].ToString());
                                // Stores unfreezeDate as the order's db_endtime. Platforms other
                                // than "0" and "2" return false, so no reply is sent for them.
                                rel = updateOrderForEndtime(res_2012["platform"].ToString(), res_2012["parentId"].ToString(), res_2012["orderId"].ToString(), res_2012["unfreezeDate"].ToString());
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
                        }
                    case "2014":
                        {
                            
                            if (uuidData == null || uuidData.savetime.AddDays(7) < DateTime.Now)
                            {
                                JObject res_2014 = JObject.Parse(res["data"].ToString());
                                // Builds a fresh reply holding the member's current cur_point as
                                // moneyCanDraw. The value is empty text when the wxid has no
                                // member row.
                                _msg = "{\"code\":2014," +
                                    "\"account\":\"" + Class1.myOperatorInfo.teamId + "\"," +
                                    "\"uuid\":\"" + uuid + "\"," +
                                    "\"data\":" +
                                    "{\"wxid\":\"" + res_2014["wxid"].ToString() + "\"," +
                                    "\"teamId\":\"" + Class1.myOperatorInfo.teamId + "\"," +
                                    "\"moneyCanDraw\":\"" + getCurPoint(res_2014["wxid"].ToString()) + "\"" +
                                    "}}";

                                Class1.adduuidlist(uuid, uuidData);
                                // The built reply is sent instead of the echo. A repeated uuid
                                // gets the raw echo and no balance.
                                client.Send(_msg);

                            }
                            else
                            {
                                client.Send(msg);

                            }
                            break;
                        }
                    case "2015":
                        {
                            Class1.logJournal.Write("-----进入2015，传递的数据res[data]为----------"+ res["data"].ToString()+"------res[data].Count-----"+res["data"].Count());
                            // data is treated as an array of wxids. There is no uuid check and no
                            // reply, so every delivery of this code resends the nicknames.
                            for (int i = 0; i < res["data"].Count(); i++)
                            {
                                Class1.logJournal.Write("------传递数据的每一项为res[data][i]-------"+ res["data"][i].ToString());

                                // Blank entries are skipped, and so are wxids with no member row
                                // or with a nickname that is only spaces.
                                if (string.IsNullOrEmpty(res["data"][i].ToString()))
                                {
                                    Class1.logJournal.Write("-----查到的wxid为空，继续下次循环--------");
                                }
                                else
                                {
                                    fl_member_info memberInfo = getMemberInfo(res["data"][i].ToString());
                                    if (memberInfo == null )
                                    {
                                        Class1.logJournal.Write("----根据上面的wxid---" + res["data"][i].ToString() + "查到的memberInfo为空----继续下次循环-----");
                                    }else if (string.IsNullOrEmpty(memberInfo.usernick.Trim()) )
                                    {
                                        Class1.logJournal.Write("----查到的memberInfo表里的昵称为空-----------");
                                    }
                                    else
                                    {
                                        // The nickname is URL-escaped with Uri.EscapeDataString,
                                        // but the wxid is inserted into the query as it is.
                                        APIUrl.sendNickName($"wxid={res["data"][i]}&nickName={Uri.EscapeDataString(memberInfo.usernick)}&teamId={Class1.myOperatorInfo.teamId}");
                                    }                                    
                                }
                            }
                            break;
                        }
                    case "2017":
                        {
                            //解绑订单
                            if (uuidData == null || uuidData.savetime.AddDays(7) < DateTime.Now)
                            {
                                JObject res_2017 = JObject.Parse(res["data"].ToString());
                                string user = res["data"]["wxid"].ToString();
                                string orderId = res["data"]["orderId"].ToString();
                                string platform = res["data"]["platform"].ToString();
                                string orderFree = res["data"]["orderFree"].ToString();
                                // All five fields must be present and userCommision numeric;
                                // otherwise the parse throws to the catch before any unbinding.
                                // Only orderId and platform decide what is unbound.
                                double userCommision = double.Parse(res["data"]["userCommision"].ToString());

                                // Unbinding neither records the uuid nor replies, so a resend is
                                // handled again and simply resets db_userid to 0 once more.
                                switch (platform)
                                {
                                    case "0":
                                        {
                                            unbindAliOrders(orderId);
                                            break;
                                        }
                                    case "1":
                                        {
                                            unbindPddOrders(orderId);
                                            break;
                                        }
                                    case "2":
                                        {
                                            unbindJdOrders(orderId);
                                            break;
                                        }
                                }
                            }
                            
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                // The log keeps the code and the raw message, which is enough to replay a failed
                // command by hand.
                Client.logPant.Write("[onmessage---Exception]>>----client err code=" + code + " msg=" + msg + " ex.Message=" + ex.Message + " ex.StackTrace=" + ex.StackTrace);
            }
        }

        ////解绑阿里订单
        public void unbindAliOrders(string orderId)
        {
            // Sets db_userid to 0 on the row whose trade_id matches, which makes it bindable again
            // for isBindableAliOrders.
            Class1.logJournal.Write("----解绑阿里订单unbindAliOrders方法，传入的orderId为--------"+ orderId);
            // An empty id returns before any query, so a whole-table update by an empty id is
            // never attempted.
            if (string.IsNullOrEmpty(orderId))
            {
                Class1.logJournal.Write("----解绑阿里订单unbindAliOrders方法，传入的orderId为空-----------");
                return;
            }

            //跟新阿里订单
            try
            {
                var session = ApiClient.GetSession();

                // Works on one child row only, because it matches trade_id rather than
                // trade_parent_id.
                SqlSugarExtend.ExcuteSQL(session, "update fl_order_alimama set db_userid = 0 where trade_id = @orderId", new { orderId });

            }
            catch(Exception ex) {
                Class1.logJournal.Write("----解绑阿里订单unbindAliOrders方法,清除db_userId出异常，异常信息ex为-------" + ex.StackTrace.ToString()+"----"+ex.ToString());
               
            }
                     
            
        }
        ////解绑京东订单
        public void unbindJdOrders(string orderId)
        {

            // Clears db_userid on one sku row of an order. orderId must use the order+sku form,
            // e.g. 1000+20.
            Class1.logJournal.Write("------解绑京东订单unbindJdOrders方法，传入的orderId为------------" + orderId);
            if (string.IsNullOrEmpty(orderId))
            {
                Class1.logJournal.Write("----解绑京东订单unbindJdOrders方法，传入的orderId为空-----------");
                return;
            }
            //跟新京东订单

            try
            {
                var session = ApiClient.GetSession();

                // Text with no plus sign makes the index 1 access throw. The catch logs it, and no
                // row changes.
                string[] orderIdArry = orderId.Split('+');
                string strOrderId = orderIdArry[0];
                string skuId = orderIdArry[1];

                SqlSugarExtend.ExcuteSQL(session, "update fl_order_jingdong set db_userid = 0 where orderId = @orderId and skuId = @skuId", new { orderId = strOrderId, skuId });
                
            }
            catch (Exception ex)
            {
                Class1.logJournal.Write("----解绑京东订单unbindJdOrders方法,清除db_userId出异常，异常信息ex为-------" + ex.StackTrace.ToString()+"----"+ex.ToString());
                                
            }

            
        }

        ////解绑拼多多订单
        public void unbindPddOrders(string orderId)
        {

            // Clears db_userid on the row whose order_sn matches; no split is applied to this
            // order id.
            Class1.logJournal.Write("----解绑拼多多订单unbindPddOrders方法，传入的orderId为-----" + orderId);
            if (string.IsNullOrEmpty(orderId))
            {
                Class1.logJournal.Write("----解绑拼多多订单unbindPddOrders方法，传入的orderId为空-----------");
                return;
            }

            try
            {
                var session = ApiClient.GetSession();

                SqlSugarExtend.ExcuteSQL(session, "update fl_order_pinduoduo set db_userid = 0 where order_sn = @orderId", new { orderId });

            }
            catch (Exception ex)
            {
                Class1.logJournal.Write("----解绑拼多多订单unbindPddOrders方法,清除db_userId出异常，异常信息ex为-------" + ex.StackTrace.ToString() + "----" + ex.ToString());

            }
        }

        /// <summary>
        /// 判断京东订单是否可以绑定到该用户
        /// </summary>
        /// <param name="orderId">京东的订单号和子订号组合例如：244923157635+797716038</param>
        /// <param name="uid">用户微信ID</param>
        /// <returns></returns>
        public static bool isBindableJdOrders(string orderId, string uid)
        {

            // Returns true when any row of the order is unbound. Otherwise the first row whose
            // db_userid maps to a known wxid decides: the same uid gives false, a different uid
            // gives true. No rows, or no known wxid, gives false. Example: rows bound to ids 7 and
            // 8 where id 7 maps to uid gives false without looking at id 8.
            Class1.logJournal.Write("----进入是否可以绑定京东订单方法 isBindableJdOrders，传入的参数orderId为------" + orderId + "----uid为-------"+uid);
            //通过订单号获取订单集合
            List<fl_order_jingdong> orders = getJdOrderList(orderId);
            if (orders != null)
            {
                //判断京东订单是否存在用户ID,为0表示该订单是还没被绑定用户,可以被绑定用户ID
                foreach (fl_order_jingdong order in orders)
                {
                    // A single unbound row is enough; bound rows are not checked in that case.
                    if (order.db_userid == 0)
                    {
                        return true;
                    }

                }
                //从订单中获取的用户ID去用户表查询用户WXID和参数uid对比
                foreach (fl_order_jingdong order in orders)
                {
                    // Class1.getWxId turns the stored member id back into a wxid. Ids it cannot
                    // resolve are passed over.
                    string wxid = Class1.getWxId(order.db_userid);
                    if (string.IsNullOrEmpty(wxid))
                        continue;//客户端没有这个wxId的话跳过
                    if (wxid.Equals(uid))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;


        }

        /// <summary>
        /// Marks one sku row as a free item for the member. skuName becomes the free marker, which
        /// the order messages in onmessage skip. db_point is written with SumPoint and UserPoint
        /// both equal to userCommision and every award set to zero. Returns true once the update
        /// statement runs without throwing.
        /// </summary>
        public static bool updateJdOrderFree(string user, string orderId, double userCommision)
        {
            Class1.logJournal.Write("-------updateJdOrderFree----------user---" + user+ "----------orderId-----" + orderId);
            bool rel = false;


            //获取MemberID
            try
            {
                // The member must already exist; an unknown wxid returns false with nothing
                // written.
                string id = getMemberId(user);
                if (string.IsNullOrEmpty(id))
                {
                    Class1.logJournal.Write("---updateJdOrderFree(string user, string orderId, double userCommision)-----找不到user对应id--------id为空---");
                    return false;
                }
                string[] orderIdArry = orderId.Split('+');
                string strOrderId = orderIdArry[0];
                string skuId = orderIdArry[1];
                double point = userCommision;
                // Example: userCommision 5.5 writes db_point as
                // {"Type":0,"Commission":0,"SumPoint":5.5,"UserPoint":5.5,"AwardOne":0,"AwardTwo":0,"AwardThree":0,"AwardCreate":0}
                // and db_userpoint 5.5. The 0.0 literals print as 0.
                SqlSugarExtend.ExcuteSQL(ApiClient.GetSession(), "update fl_order_jingdong set skuName = '【APP免单商品】'," +
                    "db_userid = " + id + "," +
                    "db_point = '{\"Type\":0,\"Commission\":0,\"SumPoint\":" + point + ",\"UserPoint\":" + userCommision + ",\"AwardOne\":" + 0.0 + ",\"AwardTwo\":" + 0.0 + ",\"AwardThree\":" + 0.0 + ",\"AwardCreate\":" + 0.0 + "}'," +
                    "db_userpoint = " + userCommision +
                    " where skuId = @skuId and orderId = @orderId", new { skuId, orderId = strOrderId });

                Class1.logJournal.Write(",db_point = '{\"Type\":0,\"Commission\":0,\"SumPoint\":" + point + ",\"UserPoint\":" + userCommision + ",\"AwardOne\":" + 0.0 + ",\"AwardTwo\":" + 0.0 + ",\"AwardThree\":" + 0.0 + ",\"AwardCreate\":" + 0.0 + "}'," +
                    "db_userpoint = " + userCommision);
                return true;
            }
            catch(Exception ex)
            {
                Class1.logJournal.Write("-----updateJdOrderFree方法进入异常，异常信息ex为-------------" + ex.StackTrace.ToString() + "----" + ex.ToString());
            }
           

            return false;


        }
        /// <summary>
        /// 获取 MAC地址
        /// </summary>
        /// <returns></returns>
        public static string GetMacAddress()
        {
            // Takes the MacAddress of the first adapter with IPEnabled true, in the order WMI
            // returns them. It gives null when no adapter qualifies or when any WMI call throws.
            try
            {
                string macAddress = null;
                using (ManagementClass mc = new ManagementClass("Win32_NetworkAdapterConfiguration"))
                {
                    ManagementObjectCollection moc = mc.GetInstances();

                    foreach (ManagementObject mo in moc)
                    {
                        // Adapters without IP enabled are passed over, so a virtual or
                        // disconnected entry listed earlier does not supply the address.
                        if ((bool)mo["IPEnabled"])
                        {

                            macAddress = mo["MacAddress"].ToString();

                            break;
                        }
                    }
                    moc.Dispose();
                }
                return macAddress;
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// 查询阿里订单
        /// </summary>
        /// <param name="orderId">子订单号</param>
        /// <returns></returns>
        public static fl_order_alimama getAliOrder(string orderId)
        {
            // Despite the parameter name, this matches trade_parent_id and returns the first child
            // row found, or null.
            List<fl_order_alimama> orders = SqlSugarExtend.Find<fl_order_alimama>(Client.session, "select * from fl_order_alimama where trade_parent_id = @orderId", new { orderId });
            if (orders != null && orders.Count > 0)
            {
                return orders[0];
            }
            return null;
        }
        /// <summary>
        /// 通过订单号，查询订单列表
        /// </summary>
        /// <param name="orderId">子订单号</param>
        /// <returns></returns>
        public static List<fl_order_alimama> getAliOrderList(string orderId)
        {
            // Returns null rather than an empty list when nothing matches, so callers test for
            // null before looping.
            List<fl_order_alimama> orders = SqlSugarExtend.Find<fl_order_alimama>(ApiClient.GetSession(), "select * from fl_order_alimama where trade_parent_id = @orderId", new { orderId });
            if (orders != null && orders.Count > 0)
            {
                return orders;
            }
            return null;
        }


        public static fl_member_info getMemberInfo(string wxid)
        {
            // Returns the first member with the given username, or null when there is none.
            List<fl_member_info> orders = SqlSugarExtend.Find<fl_member_info>(ApiClient.GetSession(), "select * from fl_member_info where username = @wxid", new { wxid });
            if (orders != null && orders.Count > 0)
            {
                return orders[0];
            }
            return null;
        }
        /// <summary>
        /// 通过父级订单号查询订单列表
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public static List<fl_order_alimama> getAliOrders(string parentId)
        {
            // Same query as getAliOrderList, but run through the shared Client.session instead of
            // a newly fetched session.
            List<fl_order_alimama> orders = SqlSugarExtend.Find<fl_order_alimama>(Client.session, "select * from fl_order_alimama where trade_parent_id = @parentId", new { parentId });
            if (orders != null && orders.Count > 0)
            {
                return orders;
            }
            return null;
        }	/// <summary>
            /// ：判断父级订单在数据库中是否存在
            /// </summary>
            /// <param name="parentId"></param>
            /// <returns></returns>
        public static bool chkAliOrderForParent(string parentId)
        {
            // Reports only whether at least one child row exists for the parent id.
            List<fl_order_alimama> orders = SqlSugarExtend.Find<fl_order_alimama>(Client.session, "select * from fl_order_alimama where trade_parent_id = @parentId", new { parentId });

            if (orders != null && orders.Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 更新MemberCurPoint
        /// </summary>
        public static bool updateMemberCurpoint(string wxid, string strchangeMoney, string strnewCanDraw,string stroldCanDraw, string reasonStr,string pddOrderId,string reasonCode)
        {
            // Sets the member's cur_point to the server's new balance and logs the change in
            // fl_point_hist. Returns false when the member is missing, a number fails to parse,
            // the reason code is unmapped or a statement throws.
            try
            {
                Client.logPant.Write("--------进入updateMemberCurpoint-------");
                fl_member_info memberInfo = new fl_member_info();
                List<fl_member_info> list_member_info = SqlSugarExtend.Find<fl_member_info>(Client.session, "select * from fl_member_info where username = @wxid", new { wxid });
                if (list_member_info != null && list_member_info.Count > 0)
                {
                    Client.logPant.Write("----updateMemberCurpoint---list_member_info----找到");
                    memberInfo = list_member_info[0];
                }
                else
                {
                    Client.logPant.Write("----updateMemberCurpoint---list_member_info----未找到");
                    return false;
                }
                double changeMoney = 0, newCanDraw = 0, oldCanDraw=0;
                // double.TryParse follows the current culture, so text such as 1.5 parses only
                // where the decimal separator is a dot.
                if (!double.TryParse(strchangeMoney, out changeMoney))
                {
                    Client.logPant.Write("-----解析changeMoney失败=========");
                    return false;
                }
                if (!double.TryParse(strnewCanDraw, out newCanDraw))
                {
                    Client.logPant.Write("-----解析newCanDraw失败--------");
                    return false;
                }
                if (!double.TryParse(stroldCanDraw, out oldCanDraw))
                {
                    Client.logPant.Write("-----解析oldCanDraw失败--------");
                    return false;
                }

                //当前可用积分没有改变,不处理任何操作
                if (memberInfo.cur_point == newCanDraw )
                {
                    return true;
                }
                string type = "";
                string msg;

                // An unmapped reasonCode stops here, before any write, so the balance is never
                // changed without a history message.
                bool isSaved = getPoinHistMessage(wxid, reasonStr, pddOrderId, reasonCode, memberInfo.usernick, out type, out msg);
                if (!isSaved)
                {
                    Client.logPant.Write("-----getPoinHistMessage---失败-----");
                    return false;
                }
                // The balance is written before the history row. If the insert then throws,
                // cur_point stays updated while the method returns false.
                SqlSugarExtend.ExcuteSQL(Client.session, "update fl_member_info set cur_point = " + newCanDraw+ "  where username = @wxid", new { wxid });
                // before_point and after_point come from the server values, not from the local
                // cur_point. rid is the highest fl_robot_info id named like the member's robot, or
                // 0 when none matches.
                SqlSugarExtend.ExcuteSQL(Client.session, "insert into fl_point_hist(uid,point,type,message,crt_time,after_point,before_point,rid) values(" + memberInfo.id + "," + changeMoney + ",@type,@message,'" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff") + "'," + newCanDraw + "," + oldCanDraw + ",(select ifnull(max(id),0) from fl_robot_info where name = @robotName))", new { type, message = msg, robotName = memberInfo.robot_name });
            }
            catch (Exception ex)
            {
                Client.logPant.Write("------updateMemberCurpoint----------出异常-----" + ex.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// 积分变动信息载入处理
        /// </summary>
        /// <param name="type"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static bool getPoinHistMessage(string wxid, string reasonStr,string pddOrderId,string reasonCode, string nick, out string type, out string msg)
        {
            // Maps the server's reasonCode to a history type and a message that starts with the
            // member's nickname. Codes 0 to 3 also add the wxid, and codes 0 to 3 and 12 add the
            // text gettitle extracts from reasonStr. Example: code 12 with nick nk and reasonStr
            // ending in 拼多多购买：A1 gives nk,APP同步(拼多多购买)A1.
            bool tf = false;
            type = "";
            msg = "";
            switch (reasonCode)
            {
                case "15":
                    {
                        type = "人为修改";
                        msg = nick + ",APP同步人为修改";
                        tf = true;
                        break;
                    }
                case "4":
                    {
                        type = "其他奖励";
                        msg = nick + ",APP同步邀请新人奖励";
                        tf = true;
                        break;
                    }
                case "5":
                    {
                        type = "其他奖励";
                        msg = nick + ",APP同步翻免单红包奖励";
                        tf = true;
                        break;
                    }
                case "6":
                    {
                        type = "其他奖励";
                        msg = nick + ",APP同步新人注册奖励";
                        tf = true;
                        break;
                    }
                case "7":
                    {
                        type = "其他奖励";
                        msg = nick + ",APP同步宝箱奖励";
                        tf = true;
                        break;
                    }
                case "8":
                    {
                        type = "其他奖励";
                        msg = nick + ",APP同步新用户首次搜索任务奖励";
                        tf = true;
                        break;
                    }
                case "9":
                    {
                        type = "其他奖励";
                        msg = nick + ",APP同步新用户首次邀请任务奖励";
                        tf = true;
                        break;
                    }
                case "10":
                    {
                        type = "其他奖励";
                        msg = nick + ",APP同步新用户首次下单奖励";
                        tf = true;
                        break;
                    }
                case "11":
                    {
                        type = "其他奖励";
                        msg = nick + ",APP同步PK活动积分";
                        tf = true;
                        break;
                    }
                case "14":
                    {
                        type = "其他奖励";
                        msg = nick + ",APP同步邀请好友完成首单奖励";
                        tf = true;
                        break;
                    }
                case "16":
                    {
                        type = "其他奖励";
                        msg = nick + ",APP同步省级合伙人提成奖励";
                        tf = true;
                        break;

                    }
                case "17":
                    {
                        type = "其他奖励";
                        msg = nick + ",APP同步市级合伙人提成奖励";
                        tf = true;
                        break;
                    }
                case "18":
                    {
                        type = "其他奖励";
                        msg = nick + ",APP同步县(区)级合伙人提成奖励";
                        tf = true;
                        break;
                    }
                case "20":
                    {
                        type = "提现扣除";
                        msg = nick + ",【系统操作】同步服务端用户积分提现操作！";
                        tf = true;
                        break;
                    }
                case "23":
                    {
                        type = "退回积分";
                        msg  = nick + ",【系统操作】同步服务端用户积分提现退回申请！";
                        tf = true;
                        break;
                    }
                case "12":
                    {
                        tf = true;
                        type = "消费补贴";
                        msg = nick + ",APP同步(拼多多购买)" + gettitle(reasonStr);
                        break;
                    }
                case "0":
                    {
                        tf = true;
                        type = "提成奖励";
                        msg = nick + ",APP同步(拼多多购买一级提成!)" + wxid+":"+gettitle(reasonStr);
                        break;
                    }
                case "1":
                    {
                        tf = true;
                        type = "提成奖励";
                        msg = nick + ",APP同步(拼多多购买二级提成!)" + wxid + ":" + gettitle(reasonStr);
                        break;
                    }
                case "2":
                    {
                        tf = true;
                        type = "提成奖励";
                        msg = nick + ",APP同步(拼多多购买三级提成!)" + wxid + ":" + gettitle(reasonStr) ;
                        break;
                    }
                case "3":
                    {
                        tf = true;
                        type = "提成奖励";
                        msg = nick + ",APP同步(拼多多购买群负责人提成!)" + wxid + ":" + gettitle(reasonStr);
                        break;
                    }
                default:
                    {
                        // Unlisted codes, such as 13, 19, 21 or 22, return false with empty type
                        // and msg. updateMemberCurpoint then refuses the change.
                        tf = false;
                        break;
                    }
            }
            return tf;

        }
        /// <summary>
        /// 解析拼多多订单号
        /// </summary>
        /// <param name="str">待解析的字符</param>
        /// <returns></returns>
        public static string gettitle(string str)
        {
            // Returns the text after the first occurrence of the marker, or empty when the marker
            // is absent. Example: x拼多多购买：A1 gives A1.
            string ordersn = string.Empty;
            int index;
            string guid = "拼多多购买：";
            try
            {
                index = str.IndexOf(guid);
                if (index == -1)
                    return ordersn; //如果不存在GUID返回
                ordersn = str.Substring(index + guid.Length);
               
            }
            catch { }

            return ordersn;
        }
        /// <summary>
        /// ：会员更新方法
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>

        public static bool updateMember(string data)
        {
            // Updates an existing member from the JSON in data. It returns false when the member
            // or the named inviter is unknown, or when any field is missing or not numeric.
            try
            {
                JObject res = JObject.Parse(data);
                string wxid = res["wechatId"].ToString();
                string inviter_id_str = "";

                // The inviter is changed only when upperwechatId is present. The SQL fragment then
                // ends with a comma so the next assignment can follow it.
                if (res.Property("upperwechatId") != null)
                {
                    string inviter_id = getMemberId(res["upperwechatId"].ToString());
                    if (string.IsNullOrEmpty(inviter_id))
                    {
                        return false;
                    }

                    inviter_id_str = " inviter_id = " + inviter_id + ",";
                }

                List<fl_member_info> list_member_info = SqlSugarExtend.Find<fl_member_info>(Client.session, "select * from fl_member_info where username = @wxid", new { wxid });
                // rew_point grows by the three totals, while buy_point, sum_point and
                // private_ratio are overwritten. Example: rew_point 10 with totalFree 1,
                // totalInvite 2 and totalNew 3 becomes 16. Sending the same data twice therefore
                // adds the totals twice.
                if (list_member_info != null && list_member_info.Count > 0)
                {
                    //更新
                    double rew_point = list_member_info[0].rew_point + double.Parse(res["totalFree"].ToString())
                        + double.Parse(res["totalInvite"].ToString())
                        + double.Parse(res["totalNew"].ToString());
                    double buy_point = double.Parse(res["totalConsume"].ToString());
                    double sum_point = double.Parse(res["total"].ToString());
                    double private_ratio = double.Parse(res["jdRatio"].ToString());
                    string sql = "update fl_member_info set " + inviter_id_str +
                    "rew_point = " + rew_point + "," +
                    "buy_point = " + buy_point + "," +
                    "sum_point = " + sum_point + "," +
                    "private_ratio = " + private_ratio + "  " +
                    "where username = @wxid";
                    SqlSugarExtend.ExcuteSQL(Client.session, sql, new { wxid });
                    return true;
                }
                else
                {
                    return false;

                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 根据微信号获取对应系统MemberID
        /// </summary>
        /// <param name="wxid"></param>
        /// <returns></returns>
        public static string getMemberId(string wxid)
        {
            // An empty or null wxid returns empty text without querying.
            if (string.IsNullOrEmpty(wxid))
            {
                return "";
            }
            List<fl_member_info> list_member_info = SqlSugarExtend.Find<fl_member_info>(Client.session, "select * from fl_member_info where username = @wxid", new { wxid });
            if (list_member_info != null && list_member_info.Count > 0)
            {

                // With several rows for one username, the first row returned decides the id.
                return list_member_info[0].id.ToString();
            }
            return "";
        }
        /// <summary>
        /// 判断阿里订单是否可以绑定到该用户
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static bool isBindableAliOrders(string parentId, string uid)
        {


            // Same rule as isBindableJdOrders, applied to the child rows of a parent id in
            // fl_order_alimama.
            Class1.logJournal.Write("-----进入是否可以绑定isBindableAliOrders方法，传入的参数parentId为--------" + parentId + "----uid为-----" + uid);

            //通过订单号获取订单集合
            List<fl_order_alimama> orders = getAliOrderList(parentId);
            if (orders != null)
            {
                //判断阿里订单是否存在用户ID,为0表示该订单是还没被绑定用户,可以被绑定用户ID
                foreach (fl_order_alimama order in orders)
                {


                    if (order.db_userid == 0)
                    {
                        return true;
                    }
                }
                //从订单中获取的用户ID去用户表查询用户WXID和参数uid对比
                foreach (fl_order_alimama order in orders)
                {
                    string wxid = Class1.getWxId(order.db_userid);
                    if (string.IsNullOrEmpty(wxid))
                        continue;//客户端没有这个wxId的话跳过
                    if (wxid.Equals(uid))
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 按变动后的积分重新生成db_point
        /// </summary>
        public static string getDbPoint(string db_point, double db_userpoint, double UserPoint, double AwardOne, double AwardTwo, double AwardThree, double AwardCreate)
        {
            // Recomputes a db_point JSON after a point change. Only keys already present are
            // overwritten, so missing keys are not added. Example: db_point with UserPoint,
            // db_userpoint 4 and a UserPoint change of 2, awards 0, gives SumPoint 6 and UserPoint
            // 6. Award values already stored in the JSON are replaced by the values passed in, not
            // added to.
            double SumPoint = db_userpoint + UserPoint + AwardOne + AwardTwo + AwardThree + AwardCreate;
            JObject res = JObject.Parse(db_point);
            if (res.Property("SumPoint") != null)
                res["SumPoint"] = SumPoint;
            if (res.Property("UserPoint") != null)
                res["UserPoint"] = db_userpoint + UserPoint;
            if (res.Property("AwardOne") != null)
                res["AwardOne"] = AwardOne;
            if (res.Property("AwardTwo") != null)
                res["AwardTwo"] = AwardTwo;
            if (res.Property("AwardThree") != null)
                res["AwardThree"] = AwardThree;
            if (res.Property("AwardCreate") != null)
                res["AwardCreate"] = AwardCreate;
            // Formatting.None writes compact JSON with no line breaks.
            return res.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// 更新阿里订单
        /// </summary>
        /// <param name="user"></param>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public static bool updateAliOrder(string user, string orderId)
        {
            // Binds every child row of a parent order to the member and re-scores each row from
            // the member's settings. It returns true only when the parent exists, the member row
            // is found and no statement throws.
            Class1.logJournal.Write("--------进入updateAliOrder方法----------user--" + user + "--------------orderId----" + orderId);
            
            bool rel = false;
                      
            try
            {
                //获取MemberID
                string id = getMemberId(user);
                if (string.IsNullOrEmpty(id))
                {
                    Class1.logJournal.Write("------updateAliOrder方法中调用的getMemberId返回的id为空--------------");
                    return false;
                }
                Class1.logJournal.Write("------updateAliOrder方法中调用的getMemberId返回的id为----id----------" + id);
                // A parent with no rows leaves rel false, so onmessage sends no reply and no chat
                // message.
                if (chkAliOrderForParent(orderId))
                {
                    
                    List<fl_order_alimama> orders = getAliOrderList(orderId);
                    fl_member_info memberInfo = null;
                    

                    //基础佣金算法
                    List<fl_member_info> list_member_info = SqlSugarExtend.Find<fl_member_info>(Client.session, "select * from fl_member_info where username = @user", new { user });
                    if (list_member_info != null && list_member_info.Count > 0)
                    {
                        Class1.logJournal.Write("------能获取到 memberInfo--------");
                        //重新计算佣金
                        memberInfo = list_member_info[0];
                        // Rows are written one by one, so an exception part-way leaves earlier
                        // rows already bound when false is returned.
                        foreach (fl_order_alimama aliOrder in orders)
                        {
                            Class1.logJournal.Write("------重新计算佣金，入参为aliOrder.commission--" + aliOrder.pub_share_pre_fee + "------memberInfo---里面的数据信息为---memberInfo.alipay_num---" + memberInfo.alipay_num + "----memberInfo.buy_point---------" + memberInfo.buy_point+ "------memberInfo.cur_point--------" + memberInfo.cur_point+ "------memberInfo.ext_point-------" + memberInfo.ext_point+ "-------aliOrder.item_num---" + aliOrder.item_num+ "-----Api.Framework.Enums.CpsType.阿里妈妈-------");
                            ItemPoint ip=null;
                            // tk_status 3 scores from commission, the same status the order
                            // message calls settled. Every other status scores from
                            // pub_share_pre_fee.
                            if(aliOrder.tk_status == 3)
                            {
                               ip = ModelExtend.FindItemPoint(Client.session, memberInfo, aliOrder.commission, aliOrder.item_num, Api.Framework.Enums.CpsType.阿里妈妈);
                            }
                            else
                            {
                               ip = ModelExtend.FindItemPoint(Client.session, memberInfo, aliOrder.pub_share_pre_fee, aliOrder.item_num, Api.Framework.Enums.CpsType.阿里妈妈);
                            }                           
                            // SumPoint is the member's UserPoint plus the four award amounts from
                            // ItemPoint.
                            double SumPoint = ip.AwardCreate + ip.AwardOne + ip.AwardTwo + ip.AwardThree + ip.UserPoint;

                            // Each row is matched by its own trade_id, so every child row gets its
                            // own point values.
                            SqlSugarExtend.ExcuteSQL(Client.session, "update fl_order_alimama set db_userid = " + id +
                                ",db_point = '{\"Type\":0,\"Commission\":0,\"SumPoint\":" + SumPoint + ",\"UserPoint\":" + ip.UserPoint + ",\"AwardOne\":" + ip.AwardOne + ",\"AwardTwo\":" + ip.AwardTwo + ",\"AwardThree\":" + ip.AwardThree+ ",\"AwardCreate\":" + ip.AwardCreate + "}',db_userpoint = " + ip.UserPoint + "  where trade_id = @tradeId", new { tradeId = aliOrder.trade_id });
                            Class1.logJournal.Write("-----数据库添加的订单为--------{\"Type\":0,\"Commission\":0,\"SumPoint\":" + SumPoint + ",\"UserPoint\":" + ip.UserPoint + ",\"AwardOne\":" + ip.AwardOne + ",\"AwardTwo\":" + ip.AwardTwo + ",\"AwardThree\":" + ip.AwardThree + ",\"AwardCreate\":" + ip.AwardCreate + "}',db_userpoint = " + ip.UserPoint);
					}
				}
                    else
                    {
                        Class1.logJournal.Write("-------获取到的list_member_info为空，返回false---------");
                        return false;
                    }

                    rel = true;
                }
            }
            catch (Exception ex)
            {
                Class1.logJournal.Write("------updateAliOrder进入异常，-------异常消息--ex为---" + ex.ToString());
            }
            Class1.logJournal.Write("==============updateAliOrder 返回的值rel为============="+ rel.ToString());
            return rel;
        }

        /// <summary>
        /// 是否可以绑定阿里订单
        /// </summary>
        /// <param name="parentId"></param>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static bool isBindableAli(string parentId, string uid)
        {
            // Returns true only when the parent has rows and every row that has a db_userid maps
            // to uid. A bound row with an unknown wxid or another uid returns false at once.
            // Example: rows bound to 0 and to uid gives true; rows bound to uid and to someone
            // else gives false.
            bool rel = false;
            List<fl_order_alimama> orders = getAliOrders(parentId);
            if (orders != null)
            {
                foreach (fl_order_alimama order in orders)
                {
                    if (order.db_userid != 0)
                    {
                        string wxid = Class1.getWxId(order.db_userid);
                        if (string.IsNullOrEmpty(wxid))

                        {
                            return false;
                        }
                        else
                        {
                            if (wxid.Equals(uid))
                            {
                                continue;
                            }
                            return false;
                        }
                    }

                }
                rel = true;
            }
            return rel;
        }

        /// <summary>
        /// 通过子订单号获取阿里订单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public static fl_order_alimama getAliOrderByTradeId(string orderId)
        {
            // Returns the single child row for a trade_id, or null when none exists.
            List<fl_order_alimama> orders = SqlSugarExtend.Find<fl_order_alimama>(Client.session, "select * from fl_order_alimama where trade_id = @orderId", new { orderId });
            if (orders != null && orders.Count > 0)
            {
                return orders[0];
            }
            return null;
        }

        /// <summary>
        /// 更新订单时效
        /// </summary>
        /// <param name="platform"></param>
        /// <param name="parentId"></param>
        /// <param name="orderId"></param>
        /// <param name="endtime"></param>
        /// <returns></returns>
        public static bool updateOrderForEndtime(string platform, string parentId, string orderId, string endtime)
        {
            // Stores endtime as db_endtime. Platform "0" updates the one trade_id row; platform
            // "2" updates every sku row of the parentId order. Other platforms, and any exception,
            // return false.
            bool rel = false;
            try
            {
                
                switch (platform)
                {
                    case "0":
                        {
                            //阿里订单
                            SqlSugarExtend.ExcuteSQL(Client.session, "update fl_order_alimama set db_endtime = @endtime where trade_id = @orderId", new { endtime, orderId });
                            rel = true;
                            break;
                        }
                    case "2":
                        {
                            //京东订单
                            SqlSugarExtend.ExcuteSQL(Client.session, "update fl_order_jingdong set db_endtime = @endtime where orderId = @parentId", new { endtime, parentId });
                            rel = true;
                            break;
                        }
                }
            }
            catch
            {

            }
            return rel;
        }
        /// <summary>
        /// 通过订单ID京东订单对象
        /// </summary>
        /// <param name="orderId1">京东订单号</param>
        /// <param name="skuId"></param>
        /// <returns></returns>
        public static fl_order_jingdong getJdOrderBySkuId(string orderId1, string skuId)
        {
            // Needs both the order id and the sku id; returns the first match or null.
            List<fl_order_jingdong> orders = SqlSugarExtend.Find<fl_order_jingdong>(Client.session, "select * from fl_order_jingdong where skuId = @skuId and orderId = @orderId", new { skuId, orderId = orderId1 });
            if (orders != null && orders.Count > 0)
            {
                return orders[0];
            }
            return null;
        }

        /// <summary>
        /// 通过订单ID京东订单对象
        /// </summary>
        /// <param name="orderId">京东订单号</param>
        /// <returns></returns>
        public static fl_order_jingdong getJdOrder(string orderId)
        {
            // Returns a new, empty instance when nothing matches, unlike the null returned by the
            // sibling lookups. Callers cannot use a null test to spot a missing order.
            List<fl_order_jingdong> orders = SqlSugarExtend.Find<fl_order_jingdong>(Client.session, "select * from fl_order_jingdong where orderId = @orderId", new { orderId });
            if (orders != null && orders.Count > 0)
            {
                return orders[0];
            }
            return new fl_order_jingdong();
        }
        /// <summary>
        /// 通过订单id查询订单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public static List<fl_order_jingdong> getJdOrderList(string orderId)
        {
            // Returns every sku row of the order, or null when there are none.
            List<fl_order_jingdong> orders = SqlSugarExtend.Find<fl_order_jingdong>(Client.session, "select * from fl_order_jingdong where orderId = @orderId", new { orderId });
            if (orders != null && orders.Count > 0)
            {
                return orders;
            }
            return null;
        }
        /// <summary>
        /// 通过订单id查询订单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public static List<fl_order_jingdong> getJdOrders(string orderId)
        {
            // Same query and null-on-empty rule as getJdOrderList.
            List<fl_order_jingdong> orders = SqlSugarExtend.Find<fl_order_jingdong>(Client.session, "select * from fl_order_jingdong where orderId = @orderId", new { orderId });
            if (orders != null && orders.Count > 0)
            {
                return orders;
            }
            return null;
        }
        /// <summary>
        /// ；判断父级订单在数据库中是否存在
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public static bool ChkJdOrderForParent(string parentId)
        {
            // True when at least one sku row exists for the order id.
            List<fl_order_jingdong> orders = SqlSugarExtend.Find<fl_order_jingdong>(Client.session, "select * from fl_order_jingdong where orderId = @parentId", new { parentId });

            if (orders != null && orders.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// JD counterpart of updateAliOrder. Settled orders use actualFee and others use
        /// estimateFee. Each row's update is matched by its skuId within the order.
        /// </summary>
        public static bool updateJdOrder(string user, string orderId)
        {
            Class1.logJournal.Write("-------进入updateJdOrder----------user---" + user + "----------orderId-----" + orderId);
            bool rel = false;


            //获取MemberID
            try
            {
                string id = getMemberId(user);
                if (string.IsNullOrEmpty(id))
                {
                    Class1.logJournal.Write("---updateJdOrder(string user, string orderId)-----找不到user对应id--------id为空---");
                    return false;
                }
                Class1.logJournal.Write("----updateJdOrder方法中获取到的id为----------" + id);

             
               
                if (ChkJdOrderForParent(orderId))
                {
                    List<fl_order_jingdong> orders = getJdOrderList(orderId);

                    // ChkJdOrderForParent runs a second query here only to log its result.
                    Class1.logJournal.Write("-----------ChkJdOrderForParent(orderId)----------" + ChkJdOrderForParent(orderId).ToString());

                    fl_member_info memberInfo = null;


                    //基础佣金算法
                    List<fl_member_info> list_member_info = SqlSugarExtend.Find<fl_member_info>(Client.session, "select * from fl_member_info where username = @user", new { user });
                    if (list_member_info != null && list_member_info.Count > 0)
                    {
                        Class1.logJournal.Write("------能获取到 memberInfo--------");
                        memberInfo = list_member_info[0];
                        //重新计算佣金
                        foreach (fl_order_jingdong jdOrder in orders)
                        {
                            Class1.logJournal.Write("------重新计算佣金，入参为jdOrder.actualFee--" + jdOrder.actualFee + "------jdOrder.estimateFee-----" + jdOrder.estimateFee + "-----------------jdOrder.skuNum---" + jdOrder.skuNum+ "-----Api.Framework.Enums.CpsType.阿里妈妈-------");
                            ItemPoint ip = null;
                            Class1.logJournal.Write("------京东订单状态为--------" + jdOrder.db_status);
                            // Status is compared with the enum value through Equals, so only the
                            // settled status chooses actualFee. skuNum is cast to int for
                            // FindItemPoint.
                            if (jdOrder.db_status.Equals(Api.Framework.Enums.OrderStatus.已结算))
                            {
                                Class1.logJournal.Write("-----jdOrder.db_status.Equals(99)订单状态等于99，已结算，用实际佣金重新计算----------");
                                ip = ModelExtend.FindItemPoint(Client.session, memberInfo, jdOrder.actualFee, (int)jdOrder.skuNum, Api.Framework.Enums.CpsType.京东商城);
                            }
                            else
                            {
                                Class1.logJournal.Write("------京东订单状态不为已结算，用预估佣金重新计算-------------------");
                                ip = ModelExtend.FindItemPoint(Client.session, memberInfo, jdOrder.estimateFee, (int)jdOrder.skuNum, Api.Framework.Enums.CpsType.京东商城);
                            }
                            double SumPoint = ip.AwardCreate + ip.AwardOne + ip.AwardTwo + ip.AwardThree + ip.UserPoint;

                            // Each sku row gets its own points, matched by its skuId and orderId.
                            SqlSugarExtend.ExcuteSQL(Client.session, "update fl_order_jingdong set db_userid = " + id +
                                 ",db_point = '{\"Type\":0,\"Commission\":0,\"SumPoint\":" + SumPoint + ",\"UserPoint\":" + ip.UserPoint + ",\"AwardOne\":" + ip.AwardOne + ",\"AwardTwo\":" + ip.AwardTwo + ",\"AwardThree\":" + ip.AwardThree + ",\"AwardCreate\":" + ip.AwardCreate + "}',db_userpoint = " + ip.UserPoint + " where skuId = @skuId and orderId = @orderId", new { skuId = jdOrder.skuId, orderId = jdOrder.orderId });
                            Class1.logJournal.Write(",db_point = '{\"Type\":0,\"Commission\":0,\"SumPoint\":" + SumPoint + ",\"UserPoint\":" + ip.UserPoint + ",\"AwardOne\":" + ip.AwardOne + ",\"AwardTwo\":" + ip.AwardTwo + ",\"AwardThree\":" + ip.AwardThree + ",\"AwardCreate\":" + ip.AwardCreate + "}',db_userpoint = " + ip.UserPoint );
                        }
                    }
                    else
                    {
                        return false;
                    }
                    Client.logPant.Write("---------updateJdOrder------返回的rel----"+ rel.ToString());
                    rel = true;
                }
            }
            catch(Exception ex)
            {
                Client.logPant.Write("------updateJdOrder进入异常，-------异常消息--ex为---"+ex.ToString());
            }
            return rel;
        }
        /// <summary>
        /// 是否可以绑定京东订单
        /// </summary>
        /// <param name="orderId"></param>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static bool isBindableJd(string orderId, string uid)
        {
            // Same rule as isBindableAli for the sku rows of an order: no rows, or any row bound
            // to an unknown or different wxid, gives false.
            Class1.logJournal.Write("-----进入京东是否可以找回方法isBindableJd，传入的参数orderId为-----" + orderId+"-----uid为--------"+uid);
            bool rel = false;
            List<fl_order_jingdong> orders = getJdOrderList(orderId);
            if (orders != null)
            {
                foreach (fl_order_jingdong order in orders)
                {
                    if (order.db_userid != 0)
                    {
                        string wxid = Class1.getWxId(order.db_userid);

                        if (string.IsNullOrEmpty(wxid))

                        {
                            return false;
                        }

                        if (wxid.Equals(uid))
                        {
                            continue;

                        }
                        return false;
                    }

                }
                rel   = true;
            }
            return rel;
        }

        /// <summary>
        /// 更新拼多多订单ID
        /// </summary>
        /// <param name="user">微信ID</param>
        /// <param name="orderId">拼多多订单好</param>
        /// <returns></returns>
        public static bool updatePddOrder(string user, string orderId)
        {
            // Sets db_userid on the order_sn row to the member's id. Returns true whenever the
            // statement runs, even if no row matched, and false for an unknown member or an
            // exception.
            bool rel = false;

            try
            { 
                //获取MemberID
                string id = getMemberId(user);
                if (string.IsNullOrEmpty(id))
                {
                    Class1.logJournal.Write("=====updatePddOrder中getMemberId方法获取到的id为空=============");
                    return false;
                }

                SqlSugarExtend.ExcuteSQL(Client.session, "update fl_order_pinduoduo set db_userid = " + id + "  where order_sn = @orderId", new { orderId });

                rel = true;
            }
            catch (Exception ex)
            {
                Class1.logJournal.Write("-----updatePddOrder方法进入异常，异常信息ex为-----------" + ex.StackTrace.ToString() + "----------" + ex.ToString());
                return false;
            }

            return rel;


        }

        public static bool updateAliOrderFree(string user, string orderId, double userCommision)
        {
            // Marks one trade_id row as a free item: item_title becomes the marker that the order
            // message loop skips. Points are written with SumPoint and UserPoint equal to
            // userCommision and all awards zero, as in updateJdOrderFree.
            Class1.logJournal.Write("--------进入阿里免单updateAliOrderFree方法----------user--" + user + "---------orderId----" + orderId+ "-----userCommision-------"+ userCommision);

            try
            {
                string id = getMemberId(user);
                if (string.IsNullOrEmpty(id))
                {
                    Class1.logJournal.Write("------updateAliOrderFree方法中调用的getMemberId返回的id为空--------------");
                    return false;
                }


                double SumPoint = userCommision;

                SqlSugarExtend.ExcuteSQL(ApiClient.GetSession(), "update fl_order_alimama set item_title = '【APP免单商品】',db_userid = " + id +
                    ",db_point = '{\"Type\":0,\"Commission\":0,\"SumPoint\":" + SumPoint + ",\"UserPoint\":" + userCommision + ",\"AwardOne\":" + 0.0 + ",\"AwardTwo\":" + 0.0 + ",\"AwardThree\":" + 0.0 + ",\"AwardCreate\":" + 0.0 + "}',db_userpoint = " + userCommision + "  where trade_id = @orderId", new { orderId });
                Class1.logJournal.Write("-----数据库添加的订单为--------{\"Type\":0,\"Commission\":0,\"SumPoint\":" + SumPoint + ",\"UserPoint\":" + userCommision + ",\"AwardOne\":" + 0.0 + ",\"AwardTwo\":" + 0.0 + ",\"AwardThree\":" + 0.0 + ",\"AwardCreate\":" + 0.0 + "}',db_userpoint = " + userCommision);
                return true;
            }
            catch (Exception ex)
            {
                Class1.logJournal.Write("------updateAliOrderFree方法进入异常，异常信息ex为------------" + ex.StackTrace.ToString() + "-----" + ex.ToString());
                return false;

            }


        }
        /// <summary>
        /// 通过拼多多订单号查找订单对象
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public static fl_order_pinduoduo getPddOrder(string orderId)
        {
            // Returns a new, empty instance when no order_sn matches, not null.
            List<fl_order_pinduoduo> orders = SqlSugarExtend.Find<fl_order_pinduoduo>(Client.session, "select * from fl_order_pinduoduo where order_sn = @orderId", new { orderId });
            if (orders != null && orders.Count > 0)
            {
                return orders[0];
            }
            return new fl_order_pinduoduo();
        }

        /// <summary>
        /// Runs any statement without parameters through the private overload.
        /// </summary>
        public static bool updateOrder99999(string sql)
        {
            return updateOrder99999(sql, null);
        }

        /// <summary>
        /// Reports only whether the statement threw. Zero matched rows still returns true, and any
        /// exception returns false.
        /// </summary>
        private static bool updateOrder99999(string sql, object parameters)
        {
            try
            {
                SqlSugarExtend.ExcuteSQL(Client.session, sql, parameters);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 改变用户id为新增用户翻免单延长锁定时间
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool updateOrerForExemption(string data)
        {
            

            try
            {
                // Adds diff to one order's points and to the member's balance, then writes a
                // history row. wxid, orderId, diff, unfreezeDate and platform must all be present,
                // or the catch returns false.
                JObject parent_res = JObject.Parse(data);
                string wxid = parent_res["wxid"].ToString();
                string orderId = parent_res["orderId"].ToString();
                double diff = double.Parse(parent_res["diff"].ToString());
                string unfreezeDate = parent_res["unfreezeDate"].ToString();
                fl_order_jingdong jdOrder = null;
                fl_order_alimama aliOrder = null;
                string db_point = "";
                switch (parent_res["platform"].ToString())
                {
                    case "0": {
                            aliOrder = getAliOrderByTradeId(orderId);
                            if (aliOrder != null)
                            {
                                // getDbPoint adds diff to the stored UserPoint and sets the awards
                                // to 0. db_userpoint rises by the same diff, e.g. 4 with diff 2
                                // becomes 6.
                                db_point = getDbPoint(aliOrder.db_point, aliOrder.db_userpoint, diff, 0, 0, 0, 0);
                                SqlSugarExtend.ExcuteSQL(Client.session, "update fl_order_alimama set db_point = @dbPoint, db_userpoint = " + (aliOrder.db_userpoint + diff) + "  where trade_id = @orderId", new { dbPoint = db_point, orderId });
                            }
                            else
                            {
                                return false;
                            }
                            break;
                        }
                    case "2":
                        {
                            string parentId = parent_res["parentId"].ToString();
                            string strWhere = "";
                            // For platform "2", orderId carries the sku id. When it is empty, the
                            // update covers every sku row of parentId.
                            if (!string.IsNullOrEmpty(orderId))
                            {
                                strWhere = " and skuId = @skuId";
                            }
                            // The named sku's own row is read, so its points are the ones raised.
                            // getJdOrder returns an empty instance rather than null when no row
                            // matches.
                            jdOrder = string.IsNullOrEmpty(orderId) ? getJdOrder(parentId) : getJdOrderBySkuId(parentId, orderId);
                            if (jdOrder != null)
                            {
                                
                                db_point = getDbPoint(jdOrder.db_point, jdOrder.db_userpoint, diff, 0, 0, 0, 0);
                                SqlSugarExtend.ExcuteSQL(Client.session, "update fl_order_jingdong set db_point = @dbPoint, db_userpoint = " + (jdOrder.db_userpoint + diff) + "  where orderId = @parentId" + strWhere, new { dbPoint = db_point, parentId, skuId = orderId });
                            }
                            else
                            {
                                return false;
                            }
                            break;
                        }
                    default:
                        {

                            return false;
                        }
                }
                // Orders are changed before the member is looked up. If the member is missing,
                // false is returned with the order already raised.
                List<fl_member_info> list_member_info = SqlSugarExtend.Find<fl_member_info>(Client.session, "select * from fl_member_info where username = @wxid", new { wxid });
                if (list_member_info != null && list_member_info.Count > 0)
                {
                    // Example: cur_point 10 and diff 3 give 13. The history row then records point
                    // 3, after_point 13 and before_point 10. rew_point and sum_point rise by the
                    // same diff.
                    double cur_point = list_member_info[0].cur_point + diff;
                    double rew_point = list_member_info[0].rew_point + diff;
                    double sum_point = list_member_info[0].sum_point + diff;

                    string sql = "update fl_member_info set cur_point = " + cur_point + ",rew_point = " + rew_point + ",sum_point = " + sum_point + "  where username = @wxid";
                    SqlSugarExtend.ExcuteSQL(Client.session, sql, new { wxid });

                    // rid is taken the same way as in updateMemberCurpoint: the highest robot id
                    // for the member's robot name, or 0.
                    SqlSugarExtend.ExcuteSQL(Client.session, "insert into fl_point_hist(uid,point,type,message,crt_time,after_point,before_point,rid) values(" + list_member_info[0].id + "," + diff + ",'其他奖励','APP端翻免单" + diff + "【增加积分操作】','" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff") + "'," + cur_point + "," + list_member_info[0].cur_point + ",(select ifnull(max(id),0) from fl_robot_info where name = @robotName))", new { robotName = list_member_info[0].robot_name });

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// 获取对应会员当下的积分数据
        /// </summary>
        /// <param name="wxid"></param>
        /// <returns></returns>
        public static string getCurPoint(string wxid)
        {

            // Returns the member's cur_point as text, or empty text when the wxid has no row.
            List<fl_member_info> list_member_info = SqlSugarExtend.Find<fl_member_info>(Client.session, "select * from fl_member_info where username = @wxid", new { wxid });
            if (list_member_info != null && list_member_info.Count > 0)
            {
                return list_member_info[0].cur_point.ToString();
            }
            return "";
        }
        /// <summary>
        /// 判断是否为双用户
        /// </summary>
        /// <param name="user">主体为用户账号（Account）</param>
        /// <returns></returns>
        public static bool isDoualUser(string user)
        {
            // True when fl_dualuser_info has a row whose Account equals user. A query error also
            // returns false.
            try
            {
                DataTable list_member_info = SqlSugarExtend.FindTable(Client.session, "select * from fl_dualuser_info where Account = @user", new { user });
                if (list_member_info != null && list_member_info.Rows.Count > 0)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Always reports true; whether the socket actually opened is shown only later by the code
        /// 1001 greeting or by the close and error handlers.
        /// </summary>
        public override bool Start()
        {
            connect();
            return true;
        }
        public override void Dispose()
        {
            // Goes through Close, so disposing also switches off automatic reconnection.
            Close();
        }

        #endregion


    }
}
