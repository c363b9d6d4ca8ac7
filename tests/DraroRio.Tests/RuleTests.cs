/*
 * Unit tests that fix the plug-in's rules by driving it through the same entry points a user or
 * server would, then checking results in the database, in output text and in static lists on
 * Class1. Those static lists, the logged-in flag and the database persist across tests. Tests
 * write to them directly and read them after each action, so each test depends on the
 * constructor's setup running first.
 */
using DevExpress.XtraEditors;
using DraroRio.GalmeRex;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace DraroRio.Tests
{
    /// <summary>
    /// The rules, branches and error paths that the jobs rest on, related cases grouped.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so these two calls run before each test, in
        /// this order.
        /// </summary>
        public RuleTests()
        {
            H.Init();
            H.Reset();
        }

        [Fact]
        public void ReasonCodesOfPointChangesAreMappedInOrder()
        {
            Class1 p = H.Plugin;
            int code;
            bool tbAndJd;
            // Within one type the description picks the code: a referral text holding 首单奖励 must
            // give 14, while the same prefix without it gives 4 and a plain new-member first order
            // gives 10.
            Assert.True(p.getReasonCode("人为修改", "手动修改积分", out code)); Assert.Equal(15, code);
            Assert.True(p.getReasonCode("其他奖励", "推荐新人张三首单奖励", out code)); Assert.Equal(14, code);
            Assert.True(p.getReasonCode("其他奖励", "推荐新人张三奖励积分", out code)); Assert.Equal(4, code);
            Assert.True(p.getReasonCode("其他奖励", "新人首单奖励", out code)); Assert.Equal(10, code);
            Assert.True(p.getReasonCode("提现扣除", "提现扣除10", out code)); Assert.Equal(20, code);
            Assert.True(p.getReasonCode("退回积分", "退回兑换", out code)); Assert.Equal(23, code);
            Assert.True(p.getReasonCode("维权扣除", "拼多多购买:杯子", out code)); Assert.Equal(12, code);
            Assert.True(p.getReasonCode("提成奖励", "拼多多购物3级提成", out code)); Assert.Equal(2, code);
            // A Taobao commission is refused, yet code still comes back as 22, so callers must
            // check the return value rather than the code.
            Assert.False(p.getReasonCode("提成奖励", "淘宝购物1级提成", out code)); Assert.Equal(22, code);
            Assert.False(p.getReasonCode("消费补贴", "淘宝购买", out code));
            // A type with no description rule maps to 22 and succeeds, so 22 serves both as a real
            // result and as the value left on refusal.
            Assert.True(p.getReasonCode("签到奖励", "任意", out code)); Assert.Equal(22, code);

            // This mapping covers Taobao and JD texts and reports through tbAndJd whether the
            // description was one of them; a JD purchase under 消费补贴 gives 12 with the flag set.
            Assert.True(p.getTbAndJdReasonCode("消费补贴", "京东购买:台灯", out code, out tbAndJd)); Assert.Equal(12, code); Assert.True(tbAndJd);
            Assert.True(p.getTbAndJdReasonCode("维权扣除", "淘宝购物2级提成", out code, out tbAndJd)); Assert.Equal(1, code);
            Assert.True(p.getTbAndJdReasonCode("提成奖励", "京东维护提成", out code, out tbAndJd)); Assert.Equal(3, code);
            // Pinduoduo texts are refused here and leave the flag false, the mirror of the
            // Pinduoduo cases accepted above.
            Assert.False(p.getTbAndJdReasonCode("提成奖励", "拼多多购物1级提成", out code, out tbAndJd)); Assert.False(tbAndJd);
            Assert.True(p.getTbAndJdReasonCode("其他奖励", "x", out code, out tbAndJd)); Assert.Equal(22, code); Assert.False(tbAndJd);

            string type, msg;
            // The reverse direction builds a history type and message from a code; the full-width
            // colon splits the reason into source and item, as in the expected message.
            Assert.True(Client.getPoinHistMessage("wxid_a", "拼多多购买：手机壳", "", "12", "阿三", out type, out msg));
            Assert.Equal(new[] { "消费补贴", "阿三,APP同步(拼多多购买)手机壳" }, new[] { type, msg });
            Assert.True(Client.getPoinHistMessage("wxid_a", "拼多多购买：手机壳", "", "3", "阿三", out type, out msg));
            // Code 3 gives a commission, and the message then carries the buyer's wxid before the
            // item.
            Assert.Equal(new[] { "提成奖励", "阿三,APP同步(拼多多购买群负责人提成!)wxid_a:手机壳" }, new[] { type, msg });
            Assert.True(Client.getPoinHistMessage("wxid_a", "", "", "23", "阿三", out type, out msg));
            Assert.Equal("退回积分", type);
            // An unknown code such as 99 is refused.
            Assert.False(Client.getPoinHistMessage("wxid_a", "", "", "99", "阿三", out type, out msg));
        }

        [Fact]
        public void UuidSeenWithinSevenDaysIsOnlyEchoed()
        {
            // One uuid is older than seven days and one is two days old, the boundaries the test
            // name refers to.
            Class1.list_uuidData.Add(new PostInfo.SaveUuidInfo { uuid = "old", savetime = DateTime.Now.AddDays(-8) });
            Class1.list_uuidData.Add(new PostInfo.SaveUuidInfo { uuid = "recent", savetime = DateTime.Now.AddDays(-2) });
            string push = "{\"code\":2008,\"uuid\":\"old\",\"data\":{\"wxId\":\"wxid_buyer\",\"changeMoney\":\"5\",\"newCanDraw\":\"17\",\"oldCanDraw\":\"12\",\"reasonStr\":\"x\",\"reasonCode\":\"6\"}}";
            // The stale uuid counts as new: the expected result is the push text itself, and the
            // member's points move from 12 to 17.
            Assert.Equal(new[] { push }, H.Push(push));
            Assert.Equal(17.0, H.Scalar("select cur_point from fl_member_info where id = 4"));
            // Handling a stale uuid refreshes its save time to now rather than adding a second
            // entry.
            Assert.True(Class1.list_uuidData.Single(u => u.uuid == "old").savetime > DateTime.Now.AddMinutes(-1));
            // Replacing 17 turns newCanDraw into 30 while every other field stays the same, so any
            // change to points could only come from this second push.
            string again = push.Replace("\"old\"", "\"recent\"").Replace("17", "30");
            Assert.Equal(new[] { again }, H.Push(again));
            // Points stay at 17 and one history row exists, so a uuid seen two days ago is only
            // echoed.
            Assert.Equal(17.0, H.Scalar("select cur_point from fl_member_info where id = 4"));
            Assert.Equal(1L, H.Scalar("select count(*) from fl_point_hist"));
        }

        [Fact]
        public void OrderRecoveryRepliesAreActedOn()
        {
            int asked = H.Requests("/software/orders/findmiss").Count;
            // A number ending in 0004 is accepted without sending any findmiss request.
            Assert.False(H.Say("wxid_lv2", "二级", "20001000000004").Cancel);
            Assert.Equal(asked, H.Requests("/software/orders/findmiss").Count);

            int uploads = H.Requests("/software/orders/update").Count;
            Assert.False(H.Say("wxid_lv2", "二级", "20001000000002").Cancel);
            // Numbers beginning 2000 are uploaded with platform 0 and those beginning 3000 with
            // platform 2.
            Assert.Contains("\"parentId\":\"20001000000002\",\"platform\":0", H.Requests("/software/orders/update").Last());
            H.Say("wxid_lv2", "二级", "20001000000003");
            Assert.Equal(uploads + 1, H.Requests("/software/orders/update").Count);
            // The findmiss query carries platform, uid and team id in that order.
            Assert.EndsWith("platform=0&uid=wxid_lv2&teamId=T1001", H.Requests("/software/orders/findmiss").Last());
            H.Say("wxid_lv2", "二级", "30001000000002");
            Assert.Contains("\"parentId\":\"30001000000002\",\"platform\":2", H.Requests("/software/orders/update").Last());
            Assert.Equal(0L, H.Scalar("select count(*) from fl_order_alimama where db_userid = 99999"));
            H.Output();
            // After three accepted submissions in this test, the fourth is cancelled with the
            // too-frequent message.
            Assert.True(H.Say("wxid_lv2", "二级", "20001000000006").Cancel);
            Assert.Contains("订单找回提交过于频繁,请稍后重试", H.Output());
        }

        [Fact]
        public void BalanceRequestFailuresOfWithdrawalAndQuery()
        {
            H.AddDualUser("wxid_hold", "占位用户");
            H.AddDualUser("wxid_owner", "群主");
            Assert.False(H.Say("wxid_hold", "占位用户", "提现").Cancel);
            Assert.False(H.Say("wxid_hold", "占位用户", "查询").Cancel);
            // Only the owner's withdrawal is cancelled; queries and the other user's withdrawal go
            // on, and no points change.
            Assert.True(H.Say("wxid_owner", "群主", "提现").Cancel);
            Assert.False(H.Say("wxid_owner", "群主", "查询").Cancel);
            Assert.Equal(0L, H.Scalar("select count(*) from fl_point_hist"));
            // Both failed balance calls remain listed under getcanDraw.
            Assert.Equal(new[] { "getcanDraw", "getcanDraw" }, Class1.list_apiData.Select(a => a.apiname));
        }

        [Fact]
        public void StopSplitsLongUuidInsertsAndDropsOldOnes()
        {
            for (int i = 0; i < 500; i++)
            {
                // Each entry is one minute older than the last, so all 500 stay well inside seven
                // days; the padding makes every uuid long.
                Class1.list_uuidData.Add(new PostInfo.SaveUuidInfo { uuid = "uuid-" + i.ToString("D4") + new string('x', 40), savetime = DateTime.Now.AddMinutes(-i) });
            }
            // One entry in the middle is seven and a half days old and must be dropped when
            // saving.
            Class1.list_uuidData.Insert(250, new PostInfo.SaveUuidInfo { uuid = "too-old", savetime = DateTime.Now.AddDays(-7.5) });
            H.OnUi(() => H.Plugin.Stop());
            // Exactly the 500 recent uuids end up stored as type 2 rows, none holding the old one.
            Assert.Equal(500L, H.Scalar("select count(*) from fl_webdata_info where type = 2"));
            Assert.Equal(0L, H.Scalar("select count(*) from fl_webdata_info where webdata like '%too-old%'"));
        }

        [Fact]
        public void CookieStringsAreParsedPerDomain()
        {
            MyHttpCookie cookie = new MyHttpCookie();
            // The comma inside the expires date must not break parsing, and path, domain, expires
            // and Max-Age are attributes rather than cookies, so only sid and lang come from this
            // line.
            cookie.UpDate("sid=abc; path=/; domain=.x.com; expires=Wed, 21 Oct 2026 07:28:00 GMT, lang=zh; Max-Age=100", "x.com");
            cookie.UpDate("sid=def", "x.com");
            cookie.UpDate("sid=other", "y.com");
            cookie.UpDate("no cookie here", "x.com");
            // The three cookies are sid and lang for x.com, with sid overwritten to def, and sid
            // for y.com; text without a pair adds nothing.
            Assert.Equal(3, cookie.CookieList.Count);
            cookie.DomainM = "x.com";
            Assert.Equal("sid=def; lang=zh;", cookie.CookieStr);
            Assert.Equal("zh", cookie.GetCookieValue("lang"));
            // An empty domain joins every domain's cookies, with no space between one domain's
            // group and the next.
            cookie.DomainM = "";
            Assert.Equal("sid=def; lang=zh;sid=other;", cookie.CookieStr);
        }

        [Fact]
        public void WrongStoredPasswordLeavesThePluginLoggedOut()
        {
            string file = Path.Combine(H.Dir, "Config", "插件-超级APP-配置.json");
            string config = File.ReadAllText(file, Encoding.UTF8);
            // Stopping first lets Start read the edited config again.
            H.OnUi(() => H.Plugin.Stop());
            try
            {
                // The stored password is changed so that auto-login is refused.
                File.WriteAllText(file, config.Replace("demo123", "bad"), Encoding.UTF8);
                H.Plugin.Start();
                Assert.Contains("自动登录失败，请手动登录", H.Output());
                Assert.False(Class1.logined);
                // A command while logged out is not cancelled and gets no reply.
                Assert.False(H.Say("wxid_top", "顶级", "记录").Cancel);
                Assert.DoesNotContain("[回复]", H.Output());
            }
            finally
            {
                // The original config is written back even if an assertion fails, since later
                // tests log in with it.
                File.WriteAllText(file, config, Encoding.UTF8);
            }
        }

        [Fact]
        public void AddFormRefusesEmptyDuplicateAndUnknownWxid()
        {
            H.AddDualUser("wxid_buyer", "买家");
            H.OnUi(() =>
            {
                AddWxidForm form = new AddWxidForm();
                form.Show();
                // Blank, already added and unknown wxids are tried in turn, each raising its own
                // message in this order, and the form stays open.
                foreach (string wxid in new[] { " ", "wxid_buyer", "wxid_nobody" })
                {
                    H.Find<TextEdit>(form, "textEdit1").Text = wxid;
                    H.Find<SimpleButton>(form, "simpleButton1").PerformClick();
                }
                Assert.True(form.Visible);
                form.Close();
            });
            Assert.Equal(new[] { "请输入有效的wxid", "该用户已存在，请不要重复添加！", "找不到该wxid所属用户,请输入正确的 wxid !" }, H.Boxes);
            // None of the three attempts adds a row beyond the user added above.
            Assert.Equal(1L, H.Scalar("select count(*) from fl_dualuser_info"));
        }

        [Fact]
        public void SettledJdOrderIsRecomputedOnActualFee()
        {
            H.Push("{\"code\":2006,\"uuid\":\"jd-1\",\"data\":{\"wxid\":\"wxid_top\",\"orderId\":\"30001000000001\",\"platform\":\"2\",\"orderFree\":false,\"userCommision\":\"0.5\"}}");
            H.Push("{\"code\":2006,\"uuid\":\"jd-2\",\"data\":{\"wxid\":\"wxid_top\",\"orderId\":\"30001000000002\",\"platform\":\"2\",\"orderFree\":false,\"userCommision\":\"0.5\"}}");
            // Both orders report the same commission of 0.5 yet get 5.0 and 2.5 points, so the
            // stored points are not taken from userCommision alone.
            Assert.Equal(new object[] { 5.0, 2.5 }, H.Sql("select db_userpoint from fl_order_jingdong where db_userid = 1 order by orderId").Rows.Cast<System.Data.DataRow>().Select(r => r[0]));
        }

        /// <summary>
        /// The host's exe in a folder of its own, as a user starts it, whose LevelUpdate.xml lacks
        /// the plug-in's entry or lists an older version: the entry is added and saved, the user
        /// is asked, and the updater is started before the host ends; without the updater the
        /// host goes on.
        /// </summary>
        [Theory]
        [InlineData("其它插件", "2026.12.1.1", true)]
        [InlineData("增强插件列表", "2020.1.1.1", true)]
        [InlineData("增强插件列表", "2020.1.1.1", false)]
        public void UpdateCheckAsksAndStartsTheUpdater(string entry, string version, bool updater)
        {
            // A fresh folder holds the host, its libraries and its config, so the update check
            // runs apart from the shared test folder.
            string dir = Path.Combine(Path.GetTempPath(), "draro-update-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Config"));
            foreach (string file in Directory.GetFiles(H.Dir, "*.dll").Concat(new[] { Path.Combine(H.Dir, "Host.exe") }))
            {
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
            }
            H.WriteLevelUpdate(version, entry, dir);
            if (updater)
            {
                File.WriteAllText(Path.Combine(dir, "LevelUpdate.exe"), "#!/bin/sh\necho \"$@\" > \"$(dirname \"$0\")/started.txt\"\n");
                Process.Start("chmod", "+x " + Path.Combine(dir, "LevelUpdate.exe")).WaitForExit();
            }
            Process host = Process.Start(new ProcessStartInfo("mono", "Host.exe " + APIUrl.Api_Url + " \"" + Api.Framework.ApiClient.ConnectionString + "\"") { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true });
            try
            {
                // The wait gives the host time to show its question, and the Return key answers
                // it.
                Thread.Sleep(6000);
                Process.Start("xdotool", "key Return").WaitForExit();
                // The host is expected to end only when an updater exists; without one it keeps
                // running past the shorter wait.
                Assert.Equal(updater, host.WaitForExit(updater ? 10000 : 4000));
                if (!updater) return;
                Assert.Equal("FLSystem.exe", File.ReadAllText(Path.Combine(dir, "started.txt")).Trim());
                // A missing entry is written with version 2020.01.13.1, while an existing older
                // entry keeps the version it had.
                Assert.Contains("Name=\"增强插件列表\" Version=\"" + (entry == "其它插件" ? "2020.01.13.1" : version) + "\"", File.ReadAllText(Path.Combine(dir, "LevelUpdate.xml")));
            }
            finally
            {
                // A host still running is killed before its folder is deleted.
                if (!host.HasExited) host.Kill();
                Directory.Delete(dir, true);
            }
        }
    }
}
