/*
 * Shows fl_dualuser_info rows from the database in a grid, filtered by the search box, with a
 * login row above it. The constructor stores the client and publishes reconnect through the static
 * _mainFormInit, then fills the login boxes from Class1.Config and loads the grid. Login checks
 * the credentials through APIUrl.Login and, on the exact success text, writes them back to
 * Class1.Config and starts the client. Search, add and delete reload the grid through loadData
 * afterwards, while delete and sync act on the row that focusedRow finds and do nothing more when
 * none is focused.
 */
using Api.Framework;
using Api.Framework.Tools;
using DraroRio.Entitys;
using DraroRio.GalmeRex;
using System;
using System.Reflection;
using System.Windows.Forms;
using UI.Framework.Forms;

namespace DraroRio
{
    public partial class MainForm : BaseForm
    {
        private GalmeRex.Client client = null;
        /// <summary>
        /// Reconnects the sync link through the client this form was given.
        /// </summary>
        public static Class1.DelegateNoParm _mainFormInit;

        public MainForm(GalmeRex.Client client)
        {
            this.client = client;
            // _mainFormInit is static, so each new MainForm replaces it, and it then reconnects
            // the latest form's client.
            _mainFormInit = new Class1.DelegateNoParm(reconnect);
            InitializeComponent();
            this.Text = Properties.Resources.MainFormTitle;
            textEditUser.Text = Class1.Config.user;
            textEditPassword.Text = Class1.Config.password;
            // Index 0 selects the first search field, so loadData always gets a valid
            // SelectedIndex, and the DropDownList style allows no free text.
            comboBoxSearch.SelectedIndex = 0;
            // The search box is still empty here, so the first load lists every row.
            loadData();
        }

        private void reconnect()
        {
            client.connect();
        }

        public void CloseForm()
        {
            Close();
        }

        /// <summary>
        /// 加载双端用户，搜索框有内容时按所选字段筛选
        /// </summary>
        private void loadData()
        {
            string sql = "select * from fl_dualuser_info";
            object param = null;
            string value = textEditSearch.Text.Trim();
            if (!string.IsNullOrEmpty(value))
            {
                // The choices are listed in the order of searchStatus, whose names are the columns.
                PostInfo.searchStatus status = (PostInfo.searchStatus)(comboBoxSearch.SelectedIndex + 1);
                // For example, the second entry gives SelectedIndex 1, so status is the
                // searchStatus member with value 2, and that member's name is spliced in as the
                // column.
                sql += " where " + status + " like @value";
                // The typed text goes in as a parameter wrapped in %, so "ab" matches any value
                // that contains ab; only the enum name enters the SQL text.
                param = new { value = "%" + value + "%" };
            }
            // Rows are ordered by SNumber whether or not a filter is applied.
            gridControl1.DataSource = ApiClient.GetSession(null, true).Find<fl_dualuser_info>(sql + " order by SNumber", param);
        }

        private void gridControl1_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            foreach (DataGridViewColumn column in gridControl1.Columns)
            {
                // A column whose DataPropertyName matches no property, or whose property has no
                // DataViewAtrribute, keeps its existing header.
                PropertyInfo property = typeof(fl_dualuser_info).GetProperty(column.DataPropertyName);
                DataViewAtrribute caption = property == null ? null : property.GetCustomAttribute<DataViewAtrribute>();
                if (caption != null)
                {
                    column.HeaderText = caption.Name;
                }
            }
        }

        private void simpleButtonLogin_Click(object sender, EventArgs e)
        {
            string user = textEditUser.Text.Trim();
            string password = textEditPassword.Text.Trim();
            // Both values are trimmed first, so input made only of spaces counts as empty.
            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(password))
            {
                MessageBox.Show("请输入超级APP账号和密码");
                return;
            }
            string res = APIUrl.Login(user, password);
            // Only this exact reply counts as success. Any other reply is shown as it is, and
            // nothing is saved or started.
            if (res == "登录成功")
            {
                // The trimmed credentials are stored only after a successful login, so a failed
                // attempt leaves the saved ones unchanged.
                Class1.Config.user = user;
                Class1.Config.password = password;
                Class1.Config.signalSuccess = true;
                Class1.logined = true;
                client.Start();
                Class1._myOnLog("登录成功");
            }
            else
            {
                MessageBox.Show(res);
            }
        }

        private void simpleButtonSearch_Click(object sender, EventArgs e)
        {
            loadData();
        }

        private void simpleButtonAdd_Click(object sender, EventArgs e)
        {
            new AddWxidForm().ShowDialog(this);
            loadData();
        }

        private void simpleButtonDelete_Click(object sender, EventArgs e)
        {
            fl_dualuser_info row = focusedRow("删除");
            if (row != null)
            {
                // The dialog gets the password held in Class1.Config, which can differ from what
                // the password box currently shows.
                new TipsForm(Class1.Config.password, row.Account, gridView1).ShowDialog(this);
                // The reload reads the search box as it is now, which may differ from the text of
                // the last search.
                loadData();
            }
        }

        private void simpleButtonSync_Click(object sender, EventArgs e)
        {
            fl_dualuser_info row = focusedRow("同步");
            if (row != null)
            {
                // Unlike add and delete, sync does not reload the grid.
                Class1._myPutMemberInfoAll(row);
            }
        }

        private fl_dualuser_info focusedRow(string action)
        {
            // The as cast yields null when no row is focused or the focused object is not an
            // fl_dualuser_info.
            fl_dualuser_info row = gridView1.GetFocusedRow() as fl_dualuser_info;
            if (row == null)
            {
                // action is spliced into the prompt, for example "删除" from the delete button.
                MessageBox.Show("请先选择要" + action + "的用户");
            }
            return row;
        }
    }
}
