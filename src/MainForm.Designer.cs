namespace DraroRio
{
    partial class MainForm
    {
        private DevExpress.XtraEditors.LabelControl labelControlUser;
        private DevExpress.XtraEditors.LabelControl labelControlPassword;
        public DevExpress.XtraEditors.TextEdit textEditUser;
        public DevExpress.XtraEditors.TextEdit textEditPassword;
        public DevExpress.XtraEditors.SimpleButton simpleButtonLogin;
        public System.Windows.Forms.ComboBox comboBoxSearch;
        public DevExpress.XtraEditors.TextEdit textEditSearch;
        public DevExpress.XtraEditors.SimpleButton simpleButtonSearch;
        public DevExpress.XtraEditors.SimpleButton simpleButtonAdd;
        public DevExpress.XtraEditors.SimpleButton simpleButtonDelete;
        public DevExpress.XtraEditors.SimpleButton simpleButtonSync;
        public DevExpress.XtraGrid.GridControl gridControl1;
        public DevExpress.XtraGrid.Views.Grid.GridView gridView1;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelControlUser = new DevExpress.XtraEditors.LabelControl();
            this.labelControlPassword = new DevExpress.XtraEditors.LabelControl();
            this.textEditUser = new DevExpress.XtraEditors.TextEdit();
            this.textEditPassword = new DevExpress.XtraEditors.TextEdit();
            this.simpleButtonLogin = new DevExpress.XtraEditors.SimpleButton();
            this.comboBoxSearch = new System.Windows.Forms.ComboBox();
            this.textEditSearch = new DevExpress.XtraEditors.TextEdit();
            this.simpleButtonSearch = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonAdd = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonDelete = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonSync = new DevExpress.XtraEditors.SimpleButton();
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView(this.gridControl1);
            ((System.ComponentModel.ISupportInitialize)(this.textEditUser.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditSearch.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControlUser
            // 
            this.labelControlUser.Location = new System.Drawing.Point(12, 17);
            this.labelControlUser.Name = "labelControlUser";
            this.labelControlUser.TabIndex = 0;
            this.labelControlUser.Text = "超级APP账号：";
            // 
            // textEditUser
            // 
            this.textEditUser.Location = new System.Drawing.Point(110, 14);
            this.textEditUser.Name = "textEditUser";
            this.textEditUser.Size = new System.Drawing.Size(150, 20);
            this.textEditUser.TabIndex = 1;
            // 
            // labelControlPassword
            // 
            this.labelControlPassword.Location = new System.Drawing.Point(280, 17);
            this.labelControlPassword.Name = "labelControlPassword";
            this.labelControlPassword.TabIndex = 2;
            this.labelControlPassword.Text = "登录密码：";
            // 
            // textEditPassword
            // 
            this.textEditPassword.Location = new System.Drawing.Point(360, 14);
            this.textEditPassword.Name = "textEditPassword";
            this.textEditPassword.Properties.PasswordChar = '*';
            this.textEditPassword.Size = new System.Drawing.Size(150, 20);
            this.textEditPassword.TabIndex = 3;
            // 
            // simpleButtonLogin
            // 
            this.simpleButtonLogin.Image = global::DraroRio.Properties.Resources.通信111;
            this.simpleButtonLogin.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.simpleButtonLogin.Location = new System.Drawing.Point(530, 6);
            this.simpleButtonLogin.Name = "simpleButtonLogin";
            this.simpleButtonLogin.Size = new System.Drawing.Size(100, 38);
            this.simpleButtonLogin.TabIndex = 4;
            this.simpleButtonLogin.Text = "登录";
            this.simpleButtonLogin.Click += new System.EventHandler(this.simpleButtonLogin_Click);
            // 
            // comboBoxSearch
            // 
            this.comboBoxSearch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSearch.Items.AddRange(new object[] { "账号", "昵称", "备注", "同步安全码" });
            this.comboBoxSearch.Location = new System.Drawing.Point(12, 60);
            this.comboBoxSearch.Name = "comboBoxSearch";
            this.comboBoxSearch.Size = new System.Drawing.Size(100, 20);
            this.comboBoxSearch.TabIndex = 5;
            // 
            // textEditSearch
            // 
            this.textEditSearch.Location = new System.Drawing.Point(120, 60);
            this.textEditSearch.Name = "textEditSearch";
            this.textEditSearch.Size = new System.Drawing.Size(180, 20);
            this.textEditSearch.TabIndex = 6;
            // 
            // simpleButtonSearch
            // 
            this.simpleButtonSearch.Location = new System.Drawing.Point(310, 56);
            this.simpleButtonSearch.Name = "simpleButtonSearch";
            this.simpleButtonSearch.Size = new System.Drawing.Size(75, 28);
            this.simpleButtonSearch.TabIndex = 7;
            this.simpleButtonSearch.Text = "搜索";
            this.simpleButtonSearch.Click += new System.EventHandler(this.simpleButtonSearch_Click);
            // 
            // simpleButtonAdd
            // 
            this.simpleButtonAdd.Image = global::DraroRio.Properties.Resources.allowuserstoeditranges_32x32;
            this.simpleButtonAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.simpleButtonAdd.Location = new System.Drawing.Point(410, 50);
            this.simpleButtonAdd.Name = "simpleButtonAdd";
            this.simpleButtonAdd.Size = new System.Drawing.Size(90, 40);
            this.simpleButtonAdd.TabIndex = 8;
            this.simpleButtonAdd.Text = "添加";
            this.simpleButtonAdd.Click += new System.EventHandler(this.simpleButtonAdd_Click);
            // 
            // simpleButtonDelete
            // 
            this.simpleButtonDelete.Image = global::DraroRio.Properties.Resources.contentarrangeinrows_32x32;
            this.simpleButtonDelete.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.simpleButtonDelete.Location = new System.Drawing.Point(510, 50);
            this.simpleButtonDelete.Name = "simpleButtonDelete";
            this.simpleButtonDelete.Size = new System.Drawing.Size(90, 40);
            this.simpleButtonDelete.TabIndex = 9;
            this.simpleButtonDelete.Text = "删除";
            this.simpleButtonDelete.Click += new System.EventHandler(this.simpleButtonDelete_Click);
            // 
            // simpleButtonSync
            // 
            this.simpleButtonSync.Image = global::DraroRio.Properties.Resources.convert_32x32;
            this.simpleButtonSync.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.simpleButtonSync.Location = new System.Drawing.Point(610, 50);
            this.simpleButtonSync.Name = "simpleButtonSync";
            this.simpleButtonSync.Size = new System.Drawing.Size(90, 40);
            this.simpleButtonSync.TabIndex = 10;
            this.simpleButtonSync.Text = "同步";
            this.simpleButtonSync.Click += new System.EventHandler(this.simpleButtonSync_Click);
            // 
            // gridControl1
            // 
            this.gridControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridControl1.Location = new System.Drawing.Point(12, 100);
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(900, 420);
            this.gridControl1.TabIndex = 11;
            this.gridControl1.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.gridControl1_DataBindingComplete);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(924, 532);
            this.Controls.Add(this.gridControl1);
            this.Controls.Add(this.simpleButtonSync);
            this.Controls.Add(this.simpleButtonDelete);
            this.Controls.Add(this.simpleButtonAdd);
            this.Controls.Add(this.simpleButtonSearch);
            this.Controls.Add(this.textEditSearch);
            this.Controls.Add(this.comboBoxSearch);
            this.Controls.Add(this.simpleButtonLogin);
            this.Controls.Add(this.textEditPassword);
            this.Controls.Add(this.labelControlPassword);
            this.Controls.Add(this.textEditUser);
            this.Controls.Add(this.labelControlUser);
            this.Name = "MainForm";
            ((System.ComponentModel.ISupportInitialize)(this.textEditUser.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditSearch.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
