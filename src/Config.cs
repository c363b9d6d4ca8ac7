/*
 * Holds the plugin's settings, registered with the framework through the Config attribute. The
 * constructor gives every property a default, so a new instance starts with empty credentials and
 * links and with signalSuccess off.
 */
namespace DraroRio
{
    [Api.Framework.SDK.Config(Name = "插件-超级APP-配置")]
    public class Config
    {
        public string user { get; set; }
        public string password { get; set; }
        public string DownloadCommand { get; set; }
        public string QueryHistory { get; set; }
        public string CustomPromotionLinks { get; set; }
        public bool signalSuccess { get; set; }
        public Config()
        {
            user = "";
            password = "";
            DownloadCommand = "app|下载|推广";
            QueryHistory = "历史|记录";
            CustomPromotionLinks = "";
            signalSuccess = false;
        }
    }
}
