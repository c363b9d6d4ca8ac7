/*
 * Defines data-only types nested inside PostInfo, with no methods beyond constructors that set
 * starting values. Several nested groups share one envelope shape: a Root-style class with
 * account, code, key, macAddr and platform, plus a data member whose type differs per group,
 * either a single object or a List of item records. Each such constructor sets those five fields
 * to empty strings and zero, so a new envelope never holds null in them. Only softToAppWallet.Root
 * also creates its data object; the others leave data null until it is assigned. The rest are
 * property records, some nesting one another, and one enum.
 */
using System;
using System.Collections.Generic;

namespace DraroRio.GalmeRex
{
    /// <summary>
    /// PostInfo declares no members of its own and only scopes the nested types, so outside code
    /// names them as PostInfo.SaveUuidInfo, PostInfo.softToAppWallet.Root and so on.
    /// </summary>
    public class PostInfo
    {
        /// <summary>
        /// The attribute covers this nested class alone; apart from ReplyContentInfo, neither
        /// PostInfo nor its other nested types carry it, so a formatter that insists on it accepts
        /// only these two.
        /// </summary>
        [Serializable]
        public class SaveUuidInfo
        {
            public string uuid { get; set; }
            /// <summary>
            /// When never assigned, savetime holds default(DateTime), which is DateTime.MinValue
            /// with Kind Unspecified, so a missing time reads as year 1 rather than as null.
            /// </summary>
            public DateTime savetime { get; set; }
        }
        [Serializable]
        public class ReplyContentInfo
        {
            public string apiname { get; set; }
            /// <summary>
            /// postdata is one plain string, so this type sets no rule on its content; both apiname
            /// and postdata start null.
            /// </summary>
            public string postdata { get; set; }
        }

        public class softToAppWallet
        {
            public class Data
            {
                public string alipay_mum { get; set; }
                public string alipay_name { get; set; }
                public double buy_point { get; set; }
                public double cur_point { get; set; }
                public double ext_point { get; set; }
                public double group_lev { get; set; }
                public string group_lev_name { get; set; }
                public int lev_lock { get; set; }
                public double private_ratio { get; set; }
                public double rew_point { get; set; }
                public double sum_point { get; set; }
                public string teamId { get; set; }
                public string wxid { get; set; }
            }

            public class Root
            {
                /// <summary>
                /// Besides the five envelope fields, this constructor creates an empty Data, so
                /// root.data.cur_point reads 0 on a new instance without a null check; the strings
                /// inside that Data, such as teamId, still start null.
                /// </summary>
                public Root()
                {
                    this.account = "";
                    this.code = 0;
                    this.key = "";
                    this.macAddr = "";
                    this.platform = "";
                    this.data = new Data();
                }
                public string account { get; set; }
                public int code { get; set; }
                public Data data { get; set; }
                public string key { get; set; }
                public string macAddr { get; set; }
                public string platform { get; set; }

            }

        }
        public class softToAppOrders
        {
            /// <summary>
            /// Each order names up to five parties, userId, user1Id, user2Id, user3Id and masterId,
            /// each paired with a double commission field of the same prefix; parentId has no
            /// commission field of its own.
            /// </summary>
            public class DataItem
            {
                /// <summary>
                /// Times are strings here, so ordering by createTime or freezeEndTime needs parsing
                /// first; a plain string comparison orders by characters, which matches time order
                /// only for fixed-width formats.
                /// </summary>
                public string createTime { get; set; }
                public string freezeEndTime { get; set; }
                public string goodsId { get; set; }
                public double masterCommision { get; set; }
                public string masterId { get; set; }
                public string orderId { get; set; }
                public int orderPlatForm { get; set; }
                public string parentId { get; set; }
                public int platform { get; set; }
                public string teamId { get; set; }
                public double user1Commision { get; set; }
                public string user1Id { get; set; }
                public double user2Commision { get; set; }
                public string user2Id { get; set; }
                public double user3Commision { get; set; }
                public string user3Id { get; set; }
                public double userCommision { get; set; }
                public string userId { get; set; }
            }

            public class Root
            {
                /// <summary>
                /// data is not set here, so a new Root has data equal to null; code that adds items
                /// or loops over them must assign a List&lt;DataItem&gt; or check for null first.
                /// </summary>
                public Root()
                {
                    this.account = "";
                    this.code = 0;
                    this.key = "";
                    this.macAddr = "";
                    this.platform = "";
                }
                public string account { get; set; }
                public int code { get; set; }
                public List<DataItem> data { get; set; }
                public string key { get; set; }
                public string macAddr { get; set; }
                public string platform { get; set; }
            }
        }

