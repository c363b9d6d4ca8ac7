/*
 * Holds the plugin's editable reply templates and a debug-log switch. MessageConfig exposes eleven
 * string properties, each tagged for a property grid with a category, a numbered display name, a
 * description naming the bracketed variables it accepts, and a rich-text editor; the config
 * attribute gives the whole set a name. The constructor writes each template's default text, and
 * each property repeats that same text in DefaultValue, so the two copies must be edited together.
 * MySettings carries only the debug-log flag.
 */
using System.ComponentModel;
using System.Drawing.Design;
using UI.Framework.Entitys;

namespace DraroRio.Settings
{
    /// <summary>
    /// 消息设置
    /// </summary>
    [Api.Framework.SDK.ConfigAttribute(Name = "插件-超级APP-提示语配置")]
    public class MessageConfig
    {
        /// <summary>
        /// DefaultValue never sets a property; it only tells designers and serializers which value
        /// counts as the default. These assignments are what give a new instance its text, and a
        /// property grid shows a value in bold whenever it differs from its DefaultValue string.
        /// </summary>
        public MessageConfig()
        {
            //01.未开启提示
            this.UnopenedTip = "亲，抱歉～此功能小助手暂未开启\n" +
                "[委屈]给我一点动力，我就会开启此功能\n" +
                "[嘘]多多省钱";

            // [APP推广链接] stays in the text as a literal bracketed token matching the variable named
            // in this property's Description.
            this.GenerateSuccessTip = "----独家省钱秘籍----\n" +
                "已经为您准备了专属省钱APP，您省钱的每笔收益和下级的收益APP里面更清晰哦！\n" +
                "点击查看：[APP推广链接]";

            // This template has no placeholder and an empty Description, so the grid shows no
            // variable hint for it.
            this.AdditionalMarketingTip = "亲，之后您在微信或APP下单都可以实时同步，为了您的方便和省钱，我们再努力也是高兴的！！！";

            // Despite the failure label, this text tells the user a link was already generated and
            // points them to send 记录; the peak-load message is GenerateFailureTip.
            this.GenerationFailureTip = "----duang！duang！duang！----\n" +
                "您之前已经生成过专属下载链接哟～无需重复生成，\n" +
                "发送：记录 查看之前记录";
            //05.同步成功提示
            this.SynchronizationSuccessTip = "----恭喜您同步成功----\n" +
                "数据已成功同步到APP，5分钟后可前往APP查看，之后可以通过APP下单更加方便便捷";
            //06.同步失败提示
            this.SynchronizationFailureTip = "----同步失败----\n" +
                "抱歉，未能同步成功 [失败原因]";
            //07.查询历史成功提示
            this.HistorySuccessTip = "----查询成功----\n" +
                "您已于[同步时间]进行了APP下载链接生成\n" +
                "下载链接[邀请链接]";
            //08.查询历史失败提示
            this.HistoryFailureTip = "----查询历史失败----\n" +
                "您还没有生成过专属APP下载链接，可发送下载即可生成";
            //09.生成异常通知
            this.GenerateFailureTip = "----系统通知----\n" +
                "当前下载高峰期,请稍后重试";
            //10.新增订单通知
            this.AddOrderTip = "一一新增订单通知一一\n" +
                 "[商品标题]\n" +
                 "【订单编号】[订单号]\n" +
                 "【付款金额】[付款金额] 元\n" +
                 "【付款状态】[订单状态]\n" +
                 "【返利积分】[返利积分][积分名称]\n" +
                 "一一一一一一一一一一一一一\n" +
                 "PS:此订单为APP端下单或找回的订单,数据互通,请悉知";
            //11.免单订单通知
            this.OrderFreeTip = "一一免单订单通知一一\n" +
                "[商品标题]\n" +
                "【订单编号】[订单号]\n" +
                "【付款金额】[付款金额] 元\n" +
                "【付款状态】[订单状态]\n" +
                "【免单金额】[返利积分][积分名称]\n" +
                "一一一一一一一一一一一一一\n" +
                "PS:此订单为APP端免单订单,数据互通,请悉知";
        }
        #region 提示语设置

