/*
 * Describes one user record with account, nickname, type, status, sync and invitation fields. Each
 * property carries the same caption in DisplayName and DataViewAtrribute. The sync time is kept as
 * text, so no date format is enforced here.
 */
using Api.Framework.Tools;
using SqlSugar;
using System.ComponentModel;
using UI.Framework.Entitys;
namespace DraroRio.Entitys
{
    public class fl_dualuser_info : base_model
    {
        /// <summary>
        /// Unlike the other properties, it has no DisplayName, so components that read DisplayName
        /// fall back to the property name.
        /// </summary>
        [DataViewAtrribute(Name = "序号")]
        public int SNumber
        {
            get;set;
        }

        [DisplayName("用户账号")]
        [DataViewAtrribute(Name = "用户账号")]
        public string Account
        {
            get;set;
        }
        [DisplayName("用户昵称")]
        [DataViewAtrribute(Name = "用户昵称")]
        public string Nick
        {
            get;set;
        }
        [DisplayName("用户类型")]
        [DataViewAtrribute(Name = "用户类型")]
        public string UserType
        {
            get;set;
        }

        [DisplayName("备注")]
        [DataViewAtrribute(Name = "备注")]
        public string Remarks
        {
            get;set;
        }
        [DisplayName("状态")]
        [DataViewAtrribute(Name = "状态")]
        public string State
        {
            get;set;
        }
        /// <summary>
        /// 同步时间
        /// </summary>
        [DisplayName("同步时间")]
        [DataViewAtrribute(Name = "同步时间")]
        public string Syntime
        {
            get;set;
        }
        [DisplayName("邀请链接")]
        [DataViewAtrribute(Name = "邀请链接")]
        public string InvitationLinks
        {
            get;set;
        }

        [DisplayName("同步安全码")]
        [DataViewAtrribute(Name = "同步安全码")]
        public string SynsecurityCode
        {
            get;set;
        }
        

        [DisplayName("说明")]
        [DataViewAtrribute(Name = "说明")]
        [SugarColumn(ColumnName = "`Explain`")]
        public explainType Explain
        {
            get;set;
        }
        

    }

}