        public class UserInfo
        {
            /// <summary>
            /// All three strings start empty, so string methods can be called on a new UserInfo
            /// without null checks.
            /// </summary>
            public UserInfo()
            {
                this.wxid = "";
                this.nickName = "";
                this.teamId = "";
            }
            public string wxid { get; set; }
            public string nickName { get; set; }
            public string teamId { get; set; }
        }
       
        public enum searchStatus	//参数类型检索账号nick备注信息
        {
            /// <summary>
            /// Numbering starts at 1, so default(searchStatus), which is 0, matches none of the
            /// four named values; a field of this type that is never assigned equals none of them
            /// and casts back to 0.
            /// </summary>
            Account = 1, Nick = 2, Remarks = 3, SynsecurityCode = 4
        }
        /// <summary>
        /// Each of its eight properties has a same-named, same-typed counterpart in
        /// softToAppOrders.DataItem; it leaves out createTime, masterId, the user1 to user3 ids and
        /// every commission field, so copying from a DataItem drops those.
        /// </summary>
        public class ordersUpdateJson
        {
            public string freezeEndTime { get; set; }
            public string goodsId { get; set; }
            public string orderId { get; set; }
            public int orderPlatForm { get; set; }
            public string parentId { get; set; }
            public int platform { get; set; }
            public string teamId { get; set; }
            public string userId { get; set; }
        }
        /// <summary>
        /// Root carries the combined Data, while Root_teamInfo, Root_comm, Root_lev and Root_def
        /// each carry one part of it alone; the league sets have no single-part envelope.
        /// </summary>
        public class softwaretoappJson
        {
            public softwaretoappJson()
            {
            }
            public class TeamCommSetListItem
            {
                public string createTime { get; set; }
                /// <summary>
                /// id is a long here, in TeamDeferClearingSetListItem and in TeamLevListItem, but
                /// an int in TeamInfoWithBLOBsList and TeamLeagueInfoSetsItem, so moving an id from
                /// the first group to the second needs an explicit narrowing cast.
                /// </summary>
                public long id { get; set; }
                public int platform { get; set; }
                public double shareComm { get; set; }
                public int shareCommForm { get; set; }
                public double shareCommUnder { get; set; }
                public string teamId { get; set; }
                public string updateTime { get; set; }
            }
            public class TeamDeferClearingSetListItem
            {
                public string createTime { get; set; }
                public int hourTime { get; set; }
                public long id { get; set; }
                /// <summary>
                /// lev is a string here but a long in TeamLevListItem, so matching a row here to a
                /// TeamLevListItem means converting one side, for example parsing "3" to 3 before
                /// comparing.
                /// </summary>
                public string lev { get; set; }
                public int platform { get; set; }
                public double shareCommUnder { get; set; }
                public string teamId { get; set; }
                public string updateTime { get; set; }
            }
            /// <summary>
            /// Despite the List in its name this is one record: Data.teamInfoWithBLOBsList and
            /// Root_teamInfo.data each hold a single instance, not a collection.
            /// </summary>
            public class TeamInfoWithBLOBsList
            {
                public int anySucceOrder { get; set; }
                public int awardLevOne { get; set; }
                public int awardProbability { get; set; }
                public string contactWechat { get; set; }
                public string createTime { get; set; }
                public string customDns { get; set; }
                public int deductComm { get; set; }
                public string endTime { get; set; }
                public int flockComm { get; set; }
                public int goodsUseDns { get; set; }
                public int gratisProbability { get; set; }
                public int id { get; set; }
                public int inviteCodeRandomAllot { get; set; }
                public int inviteFrom { get; set; }
                public int isOnlyForNew { get; set; }
                public int isOpen { get; set; }
                public string leaderId { get; set; }
                public int levOneComm { get; set; }
                public int levThreeComm { get; set; }
                public int levTwoComm { get; set; }
                /// <summary>
                /// Award, pay and per-action commission values such as maxAward, maxOrderPay and
                /// oneShopComm are strings, while levOneComm to levThreeComm and most flags are
                /// ints, so arithmetic on the string fields needs parsing first.
                /// </summary>
                public string maxAward { get; set; }
                public string maxAwardReferrer { get; set; }
                public string maxAwardUser { get; set; }
                public int maxGratisDays { get; set; }
                public int maxGratisOrders { get; set; }
                public string maxOrderPay { get; set; }
                public int menmberNums { get; set; }
                public string minAward { get; set; }
                public string minAwardReferrer { get; set; }
                public string minAwardUser { get; set; }
                public string minOrderComm { get; set; }
                public int newTaskUse { get; set; }
                public string oneInviteComm { get; set; }
                public string oneSearchComm { get; set; }
                public string oneShopComm { get; set; }
                public string orderSynTime { get; set; }
                public int randomAwardUse { get; set; }
                public int randomGratisUse { get; set; }
                public string startTime { get; set; }
                public string sysCustomDns { get; set; }
                public string sysInformJmc { get; set; }
                public string teamId { get; set; }
                public string teamName { get; set; }
                public string updateTime { get; set; }
                public int validTime { get; set; }
            }
            public class TeamLeagueInfoSetsItem
            {
                /// <summary>
                /// Each pid string (activityPid, categoryPid, pushPid) sits beside an int status of
                /// the same prefix, while isAllot is a string and isPrimary an int, so the two
                /// flags can't be tested the same way.
                /// </summary>
                public string accreditEndTime { get; set; }
                public int accreditForm { get; set; }
                public string activityPid { get; set; }
                public int activityPidStatus { get; set; }
                public string categoryPid { get; set; }
                public int categoryPidStatus { get; set; }
                public string createTime { get; set; }
                public int id { get; set; }
                public string isAllot { get; set; }
                public int isPrimary { get; set; }
                public string leaderId { get; set; }
                public string leagueAccount { get; set; }
                public string leagueId { get; set; }
                public int platform { get; set; }
                public int powerStatus { get; set; }
                public string pushPid { get; set; }
                public int pushPidStatus { get; set; }
                public string registerTime { get; set; }
                public string sessionKey { get; set; }
                public string teamId { get; set; }
                public string updateTime { get; set; }
            }
            public class TeamLevListItem
            {
                public string createTime { get; set; }
                public long id { get; set; }
                public long lev { get; set; }
                public string levRules { get; set; }
                public string levRulesOrder { get; set; }
                public string levText { get; set; }
                public int peoples { get; set; }
                public int subsidyForm { get; set; }
                public double subsidyValue { get; set; }
                public string teamId { get; set; }
                public string updateTime { get; set; }
            }