        /// <summary>
        /// Category puts all eleven templates under one heading, and the numeric prefix in each
        /// DisplayName keeps them in order when the grid sorts by name.
        /// </summary>
        [Category("提示语设置")]
        [DisplayName("01.未开启提示")]
        [Description("支持变量：[昵称]")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [DefaultValue("亲，抱歉～此功能小助手暂未开启\n" +
            "[委屈]给我一点动力，我就会开启此功能\n" +
            "[嘘]多多省钱")]
        public string UnopenedTip { get; set; }

        [Category("提示语设置")]
        [DisplayName("02.生成成功提示")]
        [Description("支持变量：[APP推广链接]")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [DefaultValue("----独家省钱秘籍----\n" +
            "已经为您准备了专属省钱APP，您省钱的每笔收益和下级的收益APP里面更清晰哦！\n" +
            "点击查看：[APP推广链接]")]
        public string GenerateSuccessTip { get; set; }

        [Category("提示语设置")]
        [DisplayName("03.追加营销提示")]
        [Description("")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [DefaultValue("亲，之后您在微信或APP下单都可以实时同步，为了您的方便和省钱，我们再努力也是高兴的！！！")]
        public string AdditionalMarketingTip { get; set; }

        [Category("提示语设置")]
        [DisplayName("04.生成失败提示")]
        [Description("")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [DefaultValue("----duang！duang！duang！----\n" +
            "您之前已经生成过专属下载链接哟～无需重复生成，\n" +
            "发送：记录 查看之前记录")]
        public string GenerationFailureTip { get; set; }

        [Category("提示语设置")]
        [DisplayName("05.同步成功提示")]
        [Description("")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [DefaultValue("----恭喜您同步成功----\n" +
            "数据已成功同步到APP，5分钟后可前往APP查看，之后可以通过APP下单更加方便便捷")]
        public string SynchronizationSuccessTip { get; set; }

        [Category("提示语设置")]
        [DisplayName("06.同步失败提示")]
        [Description("支持变量：[失败原因]")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [DefaultValue("----同步失败----\n" +
            "抱歉，未能同步成功 [失败原因]")]
        public string SynchronizationFailureTip { get; set; }

        /// <summary>
        /// Two variables, [同步时间] and [邀请链接], each appear once in the default text.
        /// </summary>
        [Category("提示语设置")]
        [DisplayName("07.查询历史成功提示")]
        [Description("支持变量：[同步时间] [邀请链接]")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [DefaultValue("----查询成功----\n" +
            "您已于[同步时间]进行了APP下载链接生成\n" +
            "下载链接[邀请链接]")]
        public string HistorySuccessTip { get; set; }

        [Category("提示语设置")]
        [DisplayName("08.查询历史失败提示")]
        [Description("")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [DefaultValue("----查询历史失败----\n" +
            "您还没有生成过专属APP下载链接，可发送下载即可生成")]
        public string HistoryFailureTip { get; set; }

        /// <summary>
        /// The DefaultValue here is one literal with an embedded \n, while the constructor
        /// concatenates two pieces; both produce the same string, so the grid treats the
        /// constructed value as the default.
        /// </summary>
        [Category("提示语设置")]
        [DisplayName("09.生成异常通知")]
        [Description("")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [DefaultValue("----系统通知----\n当前下载高峰期,请稍后重试")]
        public string GenerateFailureTip { get; set; }

        [Category("提示语设置")]
        [DisplayName("10.新增订单通知")]
        [Description("")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [DefaultValue("一一新增订单通知一一\n" +
             "[商品标题]\n" +
             "【订单编号】[订单号]\n" +
             "【付款金额】[付款金额] 元\n" +
             "【付款状态】[订单状态]\n" +
             "【返利积分】[返利积分][积分名称]\n" +
             "一一一一一一一一一一一一一\n" +
             "PS:此订单为APP端下单或找回的订单,数据互通,请悉知")]
        public string AddOrderTip { get; set; }

        /// <summary>
        /// Uses the same placeholders as AddOrderTip; only the header, the 免单金额 label (still filled
        /// from [返利积分]) and the closing note differ.
        /// </summary>
        [Category("提示语设置")]
        [DisplayName("11.免单订单通知")]
        [Description("")]
        [Editor(typeof(PropertyGridRichText), typeof(UITypeEditor))]
        [DefaultValue("一一免单订单通知一一\n" +
            "[商品标题]\n" +
            "【订单编号】[订单号]\n" +
            "【付款金额】[付款金额] 元\n" +
            "【付款状态】[订单状态]\n" +
            "【免单金额】[返利积分][积分名称]\n" +
            "一一一一一一一一一一一一一\n" +
            "PS:此订单为APP端免单订单,数据互通,请悉知")]
        public string OrderFreeTip { get; set; }
        #endregion
    }
    /// <summary>
    /// 插件设置
    /// </summary>
    public class MySettings
    {
        /// <summary>
        /// A public field rather than a property, initialized to true, so debug logging is on
        /// unless something sets it to false.
        /// </summary>
        public bool IsWriteDebugLog = true;
    }
}
