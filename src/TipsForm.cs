using Api.Framework;
using Api.Framework.Tools;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Windows.Forms;
using UI.Framework.Forms;

namespace DraroRio
{
    public partial class TipsForm : BaseForm
    {
          private string password = null;
          private string account = null;
          private GridView gridView = null;
        /// <summary>
        /// password is the one expected in the input box, compared after trimming what the user
        /// typed but not the stored value.
        /// </summary>
        public TipsForm(string password, string account,GridView gridView)
        {
            this.password = password;
            this.account = account;
            this.gridView = gridView;
            InitializeComponent();
        }

        private void labelControl2_Click(object sender, EventArgs e)
        {

        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(textEdit1.Text.Trim()))
            {
                MessageBox.Show("请输入有效用户密码");
            }
            else if (!textEdit1.Text.Trim().Equals(password))
            {
                MessageBox.Show("您输入的超级APP密码不匹配");
            }
            else
            {
                deleteData(account);
                // Refreshes the grid even when the delete failed; deleteData shows that failure.
                gridView.RefreshData();
                Close();
            }
        }

        /// <summary>
        /// 根据账号删除对应数据
        /// </summary>
        /// <param name="account"></param>
        private void deleteData(string account)
        {
            string sql = "DELETE FROM fl_dualuser_info WHERE Account = @Account";
            try
            {
                // A null account is bound as an empty string, so it deletes only rows whose
                // Account is empty.
                SqlSugarExtend.ExcuteSQL(ApiClient.GetSession(null, true), sql, new { Account = account ?? string.Empty });
            }
            catch (Exception ex)
            {
                Class1._myOnLog("删除用户失败"+ex.ToString());
                MessageBox.Show("删除用户失败");
            }
        }
    }
}
