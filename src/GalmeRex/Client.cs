/*
 * Static helpers that read and change member points and affiliate order rows in a SqlSugar
 * database, keeping them in step with an app server, plus an abstract connection lifecycle
 * (connect, Start, Close, Dispose) that subclasses implement over a WebSocket. Most helpers use
 * the shared static session, while some open one through ApiClient.GetSession(null, true), so
 * session must be assigned before the former are called. Order binding runs in stages: the
 * isBindable methods check who owns an order's rows, the update*Order methods set db_userid and
 * rebuild the db_point JSON from ModelExtend.FindItemPoint, the *Free methods tag rows so later
 * rebuilds skip them, and the unbind methods reset db_userid to 0. Point changes update
 * fl_member_info and then append a row to fl_point_hist. Many failures come back as false, "" or
 * null rather than as exceptions.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Collections.Concurrent;
using WebSocketSharp;
using Api.Framework;
using Api.Framework.Model;
using Api.Framework.Tools;
using Api.Framework.Enums;
using System.Management;

namespace DraroRio.GalmeRex
{
    /// <summary>
    /// Abstract with a protected constructor, so only subclasses are built; the instance members
    /// are the WebSocket and the three unbind methods, and everything else is static.
    /// </summary>
    public abstract class Client
    {
        /// <summary>
        /// Shared database client for most static helpers; it is null until code outside this class
        /// assigns it, and any helper that uses it throws before then.
        /// </summary>
        public static SqlSugar.SqlSugarClient session;
        public static string Ws_Url = "ws://api.sync-service.example/websocket";
        /// <summary>
        /// Created for each instance from Ws_Url when the instance is constructed; static fields
        /// are initialized first, so the URL is already set, and changing Ws_Url later only affects
        /// clients constructed afterwards.
        /// </summary>
        public WebSocket client = new WebSocket(Ws_Url);
        public static EveryDayLog logPant = new EveryDayLog("APPpant");
        protected static string key = "";
        public static int tryNum = 0;
        public static bool myClientIsAlive = false;
        public static bool myAutoConnet = true;
        public static bool myConnetPush = false;
        public static string strMacAddress;
        protected Client()
        { }

        public abstract void connect();

        public abstract bool Start();

        public abstract void Dispose();

        public abstract void Close();

        /// <summary>
        /// 获取WLAN的物理地址
        /// </summary>
        /// <returns>获取WLAN的物理地址，失败返回null</returns>
        public static string GetMacAddress()
        {
            // Any failure inside the WMI query, including a null MacAddress on an IP-enabled
            // adapter (ToString then throws), is turned into a null return.
            try
            {
                string mac = null;
                using (ManagementClass adapters = new ManagementClass("Win32_NetworkAdapterConfiguration"))//获取网卡硬件地址
                {
                    ManagementObjectCollection adapterCollection = adapters.GetInstances();
                    // Only the first adapter with IPEnabled true is used; adapters are taken in
                    // the order WMI enumerates them, so on a machine with several active adapters
                    // the result depends on that order.
                    foreach (ManagementObject adapter in adapterCollection)
                    {
                        if ((bool)adapter["IPEnabled"] == true)
                        {
                            mac = adapter["MacAddress"].ToString();
                            break;
                        }
                    }
                    // The collection is disposed explicitly because the using block only covers
                    // the ManagementClass.
                    adapterCollection.Dispose();
                }
                return mac;
            }
            catch { return null; }
        }

        /// <summary>
        /// Returns only the first row of the parent order; a parent with several rows has the rest
        /// dropped here, and getAliOrderList returns them all.
        /// </summary>
        public static fl_order_alimama getAliOrder(string orderId)
        {

            // Throws if session has not been assigned, since this method has no try/catch.
            List<fl_order_alimama> orderList = session.Find<fl_order_alimama>("select * from fl_order_alimama where trade_parent_id = @orderId", new { orderId = orderId });
            if (orderList != null && orderList.Count > 0)
            {
                return orderList[0];
            }
            return null;
        }


        /// <summary>
        /// Same query as getAliOrders but through a session from ApiClient.GetSession, so it still
        /// works when the static session is unset; it returns null, not an empty list, when nothing
        /// matches, and callers test for null.
        /// </summary>
        public static List<fl_order_alimama> getAliOrderList(string orderId)
        {

            List<fl_order_alimama> orderList = Api.Framework.ApiClient.GetSession(null, true).Find<fl_order_alimama>("select * from fl_order_alimama where trade_parent_id = @orderId", new { orderId = orderId });
            if (orderList != null && orderList.Count > 0)
            {
                return orderList;
            }
            return null;
        }

        /// <summary>
        /// Reads through ApiClient.GetSession instead of session; gives null when the username has
        /// no row.
        /// </summary>
        public static fl_member_info getMemberInfo(string wxid)
        {
            List<fl_member_info> list_member_info = Api.Framework.ApiClient.GetSession(null, true).Find<fl_member_info>("select * from fl_member_info where username = @username", new { username = wxid });
            if (list_member_info != null && list_member_info.Count > 0)
            {
                return list_member_info[0];
            }
            return null;
        }

        public static List<fl_order_alimama> getAliOrders(string parentId)
        {
            List<fl_order_alimama> orderList = session.Find<fl_order_alimama>("select * from fl_order_alimama where trade_parent_id = @parentId", new { parentId = parentId });
            if (orderList != null && orderList.Count > 0)
            {
                return orderList;
            }
            return null;
        }

        /// <summary>
        /// Existence test used before getAliOrderList in updateAliOrder; it runs the full select
        /// and only checks the count.
        /// </summary>
        public static bool chkAliOrderForParent(string parentId)
        {
            List<fl_order_alimama> orderList = session.Find<fl_order_alimama>("select * from fl_order_alimama where trade_parent_id = @parentId", new { parentId = parentId });
            if (orderList != null && orderList.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 修改 积分余额
        /// </summary>
        public static bool updateMemberCurpoint(string wxid, string strchangeMoney, string strnewCanDraw, string stroldCanDraw, string reasonStr, string pddOrderId, string reasonCode)
        {
            // Returns true only when the member exists, all three amounts parse, and both writes
            // succeed, or when the stored balance already equals the new one.
            try
            {
                logPant.Write("--------进入updateMemberCurpoint-------");

                // The placeholder instance is replaced by the found row; it is never written,
                // because a missing member returns first.
                fl_member_info list_member_info = new fl_member_info();
                List<fl_member_info> member_info = session.Find<fl_member_info>("select * from fl_member_info where username = @username", new { username = wxid });
                if (member_info != null && member_info.Count > 0)
                {
                    logPant.Write("----updateMemberCurpoint---list_member_info----找到");
                    list_member_info = member_info[0];
                }
                else
                {
                    logPant.Write("----updateMemberCurpoint---list_member_info----未找到");
                    return false;
                }

                double changeMoney = 0;
                double newCanDraw = 0;
                double oldCanDraw = 0;
                // double.TryParse here uses the current culture, so the incoming strings must use
                // that culture's decimal separator.
                if (!double.TryParse(strchangeMoney, out changeMoney))
                {
                    logPant.Write("-----解析changeMoney失败=========");
                    return false;
                }

                if (!double.TryParse(strnewCanDraw, out newCanDraw))
                {
                    logPant.Write("-----解析newCanDraw失败--------");
                    return false;
                }

                if (!double.TryParse(stroldCanDraw, out oldCanDraw))
                {
                    logPant.Write("-----解析oldCanDraw失败--------");
                    return false;
                }

                // Makes repeated syncs idempotent: if cur_point already equals the new value,
                // nothing is written and no history row is added. For example, cur_point 12.5 with
                // strnewCanDraw "12.5" returns true at once.
                if (list_member_info.cur_point == newCanDraw)
                {
                    return true;
                }

                string type = "";
                string msg = "";
                // The reason is mapped before anything is written, so an unknown reasonCode leaves
                // both the balance and the history untouched.
                if (!getPoinHistMessage(wxid, reasonStr, pddOrderId, reasonCode, list_member_info.usernick, out type, out msg))
                {
                    logPant.Write("-----getPoinHistMessage---失败-----");
                    return false;
                }

                // Writes the absolute new balance, not a delta, so the result does not depend on
                // the stored value beyond the equality check above.
                session.ExcuteSQL("update fl_member_info set cur_point = " + newCanDraw + "  where username = @username", new { username = wxid });
                // The history row records changeMoney as point, the caller-supplied old and new
                // balances as before_point and after_point, and a local timestamp with seven
                // fractional digits; rid is the highest fl_robot_info id for the member's
                // robot_name, or 0 when there is none.
                session.ExcuteSQL("insert into fl_point_hist(uid,point,type,message,crt_time,after_point,before_point,rid) values(" + list_member_info.id + "," + changeMoney + ",@type,@message,'" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff") + "'," + newCanDraw + "," + oldCanDraw + ",(select ifnull(max(id),0) from fl_robot_info where name = @robot_name))", new { type = type, message = msg, robot_name = list_member_info.robot_name });

            }
            catch (Exception e)
            {
                // Any exception, including from either write, is logged with its full text and
                // reported as false.
                logPant.Write("------updateMemberCurpoint----------出异常-----" + e.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取 type  message
        /// </summary>
        /// <returns></returns>
        public static bool getPoinHistMessage(string wxid, string reasonStr, string pddOrderId, string reasonCode, string nick, out string type, out string msg)
        {
            // Outputs start empty, so an unmapped code returns false with type and msg both "".
            bool res = false;
            type = "";
            msg = "";


            // Codes are compared as exact strings: "04" or " 4" fall to default, as do codes such
            // as "13", "19", "21" and "22" that have no case.
            switch (reasonCode)
            {
                case "15":
                    type = "人为修改";
                    msg = nick + ",APP同步人为修改";
                    res = true;
                    break;
                case "4":
                    type = "其他奖励";
                    msg = nick + ",APP同步邀请新人奖励";
                    res = true;
                    break;
                case "5":
                    type = "其他奖励";
                    msg = nick + ",APP同步翻免单红包奖励";
                    res = true;
                    break;
                case "6":
                    type = "其他奖励";
                    msg = nick + ",APP同步新人注册奖励";
                    res = true;
                    break;
                case "7":
                    type = "其他奖励";
                    msg = nick + ",APP同步宝箱奖励";
                    res = true;
                    break;
                case "8":
                    type = "其他奖励";
                    msg = nick + ",APP同步新用户首次搜索任务奖励";
                    res = true;
                    break;
                case "9":
                    type = "其他奖励";
                    msg = nick + ",APP同步新用户首次邀请任务奖励";
                    res = true;
                    break;
                case "10":
                    type = "其他奖励";
                    msg = nick + ",APP同步新用户首次下单奖励";
                    res = true;
                    break;
                case "11":
                    type = "其他奖励";
                    msg = nick + ",APP同步PK活动积分";
                    res = true;
                    break;
                case "14":
                    type = "其他奖励";
                    msg = nick + ",APP同步邀请好友完成首单奖励";
                    res = true;
                    break;
                case "16":
                    type = "其他奖励";
                    msg = nick + ",APP同步省级合伙人提成奖励";
                    res = true;
                    break;
                case "17":
                    type = "其他奖励";
                    msg = nick + ",APP同步市级合伙人提成奖励";
                    res = true;
                    break;
                case "18":
                    type = "其他奖励";
                    msg = nick + ",APP同步县(区)级合伙人提成奖励";
                    res = true;
                    break;
                case "20":
                    type = "提现扣除";
                    msg = nick + ",【系统操作】同步服务端用户积分提现操作！";
                    res = true;
                    break;
                case "23":
                    type = "退回积分";
                    msg = nick + ",【系统操作】同步服务端用户积分提现退回申请！";
                    res = true;
                    break;
                case "12":
                    type = "消费补贴";
                    // Codes 12 and 0 to 3 append the text that gettitle pulls out of reasonStr;
                    // codes 0 to 3 also insert the member's wxid, so the message reads nick,
                    // label, wxid, ":", title.
                    msg = nick + ",APP同步(拼多多购买)" + gettitle(reasonStr);
                    res = true;
                    break;
                case "0":
                    type = "提成奖励";
                    msg = nick + ",APP同步(拼多多购买一级提成!)" + wxid + ":" + gettitle(reasonStr);
                    res = true;
                    break;
                case "1":
                    type = "提成奖励";
                    msg = nick + ",APP同步(拼多多购买二级提成!)" + wxid + ":" + gettitle(reasonStr);
                    res = true;
                    break;
                case "2":
                    type = "提成奖励";
                    msg = nick + ",APP同步(拼多多购买三级提成!)" + wxid + ":" + gettitle(reasonStr);
                    res = true;
                    break;
                case "3":
                    type = "提成奖励";
                    msg = nick + ",APP同步(拼多多购买群负责人提成!)" + wxid + ":" + gettitle(reasonStr);
                    res = true;
                    break;
                default:
                    res = false;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Returns whatever follows the first occurrence of the marker in parten; for "abc" +
        /// parten + "Shoes" it returns "Shoes".
        /// </summary>
        public static string gettitle(string str)
        {
            string name = string.Empty;
            int pos;
            string parten = "拼多多购买：";
            try
            {
                pos = str.IndexOf(parten);
                // No marker gives "", so the history message then ends right after the label.
                if (pos == -1) return name;
                // If the marker is the last thing in the string, Substring at the end returns "".
                name = str.Substring(pos + parten.Length);
            }
            catch
            {
            }
            // A null str throws inside IndexOf, the empty catch swallows it, and "" is returned.
            return name;
        }


        /// <summary>
        /// 3.3.	批量通知获取更新数据
        /// </summary>
        public static bool updateMember(string data)
        {
            // Returns true only when the JSON parses, every numeric field reads, the inviter (if
            // named) resolves, and the member row exists.
            try
            {
                //跟新数据并保存
                JObject per = JObject.Parse(data);

                // A missing wechatId makes the indexer return null, ToString then throws, and the
                // catch returns false.
                string wxid = per["wechatId"].ToString();
                string sqlInviter = "";
                if (per.Property("upperwechatId") != null)
                {
                    //拉取的数据上级关系还没有生成
                    string id = getMemberId(per["upperwechatId"].ToString());
                    if (string.IsNullOrEmpty(id))
                    {
                        return false;
                    }
                    // The trailing comma lets this fragment sit directly in front of "rew_point"
                    // in the update text below, and stays empty when no inviter is given.
                    sqlInviter = " inviter_id = " + id + ",";
                }

                List<fl_member_info> list_member_info = session.Find<fl_member_info>("select * from fl_member_info where username = @username", new { username = wxid });
                if (list_member_info != null && list_member_info.Count > 0)
                {
                    // rew_point accumulates: the three totals are added to the stored value, so
                    // sending the same payload twice adds them twice. With stored 10 and totals 1,
                    // 2 and 3 the new value is 16.
                    double rew_point = list_member_info[0].rew_point + double.Parse(per["totalFree"].ToString()) + double.Parse(per["totalInvite"].ToString()) + double.Parse(per["totalNew"].ToString());
                    // Unlike rew_point, buy_point, sum_point and private_ratio are overwritten
                    // with the payload values.
                    double buy_point = double.Parse(per["totalConsume"].ToString());
                    double sum_point = double.Parse(per["total"].ToString());
                    double private_ratio = double.Parse(per["jdRatio"].ToString());
                    // Numbers are placed into the SQL text with the current culture's ToString, so
                    // the database must accept that number format.
                    string updateSQL = "update fl_member_info set " + sqlInviter + "rew_point = " + rew_point + ",buy_point = " + buy_point + ",sum_point = " + sum_point + ",private_ratio = " + private_ratio + "  where username = @username";
                    session.ExcuteSQL(updateSQL, new { username = wxid });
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
        /// Returns the id as text, or "" for a null or empty wxid or an unknown member; callers
        /// treat "" as not found.
        /// </summary>
        public static string getMemberId(string wxid)
        {
            if (string.IsNullOrEmpty(wxid))
            {
                return "";
            }
            List<fl_member_info> list_member_info = session.Find<fl_member_info>("select * from fl_member_info where username = @username", new { username = wxid });
            if (list_member_info != null && list_member_info.Count > 0)
            {
                return list_member_info[0].id.ToString();
            }
            return "";
        }

        /// <summary>
        /// Rewrites an order's stored point JSON, changing only keys that already exist in it.
        /// SumPoint is db_userpoint + UserPoint + the four awards, and UserPoint becomes
        /// db_userpoint + UserPoint. With db_userpoint 5, UserPoint 2 and awards 0, both SumPoint
        /// and UserPoint become 7.
        /// </summary>
        public static string getDbPoint(string db_point, double db_userpoint, double UserPoint, double AwardOne, double AwardTwo, double AwardThree, double AwardCreate)
        {
            double SumPoint = db_userpoint + UserPoint + AwardOne + AwardTwo + AwardThree + AwardCreate;
            JObject jo = JObject.Parse(db_point);
            if (jo.Property("SumPoint") != null) jo["SumPoint"] = SumPoint;
            if (jo.Property("UserPoint") != null) jo["UserPoint"] = db_userpoint + UserPoint;
            // The award keys are set to the arguments, not added to, so passing 0 clears any
            // awards the JSON held before.
            if (jo.Property("AwardOne") != null) jo["AwardOne"] = AwardOne;
            if (jo.Property("AwardTwo") != null) jo["AwardTwo"] = AwardTwo;
            if (jo.Property("AwardThree") != null) jo["AwardThree"] = AwardThree;
            if (jo.Property("AwardCreate") != null) jo["AwardCreate"] = AwardCreate;
            // Formatting.None writes compact JSON for the text column.
            return jo.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>
        /// Binds every row of a parent order to the user and rebuilds each row's point split; it
        /// returns false when the user or member row is missing, when the parent has no rows, or
        /// when anything throws.
        /// </summary>
        public static bool updateAliOrder(string user, string orderId)
        {
            Class1.logJournal.Write("--------进入updateAliOrder方法----------user--" + user + "--------------orderId----" + orderId);


            bool rel = false;
            try
            {
                string id = getMemberId(user);
                if (string.IsNullOrEmpty(id))
                {
                    Class1.logJournal.Write("------updateAliOrder方法中调用的getMemberId返回的id为空--------------");
                    return false;
                }
                Class1.logJournal.Write("------updateAliOrder方法中调用的getMemberId返回的id为----id----------" + id);

                // Without rows for the parent, rel stays false and nothing is written.
                if (chkAliOrderForParent(orderId))
                {
                    List<fl_order_alimama> list_alimama = getAliOrderList(orderId);
                    fl_member_info memberInfo = null;

                    List<fl_member_info> list_member_info = session.Find<fl_member_info>("select * from fl_member_info where username = @username", new { username = user });
                    if (list_member_info != null && list_member_info.Count > 0)
                    {
                        Class1.logJournal.Write("------能获取到 memberInfo--------");

                        memberInfo = list_member_info[0];
                        foreach (var aliOrder in list_alimama)
                        {
                            // Rows tagged by updateAliOrderFree keep the fixed amount set there
                            // instead of being recalculated.
                            if (aliOrder.item_title.Equals("【APP免单商品】")) continue;

                            Class1.logJournal.Write("------重新计算佣金，入参为aliOrder.commission--" + aliOrder.pub_share_pre_fee + "------memberInfo---里面的数据信息为---memberInfo.alipay_num---" + memberInfo.alipay_num + "----memberInfo.buy_point---------"
                                                    + memberInfo.buy_point + "------memberInfo.cur_point--------" + memberInfo.cur_point + "------memberInfo.ext_point-------"
                                                    + memberInfo.ext_point + "-------aliOrder.item_num---" + aliOrder.item_num + "-----Api.Framework.Enums.CpsType.阿里妈妈-------");

                            ItemPoint itemPoint = null;
                            //重新获取佣金 如果已结算用实际费率计算

                            if (aliOrder.tk_status == 3)
                            {
                                itemPoint = ModelExtend.FindItemPoint(session, memberInfo, aliOrder.commission, aliOrder.item_num, Api.Framework.Enums.CpsType.阿里妈妈);
                            }
                            else {
                                itemPoint = ModelExtend.FindItemPoint(session, memberInfo, aliOrder.pub_share_pre_fee, aliOrder.item_num, Api.Framework.Enums.CpsType.阿里妈妈);
                            }
                           
                            // SumPoint stored below is the sum of all five parts. For example,
                            // UserPoint 3, AwardOne 1 and the other awards 0 give 4.
                            double db_point = itemPoint.AwardCreate + itemPoint.AwardOne + itemPoint.AwardTwo + itemPoint.AwardThree + itemPoint.UserPoint;

                            // Each row is matched by its own trade_id, so rows under the same
                            // parent are updated one at a time; db_userpoint mirrors UserPoint for
                            // the later diff adjustments in updateOrerForExemption.
                            session.ExcuteSQL("update fl_order_alimama set db_userid = " + id + ",db_point = '{\"Type\":0,\"Commission\":0,\"SumPoint\":" + db_point + ",\"UserPoint\":" + itemPoint.UserPoint + ",\"AwardOne\":" + itemPoint.AwardOne + ",\"AwardTwo\":" + itemPoint.AwardTwo + ",\"AwardThree\":" + itemPoint.AwardThree + ",\"AwardCreate\":" + itemPoint.AwardCreate + "}',db_userpoint = " + itemPoint.UserPoint + "  where trade_id = @trade_id", new { trade_id = aliOrder.trade_id });
                            Class1.logJournal.Write("-----数据库添加的订单为--------{\"Type\":0,\"Commission\":0,\"SumPoint\":" + db_point + ",\"UserPoint\":" + itemPoint.UserPoint + ",\"AwardOne\":" + itemPoint.AwardOne + ",\"AwardTwo\":" + itemPoint.AwardTwo + ",\"AwardThree\":" + itemPoint.AwardThree + ",\"AwardCreate\":" + itemPoint.AwardCreate + "}',db_userpoint = " + itemPoint.UserPoint);
                        }
                    }
                    else
                    {
                        Class1.logJournal.Write("-------获取到的list_member_info为空，返回false---------");

                        return false;
                    }
                    // Reached only after every row has been processed; an exception part way
                    // leaves earlier rows already updated and returns false.
                    rel = true;
                }
            }
            catch (Exception ex)
            {
                Class1.logJournal.Write("------updateAliOrder进入异常，-------异常消息--ex为---" + ex.ToString());
            }
            Class1.logJournal.Write("==============updateAliOrder 返回的值rel为=============" + rel.ToString());
            return rel;

        }

        /// <summary>
        /// True when every bound row (db_userid not 0) belongs to uid; unbound rows are ignored.
        /// One row bound to someone else, or a bound id with no wxid, gives false, and a parent
        /// with no rows gives false as well.
        /// </summary>
        public static bool isBindableAli(string parentId, string uid)
        {
            Class1.logJournal.Write("----进入是否可以找回方法isBindableAli----传入的参数为 parentId-------" + parentId + "----uid----" + uid);

            bool rel = false;
            List<fl_order_alimama> list_alimama = getAliOrderList(parentId);
            if (list_alimama != null)
            {
                foreach (var alimama in list_alimama)
                {
                    // Rows with db_userid 0 are the ones the unbind methods produce and count as
                    // free.
                    if (alimama.db_userid != 0)
                    {
                        string userId = Class1.getWxId(alimama.db_userid);
                        if (string.IsNullOrEmpty(userId))
                        {
                            return false;
                        }

                        if (userId.Equals(uid))
                        {
                            continue;
                        }
                        return false;
                    }
                }
                rel = true;
            }
            return rel;
        }

        /// <summary>
        /// Sets the end time on one order table chosen by platform: "0" matches trade_id with
        /// orderId, and "2" matches the fl_order_jingdong orderId column with parentId. Other
        /// platforms and any exception give false.
        /// </summary>
        public static bool updateOrderForEndtime(string platform, string parentId, string orderId, string endtime)
        {
            bool res = false;
            try
            {
                switch (platform)
                {
                    case "0"://淘宝阿里妈妈
                        session.ExcuteSQL("update fl_order_alimama set db_endtime = @endtime where trade_id = @trade_id", new { endtime = endtime, trade_id = orderId });
                        res = true;
                        break;
                    case "2"://京东
                        session.ExcuteSQL("update fl_order_jingdong set db_endtime = @endtime where orderId = @orderId", new { endtime = endtime, orderId = parentId });
                        res = true;
                        break;
                }
            }
            catch
            {
            }

            return res;
        }

        /// <summary>
        /// Returns a fresh empty instance instead of null on a miss, so callers' null checks never
        /// trigger for this method.
        /// </summary>
        public static fl_order_jingdong getJdOrder(string orderId)
        {
            List<fl_order_jingdong> orderList = session.Find<fl_order_jingdong>("select * from fl_order_jingdong where orderId = @orderId", new { orderId = orderId });

            if (orderList != null && orderList.Count > 0)
            {
                return orderList[0];
            }
            return new fl_order_jingdong();
        }


        /// <summary>
        /// Identical query to getJdOrders; null on no rows.
        /// </summary>
        public static List<fl_order_jingdong> getJdOrderList(string orderId)
        {
            List<fl_order_jingdong> orderList = session.Find<fl_order_jingdong>("select * from fl_order_jingdong where orderId = @orderId", new { orderId = orderId });

            if (orderList != null && orderList.Count > 0)
            {
                return orderList;
            }
            return null;
        }

        public static List<fl_order_jingdong> getJdOrders(string orderId)
        {

            List<fl_order_jingdong> orderList = session.Find<fl_order_jingdong>("select * from fl_order_jingdong where orderId = @orderId", new { orderId = orderId });
            if (orderList != null && orderList.Count > 0)
            {
                return orderList;
            }
            return null;
        }

        /// <summary>
        /// Existence check that runs the full select; the whole result is discarded after counting.
        /// </summary>
        public static bool ChkJdOrderForParent(string parentId)
        {
            List<fl_order_jingdong> orderList = session.Find<fl_order_jingdong>("select * from fl_order_jingdong where orderId = @orderId", new { orderId = parentId });
            if (orderList != null && orderList.Count > 0)
            {
                return true;
            }
            return false;
        }




        /// <summary>
        /// Instance method, unlike the static helpers, so it needs a Client subclass object;
        /// resetting db_userid to 0 makes the row count as free to the isBindable checks.
        /// </summary>
        public void unbindAliOrders(string orderId)
        {
            Class1.logJournal.Write("----解绑阿里订单unbindAliOrders方法，传入的orderId为--------" + orderId);
            if (string.IsNullOrEmpty(orderId))
            {
                Class1.logJournal.Write("----解绑阿里订单unbindAliOrders方法，传入的orderId为空-----------");
                return;
            }
            try
            {
                // Failures are logged only; the caller gets no signal.
                Api.Framework.ApiClient.GetSession(null, true).ExcuteSQL("update fl_order_alimama set db_userid = 0 where trade_id = @trade_id", new { trade_id = orderId });
            }
            catch (Exception ex)

            {
                Class1.logJournal.Write("----解绑阿里订单unbindAliOrders方法,清除db_userId出异常，异常信息ex为-------" + ex.StackTrace.ToString() + "----" + ex.ToString());
            }
        }

        public void unbindJdOrders(string orderId)
        {
            Class1.logJournal.Write("------解绑京东订单unbindJdOrders方法，传入的orderId为------------" + orderId);
            if (string.IsNullOrEmpty(orderId))
            {
                Class1.logJournal.Write("----解绑京东订单unbindJdOrders方法，传入的orderId为空-----------");
                return;
            }
            try
            {
                // orderId must be "orderId+skuId", for example "123+456"; without a '+', reading
                // call[1] throws and the catch logs it without updating anything.
                string[] call = orderId.Split('+');
                string orderId1 = call[0];
                string skuId = call[1];
                Api.Framework.ApiClient.GetSession(null, true).ExcuteSQL("update fl_order_jingdong set db_userid = 0 where orderId = @orderId and skuId = @skuId", new { orderId = orderId1, skuId = skuId });
            }
            catch (Exception ex)
            {
                Class1.logJournal.Write("----解绑京东订单unbindJdOrders方法,清除db_userId出异常，异常信息ex为-------" + ex.StackTrace.ToString() + "----" + ex.ToString());
            }
        }

        public void unbindPddOrders(string orderId)
        {
            Class1.logJournal.Write("----解绑拼多多订单unbindPddOrders方法，传入的orderId为-----" + orderId);
            if (string.IsNullOrEmpty(orderId))
            {
                Class1.logJournal.Write("----解绑拼多多订单unbindPddOrders方法，传入的orderId为空-----------");
                return;
            }
            try
            {
                Api.Framework.ApiClient.GetSession(null, true).ExcuteSQL("update fl_order_pinduoduo set db_userid = 0 where order_sn = @order_sn", new { order_sn = orderId });
            }
            catch (Exception ex)
            {
                Class1.logJournal.Write("----解绑拼多多订单unbindPddOrders方法,清除db_userId出异常，异常信息ex为-------" + ex.StackTrace.ToString() + "----" + ex.ToString());
            }
        }

        /// <summary>
        /// Same flow as updateAliOrder over fl_order_jingdong, with each row matched by both skuId
        /// and orderId because one order can hold several SKUs.
        /// </summary>
        public static bool updateJdOrder(string user, string orderId)
        {
            Class1.logJournal.Write("-------进入updateJdOrder----------user---" + user + "----------orderId-----" + orderId);
            bool rel = false;
            try
            {
                string id = getMemberId(user);
                if (string.IsNullOrEmpty(id))
                {
                    Class1.logJournal.Write("---updateJdOrder(string user, string orderId)-----找不到user对应id--------id为空---");
                    return false;
                }
                else
                {
                    Class1.logJournal.Write("----updateJdOrder方法中获取到的id为----------" + id);
                }

                //判断jd_order表中是否有parentId  

                if (ChkJdOrderForParent(orderId))
                {
                    List<fl_order_jingdong> JdOrderList = getJdOrderList(orderId);
                    // This log line calls ChkJdOrderForParent again, which is one more database
                    // round trip.
                    Class1.logJournal.Write("-----------ChkJdOrderForParent(orderId)----------" + ChkJdOrderForParent(orderId));
                    fl_member_info memberInfo = null;

                    List<fl_member_info> list_member_info = session.Find<fl_member_info>("select * from fl_member_info where username = @username", new { username = user });
                    if (list_member_info != null && list_member_info.Count > 0)
                    {
                        Class1.logJournal.Write("------能获取到 memberInfo--------");
                        memberInfo = list_member_info[0];
                        foreach (var jdOrder in JdOrderList)
                        {
                            // Skips rows tagged by updateJdOrderFree so their fixed amount
                            // survives a rebind.
                            if (jdOrder.skuName.Equals("【APP免单商品】")) continue;

                            Class1.logJournal.Write("------重新计算佣金，入参为jdOrder.actualFee--" + jdOrder.actualFee + "------jdOrder.estimateFee-----" + jdOrder.estimateFee + "-----------------jdOrder.skuNum---" + jdOrder.skuNum + "-----Api.Framework.Enums.CpsType.阿里妈妈-------");

                            ItemPoint itemPoint = null;

                            Class1.logJournal.Write("------京东订单状态为--------" + jdOrder.db_status);
                            // The settled status takes actualFee as the base; any other status
                            // takes estimateFee. skuNum is cast to int for FindItemPoint, dropping
                            // any fraction.
                            if (jdOrder.db_status.Equals(Api.Framework.Enums.OrderStatus.已结算))
                            {
                                Class1.logJournal.Write("-----jdOrder.db_status.Equals(99)订单状态等于99，已结算，用实际佣金重新计算----------");
                                itemPoint = ModelExtend.FindItemPoint(session, memberInfo, jdOrder.actualFee, (int)jdOrder.skuNum, Api.Framework.Enums.CpsType.京东);
                            }
                            else
                            {
                                Class1.logJournal.Write("------京东订单状态不为已结算，用预估佣金重新计算-------------------");
                                itemPoint = ModelExtend.FindItemPoint(session, memberInfo, jdOrder.estimateFee, (int)jdOrder.skuNum, Api.Framework.Enums.CpsType.京东);
                            }
                            // SumPoint is the sum of the five parts, as in updateAliOrder.
                            double db_point = itemPoint.AwardCreate + itemPoint.AwardOne + itemPoint.AwardTwo + itemPoint.AwardThree + itemPoint.UserPoint;

                            session.ExcuteSQL("update fl_order_jingdong set db_userid = " + id + ",db_point = '{\"Type\":0,\"Commission\":0,\"SumPoint\":" + db_point + ",\"UserPoint\":" + itemPoint.UserPoint + ",\"AwardOne\":" + itemPoint.AwardOne + ",\"AwardTwo\":" + itemPoint.AwardTwo + ",\"AwardThree\":" + itemPoint.AwardThree + ",\"AwardCreate\":" + itemPoint.AwardCreate + "}',db_userpoint = " + itemPoint.UserPoint + " where skuId = @skuId and orderId = @orderId", new { skuId = jdOrder.skuId, orderId = jdOrder.orderId });
                            Class1.logJournal.Write(",db_point = '{\"Type\":0,\"Commission\":0,\"SumPoint\":" + db_point + ",\"UserPoint\":" + itemPoint.UserPoint + ",\"AwardOne\":" + itemPoint.AwardOne + ",\"AwardTwo\":" + itemPoint.AwardTwo + ",\"AwardThree\":" + itemPoint.AwardThree + ",\"AwardCreate\":" + itemPoint.AwardCreate + "}',db_userpoint = " + itemPoint.UserPoint);
                        }
                    }
                    else
                    {
                        return false;
                    }
                    logPant.Write("---------updateJdOrder------返回的rel----" + rel.ToString());
                    // The log line above runs before this assignment, so it records the value rel
                    // had at that point.
                    rel = true;

                }

            }
            catch (Exception ex)
            {
                logPant.Write("------updateJdOrder进入异常，-------异常消息--ex为---" + ex.ToString());
            }
            return rel;

        }


        /// <summary>
        /// Looks up a single row by trade_id rather than by parent id; null when absent.
        /// </summary>
        public static fl_order_alimama getAliOrderByTradeId(string orderId)
        {

            List<fl_order_alimama> orderList = session.Find<fl_order_alimama>("select * from fl_order_alimama where trade_id = @trade_id", new { trade_id = orderId });
            if (orderList != null && orderList.Count > 0)
            {
                return orderList[0];
            }
            return null;
        }

        /// <summary>
        /// Matches one SKU line of an order; orderId1 is the order number and skuId the line.
        /// </summary>
        public static fl_order_jingdong getJdOrderBySkuId(string orderId1, string skuId)
        {

            List<fl_order_jingdong> orderList = session.Find<fl_order_jingdong>("select * from fl_order_jingdong where skuId = @skuId and orderId = @orderId", new { skuId = skuId, orderId = orderId1 });
            if (orderList != null && orderList.Count > 0)
            {
                return orderList[0];
            }
            return null;
        }


        /// <summary>
        /// Checks whether the parent order can be bound to uid. Any unbound row gives true at once.
        /// Otherwise rows are read in order, skipping those whose owner has no wxid; the first
        /// resolvable owner decides: uid itself gives false and anyone else gives true. No rows, or
        /// only unresolvable owners, give false.
        /// </summary>
        public static bool isBindableAliOrders(string parentId, string uid)
        {
            Class1.logJournal.Write("-----进入是否可以绑定isBindableAliOrders方法，传入的参数parentId为--------" + parentId + "----uid为-----" + uid);

            //淘宝联盟
            List<fl_order_alimama> list_alimama = getAliOrderList(parentId);

            if (list_alimama != null)
            {
                foreach (var alimama in list_alimama)
                {
                    if (alimama.db_userid == 0)
                    {
                        return true;
                    }
                }
                foreach (var alimama in list_alimama)
                {
                    string userId = Class1.getWxId(alimama.db_userid);
                    if (string.IsNullOrEmpty(userId))
                    {
                        continue; ;
                    }

                    if (userId.Equals(uid))
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;




        }

        /// <summary>
        /// Same rules as isBindableAliOrders over fl_order_jingdong rows.
        /// </summary>
        public static bool isBindableJdOrders(string orderId, string uid)
        {

            Class1.logJournal.Write("----进入是否可以绑定京东订单方法 isBindableJdOrders，传入的参数orderId为------" + orderId + "----uid为-------" + uid);

            //京东联盟
            List<fl_order_jingdong> jdOrderList = getJdOrderList(orderId);
            if (jdOrderList != null)
            {
                foreach (var jdOrder in jdOrderList)
                {
                    if (jdOrder.db_userid == 0)
                    {
                        return true;
                    }
                }
                foreach (var jdOrder in jdOrderList)
                {
                    string userId = Class1.getWxId(jdOrder.db_userid);
                    if (string.IsNullOrEmpty(userId))
                    {
                        continue; ;
                    }
                    if (userId.Equals(uid))
                    {
                        return false;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same rules as isBindableAli: true only when every bound row belongs to uid; an order
        /// with no rows gives false.
        /// </summary>
        public static bool isBindableJd(string orderId, string uid)
        {
            Class1.logJournal.Write("-----进入京东是否可以找回方法isBindableJd，传入的参数orderId为-----" + orderId + "-----uid为--------" + uid);
            bool rel = false;

            List<fl_order_jingdong> jdOrderList = getJdOrderList(orderId);
            if (jdOrderList != null)
            {
                foreach (var jdOrder in jdOrderList)
                {
                    if (jdOrder.db_userid != 0)
                    {
                        string userId = Class1.getWxId(jdOrder.db_userid);
                        if (string.IsNullOrEmpty(userId))
                        {
                            return false;
                        }
                        if (userId.Equals(uid))
                        {
                            continue;
                        }
                        return false;
                    }
                }
                rel = true;
            }
            return rel;
        }



        /// <summary>
        /// Binds every row with the given order_sn to the member; no points are computed for this
        /// table.
        /// </summary>
        public static bool updatePddOrder(string user, string orderId)
        {


            bool rel = false;
            try
            {
                string id = getMemberId(user);
                if (string.IsNullOrEmpty(id))
                {
                    Class1.logJournal.Write("=====updatePddOrder中getMemberId方法获取到的id为空=============");
                    return false;
                }
                // The affected row count is not checked, so an order_sn with no rows still returns
                // true.
                session.ExcuteSQL("update fl_order_pinduoduo set db_userid = " + id + "  where order_sn = @order_sn", new { order_sn = orderId });
                rel = true;
            }
            catch (Exception ex)
            {
                Class1.logJournal.Write("-----updatePddOrder方法进入异常，异常信息ex为-----------" + ex.StackTrace.ToString() + "----------" + ex.ToString());
                return false;

            }
            return rel;

        }

        /// <summary>
        /// Binds one SKU line to the user with a fixed reward and tags it with the free marker that
        /// updateJdOrder skips. With userCommision 8.8 the JSON gets SumPoint and UserPoint 8.8,
        /// awards 0, and db_userpoint 8.8.
        /// </summary>
        public static bool updateJdOrderFree(string user, string orderId, double userCommision)
        {
            Class1.logJournal.Write("-------updateJdOrderFree----------user---" + user + "----------orderId-----" + orderId);
            bool rel = false;
            try
            {
                string id = getMemberId(user);
                if (string.IsNullOrEmpty(id))
                {
                    Class1.logJournal.Write("---updateJdOrderFree(string user, string orderId, double userCommision)-----找不到user对应id--------id为空---");
                    return false;
                }

                // orderId must be "orderId+skuId"; without a '+' the index read throws and the
                // method returns false.
                string[] call = orderId.Split('+');
                string orderId1 = call[0];
                string skuId = call[1];
                double db_point = userCommision;
                // Overwriting skuName is what makes later rebinds in updateJdOrder leave this
                // row's points alone.
                Api.Framework.ApiClient.GetSession(null, true).ExcuteSQL("update fl_order_jingdong set skuName = '【APP免单商品】',db_userid = " + id + ",db_point = '{\"Type\":0,\"Commission\":0,\"SumPoint\":" + db_point + ",\"UserPoint\":" + userCommision + ",\"AwardOne\":" + 0 + ",\"AwardTwo\":" + 0 + ",\"AwardThree\":" + 0 + ",\"AwardCreate\":" + 0 + "}',db_userpoint = " + userCommision + " where skuId = @skuId and orderId = @orderId", new { skuId = skuId, orderId = orderId1 });
                Class1.logJournal.Write(",db_point = '{\"Type\":0,\"Commission\":0,\"SumPoint\":" + db_point + ",\"UserPoint\":" + userCommision + ",\"AwardOne\":" + 0 + ",\"AwardTwo\":" + 0 + ",\"AwardThree\":" + 0 + ",\"AwardCreate\":" + 0 + "}',db_userpoint = " + userCommision);

                return true;
            }
            catch (Exception ex)
            {
                Class1.logJournal.Write("-----updateJdOrderFree方法进入异常，异常信息ex为-------------" + ex.StackTrace.ToString() + "----" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Same as updateJdOrderFree for a single fl_order_alimama row matched by trade_id, tagging
        /// item_title instead of skuName.
        /// </summary>
        public static bool updateAliOrderFree(string user, string orderId, double userCommision)
        {
            Class1.logJournal.Write("--------进入阿里免单updateAliOrderFree方法----------user--" + user + "---------orderId----" + orderId + "-----userCommision-------" + userCommision);


            try
            {
                string id = getMemberId(user);
                if (string.IsNullOrEmpty(id))
                {
                    Class1.logJournal.Write("------updateAliOrderFree方法中调用的getMemberId返回的id为空--------------");
                    return false;
                }
                double db_point = userCommision;

                Api.Framework.ApiClient.GetSession(null, true).ExcuteSQL("update fl_order_alimama set item_title = '【APP免单商品】',db_userid = " + id + ",db_point = '{\"Type\":0,\"Commission\":0,\"SumPoint\":" + db_point + ",\"UserPoint\":" + userCommision + ",\"AwardOne\":" + 0 + ",\"AwardTwo\":" + 0 + ",\"AwardThree\":" + 0 + ",\"AwardCreate\":" + 0 + "}',db_userpoint = " + userCommision + "  where trade_id = @trade_id", new { trade_id = orderId });
                Class1.logJournal.Write("-----数据库添加的订单为--------{\"Type\":0,\"Commission\":0,\"SumPoint\":" + db_point + ",\"UserPoint\":" + userCommision + ",\"AwardOne\":" + 0 + ",\"AwardTwo\":" + 0 + ",\"AwardThree\":" + 0 + ",\"AwardCreate\":" + 0 + "}',db_userpoint = " + userCommision);

                return true;


            }
            catch (Exception ex)
            {
                Class1.logJournal.Write("------updateAliOrderFree方法进入异常，异常信息ex为------------" + ex.StackTrace.ToString() + "-----" + ex.ToString());
                return false;

            }

        }

        /// <summary>
        /// Returns a fresh empty instance on a miss, like getJdOrder.
        /// </summary>
        public static fl_order_pinduoduo getPddOrder(string orderId)
        {

            List<fl_order_pinduoduo> orderList = session.Find<fl_order_pinduoduo>("select * from fl_order_pinduoduo where order_sn = @order_sn", new { order_sn = orderId });
            if (orderList != null && orderList.Count > 0)
            {
                return orderList[0];
            }
            return new fl_order_pinduoduo();
        }

        /// <summary>
        /// Runs the caller's full statement without parameters; true means it did not throw, not
        /// that any row changed.
        /// </summary>
        public static bool updateOrder99999(string sql)
        {
            try
            {
                session.ExcuteSQL(sql);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Adds a reward difference to both an order row and the member. The order is rewritten
        /// first; if the member row is missing afterwards, the method returns false with the order
        /// already changed.
        /// </summary>
        public static bool updateOrerForExemption(string data)
        {
            try
            {
                JObject per = JObject.Parse(data);
                string wxid = per["wxid"].ToString();
                string orderId = per["orderId"].ToString();
                // diff may be negative, and then it is subtracted everywhere below.
                double diff = double.Parse(per["diff"].ToString());
                string unfreezeDate = per["unfreezeDate"].ToString();
                fl_order_jingdong order = null;
                string db_point = "";
                // platform "0" looks up by trade_id; "2" uses parentId as the order number and
                // orderId as an optional skuId; any other platform returns false before anything
                // is written.
                switch (per["platform"].ToString())
                {
                    case "0"://淘宝阿里妈妈
                        fl_order_alimama aliOrder = getAliOrderByTradeId(orderId);
                        if (aliOrder != null)
                        {

                            db_point = getDbPoint(aliOrder.db_point, aliOrder.db_userpoint, diff, 0, 0, 0, 0);
                            session.ExcuteSQL("update fl_order_alimama set db_point = @db_point, db_userpoint = " + (aliOrder.db_userpoint + diff) + "  where trade_id = @trade_id", new { db_point = db_point, trade_id = orderId });
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    case "2"://京东
                        string parentId = per["parentId"].ToString();
                        string strWhere = "";
                        // With an empty orderId, the first row's values are used and every row of
                        // the order gets the same db_point and db_userpoint; with a skuId, only
                        // that line is updated.
                        if (!string.IsNullOrEmpty(orderId)) strWhere = " and skuId = @skuId";
                        // getJdOrder never returns null, so a missing parent reaches the write
                        // with an empty row and the null check below does not stop it.
                        order = string.IsNullOrEmpty(orderId) ? getJdOrder(parentId) : getJdOrderBySkuId(parentId, orderId);
                        if (order != null)
                        {
                            // Only UserPoint and SumPoint move, by diff; the awards are reset to 0
                            // by getDbPoint. For example, db_userpoint 5 and diff 2 give UserPoint
                            // 7 and db_userpoint 7.
                            db_point = getDbPoint(order.db_point, order.db_userpoint, diff, 0, 0, 0, 0);
                            // The skuId parameter is always passed but only used when strWhere
                            // added the condition.
                            session.ExcuteSQL("update fl_order_jingdong set db_point = @db_point, db_userpoint = " + (order.db_userpoint + diff) + "  where orderId = @orderId" + strWhere, new { db_point = db_point, orderId = parentId, skuId = orderId });
                        }
                        else
                        {
                            return false;
                        }
                        break;
                    default:
                        return false;
                }

                List<fl_member_info> list_member_info = session.Find<fl_member_info>("select * from fl_member_info where username = @username", new { username = wxid });
                if (list_member_info != null && list_member_info.Count > 0)
                {
                    // cur_point, rew_point and sum_point all move by the same diff; with cur_point
                    // 10 and diff 2.5 the history row gets before 10 and after 12.5.
                    double cur_point = list_member_info[0].cur_point + diff;
                    double rew_point = list_member_info[0].rew_point + diff;
                    double sum_point = list_member_info[0].sum_point + diff;
                    string sql = "update fl_member_info set cur_point = " + cur_point + ",rew_point = " + rew_point + ",sum_point = " + sum_point + "  where username = @username";

                    session.ExcuteSQL(sql, new { username = wxid });
                    // The history message embeds diff as text, and rid is resolved from robot_name
                    // as in updateMemberCurpoint.
                    session.ExcuteSQL("insert into fl_point_hist(uid,point,type,message,crt_time,after_point,before_point,rid) values(" + list_member_info[0].id + "," + diff + ",'其他奖励','APP端翻免单" + diff + "【增加积分操作】','" + System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff") + "'," + cur_point + "," + list_member_info[0].cur_point + ",(select ifnull(max(id),0) from fl_robot_info where name = @robot_name))", new { robot_name = list_member_info[0].robot_name });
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
        /// Returns the balance as text using the current culture, or "" for an unknown member.
        /// </summary>
        public static string getCurPoint(string wxid)
        {

            List<fl_member_info> list_member_info = session.Find<fl_member_info>("select * from fl_member_info where username = @username", new { username = wxid });
            if (list_member_info != null && list_member_info.Count > 0)
            {
                return list_member_info[0].cur_point.ToString();
            }
            return "";
        }

        /// <summary>
        /// True when fl_dualuser_info has at least one row whose Account equals user; any query
        /// error is reported as false, the same as no match.
        /// </summary>
        public static bool isDoualUser(string user)
        {
            try
            {
                System.Data.DataTable result = session.FindTable("select * from fl_dualuser_info where Account = @account", new { account = user });

                if (result != null && result.Rows.Count > 0)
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


    }
}
