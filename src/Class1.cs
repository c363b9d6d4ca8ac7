/*
 * Connects a host chat-bot plugin to a remote app service: chat commands, order notices and point
 * changes raised by the host SDK become calls on APIUrl, and a local fl_dualuser_info table
 * records which members have been registered or synced with the app. Start must run first, because
 * it fills the static session, configs and myOperatorInfo that every handler reads, attempts the
 * login and only then subscribes the three SDK events, each of which returns early while logined
 * is false. Member, order and wallet data are read from the host's fl_member_info and order
 * tables, walked up three levels of inviters and serialized with Json.NET. Failed API calls and
 * uuid records wait in two static in-memory lists, each guarded by a lock on the list itself; Stop
 * writes them to fl_webdata_info as type 1 and type 2 rows, and mysendAppData and myUuidInfo load
 * those rows back and delete them. Static delegates let other classes reach the instance logging,
 * resend and member upload methods.
 */
using Api.Framework;
using Api.Framework.Config;
using Api.Framework.Enums;
using Api.Framework.Events;
using Api.Framework.Model;
using Api.Framework.SDK;
using Api.Framework.Tools;
using DraroRio.Entitys;
using DraroRio.GalmeRex;
using static DraroRio.GalmeRex.PostInfo;
using DraroRio.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DraroRio
{
    /// <summary>
    /// Overrides Start, ShowForm and Stop of the Plugin base. Most state lives in static fields, so
    /// the static helpers and other classes share one session, one configuration and the same
    /// queues.
    /// </summary>
    public class Class1 : Plugin
    {
        /// <summary>
        /// Settings dictionary read in Start. The message handler uses its Exchange_CMD and
        /// CheckUserPoint_CMD entries as regular expressions, so a missing key (or a null
        /// dictionary) throws inside that handler and is answered with the 系统异常 reply.
        /// </summary>
        public static Dictionary<string, object> dt = new Dictionary<string, object>();
        public static Dictionary<string, object> wxdt = new Dictionary<string, object>();
        /// <summary>
        /// Plugin settings read in Start: user and password drive the automatic login,
        /// DownloadCommand and QueryHistory are the command patterns, and signalSuccess reports
        /// whether that login succeeded.
        /// </summary>
        public static Config Config;
        /// <summary>
        /// Checked first by all three SDK event handlers; Start sets it true after a successful
        /// login and Stop resets it to false.
        /// </summary>
        public static bool logined = false;
        /// <summary>
        /// Source of the teamId sent with every APIUrl request in this class; replaced by a new
        /// instance on each Start.
        /// </summary>
        public static MyOperatorInfo myOperatorInfo;
        public static SystemConfig systemConfig;
        public static MessageConfig messageConfig;
        public static MySettings mysettings;
        /// <summary>
        /// Database session used by most queries here. It is assigned in Start, so handlers and
        /// helpers that read it must not run before Start; some methods fetch a session from
        /// ApiClient.GetSession instead of using this field.
        /// </summary>
        public static SqlSugarClient session;
        /// <summary>
        /// A username in this list makes the withdraw and balance commands set Cancel to true and
        /// skip the server balance sync.
        /// </summary>
        public static List<string> tiXianLock = new List<string>();

        private MainForm mainForm = null;
        /// <summary>
        /// Socket client handed to MainForm; started after a successful login in Start, disposed
        /// when the automatic login fails, and closed in Stop.
        /// </summary>
        private GalmeRex.Client client = new GalmeRex.WSocketClient();

        /// <summary>
        /// Daily log file that the handlers write detailed trace lines to, separate from the host
        /// log reached through myOnLog.
        /// </summary>
        public static EveryDayLog logJournal = new EveryDayLog("APPjournal");

        /// <summary>
        /// Queue of API calls to send again, each holding an APIUrl method name and its post data.
        /// Every access takes lock(list_apiData); Stop saves it as type 1 rows and mysendAppData
        /// drains it.
        /// </summary>
        public static List<GalmeRex.PostInfo.ReplyContentInfo> list_apiData = new List<GalmeRex.PostInfo.ReplyContentInfo>();
        /// <summary>
        /// uuid records with the time each was added; every access takes lock(list_uuidData). Stop
        /// writes only entries younger than seven days as type 2 rows, and myUuidInfo reloads them.
        /// </summary>
        public static List<GalmeRex.PostInfo.SaveUuidInfo> list_uuidData = new List<GalmeRex.PostInfo.SaveUuidInfo>();
        public delegate void Delegate1Parm(string msg);
        /// <summary>
        /// Static delegates bound to this instance's methods in the constructor, so code holding no
        /// instance can log, resend queued data, reload uuids or upload member info; a later
        /// constructed instance replaces the bindings.
        /// </summary>
        public static Delegate1Parm _myOnLog;
        public delegate void DelegateNoParm();
        public static DelegateNoParm _mysendAppData;
        public static DelegateNoParm _myuuidData;
        public delegate void DelegateObject(object obj);
        public static DelegateObject _myPutMemberInfo;
        public static DelegateObject _myPutMemberInfoAll;
        /// <summary>
        /// Sets logo, name and note from resources and binds the static delegates before the update
        /// check, so the bindings exist even when that check throws.
        /// </summary>
        public Class1()
        {
            Logo = Properties.Resources.超级APP;
            Name = Properties.Resources.PluginName;
            Note = Properties.Resources.PluginNote;
            _myOnLog = new Delegate1Parm(myOnLog);
            _mysendAppData = new DelegateNoParm(mysendAppData);
            _myuuidData = new DelegateNoParm(myUuidInfo);
            _myPutMemberInfo = new DelegateObject(myPutMemberInfo);
            _myPutMemberInfoAll = new DelegateObject(myPutMemberInfoAll);

            try
            {
                // An exception from the update check is written to the host log and shown in a
                // message box, and construction still completes.
                UpdatePluginService.CheckUpdate("增强插件列表");
            }
            catch (Exception e)
            {
                PluginExtend.OnLog(this, "[检测增强超级APP]--异常" + e.Message);
                MessageBox.Show("[检测增强超级APP]--异常" + e.Message);
            }
        }

        public override void Start()
        {
            try
            {
                // Order matters: the session is set before the table checks and the system-member
                // insert that use it, and the configs are read before the login and the handlers
                // that need them.
                session = ApiClient.GetSession(null, true);
                Config = PluginExtend.ReadConfig<Config>(this);
                // Cleared on every start so the flag only turns true after a login in this run.
                Config.signalSuccess = false;
                messageConfig = PluginExtend.ReadConfig<MessageConfig>(this);
                myOperatorInfo = new MyOperatorInfo();
                systemConfig = PluginExtend.ReadConfig<SystemConfig>(this);
                mysettings = new MySettings();
                dt = Api.Framework.Tools.Util.Read<Dictionary<string, object>>("插件-积分管理-配置");
                wxdt = Api.Framework.Tools.Util.Read<Dictionary<string, object>>("插件-用户裂变-配置");

                // Each of the three plugin tables is created only when it does not exist yet;
                // existing tables are left as they are, columns included.
                if (!ApiClient.GetSession(null, true).TableExist<fl_operator_info>())
                {
                    session.CreateTable<fl_operator_info>();
                }
                if (!session.TableExist<fl_dualuser_info>())
                {
                    session.CreateTable<fl_dualuser_info>();
                }
                if (!session.TableExist<fl_webdata_info>())
                {
                    session.CreateTable<fl_webdata_info>();
                }

                // Ensures a member row with id 99999 exists, the row that order recovery reply
                // 6000 binds orders to.
                insertWxid_systemToMemberInfo();


                // Automatic login runs only when both user and password are set; otherwise logined
                // keeps its current value and the client is not started here.
                if (!string.IsNullOrEmpty(Config.user) && !string.IsNullOrEmpty(Config.password))
                {
                    string _res = APIUrl.Login(Config.user, Config.password);
                    // Success is recognised only by this exact reply text; any other reply
                    // disposes the client and clears logined.
                    if (_res == "登录成功")
                    {
                        Config.signalSuccess = true;
                        PluginExtend.OnLog(this, "登录成功");
                        client.Start();
                        logined = true;
                    }
                    else
                    {
                        client.Dispose();
                        logined = false;
                        PluginExtend.OnLog(this, "自动登录失败，请手动登录");
                    }
                }

                // Handlers are subscribed after the login attempt whatever its result, since each
                // checks logined itself. An exception earlier in this try skips the subscriptions,
                // leaving the plugin without event handling until the next Start.
                SDK.ReciveIMEvent += SDK_ReciveIMEventAsync;
                SDK.OrderNoticeEvent += SDK_OrderNoticeEvent;
                SDK.MemberPointChangeEvent += SDK_MemberPointChangeEvent;
            }
            catch (Exception e)
            {
                PluginExtend.OnLog(this, e.Message);
            }
        }

        public override void ShowForm()
        {
            try
            {
                myMovePlugin();

                // Read again so the form sees settings saved since Start.
                systemConfig = PluginExtend.ReadConfig<SystemConfig>(this);
                // A closed form is disposed, so a new one is built around the same client;
                // otherwise the existing window is reused.
                if (mainForm == null || mainForm.IsDisposed)
                {
                    mainForm = new MainForm(this.client);
                    mainForm.Visible = true;
                    mainForm.Show();
                }
                mainForm.Visible = true;
                // Turning TopMost on and then off brings the window to the front without leaving
                // it always on top.
                mainForm.TopMost = true;
                mainForm.TopMost = false;

            }
            catch (Exception e)
            {
                PluginExtend.OnLog(this, e.Message);
            }
        }

        public override void Stop()
        {
            try
            {
                // Handlers are removed first so no event runs against the client or form while
                // they are torn down below.
                SDK.ReciveIMEvent -= SDK_ReciveIMEventAsync;
                SDK.OrderNoticeEvent -= SDK_OrderNoticeEvent;
                SDK.MemberPointChangeEvent -= SDK_MemberPointChangeEvent;

                logined = false;
                Client.myConnetPush = false;
                client.Close();


                if (mainForm != null)
                {
                    mainForm.CloseForm();
                    mainForm = null;
                }

                // Unsent API calls are written to fl_webdata_info on stop so that mysendAppData
                // can pick them up again after the next start; once written they leave the
                // in-memory queue. Both lists are read under the locks that addapilist and
                // adduuidlist take.
                lock (list_apiData)
                if(list_apiData.Count > 0)
                {
                    // All queued calls go into one multi-row INSERT; each item adds
                    // "(1,'json','time')," with the current time in the sortable "s" format.
                    StringBuilder sb = new StringBuilder("insert into fl_webdata_info (type,webdata,createddate) values");
                    foreach(GalmeRex.PostInfo.ReplyContentInfo item in list_apiData)
                    {

                        // Type 1 marks a resend-queue row and type 2 a uuid row, matching the
                        // filters in mysendAppData and myUuidInfo. Backslashes and single quotes
                        // are doubled so the JSON can sit inside a SQL string literal.
                        sb.Append("(1,'" + JsonConvert.SerializeObject(item).Replace("\\", "\\\\").Replace("'" ,"\'\'") + "' , '" + DateTime.Now.ToString("s") + "'),");
                    }
                    // The comma after the last row is dropped and a semicolon added; for two items
                    // the text ends "...(1,'a','t'),(1,'b','t');".
                    sb.Remove(sb.Length - 1, 1);
                    sb.Append(";");
                    try
                    {
                        session.ExcuteSQL(sb.ToString());
                        // The queue is cleared only after the insert succeeds; on failure the
                        // items stay in memory and the full SQL text is written to the host log.
                        list_apiData.Clear();
                    }
                    catch 
                    {
                        myOnLog("再送数据保存失败 sql=[" + sb + "]");
                    }
                }
                lock (list_uuidData)
                if (list_uuidData.Count > 0)
                {
                    // breturn marks that the next kept row must open a new INSERT header; saved
                    // turns false as soon as any batch fails.
                    bool breturn = true;
                    bool saved = true;

                    StringBuilder sb = new StringBuilder();
                    DateTime now_datetime = DateTime.Now;
                    foreach (GalmeRex.PostInfo.SaveUuidInfo item in list_uuidData)
                    {
                        if (breturn)
                        {
                            sb.Append("insert into fl_webdata_info (type,webdata,createddate) values");
                            breturn = false;
                        }
                        // Entries saved seven days or more before now fail this test and are not
                        // written; one added eight days ago is dropped here, yet still leaves
                        // memory when the list is cleared below.
                        if(item.savetime.AddDays(7) > now_datetime)
                        {
                            sb.Append("(2,'" + JsonConvert.SerializeObject(item).Replace("'", "\'\'") + "' , '" + DateTime.Now.ToString("s") + "'),");
                        }
                        // A batch is executed once the text passes 30000 characters; finally
                        // empties the builder and sets breturn, so the next kept item opens a
                        // fresh INSERT even when this batch failed.
                        if (sb.Length > 30000)
                        {
                            sb.Remove(sb.Length - 1, 1);
                            sb.Append(";");
                            try
                            {
                                session.ExcuteSQL(sb.ToString());
                            }
                            catch
                            {
                                saved = false;
                                myOnLog("uuid数据保存失败 sql=[" + sb + "]");
                            }
                            finally
                            {
                                sb.Clear();
                                breturn = true;
                            }
                        }
                    }
                    // Text longer than the header alone means at least one row is pending. When
                    // every item after the last header was too old, only the header is present and
                    // nothing runs; after a flush with no later items the builder is empty.
                    if (sb.Length > 61)//insert into fl_webdata_info (type,webdata,createddate) values 长度61
                    {
                        sb.Remove(sb.Length - 1, 1);
                        sb.Append(";");
                        try
                        {
                            session.ExcuteSQL(sb.ToString());
                        }
                        catch
                        {
                            saved = false;
                            myOnLog("uuid数据保存失败 sql=[" + sb + "]");
                        }
                    }
                    // The list is cleared only when every batch succeeded; after a partial failure
                    // all entries stay in memory, including those whose batch was already written.
                    if (saved) list_uuidData.Clear();
                }

            }
            catch (Exception e)
            {
                PluginExtend.OnLog(this, e.Message);
            }
        }

        /// <summary>
        /// 插件启动时插入wxid_system到个人信息表
        /// </summary>
        private void insertWxid_systemToMemberInfo()
        {
            try
            {
                List<fl_member_info> list = session.Find<fl_member_info>("select * from fl_member_info where id=99999");
                if (list != null && (list.Count > 0))
                {
                    return;
                }
            }
            catch(Exception e)
            {
                myOnLog("查询是否存在系统管理员数据失败---" + e.ToString());
            }
            try
            {
                string robot_name = ApiClient.GetSession(null, true).FindRobots(false).FirstOrDefault().name;

                // The system member gets id 99999, no inviter, zero points and the first robot's
                // name as a parameter; both timestamps are DateTime.Now.ToString() in the current
                // culture's format.
                string sql = "insert into fl_member_info(username,usernick,robot_type,buy_point,sum_point,rew_point,group_id,cur_point,id,inviter_id,status,ext_point,remark,robot_name,crt_time,upd_time)"
                + "VALUES('wxid_system','APP绑单',2,     0,        0,         0,        0,       0,     99999,   0,      0,    0,   '系统管理员', @robot_name,'" +
                System.DateTime.Now.ToString() + "','" +
                System.DateTime.Now.ToString() + "' )";
                session.ExcuteSQL(sql, new { robot_name = robot_name });
                myOnLog("-----插入system用户成功-------");
            }
            catch (Exception e)
            {
                myOnLog("插入system用户失败,失败原因：开启超级APP插件首次初始化,需要先登录机器人----------------" + e.ToString());
            }
        }

        /// <summary>
        /// 消息命令执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void SDK_ReciveIMEventAsync(object sender, ReciveIMEvent e)
        {
            if (!logined) return;
            string strComm = "";
            string errMsg = "";
            try
            {
                // The configured pattern is wrapped in ^( ), so the whole message must match one
                // alternative; with DownloadCommand "下载|app", the message "app" matches but
                // "app下载" does not.
                if (!string.IsNullOrEmpty(Config.DownloadCommand) && Regex.IsMatch(e.Message, "^(" + Config.DownloadCommand + ")$"))
                {//1、下载命令
                    strComm = "下载命令";
                    errMsg = "";
                    e.Cancel = true;
                    // A member already in fl_dualuser_info gets GenerationFailureTip and no new
                    // link is made.
                    if (isDoualUser(e.Username))
                    {
                        e.SendMessage(messageConfig.GenerationFailureTip, true);
                    }
                    else
                    {
                        // Three inviter levels above the sender. getUpperWxid returns "" when
                        // there is no inviter and also for "" input, so a short chain yields empty
                        // values for the missing levels.
                        string lev1UpperWxid = getUpperWxid(e.Username);
                        string lev2UpperWxid = getUpperWxid(lev1UpperWxid);
                        string lev3UpperWxid = getUpperWxid(lev2UpperWxid);
                        string _result = APIUrl.userRegist(string.Format("registerWxid={0}&lev1UpperWxid={1}&lev2UpperWxid={2}&lev3UpperWxid={3}&teamId={4}", e.Username, lev1UpperWxid, lev2UpperWxid, lev3UpperWxid, myOperatorInfo.teamId));
                        if (string.IsNullOrEmpty(_result))
                        {
                            e.SendMessage(messageConfig.GenerateFailureTip, true);
                            return;
                        }
                        // Parse throws on a reply that is not JSON, which ends in the 系统异常 reply.
                        // A missing or malformed clientWxIdlist leaves the list empty and is not
                        // treated as an error.
                        JObject res = JObject.Parse(_result);
                        List<string> list = new List<string>();
                        try
                        {
                            JArray jsonarray = res["clientWxIdlist"].Value<JArray>();
                            list = jsonarray.ToObject<List<string>>();
                        }
                        catch
                        {
                        }

                        // Each wxid returned by the server gets its member data uploaded; the
                        // first non-empty result is treated as an error, the failure tip is sent,
                        // and the method returns before the fl_dualuser_info row is written.
                        foreach (string wxid in list)
                        {
                            errMsg = putMemberInfo(wxid, getMember(wxid));
                            if (!string.IsNullOrEmpty(errMsg))
                            {
                                e.SendMessage(messageConfig.GenerateFailureTip, true);
                                return;
                            }
                        }

                        //推广链接变短链接
                        string shortUrl = await ApiClient.ShortURL(res["registUrl"].ToString());

                        // Snumber is the current maximum plus one, read through the derived table
                        // tmp so the insert can select from the table it writes; an empty table
                        // gives ifnull(null,0)+1 = 1, and a maximum of 41 gives 42.
                        string sql = "insert into fl_dualuser_info(Snumber,Account,Nick,userType,Remarks,state,Syntime,InvitationLinks,SynsecurityCode,`Explain`) "
                                + " VALUES ( (select snum from (select ifnull(max(snumber),0) + 1 as snum from fl_dualuser_info) tmp ),"
                                + "@account,"
                                + "@nick,'"
                                + e.ChatType.ToString() + "','"
                                + "','"
                                + "','"
                                + DateTime.Now.ToString() + "',"
                                + "@link,'"
                                + "xz-xitong" + "',"
                                + (int)explainType.软件注册 + ")";
                        // Username, nickname and short link go in as parameters with each null
                        // replaced by ""; userType is the chat type's name and Explain is the
                        // integer value of explainType.软件注册.
                        session.ExcuteSQL(sql, new { account = e.Username ?? "", nick = e.NickName ?? "", link = shortUrl ?? "" });

                        UserInfo userInfo = new UserInfo();
                        userInfo.wxid = e.Username;
                        userInfo.nickName = e.NickName;
                        userInfo.teamId = myOperatorInfo.teamId;
                        // The nickname is escaped with Uri.EscapeDataString before it enters the
                        // query string, and a null nickname is sent as ""; the reply of
                        // sendNickName is not checked.
                        APIUrl.sendNickName(string.Format("wxid={0}&nickName={1}&teamId={2}", userInfo.wxid, Uri.EscapeDataString(userInfo.nickName ?? ""), userInfo.teamId));

                        // The [APP推广链接] placeholder in the success tip is replaced by the short
                        // link, and AdditionalMarketingTip follows on a new line.
                        e.SendMessage(
                            messageConfig.GenerateSuccessTip.Replace("[APP推广链接]", shortUrl)
                                + "\n" + messageConfig.AdditionalMarketingTip
                            , true);
                    }
                }
                else if (!string.IsNullOrEmpty(Config.QueryHistory) && Regex.IsMatch(e.Message, "^(" + Config.QueryHistory + ")$"))
                {//2、查询历史
                    strComm = "查询历史";
                    if (isDoualUser(e.Username))
                    {
                        // isDoualUser has just found a row for this username, so datas[0] is
                        // expected to exist; the reply fills [同步时间] and [邀请链接] from that first
                        // row.
                        List<fl_dualuser_info> datas = session.Find<fl_dualuser_info>("select * from fl_dualuser_info where Account = @account", new { account = e.Username });
                        e.SendMessage(messageConfig.HistorySuccessTip.Replace("[同步时间]", datas[0].Syntime).Replace("[邀请链接]", datas[0].InvitationLinks), true);
                    }
                    else
                    {
                        e.SendMessage(messageConfig.HistoryFailureTip, true);
                    }

                }
                else if (e.Message.StartsWith("xzks-"))
                {//3、同步码
                    // A sync code is any message starting with "xzks-"; the whole message, prefix
                    // included, is sent as the code.
                    strComm = "同步码";
                    // A non-empty Syntime means the user has synced before; an empty result covers
                    // no row, an empty Syntime and a failed lookup, and all three go on to check
                    // the code.
                    string syntime = getDoualUserSyntime(e.Username);
                    if (!string.IsNullOrEmpty(syntime))
                    {
                        e.SendMessage(messageConfig.SynchronizationFailureTip.Replace("[失败原因]", "您已经在" + syntime + ",同步过数据,无需重复同步哦!"), true);
                    }
                    else
                    {
                        string mes = "";
                        // On false, mes carries the server's reason, which is put into the [失败原因]
                        // placeholder.
                        if (APIUrl.isCodeUseful(myOperatorInfo.teamId, e.Message, out mes))
                        {
                            // With isByCode true, putMemberInfo first calls
                            // softwareToappSyncByCode; a non-empty reply from that or a later
                            // upload is shown as the failure reason and no row is written.
                            errMsg = putMemberInfo(e.Username, getMember(e.Username), true, e.Message);
                            if (!string.IsNullOrEmpty(errMsg))
                            {
                                e.SendMessage(messageConfig.SynchronizationFailureTip.Replace("[失败原因]", errMsg), true);
                                return;
                            }
                            // Unlike the download branch, InvitationLinks stays empty,
                            // SynsecurityCode holds the code message, and Explain is
                            // explainType.app注册.
                            string sql = "insert into fl_dualuser_info(Snumber,Account,Nick,userType,Remarks,state,Syntime,InvitationLinks,SynsecurityCode,`Explain`) "
                                    + " VALUES ( (select ifnull(max(snumber),0) + 1 from fl_dualuser_info),"
                                    + "@account,"
                                    + "@nick,'"
                                    + e.ChatType.ToString() + "','"
                                    + "','"
                                    + "','"
                                    + DateTime.Now.ToString() + "','"
                                    + "',"
                                    + "@code,"
                                    + (int)explainType.app注册 + ")";
                            session.ExcuteSQL(sql, new { account = e.Username ?? "", nick = e.NickName ?? "", code = e.Message ?? "" });
                            e.SendMessage(messageConfig.SynchronizationSuccessTip, true);
                        }
                        else
                        {
                            e.SendMessage(messageConfig.SynchronizationFailureTip.Replace("[失败原因]", mes), true);
                        }
                    }
                }
                else if (Regex.IsMatch(e.Message, dt["Exchange_CMD"].ToString()))//提现
                {
                    // The Exchange_CMD pattern is not anchored, so it matches anywhere in the
                    // message. For an unlocked dual user the server's withdrawable amount is
                    // fetched, and "-999" is taken as a failed request that leaves the local
                    // balance untouched.
                    if (isDoualUser(e.Username))
                    {
                        if (!tiXianLock.Contains(e.Username))
                        {
                            string str_canDraw = APIUrl.getcanDraw(string.Format("wxid={0}&teamId={1}", e.Username, myOperatorInfo.teamId));
                            if (str_canDraw.Equals("-999"))//接口请求异常
                            {
                                e.Cancel = false;
                            }
                            else
                            {//比较AppCanDraw数值与ecapip可提现数值
                                try
                                {
                                    // The server amount is rounded to two places and compared with
                                    // cur_point; when they differ, cur_point is overwritten and a
                                    // fl_point_hist row records the change. Example: local 10.5
                                    // and server "8.456" give canDraw 8.46, changeMoney about
                                    // -2.04, before_point 10.5 and after_point 8.46.
                                    double canDraw = Math.Round(double.Parse(str_canDraw), 2);
                                    fl_member_info member = ModelExtend.FindMemberinfo(session, e);
                                    if (member.cur_point != canDraw)//数值不相等
                                    {
                                        //修改AppCanDraw数值
                                        double before_point = member.cur_point;
                                        double changeMoney = canDraw - member.cur_point;
                                        // rid is the largest fl_robot_info id carrying the
                                        // member's robot name, or 0 when none matches.
                                        ApiClient.GetSession(null, true).ExcuteSQL("update fl_member_info set cur_point = " + canDraw + "  where username = @username", new { username = e.Username });
                                        ApiClient.GetSession(null, true).ExcuteSQL("insert into fl_point_hist(uid,point,type,message,crt_time,after_point,before_point,rid) " +
                                        "values(" + member.id + "," + changeMoney + ",'人为修改',@message," +
                                        "'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff") + "'," + canDraw + "," + before_point + "," +
                                        "(select ifnull(max(id),0) from fl_robot_info where name = @robot_name))",
                                        new { message = member.usernick + ",【系统操作】同步服务端用户提现数据！", robot_name = member.robot_name ?? "" });
                                    }
                                    e.Cancel = false;
                                }
                                catch
                                {
                                    // In the withdraw branch a failure to parse, find or update
                                    // sets Cancel to true; the balance branch below sets it false
                                    // in the same case.
                                    e.Cancel = true;
                                }
                            }
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else {
                        // Members not in fl_dualuser_info get Cancel false with no server call.
                        e.Cancel = false;
                    }
                }
                else if (Regex.IsMatch(e.Message, dt["CheckUserPoint_CMD"].ToString()))//查询
                {
                    // Same steps as the withdraw branch, with a balance message in the history row
                    // and Cancel left false when the sync throws.
                    if (isDoualUser(e.Username))
                    {
                        if (!tiXianLock.Contains(e.Username))
                        {
                            string str_canDraw = APIUrl.getcanDraw(string.Format("wxid={0}&teamId={1}", e.Username, myOperatorInfo.teamId));
                            if (str_canDraw.Equals("-999"))//接口请求异常
                            {
                                e.Cancel = false;
                            }
                            else
                            {//比较AppCanDraw数值与ecapip可提现数值
                                try
                                {
                                    double canDraw = Math.Round(double.Parse(str_canDraw), 2);
                                    fl_member_info member = ModelExtend.FindMemberinfo(session, e);
                                    if (member.cur_point != canDraw)//数值不相等
                                    {
                                        //修改AppCanDraw数值
                                        double before_point = member.cur_point;
                                        double changeMoney = canDraw - member.cur_point;
                                        ApiClient.GetSession(null, true).ExcuteSQL("update fl_member_info set cur_point = " + canDraw + "  where username = @username", new { username = e.Username });
                                        ApiClient.GetSession(null, true).ExcuteSQL("insert into fl_point_hist(uid,point,type,message,crt_time,after_point,before_point,rid) " +
                                        "values(" + member.id + "," + changeMoney + ",'人为修改',@message," +
                                        "'" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fffffff") + "'," + canDraw + "," + before_point + "," +
                                        "(select ifnull(max(id),0) from fl_robot_info where name = @robot_name))",
                                        new { message = member.usernick + ",【系统操作】同步服务端用户余额数据！", robot_name = member.robot_name ?? "" });
                                    }
                                    e.Cancel = false;
                                }
                                catch
                                {
                                    e.Cancel = false;
                                }
                            }
                        }
                        else
                        {
                            e.Cancel = true;
                        }
                    }
                    else
                    {
                        e.Cancel = false;
                    }
                }
                else if (Regex.IsMatch(e.Message.Replace("-", ""), @"^(\d{11,22})$"))
                {
                    int cancel159 = 0;
                    string orderId = e.Message;
                    bool isPass = false;
                    try
                    {
                        // An order in fl_order_alimama counts as handled when any of its rows has
                        // db_userid above zero; otherwise the server's orderfindmiss reply
                        // decides.
                        List<fl_order_alimama> list_order_alimama = session.Find<fl_order_alimama>("select * from fl_order_alimama where trade_parent_id = '" + orderId + "'");
                        if (list_order_alimama != null && list_order_alimama.Count > 0)
                        {
                            foreach (fl_order_alimama order in list_order_alimama)
                            {
                                if (order.db_userid > 0)
                                {
                                    isPass = true;
                                    break;
                                }
                            }
                            if (!isPass)
                            {
                                string orderfindmiss = APIUrl.orderfindmiss("orderId=" + orderId + "&platform=0&uid=" + e.Username + "&teamId=" + myOperatorInfo.teamId);
                                logJournal.Write("-------isPass----" + isPass.ToString() + "---------orderfindmiss-----" + orderfindmiss);
                                // 6000 binds the order rows to the system member 99999, 6001 only
                                // marks the order handled, 6002 uploads the first row in the
                                // single-order form, and 159 replies that recovery is too
                                // frequent. Any other reply, or no matching row, leaves isPass
                                // false so the fl_order_jingdong check runs.
                                switch (orderfindmiss)
                                {
                                    case "6000":
                                        session.ExcuteSQL("update fl_order_alimama set db_userid = 99999 where trade_parent_id = '" + orderId + "'");
                                        isPass = true;
                                        break;
                                    case "6001":
                                        isPass = true;
                                        break;
                                    case "6002":
                                        APIUrl.SendOrder(getPostString(CpsType.淘宝, list_order_alimama[0], e.Username, false));
                                        isPass = true;
                                        break;
                                    case "159":
                                        isPass = true;
                                        e.SendMessage("订单找回提交过于频繁,请稍后重试", true);
                                        e.Cancel = true;
                                        cancel159 = 1;
                                        break;
                                }
                            }
                        }
                    }
                    catch
                    { }
                    // Exceptions from the first table are ignored, so a failed lookup there still
                    // lets the second table be checked.
                    if (!isPass)
                    {
                        try
                        {
                            // Here orderId is compared unquoted, as a number, against
                            // fl_order_jingdong; replies are handled as above with platform 2 in
                            // the request.
                            List<fl_order_jingdong> list_order_jingdong = session.Find<fl_order_jingdong>("select * from fl_order_jingdong where orderId = " + orderId);
                            if (list_order_jingdong != null && list_order_jingdong.Count > 0)
                            {
                                foreach (fl_order_jingdong order in list_order_jingdong)
                                {
                                    if (order.db_userid > 0)
                                    {
                                        isPass = true;
                                        break;
                                    }
                                }
                                if (!isPass)
                                {
                                    string orderfindmiss = APIUrl.orderfindmiss("orderId=" + orderId + "&platform=2&uid=" + e.Username + "&teamId=" + myOperatorInfo.teamId);
                                    switch (orderfindmiss)
                                    {
                                        case "6000":
                                            session.ExcuteSQL("update fl_order_jingdong set db_userid = 99999 where orderId = " + orderId);
                                            isPass = true;
                                            break;
                                        case "6001":
                                            isPass = true;
                                            break;
                                        case "6002":
                                            APIUrl.SendOrder(getPostString(CpsType.京东, list_order_jingdong[0], e.Username, false));
                                            isPass = true;
                                            break;
                                        case "159":
                                            isPass = true;
                                            e.SendMessage("订单找回提交过于频繁,请稍后重试", true);
                                            e.Cancel = true;
                                            cancel159 = 1;
                                            break;
                                    }
                                }
                            }
                        }
                        catch
                        { }
                    }
                    // Cancel is reset to false here, overriding the true set by a 159 reply, and
                    // set back to true only when cancel159 was recorded.
                    e.Cancel = false;
                    if (cancel159 == 1)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The reply carries the command label, the exception message and the stack trace;
                // strComm stays empty for branches that never set it.
                e.SendMessage("系统异常(" + strComm + ")\n" + ex.Message + ex.StackTrace, true);
                return;
            }
        }

        /// <summary>
        /// 查看'Explain'字段是否存在于fl_dualuser_info表
        /// </summary>
        private bool IfExplainFildExist()
        {
            try
            {
                List<fl_dualuser_info> dataList = session.Find<fl_dualuser_info>("select * from fl_dualuser_info where Explain = 0");
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// 替换'Explain'字段
        /// </summary>
        private void ReplaceExplainField()
        {
            // Rebuilds fl_dualuser_info from the current model: rename the table, create it fresh,
            // copy the ten listed columns across, then drop the old copy. A failure at any step is
            // only logged and the steps already done stay done.
            try
            {
                session.ExcuteSQL("ALTER TABLE fl_dualuser_info RENAME TO fl_dualuser_info_old");
                session.CreateTable<fl_dualuser_info>();
                session.ExcuteSQL("insert into fl_dualuser_info select Snumber,Account,Nick,userType,Remarks,state,Syntime,InvitationLinks,SynsecurityCode,`Explain` from fl_dualuser_info_old");
                session.ExcuteSQL("drop table fl_dualuser_info_old");
            }
            catch (Exception e)
            {
                myOnLog("当前为fl_dualuser_info新表，无需替换字段，可忽视该异常信息" + e.ToString());
            }
        }

        /// <summary>
        /// 订单事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SDK_OrderNoticeEvent(object sender, OrderNoticeEvent e)
        {
            if (!logined)
            {
                return;
            }
            if (isDoualUser(e.Member.username))
            {
                if (e.OrderNoticeType == OrderNoticeType.订单成功)
                {
                    //调用上传订单接口
                    string postData = getPostString(e.ChatType, e.Order, e.Member.username, false);
                    if (!string.IsNullOrEmpty(postData))
                    {
                        APIUrl.SendOrder(postData);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards a member's point change to the server when it can be classified and the member
        /// is a dual user. getReasonCode is tried first and getTbAndJdReasonCode only when it
        /// returns false; if both return false the change is dropped. Before the money update the
        /// member's group name and lock state go to sendMemberLockInfo, and every exception is
        /// written only to logJournal.
        /// </summary>
        private void SDK_MemberPointChangeEvent(object sender, MemberPointChangeEvent e)
        {
            try {
                logJournal.Write("-----进入方法SDK_MemberPointChangeEvent----------");
                if (!logined)
                {
                    return;
                }
                string platform = null;//pdd:拼多多   tb:淘宝    jd:京东  
                if (Regex.IsMatch(e.Point.message, "拼多多"))
                {
                    platform = "pdd";
                }
                else if (Regex.IsMatch(e.Point.message, "淘宝"))
                {
                    platform = "tb";
                }
                else if (Regex.IsMatch(e.Point.message, "京东"))
                {
                    platform = "jd";
                }


                // uid is the member id in fl_member_info; a non-positive or unknown id gives "",
                // which isDoualUser rejects below.
                string wxid = getWxId(e.Point.uid);

                int reasonCode;

                bool tbAndJdBool = false;
                // getReasonCode returns true for most types, unknown ones included with code 22,
                // so the second classifier only sees 消费补贴, 提成奖励 and 维权扣除 entries whose wording the
                // first did not match.
                if (!getReasonCode(e.Point.type, e.Point.message, out reasonCode))
                {
                    if (!getTbAndJdReasonCode(e.Point.type, e.Point.message, out reasonCode, out tbAndJdBool))
                    {
                        logJournal.Write("-----getTbAndJdReasonCode返回为false----返回----");
                        return;
                    }
                }

                logJournal.Write("--------获取到的wxid为--------------" + wxid);
                logJournal.Write("-----getTbAndJdReasonCode返回的tbAndJdBool为-------" + tbAndJdBool.ToString());
                if (!isDoualUser(wxid))
                {
                    logJournal.Write("===e.point.uid为===" + e.Point.uid + "===通过它获取到的wxid为====" + wxid + "----该wxid不为双端用户---返回---");
                    return;
                }


                // Codes 0 to 3 are the level 1 to 3 and maintenance commission codes from the
                // classifiers; for them the dual-user lookup is repeated, with the same outcome
                // unless the table changed in between.
                if (reasonCode >= 0 && reasonCode <= 3)
                {
                    logJournal.Write("------reasonCode大于等于0且小于等于3----二次判断是否符合淘宝京东拼多多类型");
                    if (!isDoualUser(wxid))
                    {
                        logJournal.Write("------wxid为" + wxid + "---------他不为双端用户， 返回，不再做处理-------------");
                        return;
                    }
                    logJournal.Write("------该wxid为双端用户，需要向服务器发送提成信息");
                }

                //费用提成说明：1---对服务器发送的消息里面，【备注信息】字段用的是Point.message,为了客户端可以看得懂，用Point.type
                GalmeRex.PostInfo.softwareUsermoneyUpdate.Data Data = new GalmeRex.PostInfo.softwareUsermoneyUpdate.Data();
                // getMember returns a blank member when no row matches, and its default fields
                // then feed the lock state and group name.
                fl_member_info fl_member_info = getMember(wxid);
                int lev_lock = 0;
                // lev_lock is 1 only when ignore_group_update equals SwitchType.开, otherwise 0.
                if (SwitchType.开.Equals(fl_member_info.ignore_group_update))
                {
                    lev_lock = 1;//开
                }
                else
                {
                    lev_lock = 0;//关
                }
                string levName = getGroupName(fl_member_info.group_id);
                APIUrl.sendMemberLockInfo(string.Format("wxid={0}&levName={1}&teamId={2}&lev_lock={3}", wxid, levName, myOperatorInfo.teamId, lev_lock));
                // The payload carries the signed point delta, the code as text and reasonStr as
                // "[type]message", for example "[提成奖励]" followed by the message; account and
                // teamId both come from myOperatorInfo.teamId.
                Data.changeMoney = e.Point.point;
                Data.reasonCode = reasonCode.ToString();
                Data.reasonStr = "[" + e.Point.type + "]" + e.Point.message;
                Data.teamId = myOperatorInfo.teamId;
                Data.wxId = wxid;
                GalmeRex.PostInfo.softwareUsermoneyUpdate.Root PostData = new GalmeRex.PostInfo.softwareUsermoneyUpdate.Root();
                PostData.account = myOperatorInfo.teamId;
                PostData.data = Data;

                _myOnLog("-------UsermoneyUpdate.PostData------------" + Newtonsoft.Json.JsonConvert.SerializeObject(PostData));
                // The payload is serialized once for the host log and again for the request; the
                // server's reply is not examined.
                APIUrl.UsermoneyUpdate(Newtonsoft.Json.JsonConvert.SerializeObject(PostData));
            }
            catch (Exception ex) {
                logJournal.Write("=======SDK_MemberPointChangeEvent进入异常，异常信息ex为=============" + ex.StackTrace.ToString() + "--------" + ex.ToString());
            }

        }
        /// <summary>
        /// First fl_dualuser_info row for the username, or null when there is none; a null username
        /// is matched as "".
        /// </summary>
        public static fl_dualuser_info getDualUserInfo(string username)
        {
            List<fl_dualuser_info> dataList = ApiClient.GetSession(null, true).Find<fl_dualuser_info>("select * from fl_dualuser_info where Account = @account", new { account = username ?? "" });
            if (dataList != null && dataList.Count > 0)
            {
                return dataList[0];
            }
            return null;
        }
        /// <summary>
        /// When this plugin's Level is not 2, it is passed together with the first plugin whose
        /// Level is 1 to PluginClient.MovePlugin; nothing happens when no plugin has Level 1.
        /// </summary>
        public void myMovePlugin()
        {
            if (Level != 2)
            {
                foreach (Plugin item in PluginClient.Plugins)
                {
                    if (item.Level == 1)
                    {
                        PluginClient.MovePlugin(this, item);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes to the host log under this plugin; bound to the static _myOnLog in the
        /// constructor.
        /// </summary>
        public void myOnLog(string msg)
        {
            PluginExtend.OnLog(this, msg);
        }
        /// <summary>
        /// Maps a point-history type and message to a reason code by substring tests. It returns
        /// false only for 消费补贴, 提成奖励 and 维权扣除 entries whose message lacks a wording tested here,
        /// which sends the caller on to getTbAndJdReasonCode; every other type returns true,
        /// unknown types with code 22.
        /// </summary>
        public bool getReasonCode(string type, string message, out int reasonCode)
        {
            logJournal.Write("-----进入getReasonCode----type为-----" + type + "-----message为----" + message);
            bool result = true;
            reasonCode = 22;
            //条件顺序很重要，不能轻易修改
            switch (type)
            {
                case "人为修改":
                    if (Regex.IsMatch(message, "手动修改积分"))
                    {
                        reasonCode = 15;
                    }
                    else
                    {
                        reasonCode = 22;
                    }
                    break;
                // The two-keyword tests are ordered: 推荐新人 with 首单奖励 is checked before ^新人 with
                // 首单奖励, so a referral first-order message gets 14 while "新人首单奖励" gets 10. 新人赠送积分
                // is tested before both and wins over them.
                case "其他奖励":
                    if (Regex.IsMatch(message, "新人赠送积分"))
                    {
                        reasonCode = 6;
                    }
                    else if (Regex.IsMatch(message, "推荐新人") && Regex.IsMatch(message, "首单奖励"))
                    {
                        reasonCode = 14;
                    }
                    else if (Regex.IsMatch(message, "签到积分奖励"))
                    {
                        reasonCode = 13;
                    }
                    else if (Regex.IsMatch(message, "推荐新人") && Regex.IsMatch(message, "奖励积分"))
                    {
                        reasonCode = 4;
                    }
                    else if (Regex.IsMatch(message, "^新人") && Regex.IsMatch(message, "首单奖励"))
                    {
                        reasonCode = 10;
                    }
                    else if (Regex.IsMatch(message, "抢红包"))
                    {
                        reasonCode = 5;
                    }
                    else
                    {
                        reasonCode = 22;
                    }
                    break;
                case "提现扣除":
                    if (Regex.IsMatch(message, "提现扣除"))
                    {
                        reasonCode = 20;
                    }
                    else
                    {
                        reasonCode = 22;
                    }
                    break;
                case "消费补贴":
                    if (Regex.IsMatch(message, "拼多多购买"))
                    {
                        reasonCode = 12;
                    }
                    else
                    {
                        reasonCode = 22;
                        result = false;
                    }
                    break;
                case "退回积分":
                    if (Regex.IsMatch(message, "退回兑换"))
                    {
                        reasonCode = 23;
                    }
                    else
                    {
                        reasonCode = 22;
                    }
                    break;
                case "提成奖励":
                    if (Regex.IsMatch(message, "拼多多购物1级提成"))
                    {
                        reasonCode = 0;
                    }
                    else if (Regex.IsMatch(message, "拼多多购物2级提成"))
                    {
                        reasonCode = 1;
                    }
                    else if (Regex.IsMatch(message, "拼多多购物3级提成"))
                    {
                        reasonCode = 2;
                    }
                    else if (Regex.IsMatch(message, "拼多多维护提成"))
                    {
                        reasonCode = 3;
                    }
                    else
                    {
                        reasonCode = 22;
                        result = false;
                    }
                    break;
                // Reversals use the same codes as the commissions they undo, plus 12 for a
                // reversed purchase subsidy.
                case "维权扣除":
                    if (Regex.IsMatch(message, "拼多多购物1级提成"))
                    {
                        reasonCode = 0;
                    }
                    else if (Regex.IsMatch(message, "拼多多购物2级提成"))
                    {
                        reasonCode = 1;
                    }
                    else if (Regex.IsMatch(message, "拼多多购物3级提成"))
                    {
                        reasonCode = 2;
                    }
                    else if (Regex.IsMatch(message, "拼多多维护提成"))
                    {
                        reasonCode = 3;
                    }
                    else if (Regex.IsMatch(message, "拼多多购买"))
                    {
                        reasonCode = 12;
                    }
                    else
                    {
                        reasonCode = 22;
                        result = false;
                    }
                    break;
                default:
                    reasonCode = 22; break;
            }
            logJournal.Write("-----getReasonCode返回的result为----" + result.ToString() + "--------返回的reasonCode为------" + reasonCode + "(经判断，该上级提成不为拼多多，属于淘宝或京东，按照非拼多多方式继续判断)" );
            return result;
        }

        /// <summary>
        /// Variant of getReasonCode that recognises all three platform wordings in one pass and
        /// returns 888 for a 消费补贴 message without 拼多多购买; result turns false in the same three
        /// types.
        /// </summary>
        public bool getReasonCodeNew(string type, string message, out int reasonCode)
        {
            logJournal.Write("-----进入getReasonCodeNew----type为-----" + type + "-----message为----" + message);
            bool result = true;
            reasonCode = 22;
            //条件顺序很重要，不能轻易修改
            switch (type)
            {
                case "人为修改":
                    if (Regex.IsMatch(message, "手动修改积分"))
                    {
                        reasonCode = 15;
                    }
                    else
                    {
                        reasonCode = 22;
                    }
                    break;
                case "其他奖励":
                    if (Regex.IsMatch(message, "新人赠送积分"))
                    {
                        reasonCode = 6;
                    }
                    else if (Regex.IsMatch(message, "推荐新人") && Regex.IsMatch(message, "首单奖励"))
                    {
                        reasonCode = 14;
                    }
                    else if (Regex.IsMatch(message, "签到积分奖励"))
                    {
                        reasonCode = 13;
                    }
                    else if (Regex.IsMatch(message, "推荐新人") && Regex.IsMatch(message, "奖励积分"))
                    {
                        reasonCode = 4;
                    }
                    else if (Regex.IsMatch(message, "^新人") && Regex.IsMatch(message, "首单奖励"))
                    {
                        reasonCode = 10;
                    }
                    else if (Regex.IsMatch(message, "抢红包"))
                    {
                        reasonCode = 5;
                    }
                    else
                    {
                        reasonCode = 22;
                    }
                    break;
                case "提现扣除":
                    if (Regex.IsMatch(message, "提现扣除"))
                    {
                        reasonCode = 20;
                    }
                    else
                    {
                        reasonCode = 22;
                    }
                    break;
                case "消费补贴":
                    if (Regex.IsMatch(message, "拼多多购买"))
                    {
                        reasonCode = 12;
                    }
                    else
                    {
                        reasonCode = 888;//消费补贴 非拼多多订单返回888
                        result = false;
                    }
                    break;
                case "退回积分":
                    if (Regex.IsMatch(message, "退回兑换"))
                    {
                        reasonCode = 23;
                    }
                    else
                    {
                        reasonCode = 22;
                    }
                    break;
                case "提成奖励":
                    if (Regex.IsMatch(message, "拼多多购物1级提成") || Regex.IsMatch(message, "淘宝购物1级提成") || Regex.IsMatch(message, "京东购物1级提成")) { reasonCode = 0; }
                    else if (Regex.IsMatch(message, "拼多多购物2级提成") || Regex.IsMatch(message, "淘宝购物2级提成") || Regex.IsMatch(message, "京东购物2级提成")) { reasonCode = 1; }
                    else if (Regex.IsMatch(message, "拼多多购物3级提成") || Regex.IsMatch(message, "淘宝购物3级提成") || Regex.IsMatch(message, "京东购物3级提成")) { reasonCode = 2; }
                    else if (Regex.IsMatch(message, "拼多多维护提成") || Regex.IsMatch(message, "淘宝维护提成") || Regex.IsMatch(message, "京东维护提成")) { reasonCode = 3; }
                    else
                    {
                        reasonCode = 22;
                        result = false;
                    }
                    break;
                case "维权扣除":
                    if (Regex.IsMatch(message, "拼多多购物1级提成") || Regex.IsMatch(message, "淘宝购物1级提成") || Regex.IsMatch(message, "京东购物1级提成")) { reasonCode = 0; }
                    else if (Regex.IsMatch(message, "拼多多购物2级提成") || Regex.IsMatch(message, "淘宝购物2级提成") || Regex.IsMatch(message, "京东购物2级提成")) { reasonCode = 1; }
                    else if (Regex.IsMatch(message, "拼多多购物3级提成") || Regex.IsMatch(message, "淘宝购物3级提成") || Regex.IsMatch(message, "京东购物3级提成")) { reasonCode = 2; }
                    else if (Regex.IsMatch(message, "拼多多维护提成") || Regex.IsMatch(message, "淘宝维护提成") || Regex.IsMatch(message, "京东维护提成")) { reasonCode = 3; }
                    else if (Regex.IsMatch(message, "拼多多购买")) { reasonCode = 12; }
                    else
                    {
                        reasonCode = 22;
                        result = false;
                    }
                    break;
                default:
                    reasonCode = 22; break;
            }
            logJournal.Write("----getTbAndJdReasonCode返回的------result为-------" + result.ToString() + "-----reasonCode为-----" + reasonCode + "----------(符合淘宝京东拼多多上级提成给双端用户加钱，继续下一步做下级是否双端用户判断)");
            return result;
        }


        /// <summary>
        /// Second classifier for the wordings getReasonCode does not test; tbAndJdBool is true
        /// exactly when a wording matched, and both out values are assigned on every path. The
        /// default case keeps result true with code 22, but SDK_MemberPointChangeEvent reaches this
        /// method only for the three listed types.
        /// </summary>
        public bool getTbAndJdReasonCode(string type, string message, out int reasonCode, out bool tbAndJdBool)
        {
            logJournal.Write("-----进入getTbAndJdReasonCode---参数type为-----" + type + "-----message为------" + message);
            bool result = true;
            reasonCode = 22;
            //条件顺序很重要，不能轻易修改
            switch (type)
            {

                case "消费补贴":
                    // Purchase subsidies with these wordings get the same code 12 that
                    // getReasonCode gives its own wording.
                    if (Regex.IsMatch(message, "淘宝购买") || Regex.IsMatch(message, "京东购买"))
                    {
                        tbAndJdBool = true;
                        reasonCode = 12;
                    }
                    else
                    {
                        tbAndJdBool = false;
                        reasonCode = 22;
                        result = false;
                    }
                    break;
                case "提成奖励":
                    if (Regex.IsMatch(message, "淘宝购物1级提成") || Regex.IsMatch(message, "京东购物1级提成"))
                    {
                        tbAndJdBool = true;
                        reasonCode = 0;
                    }
                    else if (Regex.IsMatch(message, "淘宝购物2级提成") || Regex.IsMatch(message, "京东购物2级提成"))
                    {
                        tbAndJdBool = true;
                        reasonCode = 1;
                    }
                    else if (Regex.IsMatch(message, "淘宝购物3级提成") || Regex.IsMatch(message, "京东购物3级提成"))
                    {
                        tbAndJdBool = true;
                        reasonCode = 2;
                    }
                    else if (Regex.IsMatch(message, "淘宝维护提成") || Regex.IsMatch(message, "京东维护提成"))
                    {
                        tbAndJdBool = true;
                        reasonCode = 3;
                    }
                    else
                    {
                        tbAndJdBool = false;
                        reasonCode = 22;
                        result = false;
                    }
                    break;
                case "维权扣除":
                    if (Regex.IsMatch(message, "淘宝购物1级提成") || Regex.IsMatch(message, "京东购物1级提成"))
                    {
                        tbAndJdBool = true;
                        reasonCode = 0;
                    }
                    else if (Regex.IsMatch(message, "淘宝购物2级提成") || Regex.IsMatch(message, "京东购物2级提成"))
                    {
                        tbAndJdBool = true;
                        reasonCode = 1;
                    }
                    else if (Regex.IsMatch(message, "淘宝购物3级提成") || Regex.IsMatch(message, "京东购物3级提成"))
                    {
                        tbAndJdBool = true;
                        reasonCode = 2;
                    }
                    else if (Regex.IsMatch(message, "淘宝维护提成") || Regex.IsMatch(message, "京东维护提成"))
                    {
                        tbAndJdBool = true;
                        reasonCode = 3;
                    }
                    else
                    {
                        tbAndJdBool = false;
                        reasonCode = 22;
                        result = false;
                    }
                    break;
                default:
                    tbAndJdBool = false;
                    reasonCode = 22;
                    break;
            }
            logJournal.Write("----getTbAndJdReasonCode返回的------result为-------" + result.ToString() + "-----reasonCode为-----" + reasonCode + "----tbAndJdBool为------" + tbAndJdBool.ToString() + "(符合淘宝或京东上级提成给双端用户加钱，继续下一步做下级是否双端用户判断)");
            return result;
        }
        /// <summary>
        /// True when fl_dualuser_info has a row for the username; null or empty input and query
        /// errors both give false, the error being logged.
        /// </summary>
        private bool isDoualUser(string user)
        {
            logJournal.Write("-----isDoualUser方法传进来的user为---------" + user);
            if (string.IsNullOrEmpty(user))
            {
                logJournal.Write("------isDoualUser方法的参数 user为空-------------");
                return false;
            }

            try
            {
                DataTable dt = ApiClient.GetSession(null, true).FindTable("select * from fl_dualuser_info where Account = @account", new { account = user });
                if (dt != null && dt.Rows.Count > 0)
                {
                    logJournal.Write("----能获取到双端用户信息，该用户为双端用户，返回true----------");
                    return true;
                }
                logJournal.Write("----获取不到双端用户信息，该用户不为双端用户，返回false----------");

                return false;
            }
            catch(Exception ex)
            {
                logJournal.Write("----isDoualUser判断是否为双端用户查表异常-----异常信息ex为------"+ex.StackTrace.ToString() +"-------------" + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// First Syntime for the user, or "" when no row exists or the query fails; a row whose
        /// Syntime is empty also gives "".
        /// </summary>
        private string getDoualUserSyntime(string user)
        {
            try
            {
                List<fl_dualuser_info> list = session.Find<fl_dualuser_info>("select * from fl_dualuser_info where Account = @account", new { account = user ?? "" });
                if (list != null && list.Count > 0)
                {
                    return list[0].Syntime;
                }
                return "";
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 获取发送数据的json
        /// </summary>
        /// <param name="isAuto">为false时，主动上传单个</param>
        /// <returns></returns>
        private string getPostString(CpsType cpsType, object order, string userId, bool isAuto)
        {
            switch (cpsType)
            {
                case CpsType.淘宝:
                    return getAliOrder(order as fl_order_alimama, userId, isAuto);

                case CpsType.京东:
                    return getJdOrder(order as fl_order_jingdong, userId, isAuto);
                case CpsType.拼多多:
                    return "";

                default:
                    return "";
            }
        }

        /// <summary>
        /// 获取淘宝json
        /// </summary>
        /// <param name="order"></param>
        /// <param name="userId"></param>
        /// <param name="isAuto"></param>
        /// <returns></returns>
        private string getAliOrder(fl_order_alimama order, string userId, bool isAuto = false)
        {
            // In automatic mode only orders in OrderStatus.已结算 produce data; any other order
            // yields "".
            if (isAuto && order.db_status != OrderStatus.已结算)
            {
                return "";
            }

            // Automatic mode builds a softToAppOrders batch with the three upline wxids and
            // commission shares; manual mode sends the smaller ordersUpdateJson with identifiers
            // and freeze end time only.
            if (isAuto)
            {
                string dl = getUpperWxid(userId);
                string sl = getUpperWxid(dl);
                string fl = getUpperWxid(sl);

                //orders
                List<GalmeRex.PostInfo.softToAppOrders.DataItem> dataList = new List<GalmeRex.PostInfo.softToAppOrders.DataItem>();
                GalmeRex.PostInfo.softToAppOrders.DataItem item = new GalmeRex.PostInfo.softToAppOrders.DataItem();
                item.createTime = getDateTime(order.create_time);
                item.freezeEndTime = getDateTime(order.db_endtime);
                item.goodsId = order.num_iid;
                // db_point must hold JSON, or Parse throws and the exception reaches the caller;
                // each award key that is missing or not numeric yields 0 through jsonToDouble.
                JObject jo = JObject.Parse(order.db_point);
                item.masterCommision = jsonToDouble(jo, "AwardCreate");
                item.masterId = getMasterWxid(order.msg_groupid);
                item.orderId = order.trade_id;
                item.orderPlatForm = 0;
                item.parentId = order.trade_parent_id;
                item.platform = 0;
                item.teamId = myOperatorInfo.teamId;
                item.user1Commision = jsonToDouble(jo, "AwardOne");
                item.user1Id = dl;
                item.user2Commision = jsonToDouble(jo, "AwardTwo");
                item.user2Id = sl;
                item.user3Commision = jsonToDouble(jo, "AwardThree");
                item.user3Id = fl;
                item.userCommision = order.db_userpoint;
                item.userId = userId;
                dataList.Add(item);
                GalmeRex.PostInfo.softToAppOrders.Root root = new GalmeRex.PostInfo.softToAppOrders.Root();
                root.data = dataList;
                root.account = myOperatorInfo.teamId;

                return JsonConvert.SerializeObject(root);
            }
            else
            {
                GalmeRex.PostInfo.ordersUpdateJson item = new GalmeRex.PostInfo.ordersUpdateJson();
                item.freezeEndTime = getDateTime(order.db_endtime);
                item.goodsId = order.num_iid;
                item.orderId = order.trade_id;
                item.orderPlatForm = 0;
                item.parentId = order.trade_parent_id;
                item.platform = 0;
                item.teamId = myOperatorInfo.teamId;
                item.userId = userId;
                return JsonConvert.SerializeObject(item);
            }
        }

        /// <summary>
        /// 获取京东json
        /// </summary>
        /// <param name="order"></param>
        /// <param name="userId"></param>
        /// <param name="isAuto"></param>
        /// <returns></returns>
        private string getJdOrder(fl_order_jingdong order, string userId, bool isAuto = false)
        {
            if (isAuto && order.db_status != OrderStatus.已结算)
            {
                return "";
            }

            if (isAuto)
            {
                string dl = getUpperWxid(userId);
                string sl = getUpperWxid(dl);
                string fl = getUpperWxid(sl);

                //orders
                List<GalmeRex.PostInfo.softToAppOrders.DataItem> dataList = new List<GalmeRex.PostInfo.softToAppOrders.DataItem>();
                GalmeRex.PostInfo.softToAppOrders.DataItem item = new GalmeRex.PostInfo.softToAppOrders.DataItem();
                item.createTime = getDateTime(order.orderTime);
                item.freezeEndTime = getDateTime(order.db_endtime);
                item.goodsId = order.skuId.ToString();
                JObject jo = JObject.Parse(order.db_point);
                item.masterCommision = jsonToDouble(jo, "AwardCreate");
                item.masterId = getMasterWxid(order.msg_groupid);
                // For fl_order_jingdong rows the sku id is the goods id, orderId is empty,
                // parentId is the numeric order id and platform is 2, where fl_order_alimama rows
                // use 0.
                item.orderId = "";
                item.orderPlatForm = 0;
                item.parentId = order.orderId.ToString();
                item.platform = 2;
                item.teamId = myOperatorInfo.teamId;
                item.user1Commision = jsonToDouble(jo, "AwardOne");
                item.user1Id = dl;
                item.user2Commision = jsonToDouble(jo, "AwardTwo");
                item.user2Id = sl;
                item.user3Commision = jsonToDouble(jo, "AwardThree");
                item.user3Id = fl;
                item.userCommision = order.db_userpoint;
                item.userId = userId;
                dataList.Add(item);
                GalmeRex.PostInfo.softToAppOrders.Root root = new GalmeRex.PostInfo.softToAppOrders.Root();
                root.data = dataList;
                root.account = myOperatorInfo.teamId;

                return JsonConvert.SerializeObject(root);
            }
            else
            {
                GalmeRex.PostInfo.ordersUpdateJson item = new GalmeRex.PostInfo.ordersUpdateJson();
                item.freezeEndTime = getDateTime(order.db_endtime);
                item.goodsId = order.skuId.ToString();
                item.orderId = "";
                item.orderPlatForm = 0;
                item.parentId = order.orderId.ToString();
                item.platform = 2;
                item.teamId = myOperatorInfo.teamId;
                item.userId = userId;
                return JsonConvert.SerializeObject(item);
            }
        }

        /// <summary>
        /// 获取上级wxid
        /// </summary>
        /// <param name="wxid"></param>
        /// <returns></returns>
        public static string getUpperWxid(string wxid)
        {
            if (string.IsNullOrEmpty(wxid))
            {
                return "";
            }

            List<fl_member_info> list = ApiClient.GetSession(null, true).Find<fl_member_info>("select * from fl_member_info where username = @username", new { username = wxid }).ToList();
            if (list != null && list.Count > 0 && list[0].inviter_id > 0)
            {
                // The method is static, so this lookup uses the static session field, which Start
                // must already have set.
                return FindByIdNew2<fl_member_info>(session, list[0].inviter_id);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Like getUpperWxid, but isTrans reports whether the returned inviter has an inviter of
        /// its own, so a caller can tell whether the chain goes on.
        /// </summary>
        private string getUpperWxidNew(string wxid, out bool isTrans)
        {
            if (string.IsNullOrEmpty(wxid))
            {
                isTrans = false;
                return "";
            }

            List<fl_member_info> list = ApiClient.GetSession(null, true).Find<fl_member_info>("select * from fl_member_info where username = @username", new { username = wxid });
            if (list != null && list.Count > 0 && list[0].inviter_id > 0)
            {
                isTrans = true;
                return FindByIdNew<fl_member_info>(session, list[0].inviter_id, out isTrans);
            }
            else
            {
                isTrans = false;
                return "";
            }
        }

        /// <summary>
        /// The type parameter named fl_member_info hides the model class inside this method, so the
        /// body has to name Api.Framework.Model.fl_member_info in full.
        /// </summary>
        private string FindByIdNew<fl_member_info>(SqlSugarClient session, long inviter_id, out bool isTrans)
        {
            List<Api.Framework.Model.fl_member_info> order = session.Find<Api.Framework.Model.fl_member_info>("select * from fl_member_info where id = '" + inviter_id + "'");
            // isTrans is false when the found row has inviter_id 0 and true when it is positive;
            // no row gives "" with false.
            if (order != null && order.Count > 0 && order[0].inviter_id == 0)
            {
                isTrans = false;
                return order[0].username;
            }
            else if (order != null && order.Count > 0 && order[0].inviter_id > 0)
            {
                isTrans = true;
                return order[0].username;
            }
            else
            {
                isTrans = false;
                return "";
            }
        }

        /// <summary>
        /// Same lookup without the chain flag: the username of the member whose id is inviter_id,
        /// or "" when none exists.
        /// </summary>
        public static string FindByIdNew2<fl_member_info>(SqlSugarClient session, long inviter_id)
        {
            List<Api.Framework.Model.fl_member_info> order = session.Find<Api.Framework.Model.fl_member_info>("select * from fl_member_info where id = '" + inviter_id + "'");
            if (order != null && order.Count > 0)
            {
                return order[0].username;
            }
            else
                return "";
        }

        /// <summary>
        /// 发送个人信息
        /// </summary>
        /// <param name="wxid"></param>
        /// <returns></returns>
        private string putMemberInfo(string wxid, fl_member_info member, bool isByCode = false, string code = "")
        {
            if (member.id == 0)
            {
                return "会员信息获取失败";
            }

            string result = "";

            string id = getUpperWxid(wxid);
            string id1 = getUpperWxid(id);
            string id2 = getUpperWxid(id1);

            if (isByCode)
            {
                result = APIUrl.softwareToappSyncByCode(string.Format("teamId={0}&wxid={1}&lev1UpperWxid={2}&lev2UpperWxid={3}&lev3UpperWxid={4}&code={5}", myOperatorInfo.teamId, wxid, id, id1, id2, code));
                if (!string.IsNullOrEmpty(result))
                {
                    return result;
                }
            }

            //换取订单
            List<GalmeRex.PostInfo.softToAppOrders.DataItem> orderdataList = new List<GalmeRex.PostInfo.softToAppOrders.DataItem>();
            // Orders are found by the member's id; getAliOrders catches its own errors, while an
            // exception from getJdOrders reaches the caller. fl_order_pinduoduo orders are not
            // included.
            orderdataList.AddRange(getAliOrders(wxid, id, id1, id2));
            orderdataList.AddRange(getJdOrders(wxid, id, id1, id2));
            // With no orders the batch request is skipped and the wallet upload follows.
            if (orderdataList.Count > 0)
            {
                GalmeRex.PostInfo.softToAppOrders.Root root = new GalmeRex.PostInfo.softToAppOrders.Root();
                root.data = orderdataList;
                root.account = myOperatorInfo.teamId;
                result = APIUrl.softwareToappOrders(JsonConvert.SerializeObject(root));
                if (!string.IsNullOrEmpty(result))
                {
                    return result;
                }
            }

            GalmeRex.PostInfo.softToAppWallet.Root r = new GalmeRex.PostInfo.softToAppWallet.Root();
            r.account = myOperatorInfo.teamId;

            // alipay_num is sent Base64 encoded from UTF-8 in the alipay_mum field; the other
            // wallet fields are copied as stored.
            r.data.alipay_mum = CsharpHttpHelper.HttpHelper.StringToBase64(member.alipay_num, Encoding.UTF8);
            r.data.alipay_name = member.alipay_name;
            // lev_lock is 0 only when ignore_group_update equals SwitchType.关, otherwise 1.
            if (SwitchType.关.Equals(member.ignore_group_update))
            {
                r.data.lev_lock = 0;
            }
            else
            {
                r.data.lev_lock = 1;
            }
            r.data.buy_point = member.buy_point;
            r.data.cur_point = member.cur_point;
            r.data.ext_point = member.ext_point;
            r.data.group_lev = member.group_id;
            r.data.group_lev_name = getGroupName(member.group_id);
            r.data.private_ratio = member.private_ratio;
            r.data.rew_point = member.rew_point;
            r.data.sum_point = member.sum_point;
            r.data.teamId = myOperatorInfo.teamId;
            r.data.wxid = member.username;
            result = APIUrl.softwareToappWallet(JsonConvert.SerializeObject(r, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml }));
            return result;
        }

        /// <summary>
        /// 获取淘宝订单
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private List<GalmeRex.PostInfo.softToAppOrders.DataItem> getAliOrders(string id, string id1, string id2, string id3)
        {
            List<GalmeRex.PostInfo.softToAppOrders.DataItem> dataList = null;
            try
            {
                dataList = new List<GalmeRex.PostInfo.softToAppOrders.DataItem>();
                string memberid = getMemberId(id);
                if (string.IsNullOrEmpty(memberid))
                {
                    logJournal.Write("------getAliOrders方法调用getMemberId获取到的db_userid为null--------------");
                    return dataList;
                }
                logJournal.Write("------getAliOrders方法调用getMemberId获取到的db_userid不为null--------------");
                List<fl_order_alimama> orders = session.Find<fl_order_alimama>("select * from fl_order_alimama where db_userid=" + memberid);
                if (orders == null || orders.Count == 0)
                {
                    logJournal.Write("---------getAliOrders方法获取到的orders为null------");
                    return dataList;
                }
                foreach (fl_order_alimama order in orders)
                {
                    GalmeRex.PostInfo.softToAppOrders.DataItem item = new GalmeRex.PostInfo.softToAppOrders.DataItem();
                    item.createTime = getDateTime(order.create_time);
                    item.freezeEndTime = getDateTime(order.db_endtime);
                    item.goodsId = order.num_iid;
                    JObject jo = JObject.Parse(order.db_point);
                    item.masterCommision = jsonToDouble(jo, "AwardCreate");
                    item.masterId = getMasterWxid(order.msg_groupid);
                    item.orderId = order.trade_id;
                    item.orderPlatForm = 0;
                    item.parentId = order.trade_parent_id;
                    item.platform = 0;
                    item.teamId = myOperatorInfo.teamId;
                    item.user1Commision = jsonToDouble(jo, "AwardOne");
                    item.user1Id = id1;
                    item.user2Commision = jsonToDouble(jo, "AwardTwo");
                    item.user2Id = id2;
                    item.user3Commision = jsonToDouble(jo, "AwardThree");
                    item.user3Id = id3;
                    item.userCommision = order.db_userpoint;
                    item.userId = id;
                    dataList.Add(item);
                }
            }
            catch (Exception e)
            {
                logJournal.Write("------getAliOrders出异常，异常信息为--------" + e.ToString());
            }
            return dataList;
        }

        /// <summary>
        /// 获得拼多多订单
        /// </summary>
        /// <param name="id"></param>
        /// <param name="id1"></param>
        /// <param name="id2"></param>
        /// <param name="id3"></param>
        /// <returns></returns>
        private List<GalmeRex.PostInfo.softToAppOrders.DataItem> getPddOrders(string id, string id1, string id2, string id3)
        {
            List<GalmeRex.PostInfo.softToAppOrders.DataItem> dataList = new List<GalmeRex.PostInfo.softToAppOrders.DataItem>();
            string memberid = getMemberId(id);
            if (string.IsNullOrEmpty(memberid))
            {
                return dataList;
            }
            List<fl_order_pinduoduo> orders = session.Find<fl_order_pinduoduo>("select * from fl_order_pinduoduo where db_userid=" + memberid);
            foreach (fl_order_pinduoduo order in orders)
            {
                GalmeRex.PostInfo.softToAppOrders.DataItem item = new GalmeRex.PostInfo.softToAppOrders.DataItem();
                item.createTime = getDateTime(order.order_create_time);
                item.freezeEndTime = getDateTime(order.db_endtime);
                item.goodsId = order.goods_id;
                JObject jo = JObject.Parse(order.db_point);
                item.masterCommision = jsonToDouble(jo, "AwardCreate");
                item.masterId = getMasterWxid(order.msg_groupid);
                item.orderId = order.order_sn;
                item.orderPlatForm = 0;
                item.parentId = order.order_sn;
                item.platform = 1;
                item.teamId = myOperatorInfo.teamId;
                item.user1Commision = jsonToDouble(jo, "AwardOne");
                item.user1Id = id1;
                item.user2Commision = jsonToDouble(jo, "AwardTwo");
                item.user2Id = id2;
                item.user3Commision = jsonToDouble(jo, "AwardThree");
                item.user3Id = id3;
                item.userCommision = order.db_userpoint;
                item.userId = id;
                dataList.Add(item);
            }
            return dataList;
        }

        /// <summary>
        /// fl_order_jingdong version: orderId stays empty, parentId holds the numeric order id and
        /// goodsId the sku id; exceptions reach the caller.
        /// </summary>
        private List<GalmeRex.PostInfo.softToAppOrders.DataItem> getJdOrders(string id, string id1, string id2, string id3)
        {
            List<GalmeRex.PostInfo.softToAppOrders.DataItem> dataList = new List<GalmeRex.PostInfo.softToAppOrders.DataItem>();
            string memberid = getMemberId(id);
            if (string.IsNullOrEmpty(memberid))
            {
                return dataList;
            }
            List<fl_order_jingdong> orders = session.Find<fl_order_jingdong>("select * from fl_order_jingdong where db_userid=" + memberid);
            foreach (fl_order_jingdong order in orders)
            {
                GalmeRex.PostInfo.softToAppOrders.DataItem item = new GalmeRex.PostInfo.softToAppOrders.DataItem();
                item.createTime = getDateTime(order.orderTime);
                item.freezeEndTime = getDateTime(order.db_endtime);
                item.goodsId = order.skuId.ToString();
                JObject jo = JObject.Parse(order.db_point);
                item.masterCommision = jsonToDouble(jo, "AwardCreate");
                item.masterId = getMasterWxid(order.msg_groupid);
                item.orderId = "";
                item.orderPlatForm = 0;
                item.parentId = order.orderId.ToString();
                item.platform = 2;
                item.teamId = myOperatorInfo.teamId;
                item.user1Commision = jsonToDouble(jo, "AwardOne");
                item.user1Id = id1;
                item.user2Commision = jsonToDouble(jo, "AwardTwo");
                item.user2Id = id2;
                item.user3Commision = jsonToDouble(jo, "AwardThree");
                item.user3Id = id3;
                item.userCommision = order.db_userpoint;
                item.userId = id;
                dataList.Add(item);
            }
            return dataList;
        }

        /// <summary>
        /// 获取个人信息
        /// </summary>
        /// <param name="wxid"></param>
        /// <returns></returns>
        public fl_member_info getMember(string wxid)
        {
            if (string.IsNullOrEmpty(wxid))
            {
                return new fl_member_info();
            }

            List<fl_member_info> list = session.Find<fl_member_info>("select * from fl_member_info where username = @username", new { username = wxid });
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            else
            {
                return new fl_member_info();
            }
        }

        /// <summary>
        /// 获取个人ID
        /// </summary>
        /// <param name="wxid"></param>
        /// <returns></returns>
        public string getMemberId(string wxid)
        {
            if (string.IsNullOrEmpty(wxid))
            {
                return "";
            }

            List<fl_member_info> list = session.Find<fl_member_info>("select * from fl_member_info where username = @username", new { username = wxid });
            if (list != null && list.Count > 0)
            {
                return list[0].id.ToString();
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 根据用户id获取wxid
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        public static string getWxId(long uid)
        {
            logJournal.Write("---getWxId传进来的uid为------" + uid);
            if (uid <= 0)
            {
                logJournal.Write("-------getWxId方法的参数 uid <= 0------------");
                return "";
            }

            try
            {
                
                List<fl_member_info> dataList = ApiClient.GetSession(null, true).Find<fl_member_info>("select * from fl_member_info where id=" + uid);
            

                if (dataList != null && dataList.Count > 0)
                {
                    logJournal.Write("-------getWxId方法能获取到wxid信息------------");
                    return dataList[0].username;
                }
                logJournal.Write("-------getWxId方法获取不到wxid信息，返回空字符串------------");

                return "";
            }
            catch(Exception ex)
            {
                logJournal.Write("----getWxId方法进入异常，异常信息ex为---------" +ex.StackTrace.ToString()+ "-------"+ex.ToString());
                return "";
            }
        }

        /// <summary>
        /// 获取会员组名称
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public string getGroupName(long groupId)
        {
            string groupName = "";
            if (groupId < 0)
            {
                return "";
            }
            if (groupId == 0)
            {
                groupId = 1;
            }
            string sql = "select name from fl_member_group where id = '" + groupId + "'";
            DataTable dt = session.FindTable(sql);
            if (dt != null && dt.Rows.Count > 0)
            {
                groupName = dt.Rows[0]["name"].ToString();
            }

            return groupName;
        }

        /// <summary>
        /// First db_userid stored for an order id, as text. platform must be "tb" (fl_order_alimama
        /// by trade_parent_id) or "jd" (fl_order_jingdong by orderId); anything else, and no row,
        /// return "".
        /// </summary>
        public string getUserId(string orderId, string platform)
        {
            if (string.IsNullOrEmpty(platform))
            {
                return "";
            }
            if (!platform.Equals("tb") && !platform.Equals("jd"))
            {
                return "";
            }

            string userId = "";
            string sql = "";
            DataTable dt = null;
            if (platform.Equals("tb"))
            {
                sql = "select db_userid from fl_order_alimama where trade_parent_id = @orderId";
                dt = session.FindTable(sql, new { orderId = orderId ?? "" });
                if (dt != null && dt.Rows.Count > 0)
                {
                    userId = dt.Rows[0]["db_userid"].ToString();
                }
            }
            else
            {
                sql = "select db_userid from fl_order_jingdong where orderId = @orderId";
                dt = session.FindTable(sql, new { orderId = orderId ?? "" });
                if (dt != null && dt.Rows.Count > 0)
                {
                    userId = dt.Rows[0]["db_userid"].ToString();
                }
            }

            return userId;
        }

        /// <summary>
        /// promotion_amount of the first fl_order_pinduoduo row with this order_sn, or 0 when none
        /// exists.
        /// </summary>
        private double getPromotionAmount(string orderId)
        {
            double amount = 0;
            string sql = "select promotion_amount from fl_order_pinduoduo where order_sn = @orderId";
            DataTable dt = session.FindTable(sql, new { orderId = orderId ?? "" });
            if (dt != null && dt.Rows.Count > 0)
            {
                amount = Convert.ToDouble(dt.Rows[0]["promotion_amount"].ToString());
            }
            return amount;
        }

        /// <summary>
        /// 从json对象里面解析对应的键获取值
        /// </summary>
        /// <param name="json"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public double jsonToDouble(JObject json, string key)
        {
            double d = 0;
            try
            {
                if (double.TryParse(json[key].ToString(), out d))
                {
                    return d;
                }
            }
            catch
            {
            }
            return d;
        }

        /// <summary>
        /// Username of a member linked to the group through fl_group_person; "" when groupid is
        /// empty or no link exists, and the first row when several do.
        /// </summary>
        public string getMasterWxid(string groupid)
        {
            string wxid = "";
            if (!string.IsNullOrEmpty(groupid))
            {
                string sql = "select mi.username from fl_group_person gp, fl_member_info mi where gp.groupid = @groupid and gp.mid = mi.id";
                DataTable dt = session.FindTable(sql, new { groupid = groupid });
                if (dt != null && dt.Rows.Count > 0)
                {
                    wxid = dt.Rows[0]["username"].ToString();
                }
            }
            return wxid;
        }

        /// <summary>
        /// 把DateTime转换成格式化字符串
        /// </summary>
        /// <param name="Dtime"></param>
        /// <returns></returns>
        public string getDateTime(DateTime Dtime)
        {
            if (Dtime.Equals(DateTime.Parse("0001-01-01 00:00:00")))
            {
                return null;
            }
            return Dtime.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Object序列化
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static byte[] ObjectToBytes(Object obj)
        {
            // JSON text of the object as UTF-8 bytes.
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(obj));
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="Bytes"></param>
        /// <returns></returns>
        public static object BytesToObject(byte[] Bytes)
        {
            // Without a target type Json.NET returns a JObject, JArray or plain value.
            return JsonConvert.DeserializeObject(Encoding.UTF8.GetString(Bytes));
        }

        /// <summary>
        /// object类型数据转换为string
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ObjectToString(object obj)
        {
            // Encoding chain: object to JSON, to UTF-8 bytes, to Base64; StringToReply and
            // StringToSaveuuid reverse it for their types.
            byte[] bytes = ObjectToBytes(obj);

            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// string类型转换object实例
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static GalmeRex.PostInfo.ReplyContentInfo StringToReply(string str)
        {
            // Convert.FromBase64String throws FormatException on text that is not Base64.
            byte[] bytes = Convert.FromBase64String(str);
            return JsonConvert.DeserializeObject<GalmeRex.PostInfo.ReplyContentInfo>(Encoding.UTF8.GetString(bytes));
        }

        public static GalmeRex.PostInfo.SaveUuidInfo StringToSaveuuid(string str)
        {
            byte[] bytes = Convert.FromBase64String(str);
            return JsonConvert.DeserializeObject<GalmeRex.PostInfo.SaveUuidInfo>(Encoding.UTF8.GetString(bytes));
        }

        /// <summary>
        /// Resends every queued API call once. Rows saved as type 1 are loaded newest first and
        /// rows that fail to deserialize are skipped; the in-memory queue is then moved into the
        /// same local list. Each entry calls the public APIUrl method named by apiname with
        /// postdata as its only argument, and unknown names are logged and dropped.
        /// </summary>
        public void mysendAppData()
        {
            List<GalmeRex.PostInfo.ReplyContentInfo> list = new List<GalmeRex.PostInfo.ReplyContentInfo>();
            bool rundelsql = false;

            List<fl_webdata_info> listdb = session.Find<fl_webdata_info>("select * from fl_webdata_info where type = 1 order by createddate desc");
            if (listdb != null && listdb.Count > 0)
            {
                rundelsql = true;
                foreach (fl_webdata_info item in listdb)
                {
                    try
                    {
                        list.Add(JsonConvert.DeserializeObject<GalmeRex.PostInfo.ReplyContentInfo>(item.webdata));
                    }
                    catch
                    {
                    }
                }
            }

            // Moving and clearing under one lock means calls queued by addapilist during the sends
            // below land in a fresh queue, not in this batch.
            lock (list_apiData)
            {
                if (list_apiData.Count > 0)
                {
                    list.AddRange(list_apiData);
                    list_apiData.Clear();
                }
            }
            try
            {
                Type t = typeof(GalmeRex.APIUrl);
                foreach (GalmeRex.PostInfo.ReplyContentInfo rci in list)
                {
                    // A name shared by more than one public overload makes GetMethod throw
                    // AmbiguousMatchException, which the outer catch logs, ending the loop.
                    MethodInfo m = t.GetMethod(rci.apiname);
                    if (m == null)
                    {
                        _myOnLog("没有获取到函数[" + rci.apiname + "]");
                        logJournal.Write("没有获取到函数[-------"+rci.apiname+"]");
                        continue;
                    }
                    else
                    {
                        // The target is null because the method is invoked as static. A call that
                        // throws is logged and queued again, and the rest of the list still goes.
                        try
                        {
                            m.Invoke(null, new object[] { rci.postdata });
                        }
                        catch (Exception ex)
                        {
                            _myOnLog("数据再送异常" + ex.Message + "/n" + ex.StackTrace);
                            logJournal.Write("数据再送异常" + ex.Message + "/n" + ex.StackTrace);
                            addapilist(rci.apiname, rci.postdata);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _myOnLog("数据再送异常" + ex.Message + "/n" + ex.StackTrace);
                logJournal.Write("数据再送异常" + ex.Message + "/n" + ex.StackTrace);
            }
            finally
            {
                if (rundelsql)
                {
                    // Each row read from the table is attempted once per resend; failed calls are
                    // in the in-memory queue again through addapilist.
                    session.ExcuteSQL("delete from fl_webdata_info where type = 1");
                }
            }
        }
        /// <summary>
        /// Static, so code without an instance can queue a call for mysendAppData or for saving in
        /// Stop.
        /// </summary>
        public static void addapilist(string apiname, string postdata)
        {
            lock (list_apiData)
            {
                list_apiData.Add(new GalmeRex.PostInfo.ReplyContentInfo() { apiname = apiname, postdata = postdata });
            }
        }

        /// <summary>
        /// An empty uuid is ignored. Otherwise the given old record, if any, is removed using
        /// SaveUuidInfo's equality, and a fresh record with the current time is added, which
        /// restarts the seven-day window checked in Stop.
        /// </summary>
        public static void adduuidlist(string uuid, GalmeRex.PostInfo.SaveUuidInfo uuidInfo)
        {
            if (string.IsNullOrEmpty(uuid)) { return; }
            lock (list_uuidData)
            {
                if (uuidInfo != null)
                {
                    list_uuidData.Remove(uuidInfo);
                }

                list_uuidData.Add(new GalmeRex.PostInfo.SaveUuidInfo() { uuid = uuid, savetime = DateTime.Now });
            }

        }

        /// <summary>
        /// Loads type 2 rows into list_uuidData and deletes them from the table; rows that fail to
        /// deserialize are skipped and go with the delete. No age filter is applied here; Stop
        /// applies it when saving.
        /// </summary>
        public void myUuidInfo()
        {
            List<GalmeRex.PostInfo.SaveUuidInfo> list = new List<GalmeRex.PostInfo.SaveUuidInfo>();
            bool rundelsql = false;

            List<fl_webdata_info> listdb = session.Find<fl_webdata_info>("select * from fl_webdata_info where type = 2 order by createddate desc");
            if (listdb != null && listdb.Count > 0)
            {
                rundelsql = true;
                foreach (fl_webdata_info item in listdb)
                {
                    try
                    {
                        list.Add(JsonConvert.DeserializeObject<GalmeRex.PostInfo.SaveUuidInfo>(item.webdata));
                    }
                    catch
                    {
                    }
                }
            }

            lock (list_uuidData)
            {
                if (list.Count > 0)
                {
                    list_uuidData.AddRange(list);
                }
            }
            if (rundelsql)
            {
                session.ExcuteSQL("delete from fl_webdata_info where type = 2");
            }
        }

        /// <summary>
        /// Uploads member data for a fl_dualuser_info passed as object; any other exact type is
        /// ignored, the result text is discarded, and a null obj throws at GetType.
        /// </summary>
        public void myPutMemberInfo(object obj)
        {
            if (obj.GetType() != typeof(fl_dualuser_info))
            {
                return;
            }
            fl_dualuser_info fl_dualuser_info = (fl_dualuser_info)obj;
            putMemberInfo(fl_dualuser_info.Account, getMember(fl_dualuser_info.Account));
        }

        /// <summary>
        /// Same as myPutMemberInfo, but through putMemberInfoAll, so the member's orders are not
        /// sent.
        /// </summary>
        public void myPutMemberInfoAll(object obj)
        {
            if (obj.GetType() != typeof(fl_dualuser_info))
            {
                return;
            }
            fl_dualuser_info fl_dualuser_info = (fl_dualuser_info)obj;
            putMemberInfoAll(fl_dualuser_info.Account, getMember(fl_dualuser_info.Account));
        }

        /// <summary>
        /// Same as putMemberInfo without the order upload: optional code sync, then the wallet
        /// data, returning the first non-empty reply or the wallet call's result.
        /// </summary>
        private string putMemberInfoAll(string wxid, fl_member_info member, bool isByCode = false, string code = "")
        {
            if (member.id == 0)
            {
                return "会员信息获取失败";
            }

            string result = "";

            string id = getUpperWxid(wxid);
            string id1 = getUpperWxid(id);
            string id2 = getUpperWxid(id1);

            if (isByCode)
            {
                result = APIUrl.softwareToappSyncByCode(string.Format("teamId={0}&wxid={1}&lev1UpperWxid={2}&lev2UpperWxid={3}&lev3UpperWxid={4}&code={5}", myOperatorInfo.teamId, wxid, id, id1, id2, code));
                if (!string.IsNullOrEmpty(result))
                {
                    return result;
                }
            }

            GalmeRex.PostInfo.softToAppWallet.Root r = new GalmeRex.PostInfo.softToAppWallet.Root();
            r.account = myOperatorInfo.teamId;

            r.data.alipay_mum = CsharpHttpHelper.HttpHelper.StringToBase64(member.alipay_num, Encoding.UTF8);
            r.data.alipay_name = member.alipay_name;
            if (SwitchType.关.Equals(member.ignore_group_update))
            {
                r.data.lev_lock = 0;
            }
            else
            {
                r.data.lev_lock = 1;
            }
            r.data.buy_point = member.buy_point;
            r.data.cur_point = member.cur_point;
            r.data.ext_point = member.ext_point;
            r.data.group_lev = member.group_id;
            r.data.group_lev_name = getGroupName(member.group_id);
            r.data.private_ratio = member.private_ratio;
            r.data.rew_point = member.rew_point;
            r.data.sum_point = member.sum_point;
            r.data.teamId = myOperatorInfo.teamId;
            r.data.wxid = member.username;
            result = APIUrl.softwareToappWallet(JsonConvert.SerializeObject(r, new JsonSerializerSettings { StringEscapeHandling = StringEscapeHandling.EscapeHtml }));
            return result;
        }

    }
}
