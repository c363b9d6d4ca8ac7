// Stand-in for the robot host's models, enums and system config (Api.Framework.Model, .Enums and
// .Config), with the columns that the plug-in's code and SQL name, and ModelExtend's lookups.
using Api.Framework.Events;
using Api.Framework.SDK;
using Api.Framework.Tools;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Api.Framework.Enums
{
    public enum CpsType { 淘宝 = 0, 拼多多 = 1, 京东 = 2, 阿里妈妈 = 3, 京东商城 = 4 }
    public enum OrderStatus { 订单付款 = 12, 订单失效 = 13, 订单成功 = 14, 已结算 = 3 }
    public enum SwitchType { 关 = 0, Off = 0, 开 = 1, On = 1 }
    public enum OrderNoticeType { 订单付款 = 1, 订单成功 = 2, 订单结算 = 3, 订单失效 = 4 }
    public enum ChatType { 私聊 = 1, 群聊 = 2 }
}

namespace Api.Framework.Config
{
    [Config(Name = "系统配置")]
    public class SystemConfig
    {
        public string PointName { get; set; } = "积分";
    }
}

namespace Api.Framework.Model
{
    using Api.Framework.Enums;

    public class fl_member_info : base_model
    {
        public long id { get; set; }
        public string username { get; set; }
        public string usernick { get; set; }
        public int robot_type { get; set; }
        public string robot_name { get; set; }
        public double buy_point { get; set; }
        public double sum_point { get; set; }
        public double rew_point { get; set; }
        public double cur_point { get; set; }
        public double ext_point { get; set; }
        public double private_ratio { get; set; }
        public long group_id { get; set; }
        public long inviter_id { get; set; }
        public int status { get; set; }
        public string remark { get; set; }
        public string alipay_num { get; set; }
        public string alipay_name { get; set; }
        public SwitchType ignore_group_update { get; set; }
        public DateTime crt_time { get; set; }
        public DateTime upd_time { get; set; }
    }

    public class fl_member_group : base_model
    {
        public long id { get; set; }
        public string name { get; set; }
    }

    public class fl_robot_info : base_model
    {
        public long id { get; set; }
        public string name { get; set; }
    }

    public class fl_group_person : base_model
    {
        public long id { get; set; }
        public string groupid { get; set; }
        public long mid { get; set; }
    }

    public class fl_point_hist : base_model
    {
        public long id { get; set; }
        public long uid { get; set; }
        public double point { get; set; }
        public string type { get; set; }
        public string message { get; set; }
        public DateTime crt_time { get; set; }
        public double after_point { get; set; }
        public double before_point { get; set; }
        public long rid { get; set; }
    }

    public class fl_order_alimama : base_model
    {
        public long id { get; set; }
        public string trade_id { get; set; }
        public string trade_parent_id { get; set; }
        public string num_iid { get; set; }
        public string item_title { get; set; }
        public int item_num { get; set; }
        public double alipay_total_price { get; set; }
        public double pub_share_pre_fee { get; set; }
        public double commission { get; set; }
        public int tk_status { get; set; }
        public DateTime create_time { get; set; }
        public string msg_groupid { get; set; }
        public long db_userid { get; set; }
        public string db_point { get; set; }
        public double db_userpoint { get; set; }
        public OrderStatus db_status { get; set; }
        public DateTime db_endtime { get; set; }
    }

    public class fl_order_jingdong : base_model
    {
        public long id { get; set; }
        public long orderId { get; set; }
        public long skuId { get; set; }
        public string skuName { get; set; }
        public long skuNum { get; set; }
        public double estimateCosPrice { get; set; }
        public double estimateFee { get; set; }
        public double actualFee { get; set; }
        public DateTime orderTime { get; set; }
        public string msg_groupid { get; set; }
        public long db_userid { get; set; }
        public string db_point { get; set; }
        public double db_userpoint { get; set; }
        public OrderStatus db_status { get; set; }
        public DateTime db_endtime { get; set; }
    }

    public class fl_order_pinduoduo : base_model
    {
        public long id { get; set; }
        public string order_sn { get; set; }
        public string goods_id { get; set; }
        public double promotion_amount { get; set; }
        public DateTime order_create_time { get; set; }
        public string msg_groupid { get; set; }
        public long db_userid { get; set; }
        public string db_point { get; set; }
        public double db_userpoint { get; set; }
        public DateTime db_endtime { get; set; }
    }

    public class ItemPoint
    {
        public double UserPoint { get; set; }
        public double AwardOne { get; set; }
        public double AwardTwo { get; set; }
        public double AwardThree { get; set; }
        public double AwardCreate { get; set; }
    }

    public static class ModelExtend
    {
        public static fl_member_info FindMemberinfo(SqlSugarClient session, ReciveIMEvent e)
        {
            return session.Find<fl_member_info>("select * from fl_member_info where username = @username", new { username = e.Username }).FirstOrDefault();
        }

        public static List<fl_robot_info> FindRobots(SqlSugarClient session, bool refresh = false)
        {
            return session.FindRobots(refresh);
        }

        public static fl_member_group FindGroup(SqlSugarClient session, string name)
        {
            return session.Find<fl_member_group>("select * from fl_member_group where name = @name", new { name = name }).FirstOrDefault();
        }

        /// <summary>
        /// A plain split of the order's commission: the buyer keeps half (or his own ratio when he
        /// has one), his three inviters 10, 5 and 3 percent, and the group owner 2 percent. The
        /// count is part of the commission already, and every platform splits alike.
        /// </summary>
        public static ItemPoint FindItemPoint(SqlSugarClient session, fl_member_info member, double commission, int count, CpsType cpsType)
        {
            double ratio = member.private_ratio > 0 && member.private_ratio < 1 ? member.private_ratio : 0.5;
            return new ItemPoint
            {
                UserPoint = Math.Round(commission * ratio, 2),
                AwardOne = member.inviter_id > 0 ? Math.Round(commission * 0.10, 2) : 0,
                AwardTwo = member.inviter_id > 0 ? Math.Round(commission * 0.05, 2) : 0,
                AwardThree = member.inviter_id > 0 ? Math.Round(commission * 0.03, 2) : 0,
                AwardCreate = Math.Round(commission * 0.02, 2)
            };
        }
    }
}