            /// <summary>
            /// Data declares no constructor, so a new instance has all five members null; each list
            /// and teamInfoWithBLOBsList must be checked or assigned before use.
            /// </summary>
            public class Data
            {
                public List<TeamCommSetListItem> teamCommSetList { get; set; }
                public List<TeamDeferClearingSetListItem> teamDeferClearingSetList { get; set; }
                public TeamInfoWithBLOBsList teamInfoWithBLOBsList { get; set; }
                public List<TeamLeagueInfoSetsItem> teamLeagueInfoSets { get; set; }
                public List<TeamLevListItem> teamLevList { get; set; }
            }
            public class Root
            {
                /// <summary>
                /// Like every envelope here except softToAppWallet.Root, this sets only account,
                /// code, key, macAddr and platform, leaving data null.
                /// </summary>
                public Root()
                {
                    this.account = "";
                    this.code = 0;
                    this.key = "";
                    this.macAddr = "";
                    this.platform = "";
                }
                public string account { get; set; }
                public int code { get; set; }
                public Data data { get; set; }
                public string key { get; set; }
                public string macAddr { get; set; }
                public string platform { get; set; }
            }
            public class Root_teamInfo
            {
                /// <summary>
                /// This and the three envelopes below differ from Root only in the type of data;
                /// each constructor likewise leaves data null.
                /// </summary>
                public Root_teamInfo()
                {
                    this.account = "";
                    this.code = 0;
                    this.key = "";
                    this.macAddr = "";
                    this.platform = "";
                }
                public string account { get; set; }
                public int code { get; set; }
                public TeamInfoWithBLOBsList data { get; set; }
                public string key { get; set; }
                public string macAddr { get; set; }
                public string platform { get; set; }
            }
            public class Root_comm
            {
                public Root_comm()
                {
                    this.account = "";
                    this.code = 0;
                    this.key = "";
                    this.macAddr = "";
                    this.platform = "";
                }
                public string account { get; set; }
                public int code { get; set; }
                public List<TeamCommSetListItem> data { get; set; }
                public string key { get; set; }
                public string macAddr { get; set; }
                public string platform { get; set; }
            }
            public class Root_lev
            {
                public Root_lev()
                {
                    this.account = "";
                    this.code = 0;
                    this.key = "";
                    this.macAddr = "";
                    this.platform = "";
                }
                public string account { get; set; }
                public int code { get; set; }
                public List<TeamLevListItem> data { get; set; }
                public string key { get; set; }
                public string macAddr { get; set; }
                public string platform { get; set; }
            }
            public class Root_def
            {
                public Root_def()
                {
                    this.account = "";
                    this.code = 0;
                    this.key = "";
                    this.macAddr = "";
                    this.platform = "";
                }
                public string account { get; set; }
                public int code { get; set; }
                public List<TeamDeferClearingSetListItem> data { get; set; }
                public string key { get; set; }
                public string macAddr { get; set; }
                public string platform { get; set; }
            }
        }
        /// <summary>
        /// socket2000.Data and socket2006.Data have the same nine properties with the same types;
        /// they differ only in the OperationContent class that operationContent refers to, so the
        /// two payloads can't share one Data type.
        /// </summary>
        public class socket2000
        {
            public socket2000()
            {
            }
            /// <summary>
            /// The amount is a double beside three int codes, cashPlatForm, cashForm and
            /// cashStatus, plus the string defeatedCause; nothing is set at construction, so
            /// strings start null and numbers at 0.
            /// </summary>
            public class OperationContent
            {
                public int id { get; set; }
                public string uid { get; set; }
                public string teamId { get; set; }
                public string nickName { get; set; }
                public string outBizNo { get; set; }
                public string zfb { get; set; }
                public string name { get; set; }
                public double cashAmount { get; set; }
                public int cashPlatForm { get; set; }
                public int cashForm { get; set; }
                public int cashStatus { get; set; }
                public string defeatedCause { get; set; }
            }
            public class Data
            {
                public int id { get; set; }
                public string teamId { get; set; }
                public string userName { get; set; }
                public string userAccount { get; set; }
                public int setCode { get; set; }
                public int setPlatForm { get; set; }
                public int isResponse { get; set; }
                public string createTime { get; set; }
                public OperationContent operationContent { get; set; }
            }

        }
        public class socket2006
        {
            public socket2006()
            {
            }
            /// <summary>
            /// Its fields match same-named fields of softToAppOrders.DataItem in name and type,
            /// plus id and updateTime; it has no user3Id, user3Commision, parentId, goodsId or
            /// freezeEndTime.
            /// </summary>
            public class OperationContent
            {
                public int id { get; set; }
                public string teamId { get; set; }
                public string orderId { get; set; }               
                public int platform { get; set; }
                public int orderPlatForm { get; set; }
                public string userId { get; set; }
                public string user1Id { get; set; }
                public string user2Id { get; set; }
                public string masterId { get; set; }
                public double userCommision { get; set; }
                public double user1Commision { get; set; }
                public double user2Commision { get; set; }
                public double masterCommision { get; set; }
                public string createTime { get; set; }
                public string updateTime { get; set; }

            }
            public class Data
            {
                public int id { get; set; }
                public string teamId { get; set; }
                public string userName { get; set; }
                public string userAccount { get; set; }
                public int setCode { get; set; }
                public int setPlatForm { get; set; }
                public int isResponse { get; set; }
                public string createTime { get; set; }
                public OperationContent operationContent { get; set; }
            }
        }
        public class softwareUsermoneyUpdate
        {
            public class Data
            {
                /// <summary>
                /// changeMoney and zongyongjin are independent doubles; nothing here keeps one
                /// consistent with the other, so whoever builds a Data sets both.
                /// </summary>
                public double changeMoney { get; set; }
                public string reasonCode { get; set; }
                public string reasonStr { get; set; }
                public string teamId { get; set; }
                public string wxId { get; set; }
                public double zongyongjin { get; set; }
            }

            public class Root
            {
                /// <summary>
                /// As in most envelopes here, data stays null after construction, so a caller must
                /// assign a Data before setting changeMoney or wxId through root.data.
                /// </summary>
                public Root()
                {
                    this.account = "";
                    this.code = 0;
                    this.key = "";
                    this.macAddr = "";
                    this.platform = "";
                }
                public string account { get; set; }
                public int code { get; set; }
                public Data data { get; set; }
                public string key { get; set; }
                public string macAddr { get; set; }
                public string platform { get; set; }
            }
        }
    }
}
