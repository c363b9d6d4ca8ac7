/*
 * A dialog reads a wxid and, on the button click, rejects it if it is already a dual user or has
 * no member record. Otherwise it registers the wxid with three levels of upper wxids and the
 * operator's team id, shortens the returned registration link and inserts a fl_dualuser_info row.
 * It then sends the nickname, re-reads that row, passes it on and closes. Other outcomes show a
 * message and keep the form open.
 */
using Api.Framework;
using Api.Framework.Model;
using Api.Framework.Tools;
using DevExpress.XtraEditors;
using DraroRio.Entitys;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using UI.Framework.Forms;

namespace DraroRio
{
	public class AddWxidForm : BaseForm
	{
		private LabelControl labelControl1;

		private TextEdit textEdit1;

		private SimpleButton simpleButton1;

		private IContainer components = null;

		public AddWxidForm()
		{
			this.InitializeComponent();
		}
		private void simpleButton1_Click(object sender, EventArgs e)
		{
			string wxid = this.textEdit1.Text.Trim();
			// Trimming first means whitespace-only input is rejected here too.
			if (string.IsNullOrEmpty(wxid))
			{
				MessageBox.Show("请输入有效的wxid");
				return;
			}
			try
			{
				if (GalmeRex.Client.isDoualUser(wxid))
				{
					MessageBox.Show("该用户已存在，请不要重复添加！");
				}else{
    				fl_member_info memberInfo = GalmeRex.Client.getMemberInfo(wxid);
    				if (memberInfo == null)
    				{
    					MessageBox.Show("找不到该wxid所属用户,请输入正确的 wxid !");
    				}
    				else
    				{
    					// Each call takes the previous result, so the three values walk up the
    					// chain one level at a time.
    					string upperWxid = Class1.getUpperWxid(wxid);
    					string upperWxid2 = Class1.getUpperWxid(upperWxid);
    					string upperWxid3 = Class1.getUpperWxid(upperWxid2);
    					string json = GalmeRex.APIUrl.userRegist(string.Format("registerWxid={0}&lev1UpperWxid={1}&lev2UpperWxid={2}&lev3UpperWxid={3}&teamId={4}", wxid, upperWxid, upperWxid2, upperWxid3, Class1.myOperatorInfo.teamId));
    					// An empty reply is logged and shown as a failure, and the form stays open.
    					if (string.IsNullOrEmpty(json))
    					{
    						Class1.logJournal.Write("请求/software/user/regist，返回空------------");
    						MessageBox.Show("添加失败！");
    					}
    					else
    					{
    						JObject jObject = JObject.Parse(json);
    						// Waiting on Result blocks the click handler until shortening
    						// finishes; if registUrl is absent, ToString on the null token throws
    						// into the catch below.
    						string shortUrl = ApiClient.ShortURL(jObject["registUrl"].ToString()).Result;
    						// Snumber is max plus one, e.g. 7 gives 8 and an empty table gives 1;
    						// the tmp derived table lets MySQL read the table it inserts into.
    						string sql = "insert into fl_dualuser_info(Snumber,Account,Nick,userType,Remarks,state,Syntime,InvitationLinks,SynsecurityCode,`Explain`) VALUES ( (select snum from (select ifnull(max(snumber),0) + 1 as snum from fl_dualuser_info) tmp ),@Account,@Nick,@UserType,'','',@Syntime,@InvitationLinks,'',1)";
    						ApiClient.GetSession(null, true).ExcuteSQL(sql, new
    						{
    							Account = memberInfo.username,
    							Nick = memberInfo.usernick,
    							UserType = memberInfo.robot_type,
    							Syntime = DateTime.Now.ToString(),
    							InvitationLinks = shortUrl
    						});
    						// A null nickname is sent as an empty escaped string.
    						GalmeRex.APIUrl.sendNickName(string.Format("wxid={0}&nickName={1}&teamId={2}", memberInfo.username, Uri.EscapeDataString(memberInfo.usernick ?? ""), Class1.myOperatorInfo.teamId));
    						// The row just inserted is read back by account.
    						fl_dualuser_info dualUserInfo = Class1.getDualUserInfo(memberInfo.username);
    						if (dualUserInfo == null)
    						{
    							MessageBox.Show("找不到该双端用户信息！");
    						}
    						else
    						{
                    			Class1._myPutMemberInfo(dualUserInfo);
        						MessageBox.Show("添加处理中，数据正在上传");
        	                    base.Close();
    						}
    					}
    				}
                }
			}
			catch (Exception ex)
			{
				Class1.logJournal.Write("-----获取双端用户信息，上传出异常，异常信息ex为-------" + ex.StackTrace.ToString() + "----" + ex.ToString());
				MessageBox.Show("添加失败！");
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}
		private void InitializeComponent()
		{
			this.labelControl1 = new LabelControl();
			this.textEdit1 = new TextEdit();
			this.simpleButton1 = new SimpleButton();
			this.textEdit1.Properties.BeginInit();
			base.SuspendLayout();
			this.labelControl1.Appearance.Font = new Font("Tahoma", 12f);
			this.labelControl1.Appearance.Options.UseFont = true;
			this.labelControl1.Location = new Point(73, 104);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new Size(81, 19);
			this.labelControl1.TabIndex = 0;
			this.labelControl1.Text = "请输入wxid";
			this.textEdit1.Location = new Point(192, 103);
			this.textEdit1.Name = "textEdit1";
			this.textEdit1.Size = new Size(231, 20);
			this.textEdit1.TabIndex = 1;
			this.simpleButton1.Location = new Point(226, 194);
			this.simpleButton1.Name = "simpleButton1";
			this.simpleButton1.Size = new Size(75, 23);
			this.simpleButton1.TabIndex = 2;
			this.simpleButton1.Text = "添加";
			this.simpleButton1.Click += new EventHandler(this.simpleButton1_Click);
			base.AutoScaleDimensions = new SizeF(7f, 14f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.ClientSize = new Size(529, 298);
			base.Controls.Add(this.simpleButton1);
			base.Controls.Add(this.textEdit1);
			base.Controls.Add(this.labelControl1);
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "AddWxidForm";
			this.Text = "添加双端用户";
			this.textEdit1.Properties.EndInit();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
