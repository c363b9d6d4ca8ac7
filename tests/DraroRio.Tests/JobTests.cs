/*
 * Exercises the plug-in end to end with xUnit: loading Class1, starting and stopping it, driving
 * MainForm and its dialogs, answering chat commands, handling server pushes by code, and uploading
 * orders, balances and settings over HTTP. Each test acts through H or a Class1/APIUrl member,
 * then checks database rows, the recorded request bodies per path, chat output, message boxes or
 * the static Class1 collections. Those collections and the database outlive a single test. Every
 * test therefore relies on the constructor's two calls running first. The last two tests check
 * MyHttpRequest and EveryDayLog directly against a local HttpListener and the file system.
 */
using Api.Framework.Enums;
using Api.Framework.Events;
using Api.Framework.Model;
using DevExpress.XtraEditors;
using DraroRio.Entitys;
using DraroRio.GalmeRex;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace DraroRio.Tests
{
    /// <summary>
    /// One short test a job, through the plug-in as the host stand-in joins it.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for every test, so this constructor runs before
        /// each test and the two H calls come first each time; ids such as 4 for wxid_buyer and 5
        /// for wxid_app1, used in later queries, are read as fixed by the tests.
        /// </summary>
        public JobTests()
        {
            H.Init();
            H.Reset();
        }

        private static double Point(string wxid)
        {
            return Convert.ToDouble(H.Scalar("select cur_point from fl_member_info where username = @u", new { u = wxid }));
        }

        [Fact]
        public void LoadReadsResourcesAndChecksTheUpdateList()
        {
            // The count is taken first because the path may already have been requested, so only
            // the growth caused by constructing Class1 is measured.
            int before = H.Requests("/plugins/SuperappUpdate.xml").Count;
            Class1 plugin = new Class1();
            Assert.IsType<Bitmap>(plugin.Logo);
            Assert.Equal("超级APP", plugin.Name);
            Assert.False(string.IsNullOrEmpty(plugin.Note));
            // Exactly one request is expected, so building one Class1 checks the update list once
            // and no more.
            Assert.Equal(before + 1, H.Requests("/plugins/SuperappUpdate.xml").Count);
        }

        [Fact]
        public void StartCreatesTablesInsertsSystemMemberLogsInAndListens()
        {
            // The plug-in is stopped on the UI thread before its tables are dropped, so the start
            // below runs from a cold state and must rebuild everything itself.
            H.OnUi(() => H.Plugin.Stop());
            // Dropping the three tables and the system member with id 99999 forces the start to
            // recreate all of them, which the next assertions check.
            H.Exec("drop table fl_dualuser_info; drop table fl_operator_info; drop table fl_webdata_info; delete from fl_member_info where id = 99999");
            int logins = H.Requests("/software/login").Count;
            H.StartPlugin();
            H.Restart();
            Assert.Equal(1L, H.Scalar("select count(*) from fl_member_info where id = 99999 and username = 'wxid_system'"));
            Assert.Equal(3L, H.Scalar("select count(*) from information_schema.tables where table_schema = database() and table_name in ('fl_dualuser_info','fl_operator_info','fl_webdata_info')"));
            // The password is sent as Base64 of its UTF-8 bytes and then URI-escaped, for example
            // demo123 becomes ZGVtbzEyMw== and then ZGVtbzEyMw%3D%3D, followed by loginType=0.
            Assert.Equal("name=demo&pwd=" + Uri.EscapeDataString(Convert.ToBase64String(Encoding.UTF8.GetBytes("demo123"))) + "&loginType=0", H.Requests("/software/login").Last());
            // Two more login requests than before are expected across the start and the restart.
            Assert.Equal(logins + 2, H.Requests("/software/login").Count);
            Assert.Equal("登录成功", APIUrl.Login("shop", "shop>>1"));
            // The last message sent with code 0 must carry the team account T1001, the same
            // account that appears in teamId on HTTP calls.
            Assert.Contains("\"account\":\"T1001\"", H.Sent().Last(m => m.Contains("\"code\":0,")));
            H.Output();
            // wxid_top has no dual-user row here, so the history keyword must answer with the
            // failure tip.
            H.Say("wxid_top", "顶级", "记录");
            Assert.Contains(Class1.messageConfig.HistoryFailureTip, H.Output());
        }

        [Fact]
        public void MainWindowListsDualUsersAndIsReused()
        {
            // The third argument is the Explain value; the row added with 1 must show as "app注册"
            // in the grid's Explain column.
            H.AddDualUser("wxid_buyer", "买家", 1);
            H.AddDualUser("wxid_lv1", "一级", 2);
            MainForm form = H.ShowMain();
            H.OnUi(() =>
            {
                Assert.Equal("超级APP-双端用户管理", form.Text);
                // Rows are expected in insertion order, buyer before lv1.
                Assert.Equal(new[] { "wxid_buyer", "wxid_lv1" }, form.gridControl1.Rows.Cast<DataGridViewRow>().Select(r => ((fl_dualuser_info)r.DataBoundItem).Account));
                DataGridViewColumn explain = form.gridControl1.Columns.Cast<DataGridViewColumn>().Single(c => c.DataPropertyName == "Explain");
                Assert.Equal("序号", form.gridControl1.Columns[0].HeaderText);
                Assert.Equal("说明", explain.HeaderText);
                Assert.Equal("app注册", form.gridControl1.Rows[0].Cells[explain.Index].FormattedValue);
                H.Plugin.ShowForm();
                // Calling ShowForm again must bring back the same MainForm instance rather than
                // open a second window.
                Assert.Same(form, H.Open<MainForm>());
            });
        }

        [Fact]
        public void ManualLoginRefusesWrongPasswordThenConnects()
        {
            // Stopping first leaves the plug-in logged out, so the login button is the only path
            // to a connection in this test.
            H.OnUi(() => H.Plugin.Stop());
            MainForm form = H.ShowMain();
            H.OnUi(() => form.textEditPassword.Text = "wrong");
            H.Click(form.simpleButtonLogin);
            Assert.Contains("密码错误", H.Boxes);
            Assert.False(Class1.logined);
            // After a refused password the socket must not be open and the logged-in flag stays
            // false.
            Assert.NotEqual(WebSocketSharp.WebSocketState.Open, H.Socket().ReadyState);
            // Greetings with code 0 are counted before the good login so the wait below detects a
            // new one, not an earlier one.
            int hellos = H.Sent().Count(m => m.Contains("\"code\":0,"));
            H.OnUi(() => form.textEditPassword.Text = "demo123");
            H.Click(form.simpleButtonLogin);
            Assert.True(Class1.logined);
            // The greeting goes out asynchronously after connecting, so the check polls instead of
            // asserting at once.
            Assert.True(H.WaitFor(() => H.Sent().Count(m => m.Contains("\"code\":0,")) > hellos));
            H.Restart();
        }

        [Fact]
        public void SearchFiltersByTheChosenColumn()
        {
            H.AddDualUser("wxid_buyer", "买家");
            H.AddDualUser("wxid_lv1", "一级");
            MainForm form = H.ShowMain();
            H.OnUi(() =>
            {
                // Index 1 must select the nickname column: "买" appears in the nickname 买家 but not
                // in the account wxid_buyer, so only that column can yield the expected single
                // row.
                form.comboBoxSearch.SelectedIndex = 1;
                form.textEditSearch.Text = "买";
                form.simpleButtonSearch.PerformClick();
                Assert.Equal(new[] { "wxid_buyer" }, form.gridControl1.Rows.Cast<DataGridViewRow>().Select(r => ((fl_dualuser_info)r.DataBoundItem).Account));
            });
        }

        [Fact]
        public void AddRegistersStoresAndUploadsAMember()
        {
            MainForm form = H.ShowMain();
            // The callback returns false until AddWxidForm is open, then fills in the account and
            // confirms it.
            H.Click(form.simpleButtonAdd, () =>
            {
                AddWxidForm add = H.Open<AddWxidForm>();
                if (add == null) return false;
                H.Find<TextEdit>(add, "textEdit1").Text = "wxid_lv1";
                H.Find<SimpleButton>(add, "simpleButton1").PerformClick();
                return true;
            });
            Assert.Contains("添加处理中，数据正在上传", H.Boxes);
            // A member added by hand is stored with Explain 1, while one created through the
            // download command uses 2.
            Assert.Equal(1, Convert.ToInt32(H.Scalar("select `Explain` from fl_dualuser_info where Account = 'wxid_lv1'")));
            // The register call carries the chain of uppers for wxid_lv1: wxid_lv2 at level one,
            // wxid_top at level two and an empty level three, then the team id.
            Assert.StartsWith("registerWxid=wxid_lv1&lev1UpperWxid=wxid_lv2&lev2UpperWxid=wxid_top&lev3UpperWxid=&teamId=T1001", H.Requests("/software/user/regist").Last());
            Assert.Equal("wxid=wxid_lv1&nickName=" + Uri.EscapeDataString("一级") + "&teamId=T1001", H.Requests("/software/user/nickName").Last());
            Assert.Equal("wxid_lv1", (string)JObject.Parse(H.Requests("/software/toapp/wallet").Last())["data"]["wxid"]);
            H.OnUi(() => Assert.Contains("wxid_lv1", form.gridControl1.Rows.Cast<DataGridViewRow>().Select(r => ((fl_dualuser_info)r.DataBoundItem).Account)));
        }

        [Fact]
        public void DeleteAsksForThePassword()
        {
            H.AddDualUser("wxid_buyer", "买家");
            H.AddDualUser("wxid_lv1", "一级");
            MainForm form = H.ShowMain();
            // Row 1 is wxid_lv1, so that is the row the password-guarded delete must remove.
            H.OnUi(() => form.gridControl1.CurrentCell = form.gridControl1.Rows[1].Cells[1]);
            // Builds one callback per password; each waits for TipsForm, types the given password
            // and confirms.
            Func<string, Func<bool>> type = password => () =>
            {
                TipsForm tips = H.Open<TipsForm>();
                if (tips == null) return false;
                tips.textEdit1.Text = password;
                H.Find<SimpleButton>(tips, "simpleButton1").PerformClick();
                return true;
            };
            // Three attempts in turn: an empty password, a wrong one and the right one, and only
            // the last may delete.
            H.Click(form.simpleButtonDelete, type(""), type("wrong"), type("demo123"));
            // Only the first two attempts raise message boxes: empty gives the invalid-password
            // text and a wrong one gives the mismatch text.
            Assert.Equal(new[] { "请输入有效用户密码", "您输入的超级APP密码不匹配" }, H.Boxes);
            Assert.Equal(0L, H.Scalar("select count(*) from fl_dualuser_info where Account = 'wxid_lv1'"));
            H.OnUi(() => Assert.Equal(new[] { "wxid_buyer" }, form.gridControl1.Rows.Cast<DataGridViewRow>().Select(r => ((fl_dualuser_info)r.DataBoundItem).Account)));
        }

        [Fact]
        public void SyncPostsTheFocusedMembersWallet()
        {
            H.AddDualUser("wxid_buyer", "买家");
            MainForm form = H.ShowMain();
            // The wallet count is taken first so the check can require exactly one new upload from
            // the sync button.
            int before = H.Requests("/software/toapp/wallet").Count;
            H.OnUi(() => form.simpleButtonSync.PerformClick());
            JToken wallet = JObject.Parse(H.Requests("/software/toapp/wallet").Last())["data"];
            Assert.Equal(before + 1, H.Requests("/software/toapp/wallet").Count);
            Assert.Equal("wxid_buyer", (string)wallet["wxid"]);
            // The uploaded wallet carries the member's local cur_point, 12 for wxid_buyer, and its
            // group level name.
            Assert.Equal(12.0, (double)wallet["cur_point"]);
            Assert.Equal("普通会员", (string)wallet["group_lev_name"]);
        }

        [Fact]
        public void DownloadCommandRegistersAndRepliesWithTheLink()
        {
            // The download keyword registers wxid_buyer as a dual user with Explain 2 and stores
            // its promotion link.
            ReciveIMEvent e = H.Say("wxid_buyer", "买家", "下载");
            string link = (string)H.Scalar("select InvitationLinks from fl_dualuser_info where Account = 'wxid_buyer' and `Explain` = 2");
            Assert.StartsWith("http://s.localhost/", link);
            // Cancel is set on a handled command, which keeps other handlers from also answering
            // it.
            Assert.True(e.Cancel);
            // The reply is the success tip with its link placeholder replaced by the stored link,
            // then a newline and the marketing tip.
            Assert.Contains(Class1.messageConfig.GenerateSuccessTip.Replace("[APP推广链接]", link) + "\n" + Class1.messageConfig.AdditionalMarketingTip, H.Output());
            // The last four wallet uploads must be the member and then its uppers in order:
            // wxid_lv1, wxid_lv2 and wxid_top.
            Assert.Equal(new[] { "wxid_buyer", "wxid_lv1", "wxid_lv2", "wxid_top" }, H.Requests("/software/toapp/wallet").Skip(H.Requests("/software/toapp/wallet").Count - 4).Select(w => (string)JObject.Parse(w)["data"]["wxid"]));
            H.Say("wxid_buyer", "买家", "下载");
            // A second download by the same member must not create another link and answers with
            // the generation failure tip.
            Assert.Contains(Class1.messageConfig.GenerationFailureTip, H.Output());
            H.Say("wxid_app1", "老用户", "app");
            Assert.Contains(Class1.messageConfig.GenerateFailureTip, H.Output());
            // wxid_app1 gets the other failure tip for the keyword app, and no dual-user row is
            // written for it.
            Assert.Equal(0L, H.Scalar("select count(*) from fl_dualuser_info where Account = 'wxid_app1'"));
        }

        [Fact]
        public void HistoryRepliesWithTheSyncTimeAndLink()
        {
            // The extra arguments set Explain 2, the sync time and the link, which the history
            // reply must echo back verbatim.
            H.AddDualUser("wxid_buyer", "买家", 2, "2026/12/01 10:00:00", "http://s.localhost/abc");
            H.Say("wxid_buyer", "买家", "历史");
            Assert.Contains("您已于2026/12/01 10:00:00进行了APP下载链接生成\n下载链接http://s.localhost/abc", H.Output());
            H.Say("wxid_lv1", "一级", "记录");
            Assert.Contains(Class1.messageConfig.HistoryFailureTip, H.Output());
            H.Say("wxid_buyer", "买家", "查看历史记录");
            // A longer message that only contains the history keyword is expected to produce no
            // output at all.
            Assert.Equal("", H.Output());
        }

        [Fact]
        public void SyncCodeIsCheckedUsedOnceAndStored()
        {
            // A message in the sync-code form triggers a code sync for the sender.
            H.Say("wxid_lv2", "二级", "xzks-1001");
            Assert.Contains(Class1.messageConfig.SynchronizationSuccessTip, H.Output());
            // The code is stored on the sender's Explain 1 row, so one sender can sync only once.
            Assert.Equal("xzks-1001", H.Scalar("select SynsecurityCode from fl_dualuser_info where Account = 'wxid_lv2' and `Explain` = 1"));
            // The request carries the sender's uppers, wxid_top at level one and empty levels two
            // and three, then the code.
            Assert.EndsWith("wxid=wxid_lv2&lev1UpperWxid=wxid_top&lev2UpperWxid=&lev3UpperWxid=&code=xzks-1001", H.Requests("/software/toapp/syncByCode").Last());
            H.Say("wxid_lv2", "二级", "xzks-1002");
            // A second code from an already synced member is refused before any server check.
            Assert.Contains("同步过数据,无需重复同步哦!", H.Output());
            H.Say("wxid_top", "顶级", "xzks-1001");
            // A code that wxid_lv2 already used is refused for another member, and the reason
            // fills the [失败原因] placeholder of the failure tip.
            Assert.Contains(Class1.messageConfig.SynchronizationFailureTip.Replace("[失败原因]", "同步码已被使用"), H.Output());
        }

        [Fact]
        public void WithdrawalTakesTheServersBalance()
        {
            H.AddDualUser("wxid_app1", "老用户");
            ReciveIMEvent e = H.Say("wxid_app1", "老用户", "提现");
            // The withdrawal command is not cancelled, so the host still handles it after the
            // balance is synced.
            Assert.False(e.Cancel);
            Assert.Equal(30.5, Point("wxid_app1"));
            var hist = H.Sql("select point, type, message, before_point, after_point, rid from fl_point_hist where uid = 5").Rows[0];
            // The history row records the jump to the server's balance: before 8.0, after 30.5,
            // change 22.5 = 30.5 - 8.0, typed as a manual change with a system-operation message
            // and rid 1.
            Assert.Equal(new object[] { 22.5, "人为修改", "老用户,【系统操作】同步服务端用户提现数据！", 8.0, 30.5, 1L }, hist.ItemArray);
            // With the member in the withdrawal lock, the command must be cancelled and the server
            // must not be asked again.
            Class1.tiXianLock.Add("wxid_app1");
            int asked = H.Requests("/software/usermoney/canDraw").Count;
            Assert.True(H.Say("wxid_app1", "老用户", "提现").Cancel);
            // wxid_top is not a dual user, so its command is not cancelled yet triggers no canDraw
            // request either, which the unchanged count below checks.
            Assert.False(H.Say("wxid_top", "顶级", "提现").Cancel);
            Assert.Equal(asked, H.Requests("/software/usermoney/canDraw").Count);
        }

        [Fact]
        public void BalanceQueryTakesTheServersBalance()
        {
            H.AddDualUser("wxid_app1", "老用户");
            // The balance query is left uncancelled after the balance sync, like the withdrawal
            // command above.
            Assert.False(H.Say("wxid_app1", "老用户", "查询").Cancel);
            Assert.Equal(30.5, Point("wxid_app1"));
            Assert.Equal("老用户,【系统操作】同步服务端用户余额数据！", H.Scalar("select message from fl_point_hist where uid = 5"));
            Class1.tiXianLock.Add("wxid_app1");
            // A locked member's balance query is cancelled the same way as its withdrawal.
            Assert.True(H.Say("wxid_app1", "老用户", "余额").Cancel);
        }

        [Fact]
        public void OrderNumberRecoveredByTheServerGoesToTheSystemMember()
        {
            // A message made only of an order number asks the server to find the missing order on
            // platform 0 for the sender.
            H.Say("wxid_buyer", "买家", "20001000000001");
            Assert.Equal("orderId=20001000000001&platform=0&uid=wxid_buyer&teamId=T1001", H.Requests("/software/orders/findmiss").Last());
            // The recovered order is assigned to the system member 99999, not to the sender.
            Assert.Equal(99999L, H.Scalar("select db_userid from fl_order_alimama where trade_parent_id = '20001000000001'"));
        }

        [Fact]
        public void SuccessfulOrderOfADualUserIsUploaded()
        {
            H.AddDualUser("wxid_buyer", "买家");
            fl_member_info member = Client.getMemberInfo("wxid_buyer");
            fl_order_alimama order = Client.getAliOrder("20001000000004");
            int before = H.Requests("/software/orders/update").Count;
            // Raising the order-success notice for a Taobao order of a dual user must upload that
            // order once.
            Api.Framework.SDK.SDK.Raise(new OrderNoticeEvent { Member = member, Order = order, ChatType = CpsType.淘宝, OrderNoticeType = OrderNoticeType.订单成功 });
            JObject sent = JObject.Parse(H.Requests("/software/orders/update").Last());
            Assert.Equal(before + 1, H.Requests("/software/orders/update").Count);
            Assert.Equal("20001000000004", (string)sent["parentId"]);
            Assert.Equal("wxid_buyer", (string)sent["userId"]);
            Assert.Equal("T1001", (string)sent["teamId"]);
            // An order with an empty parentId fails to send and must be kept in list_apiData under
            // SendOrder with its body unchanged, for a later retry.
            Assert.False(APIUrl.SendOrder("{\"parentId\":\"\"}"));
            Assert.Contains(Class1.list_apiData, r => r.apiname == "SendOrder" && r.postdata == "{\"parentId\":\"\"}");
        }

        [Fact]
        public void PointChangeIsMappedAndUploaded()
        {
            H.AddDualUser("wxid_buyer", "买家");
            // uid 4 is wxid_buyer, so the point change is mapped to that account before it is
            // uploaded.
            Api.Framework.SDK.SDK.Raise(new MemberPointChangeEvent { Point = new fl_point_hist { uid = 4, type = "提成奖励", message = "淘宝购物1级提成:耳机", point = 1.5 } });
            // A group-level update with lev_lock=0 is sent together with the money change.
            Assert.Equal("wxid=wxid_buyer&levName=普通会员&teamId=T1001&lev_lock=0", H.Requests("/software/toapp/grouplev/change").Last());
            JToken data = JObject.Parse(H.Requests("/software/usermoney/update").Last())["data"];
            Assert.Equal("0", (string)data["reasonCode"]);
            Assert.Equal(1.5, (double)data["changeMoney"]);
            // reasonStr is the history type in brackets followed by its message, and type 提成奖励
            // maps to reasonCode 0.
            Assert.Equal("[提成奖励]淘宝购物1级提成:耳机", (string)data["reasonStr"]);
            Assert.Equal("wxid_buyer", (string)data["wxId"]);
        }

        [Fact]
        public void HandshakeRepliesResendsQueuedCallsAndReloadsUuids()
        {
            // A queued nickname call and a saved uuid row of type 2 set up what the handshake must
            // resend and reload.
            Class1.addapilist("sendNickName", "wxid=wxid_top&nickName=顶级&teamId=T1001");
            H.Exec("insert into fl_webdata_info(type,webdata,createddate) values(2,@d,now())", new { d = "{\"uuid\":\"saved-u\",\"savetime\":\"" + DateTime.Now.ToString("s") + "\"}" });
            List<string> replies = H.Push("{\"code\":1001}");
            // Push code 1001 must get exactly one reply, a greeting with code 0 and the team
            // account.
            Assert.Contains("\"code\":0,\"account\":\"T1001\"", replies.Single());
            Assert.True(H.WaitFor(() => H.Requests("/software/user/nickName").Contains("wxid=wxid_top&nickName=顶级&teamId=T1001")));
            Assert.True(H.WaitFor(() => Class1.list_uuidData.Any(u => u.uuid == "saved-u")));
            // After reloading, the saved rows are removed from fl_webdata_info, so they cannot be
            // loaded twice.
            Assert.Equal(0L, H.Scalar("select count(*) from fl_webdata_info"));
            H.Push("{\"code\":0,\"key\":\"KEY-7\"}", false);
            // The key from the code 0 push must be echoed back in the reply to code 1, together
            // with the account, an empty macAddr and platform client.
            Assert.Contains("\"code\":1,\"account\":\"T1001\",\"macAddr\":\"\",\"platform\":\"client\",\"key\":\"KEY-7\"", H.Push("{\"code\":1}").Single());

            // A gateway that answers 200 with a page: the call that throws is queued again and the rest still go.
            List<string> paths = new List<string>();
            // The API base address is saved here and restored in the finally block, so later tests
            // do not hit the fake gateway.
            string api = APIUrl.Api_Url;
            using (HttpListener gateway = new HttpListener())
            {
                gateway.Prefixes.Add("http://127.0.0.1:18094/");
                gateway.Start();
                new Thread(() =>
                {
                    HttpListenerContext c;
                    // The gateway records each path and answers every request with the same HTML
                    // page and a default success status, until the listener is disposed and
                    // GetContext throws.
                    try { while ((c = gateway.GetContext()) != null) { lock (paths) paths.Add(c.Request.Url.AbsolutePath); byte[] page = Encoding.UTF8.GetBytes("<html>网关</html>"); c.Response.OutputStream.Write(page, 0, page.Length); c.Response.Close(); } } catch { }
                }) { IsBackground = true }.Start();
                APIUrl.Api_Url = "http://127.0.0.1:18094";
                try
                {
                    Class1.addapilist("SendOrder", "{\"parentId\":\"7\"}");
                    Class1.addapilist("UsermoneyUpdate", "{\"data\":{}}");
                    H.Plugin.mysendAppData();
                }
                finally
                {
                    APIUrl.Api_Url = api;
                }
            }
            // Both queued calls reach the gateway in queue order, so a failed call does not stop
            // the ones after it.
            Assert.Equal(new[] { "/software/orders/update", "/software/usermoney/update" }, paths);
            // SendOrder fails to read the page as a result and is queued again with the same body.
            Assert.Contains(Class1.list_apiData, r => r.apiname == "SendOrder" && r.postdata == "{\"parentId\":\"7\"}");
        }

        [Fact]
        public void WithdrawalLockIsAddedOnceAndEchoed()
        {
            string push = "{\"code\":2000,\"uuid\":\"lock-1\",\"data\":{},\"operationContent\":{\"uid\":\"wxid_buyer\"}}";
            // A withdrawal-lock push with code 2000 is answered by echoing the push unchanged.
            Assert.Equal(new[] { push }, H.Push(push));
            Assert.Equal(new[] { push.Replace("2000", "2001") }, H.Push(push.Replace("2000", "2001")));
            // The lock must hold wxid_buyer exactly once although two pushes named it.
            Assert.Equal(new[] { "wxid_buyer" }, Class1.tiXianLock);
            Assert.Contains(Class1.list_uuidData, u => u.uuid == "lock-1");
        }

        [Fact]
        public void BindOrdersNormalFreeAndPinduoduo()
        {
            // Binding a normal Taobao order (platform 0) to wxid_buyer sets its owner and points.
            string normal = "{\"code\":2006,\"uuid\":\"bind-1\",\"data\":{\"wxid\":\"wxid_buyer\",\"orderId\":\"20001000000005\",\"platform\":\"0\",\"orderFree\":false,\"userCommision\":\"0.5\"}}";
            Assert.Equal(new[] { normal }, H.Push(normal));
            var row = H.Sql("select db_userid, db_userpoint, db_point from fl_order_alimama where trade_parent_id = '20001000000005'").Rows[0];
            // db_point splits SumPoint 8.4 as UserPoint 6 plus awards 1.2, 0.6, 0.36 and 0.24 for
            // the three levels and the creator: 6 + 1.2 + 0.6 + 0.36 + 0.24 = 8.4.
            Assert.Equal(new object[] { 4L, 6.0, "{\"Type\":0,\"Commission\":0,\"SumPoint\":8.4,\"UserPoint\":6,\"AwardOne\":1.2,\"AwardTwo\":0.6,\"AwardThree\":0.36,\"AwardCreate\":0.24}" }, row.ItemArray);
            Assert.Contains("[发送][小助手 -> wxid_buyer] 一一新增订单通知一一\n洗衣液\n【订单编号】20001000000005\n【付款金额】89 元\n【付款状态】订单结算\n【返利积分】6积分", H.Output());

            // The orderId of a free JD order (platform 2) is the order id and the sku id joined by
            // a plus sign.
            string free = "{\"code\":2018,\"uuid\":\"bind-2\",\"data\":{\"wxid\":\"wxid_lv1\",\"orderId\":\"30001000000002+1002\",\"platform\":\"2\",\"orderFree\":true,\"userCommision\":\"3\"}}";
            Assert.Equal(new[] { free }, H.Push(free));
            // The free order is stored with a placeholder item name, owner 3 (wxid_lv1) and 3 user
            // points taken from userCommision.
            Assert.Equal(new object[] { "【APP免单商品】", 3L, 3.0 }, H.Sql("select skuName, db_userid, db_userpoint from fl_order_jingdong where orderId = 30001000000002").Rows[0].ItemArray);
            Assert.Contains("一一免单订单通知一一\n【APP免单商品】\n【订单编号】30001000000002", H.Output());

            string pdd = "{\"code\":2006,\"uuid\":\"bind-3\",\"data\":{\"wxid\":\"wxid_lv2\",\"orderId\":\"201213-0001\",\"platform\":\"1\",\"orderFree\":false,\"userCommision\":\"0\"}}";
            Assert.Equal(new[] { pdd }, H.Push(pdd));
            // Platform 1 maps to the Pinduoduo table, and wxid_lv2 is member 2.
            Assert.Equal(2L, H.Scalar("select db_userid from fl_order_pinduoduo where order_sn = '201213-0001'"));

            H.Exec("update fl_order_alimama set db_userid = 0");
            // The same push with uuid bind-1 is still echoed but leaves db_userid at 0, so a uuid
            // already handled is not applied again.
            Assert.Equal(new[] { normal }, H.Push(normal));
            Assert.Equal(0L, H.Scalar("select db_userid from fl_order_alimama where trade_parent_id = '20001000000005'"));
        }

        [Fact]
        public void RecoveryCheckRepliesWhenTheOrderIsRecoverable()
        {
            // Order 20001000000003 is recoverable, so the reply sets isActiv true.
            JObject reply = JObject.Parse(H.Push("{\"code\":2007,\"uuid\":\"find-1\",\"data\":{\"platform\":\"0\",\"parentId\":\"20001000000003\",\"uid\":\"wxid_lv1\"}}").Single());
            Assert.True((bool)reply["data"]["isActiv"]);
            // For 20001000000004 no reply at all is expected.
            Assert.Empty(H.Push("{\"code\":2007,\"uuid\":\"find-2\",\"data\":{\"platform\":\"0\",\"parentId\":\"20001000000004\",\"uid\":\"wxid_lv1\"}}", false));
            // Adding a second row of order 20001000000005 that already has an owner is expected to
            // make that order unrecoverable, so no reply comes.
            H.Exec("insert into fl_order_alimama (trade_id, trade_parent_id, item_title, db_userid) values ('20001000000005-2', '20001000000005', '牙膏', 4)");
            Assert.Empty(H.Push("{\"code\":2007,\"uuid\":\"find-3\",\"data\":{\"platform\":\"0\",\"parentId\":\"20001000000005\",\"uid\":\"wxid_lv1\"}}", false));
        }

        [Fact]
        public void BalanceChangeWritesTheMappedHistory()
        {
            string push = "{\"code\":2008,\"uuid\":\"money-1\",\"data\":{\"wxId\":\"wxid_buyer\",\"changeMoney\":\"-2\",\"newCanDraw\":\"10\",\"oldCanDraw\":\"12\",\"reasonStr\":\"x\",\"reasonCode\":\"20\"}}";
            Assert.Equal(new[] { push }, H.Push(push));
            Assert.Equal(10.0, Point("wxid_buyer"));
            // Reason code 20 maps to withdrawal deduction; the change -2 moves the balance from 12
            // to 10, and the history row records before and after.
            Assert.Equal(new object[] { -2.0, "提现扣除", "买家,【系统操作】同步服务端用户积分提现操作！", 12.0, 10.0 }, H.Sql("select point, type, message, before_point, after_point from fl_point_hist where uid = 4").Rows[0].ItemArray);
        }

        [Fact]
        public void MemberStatsUpdateInviterAndTotals()
        {
            string push = "{\"code\":2009,\"uuid\":\"stat-1\",\"data\":{\"wechatId\":\"wxid_buyer\",\"upperwechatId\":\"wxid_top\",\"totalFree\":\"1\",\"totalInvite\":\"2\",\"totalNew\":\"3\",\"totalConsume\":\"40\",\"total\":\"50\",\"jdRatio\":\"0.6\"}}";
            Assert.Equal(new[] { push }, H.Push(push));
            // The inviter becomes member 1 for upper wxid_top, totalConsume gives buy_point 40,
            // total gives sum_point 50, jdRatio gives private_ratio 0.6 and rew_point is expected
            // to be 7.
            Assert.Equal(new object[] { 1L, 7.0, 40.0, 50.0, 0.6 }, H.Sql("select inviter_id, rew_point, buy_point, sum_point, private_ratio from fl_member_info where id = 4").Rows[0].ItemArray);
        }

        [Fact]
        public void ReassignOrderToTheMember()
        {
            string push = "{\"code\":2010,\"uuid\":\"move-1\",\"data\":{\"platform\":\"2\",\"wxid\":\"wxid_lv1\",\"parentId\":\"30001000000003\"}}";
            Assert.Equal(new[] { push }, H.Push(push));
            // Code 2010 moves the JD order to wxid_lv1, member 3.
            Assert.Equal(3L, H.Scalar("select db_userid from fl_order_jingdong where orderId = 30001000000003"));
        }

        [Fact]
        public void FreeOrderBonusRaisesOrderAndBalance()
        {
            string push = "{\"code\":2011,\"uuid\":\"bonus-1\",\"data\":{\"platform\":\"0\",\"wxid\":\"wxid_buyer\",\"orderId\":\"20001000000004\",\"diff\":\"2\",\"unfreezeDate\":\"2027-01-01\"}}";
            Assert.Equal(new[] { push }, H.Push(push));
            // With diff 2, the order's user points and SumPoint become 8.0 and all award shares
            // read 0.
            Assert.Equal(new object[] { 8.0, "{\"Type\":0,\"Commission\":0,\"SumPoint\":8.0,\"UserPoint\":8.0,\"AwardOne\":0.0,\"AwardTwo\":0.0,\"AwardThree\":0.0,\"AwardCreate\":0.0}" }, H.Sql("select db_userpoint, db_point from fl_order_alimama where trade_parent_id = '20001000000004'").Rows[0].ItemArray);
            // The member's balance goes from 12 to 14 and rew_point reads 3.
            Assert.Equal(new object[] { 14.0, 3.0, 14.0 }, H.Sql("select cur_point, rew_point, sum_point from fl_member_info where id = 4").Rows[0].ItemArray);
            Assert.Equal(new object[] { 2.0, "其他奖励", 14.0, 12.0 }, H.Sql("select point, type, after_point, before_point from fl_point_hist where uid = 4").Rows[0].ItemArray);

            // Renaming trade_id checks that a bonus is matched by trade_id itself: only the row
            // with the suffixed id must change.
            H.Exec("update fl_order_alimama set trade_id = '20001000000004-1' where trade_id = '20001000000004'");
            Assert.Single(H.Push(push.Replace("bonus-1", "bonus-2").Replace("\"20001000000004\"", "\"20001000000004-1\"")));
            Assert.Equal(10.0, H.Scalar("select db_userpoint from fl_order_alimama where trade_id = '20001000000004-1'"));
            H.Exec("insert into fl_order_jingdong (orderId, skuId, skuName, db_userid, db_point, db_userpoint) values (30001000000003, 1004, '鼠标', 4, '{\"SumPoint\":1,\"UserPoint\":1}', 1)");
            Assert.Single(H.Push("{\"code\":2011,\"uuid\":\"bonus-3\",\"data\":{\"platform\":\"2\",\"wxid\":\"wxid_buyer\",\"parentId\":\"30001000000003\",\"orderId\":\"1004\",\"diff\":\"2\",\"unfreezeDate\":\"2027-01-01\"}}"));
            // For JD the orderId field holds the sku, so only sku 1004 gets the bonus, rising from
            // 1 to 3 by diff 2, while the other row of the same order is expected to read 3.0
            // already.
            Assert.Equal(new object[] { 3.0, 3.0 }, H.Sql("select db_userpoint from fl_order_jingdong where orderId = 30001000000003 order by skuId").Rows.Cast<System.Data.DataRow>().Select(r => r[0]));
        }

        [Fact]
        public void UnfreezeDateIsStored()
        {
            string push = "{\"code\":2012,\"uuid\":\"date-1\",\"data\":{\"platform\":\"0\",\"parentId\":\"20001000000004\",\"orderId\":\"20001000000004\",\"unfreezeDate\":\"2027-01-15 08:00:00\"}}";
            Assert.Equal(new[] { push }, H.Push(push));
            // The unfreeze date and time is parsed and stored as db_endtime of the matching
            // trade_id.
            Assert.Equal(new DateTime(2027, 1, 15, 8, 0, 0), H.Scalar("select db_endtime from fl_order_alimama where trade_id = '20001000000004'"));
        }

        [Fact]
        public void BalanceReplyCarriesTheLocalBalance()
        {
            // The reply keeps the code and uuid, adds the team account and reports the local
            // balance 12 as a string.
            Assert.Equal(new[] { "{\"code\":2014,\"account\":\"T1001\",\"uuid\":\"bal-1\",\"data\":{\"wxid\":\"wxid_buyer\",\"teamId\":\"T1001\",\"moneyCanDraw\":\"12\"}}" },
                H.Push("{\"code\":2014,\"uuid\":\"bal-1\",\"data\":{\"wxid\":\"wxid_buyer\"}}"));
        }

        [Fact]
        public void NicknamesAreSentForKnownMembers()
        {
            int before = H.Requests("/software/user/nickName").Count;
            // Unknown and empty ids in the list are skipped, and this push gets no reply.
            Assert.Empty(H.Push("{\"code\":2015,\"data\":[\"wxid_buyer\",\"wxid_nobody\",\"\",\"wxid_lv1\"]}", false));
            // Only known members are sent, in list order, with URI-escaped nicknames.
            Assert.Equal(new[] { "wxid=wxid_buyer&nickName=" + Uri.EscapeDataString("买家") + "&teamId=T1001", "wxid=wxid_lv1&nickName=" + Uri.EscapeDataString("一级") + "&teamId=T1001" }, H.Requests("/software/user/nickName").Skip(before));
        }

        [Fact]
        public void UnbindResetsTheOrdersMember()
        {
            // Code 2017 unbinds the JD order given as order id plus sku id, and gets no reply.
            Assert.Empty(H.Push("{\"code\":2017,\"uuid\":\"un-1\",\"data\":{\"wxid\":\"wxid_buyer\",\"orderId\":\"30001000000003+1003\",\"platform\":\"2\",\"orderFree\":false,\"userCommision\":\"0\"}}", false));
            Assert.Equal(0L, H.Scalar("select db_userid from fl_order_jingdong where orderId = 30001000000003"));
        }

        [Fact]
        public void MemberGroupAndLockAreApplied()
        {
            H.Push("{\"code\":2019,\"data\":{\"wxId\":\"wxid_buyer\",\"teamId\":\"T1001\",\"levText\":\"钻石会员\",\"levLock\":true}}", false);
            // levText 钻石会员 maps to group 3, and levLock true sets ignore_group_update to 1.
            Assert.Equal(new object[] { 3L, 1 }, H.Sql("select group_id, ignore_group_update from fl_member_info where id = 4").Rows[0].ItemArray);
        }

        [Fact]
        public void StopSavesQueuesAndStaysDisconnected()
        {
            H.ShowMain();
            Class1.addapilist("SendOrder", "{\"parentId\":\"1\"}");
            Class1.adduuidlist("stop-u", null);
            H.OnUi(() => H.Plugin.Stop());
            Assert.Null(H.Open<MainForm>());
            // On stop each queued API call is saved as a type 1 row holding its name and body as
            // JSON.
            Assert.Equal(new object[] { 1, "{\"apiname\":\"SendOrder\",\"postdata\":\"{\\\"parentId\\\":\\\"1\\\"}\"}" }, H.Sql("select type, webdata from fl_webdata_info where type = 1").Rows[0].ItemArray);
            // Pending uuids are saved as a type 2 row.
            Assert.Contains("\"uuid\":\"stop-u\"", (string)H.Scalar("select webdata from fl_webdata_info where type = 2"));
            // The six-second wait gives any retry time to run, so the check below shows the socket
            // stays closed after a stop.
            Thread.Sleep(6000);
            Assert.NotEqual(WebSocketSharp.WebSocketState.Open, H.Socket().ReadyState);
            H.StartPlugin();
            // Starting again must resend the saved call and reload the saved uuid.
            Assert.True(H.WaitFor(() => H.Requests("/software/orders/update").Contains("{\"parentId\":\"1\"}")));
            Assert.True(H.WaitFor(() => Class1.list_uuidData.Any(u => u.uuid == "stop-u")));
            // The short wait lets a duplicate resend or reload show up before the counts are
            // checked.
            Thread.Sleep(500);
            Assert.Single(H.Requests("/software/orders/update"), r => r == "{\"parentId\":\"1\"}");
            Assert.Single(Class1.list_uuidData, u => u.uuid == "stop-u");
        }

        [Fact]
        public void TeamSettingsArePostedAndAFailedCallIsQueued()
        {
            // The flag is cleared first so the check can show that a successful post sets it.
            Class1.Config.signalSuccess = false;
            APIUrl.SendConfigInfo_lev("{\"account\":\"T1001\",\"data\":[]}");
            Assert.Equal("{\"account\":\"T1001\",\"data\":[]}", H.Requests("/software/teamsetinfo/softwaretoapp/lev").Last());
            Assert.True(Class1.Config.signalSuccess);
            Assert.True(APIUrl.ordersuserchange("{\"orderId\":\"9\"}"));
            string api = APIUrl.Api_Url;
            // Port 1 on the loopback refuses the connection, so the call fails and must be queued
            // under its own API name.
            APIUrl.Api_Url = "http://127.0.0.1:1";
            try
            {
                Assert.False(APIUrl.ordersuserchange("{\"orderId\":\"9\"}"));
            }
            finally
            {
                APIUrl.Api_Url = api;
            }
            Assert.Contains(Class1.list_apiData, r => r.apiname == "ordersuserchange" && r.postdata == "{\"orderId\":\"9\"}");
        }

        [Fact]
        public void HttpHelperKeepsCookiesFollowsRedirectsAndReadsFilesAndImages()
        {
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add("http://127.0.0.1:18093/");
                listener.Start();
                new Thread(() =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext c;
                        try { c = listener.GetContext(); } catch { return; }
                        byte[] body = Encoding.UTF8.GetBytes("cookie:" + c.Request.Headers["Cookie"]);
                        // /login sets sid, which the shared cookie container must then send back
                        // to /home.
                        if (c.Request.Url.AbsolutePath == "/login") c.Response.Headers.Add("Set-Cookie", "sid=42; path=/");
                        // /old sets a cookie and redirects to /home, so the cookie shows up only
                        // when the redirect is followed.
                        if (c.Request.Url.AbsolutePath == "/old") { c.Response.Headers.Add("Set-Cookie", "hop=1; path=/"); c.Response.Redirect("/home"); }
                        // The image is read from the project's resources five directories above
                        // H.Dir.
                        if (c.Request.Url.AbsolutePath == "/logo.png") body = File.ReadAllBytes(Path.Combine(H.Dir, "..", "..", "..", "..", "..", "src", "Resources", "convert_32x32.png"));
                        c.Response.ContentLength64 = body.Length;
                        c.Response.OutputStream.Write(body, 0, body.Length);
                        c.Response.Close();
                    }
                }) { IsBackground = true }.Start();
                // One connection to the listener: each call must give it back for the next to go.
                ServicePointManager.FindServicePoint(new Uri("http://127.0.0.1:18093/")).ConnectionLimit = 1;
                MyHttpRequest http = new MyHttpRequest();
                MyHttpCookie cookie = new MyHttpCookie();
                http.HttpRequest("http://127.0.0.1:18093/login", cookie);
                Assert.Equal("cookie:sid=42;", http.HttpRequest("http://127.0.0.1:18093/home", cookie));
                // Without a cookie container and without following redirects, the body of /old
                // itself is returned, and it has no cookie header.
                Assert.Equal("cookie:", new MyHttpRequest().HttpRequest("http://127.0.0.1:18093/old"));
                // With AllowAutoRedirect the cookie set on /old travels to /home.
                Assert.Equal("cookie:hop=1;", new MyHttpRequest { AllowAutoRedirect = true }.HttpRequest("http://127.0.0.1:18093/old", new MyHttpCookie()));
                Assert.Equal(32, new MyHttpRequest().HttpRequestImg("http://127.0.0.1:18093/logo.png").Width);
                Assert.Equal("cookie:", http.retRspStr("http://127.0.0.1:18093/plain"));
                string file = Path.Combine(H.Dir, "seed.sql");
                // HttpFileRequest also takes a file URI and returns the file's bytes unchanged.
                Assert.Equal(File.ReadAllBytes(file), new MyHttpRequest().HttpFileRequest(new Uri(file).AbsoluteUri));
                Assert.Equal(32, Image.FromStream(new MemoryStream(new MyHttpRequest().HttpFileRequest("http://127.0.0.1:18093/logo.png"))).Width);
                listener.Stop();
            }
        }

        [Fact]
        public void DailyLogWritesOneFileADay()
        {
            EveryDayLog log = new EveryDayLog("TestJournal");
            // The log goes to Cache/<name>/<yyyy-MM-dd>.txt under the current directory, one file
            // per day.
            string path = Path.Combine(Directory.GetCurrentDirectory(), "Cache", "TestJournal", DateTime.Today.ToString("yyyy-MM-dd") + ".txt");
            // Deleting today's file first means the two writes below are the only lines in it.
            File.Delete(path);
            Assert.True(log.Write("第一行"));
            Assert.True(log.Write("第二行"));
            string[] lines = File.ReadAllLines(path);
            Assert.Equal(2, lines.Length);
            // The first line of the file ends with a colon and the text, while later lines end
            // with three spaces and the text.
            Assert.EndsWith(": 第一行", lines[0]);
            Assert.EndsWith("   第二行", lines[1]);
        }
    }
}
