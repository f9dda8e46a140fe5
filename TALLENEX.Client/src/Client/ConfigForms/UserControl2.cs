using DSkin.DirectUI;
using BRIVEVEL.Utility.Library;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TALLENEX.Logic;

namespace TALLENEX.Client.ConfigForms
{
    /// <summary>
    /// Settings page for automatic runs, compression, the local backup folder and the cloud storage
    /// line.
    /// </summary>
    public class UserControl2 : DSkin.Controls.DSkinUserControl
    {
        bool isLoad = false;
        private IContainer components;
        private DSkin.Controls.DSkinLabel dSkinLabel2;
        private DSkin.Controls.DSkinLabel dSkinLabel1;
        private DSkin.Controls.DSkinCheckBox checkBox1;
        private DSkin.Controls.DSkinCheckBox checkBox2;
        private DSkin.Controls.DSkinLabel dSkinLabel3;
        private DSkin.Controls.DSkinLabel dSkinLabel4;
        private DSkin.Controls.DSkinTextBox text_backuppath;
        private DSkin.Controls.DSkinButton dSkinButton1;
        private DSkin.Controls.DSkinLabel dSkinLabel5;
        private DSkin.Controls.DSkinLabel dSkinLabel6;
        private DSkin.Controls.DSkinComboBox comboBox1;
        private DSkin.Controls.DSkinLabel dSkinLabel7;
        private DSkin.Controls.DSkinProgressIndicator progressToolbar1;
        private DSkin.Controls.DSkinLabel ce_label;
        private DSkin.Controls.DSkinButton btn2;

        public UserControl2()
        {
            InitializeComponent();
        }

        private void UserControl2_Load(object sender, EventArgs e)
        {
            Init();
        }
        private void Init()
        {
            var backupConfig = LiteDbHelper.GetBackUpConfig();
            checkBox1.Checked = backupConfig.IsAutoRunBackUpTask;
            checkBox2.Checked = backupConfig.IsCompressBackUpFile;
            text_backuppath.Text = backupConfig.BackUpPath;

            var list = LiteDbHelper.GetEndPoint();
            var items = new List<DuiLabel>();
            var index = 0;
            // If no endpoint matches both the saved host and the saved bucket, this stays 0 and
            // the first entry is preselected.
            var selectIndex = 0;
            foreach (var item in list)
            {
                DuiLabel label = new DuiLabel();
                label.Height = 23;
                label.TextAlign = ContentAlignment.MiddleLeft;
                label.Width = 205;
                label.Text = item.EndPointName;
                // btn2_Click reads the endpoint back from Tag, so each list item must carry its
                // CloudServerEndPoint here.
                label.Tag = item;
                items.Add(label);
                if (item.EndPointHost == backupConfig.EndPointHost && item.BucketName == backupConfig.BucketName)
                {
                    selectIndex = index;
                }
                index++;
            }
            isLoad = true;
            comboBox1.Items.AddRange(items);
            // The preselection is applied 1000 ms later from a pool thread. It goes back through
            // Invoke because the combo box may only be changed on the UI thread.
            var task = new Task(() =>
             {
                 Thread.Sleep(1000);
                 this.Invoke(new Action(() =>
             {
                 comboBox1.SelectedIndex = selectIndex;
             }));
             });
            task.Start();
        }

        /// <summary>
        /// The whole config is read again and saved each time. If it is null, the toggle is not
        /// stored.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            var config = LiteDbHelper.GetBackUpConfig();
            if (config == null)
            {
                return;
            }
            config.IsAutoRunBackUpTask = checkBox1.Checked;
            LiteDbHelper.SaveBackUpConfig(config);
        }

        private void checkBox2_CheckedChanged(object sender, EventArgs e)
        {
            var config = LiteDbHelper.GetBackUpConfig();
            if (config == null)
            {
                return;
            }
            config.IsCompressBackUpFile = checkBox2.Checked;
            LiteDbHelper.SaveBackUpConfig(config);
        }

        private void dSkinButton1_Click(object sender, EventArgs e)
        {
            var dialog = new FolderBrowserDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                var config = LiteDbHelper.GetBackUpConfig();
                var path = dialog.SelectedPath;
                // The folder name is compared without regard to case, so the name is added at most
                // once. For example, "D:\Data" becomes "D:\Data\TALLENEXBackUp\", and
                // "D:\x\tallenexbackup" is kept as "D:\x\tallenexbackup\".
                if (!path.EndsWith(@"\"))
                {
                    path += @"\";
                }
                if (path.ToLower().EndsWith(@"TALLENEXBackUp\".ToLower()))
                {
                    text_backuppath.Text = path;
                }
                else
                {
                    text_backuppath.Text = path + @"TALLENEXBackUp\";
                }
                // The value saved is the displayed text, so the stored path always matches what
                // the box shows.
                config.BackUpPath = text_backuppath.Text;
                LiteDbHelper.SaveBackUpConfig(config);
            }


        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        private void btn2_Click(object sender, EventArgs e)
        {
            if (comboBox1.SelectedIndex < 0)
            {
                return;
            }
            var item = comboBox1.Items[comboBox1.SelectedIndex];
            var endpoint = item.Tag as CloudServerEndPoint;

            var cus = LiteDbHelper.GetCusInfo();
            // Any state other than 10 stops here, before the progress indicator or the connection
            // test starts.
            if (cus.State != 10)
            {
                MessageBox.Show("您的服务未注册或已到期");
                return;
            }

            progressToolbar1.Visible = true;
            ce_label.Visible = true;
            progressToolbar1.Start();
            // The whole control stays disabled during the test. Both outcome branches below
            // re-enable it.
            this.Enabled = false;
            var task = new Task(() =>
             {
                 var listresult = OSSHelper.GetListObject(endpoint.EndPointHost, endpoint.BucketName, CommonHelper.OKey, CommonHelper.OSecret, cus.SN + "_", "", 1);
                 // A null listing counts as a failed connection. Any non-null result counts as
                 // success, even one with no objects.
                 if (listresult == null)
                 {
                     this.Invoke(new Action(() =>
                     {
                         this.Enabled = true;
                         progressToolbar1.Stop();
                         progressToolbar1.Visible = false;
                         ce_label.Visible = false;
                         MessageBox.Show("线路连接失败,线路地址:" + endpoint.BucketName + "." + endpoint.EndPointHost, "信息", MessageBoxButtons.OK);
                     }));
                     return;
                 }
                 this.Invoke(new Action(() =>
                 {
                     this.Enabled = true;
                     progressToolbar1.Stop();
                     progressToolbar1.Visible = false;
                     ce_label.Visible = false;
                     MessageBox.Show("线路连接成功", "信息", MessageBoxButtons.OK);
                 }));
                 // Control.Invoke blocks until the delegate returns, so this background task waits
                 // here until the user closes the success message box.
                 var config = LiteDbHelper.GetBackUpConfig();
                 config.EndPointHost = endpoint.EndPointHost;
                 config.BucketName = endpoint.BucketName;

                 var cusinfo = LiteDbHelper.GetCusInfo();
                 var nvc = new NameValueCollection();
                 nvc.Add("zybsn", cusinfo.SN);
                 nvc.Add("endpoint", config.EndPointHost);
                 nvc.Add("bucket", config.BucketName);
                 var result = HttpHelper.HttpWebPost(CommonHelper.ServerApiHost + @"UpdateOSSBucketInfo", nvc);
                 // Host and bucket are saved locally only when the server answers "ok". On any
                 // other reply, the new line stays unsaved and IsBucketInfoToServer is left
                 // unchanged.
                 if (result == "ok")
                 {
                     config.IsBucketInfoToServer = true;
                     LiteDbHelper.SaveBackUpConfig(config);
                 }
                 else
                 {
                     this.Invoke(new Action(() => MessageBox.Show("线路保存失败:" + result, "信息", MessageBoxButtons.OK)));
                 }
             });
            task.Start();
        }

        #region Windows Form Designer generated code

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        void InitializeComponent()
        {
            this.dSkinLabel2 = new DSkin.Controls.DSkinLabel();
            this.dSkinLabel1 = new DSkin.Controls.DSkinLabel();
            this.checkBox1 = new DSkin.Controls.DSkinCheckBox();
            this.checkBox2 = new DSkin.Controls.DSkinCheckBox();
            this.dSkinLabel3 = new DSkin.Controls.DSkinLabel();
            this.dSkinLabel4 = new DSkin.Controls.DSkinLabel();
            this.text_backuppath = new DSkin.Controls.DSkinTextBox();
            this.dSkinButton1 = new DSkin.Controls.DSkinButton();
            this.dSkinLabel5 = new DSkin.Controls.DSkinLabel();
            this.dSkinLabel6 = new DSkin.Controls.DSkinLabel();
            this.comboBox1 = new DSkin.Controls.DSkinComboBox();
            this.dSkinLabel7 = new DSkin.Controls.DSkinLabel();
            this.progressToolbar1 = new DSkin.Controls.DSkinProgressIndicator();
            this.ce_label = new DSkin.Controls.DSkinLabel();
            this.btn2 = new DSkin.Controls.DSkinButton();
            ((System.ComponentModel.ISupportInitialize)(this.comboBox1.InnerListBox)).BeginInit();
            this.SuspendLayout();
            // dSkinLabel2
            this.dSkinLabel2.AutoSize = false;
            this.dSkinLabel2.BackColor = System.Drawing.Color.LightGray;
            this.dSkinLabel2.Location = new System.Drawing.Point(0, 25);
            this.dSkinLabel2.Name = "dSkinLabel2";
            this.dSkinLabel2.Size = new System.Drawing.Size(330, 1);
            this.dSkinLabel2.TabIndex = 3;
            // dSkinLabel1
            this.dSkinLabel1.Location = new System.Drawing.Point(3, 3);
            this.dSkinLabel1.Name = "dSkinLabel1";
            this.dSkinLabel1.Size = new System.Drawing.Size(54, 16);
            this.dSkinLabel1.TabIndex = 2;
            this.dSkinLabel1.Text = "其他参数";
            // checkBox1
            this.checkBox1.CheckAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBox1.Checked = false;
            this.checkBox1.CheckFlagColor = System.Drawing.Color.FromArgb(((int)(((byte)(93)))), ((int)(((byte)(151)))), ((int)(((byte)(2)))));
            this.checkBox1.CheckFlagColorDisabled = System.Drawing.Color.Gray;
            this.checkBox1.CheckRectBackColorDisabled = System.Drawing.Color.Silver;
            this.checkBox1.CheckRectBackColorHighLight = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(239)))), ((int)(((byte)(219)))));
            this.checkBox1.CheckRectBackColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(239)))), ((int)(((byte)(219)))));
            this.checkBox1.CheckRectBackColorPressed = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(226)))), ((int)(((byte)(188)))));
            this.checkBox1.CheckRectColor = System.Drawing.Color.DodgerBlue;
            this.checkBox1.CheckRectColorDisabled = System.Drawing.Color.Gray;
            this.checkBox1.CheckRectWidth = 14;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.checkBox1.InnerPaddingWidth = 2;
            this.checkBox1.InnerRectInflate = 3;
            this.checkBox1.Location = new System.Drawing.Point(3, 32);
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size(124, 19);
            this.checkBox1.SpaceBetweenCheckMarkAndText = 3;
            this.checkBox1.TabIndex = 4;
            this.checkBox1.Text = "自动运行备份任务";
            this.checkBox1.TextColorDisabled = System.Drawing.Color.Gray;
            this.checkBox1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            // checkBox2
            this.checkBox2.CheckAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.checkBox2.Checked = false;
            this.checkBox2.CheckFlagColor = System.Drawing.Color.FromArgb(((int)(((byte)(93)))), ((int)(((byte)(151)))), ((int)(((byte)(2)))));
            this.checkBox2.CheckFlagColorDisabled = System.Drawing.Color.Gray;
            this.checkBox2.CheckRectBackColorDisabled = System.Drawing.Color.Silver;
            this.checkBox2.CheckRectBackColorHighLight = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(239)))), ((int)(((byte)(219)))));
            this.checkBox2.CheckRectBackColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(239)))), ((int)(((byte)(219)))));
            this.checkBox2.CheckRectBackColorPressed = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(226)))), ((int)(((byte)(188)))));
            this.checkBox2.CheckRectColor = System.Drawing.Color.DodgerBlue;
            this.checkBox2.CheckRectColorDisabled = System.Drawing.Color.Gray;
            this.checkBox2.CheckRectWidth = 14;
            this.checkBox2.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.checkBox2.InnerPaddingWidth = 2;
            this.checkBox2.InnerRectInflate = 3;
            this.checkBox2.Location = new System.Drawing.Point(183, 32);
            this.checkBox2.Name = "checkBox2";
            this.checkBox2.Size = new System.Drawing.Size(100, 19);
            this.checkBox2.SpaceBetweenCheckMarkAndText = 3;
            this.checkBox2.TabIndex = 5;
            this.checkBox2.Text = "压缩备份文件";
            this.checkBox2.TextColorDisabled = System.Drawing.Color.Gray;
            this.checkBox2.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
            this.checkBox2.CheckedChanged += new System.EventHandler(this.checkBox2_CheckedChanged);
            // dSkinLabel3
            this.dSkinLabel3.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.dSkinLabel3.Location = new System.Drawing.Point(3, 65);
            this.dSkinLabel3.Name = "dSkinLabel3";
            this.dSkinLabel3.Size = new System.Drawing.Size(180, 18);
            this.dSkinLabel3.TabIndex = 2;
            this.dSkinLabel3.Text = "备份文件保存临时路径(最小2G):";
            // dSkinLabel4
            this.dSkinLabel4.AutoSize = false;
            this.dSkinLabel4.BackColor = System.Drawing.Color.LightGray;
            this.dSkinLabel4.Location = new System.Drawing.Point(0, 87);
            this.dSkinLabel4.Name = "dSkinLabel4";
            this.dSkinLabel4.Size = new System.Drawing.Size(330, 1);
            this.dSkinLabel4.TabIndex = 3;
            // text_backuppath
            this.text_backuppath.BitmapCache = false;
            this.text_backuppath.Enabled = false;
            this.text_backuppath.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.text_backuppath.Location = new System.Drawing.Point(6, 94);
            this.text_backuppath.Name = "text_backuppath";
            this.text_backuppath.Size = new System.Drawing.Size(265, 23);
            this.text_backuppath.TabIndex = 6;
            this.text_backuppath.TransparencyKey = System.Drawing.Color.Empty;
            this.text_backuppath.WaterFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.text_backuppath.WaterText = "";
            this.text_backuppath.WaterTextOffset = new System.Drawing.Point(0, 0);
            // dSkinButton1
            this.dSkinButton1.ButtonBorderWidth = 1;
            this.dSkinButton1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.dSkinButton1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.dSkinButton1.HoverColor = System.Drawing.Color.Empty;
            this.dSkinButton1.HoverImage = null;
            this.dSkinButton1.Location = new System.Drawing.Point(277, 94);
            this.dSkinButton1.Name = "dSkinButton1";
            this.dSkinButton1.NormalImage = null;
            this.dSkinButton1.PressColor = System.Drawing.Color.Empty;
            this.dSkinButton1.PressedImage = null;
            this.dSkinButton1.Radius = 5;
            this.dSkinButton1.ShowButtonBorder = true;
            this.dSkinButton1.Size = new System.Drawing.Size(52, 23);
            this.dSkinButton1.TabIndex = 7;
            this.dSkinButton1.Text = "选择";
            this.dSkinButton1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dSkinButton1.TextInnerPadding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.dSkinButton1.TextPadding = 0;
            this.dSkinButton1.Click += new System.EventHandler(this.dSkinButton1_Click);
            // dSkinLabel5
            this.dSkinLabel5.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.dSkinLabel5.Location = new System.Drawing.Point(3, 146);
            this.dSkinLabel5.Name = "dSkinLabel5";
            this.dSkinLabel5.Size = new System.Drawing.Size(91, 18);
            this.dSkinLabel5.TabIndex = 2;
            this.dSkinLabel5.Text = "服务器线路设置";
            // dSkinLabel6
            this.dSkinLabel6.AutoSize = false;
            this.dSkinLabel6.BackColor = System.Drawing.Color.LightGray;
            this.dSkinLabel6.Location = new System.Drawing.Point(0, 169);
            this.dSkinLabel6.Name = "dSkinLabel6";
            this.dSkinLabel6.Size = new System.Drawing.Size(330, 1);
            this.dSkinLabel6.TabIndex = 3;
            // comboBox1
            this.comboBox1.AutoDrawSelecedItem = true;
            this.comboBox1.ButtonBorderWidth = 1;
            this.comboBox1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.comboBox1.DisplayMember = null;
            this.comboBox1.HoverColor = System.Drawing.Color.Empty;
            this.comboBox1.HoverImage = null;
            this.comboBox1.InnerListBox.BackColor = System.Drawing.Color.Transparent;
            this.comboBox1.InnerListBox.Borders.AllColor = System.Drawing.Color.Silver;
            this.comboBox1.InnerListBox.Borders.BottomColor = System.Drawing.Color.Silver;
            this.comboBox1.InnerListBox.Borders.LeftColor = System.Drawing.Color.Silver;
            this.comboBox1.InnerListBox.Borders.RightColor = System.Drawing.Color.Silver;
            this.comboBox1.InnerListBox.Borders.TopColor = System.Drawing.Color.Silver;
            this.comboBox1.InnerListBox.Location = new System.Drawing.Point(0, 0);
            this.comboBox1.InnerListBox.Name = "";
            this.comboBox1.InnerListBox.ScrollBarWidth = 12;
            this.comboBox1.InnerListBox.TabIndex = 0;
            this.comboBox1.InnerListBox.Value = 0D;
            this.comboBox1.IsDrawText = false;
            this.comboBox1.ItemHoverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(153)))), ((int)(((byte)(255)))));
            this.comboBox1.Location = new System.Drawing.Point(78, 178);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.NormalImage = null;
            this.comboBox1.PaddingLeft = 2;
            this.comboBox1.PressColor = System.Drawing.Color.Empty;
            this.comboBox1.PressedImage = null;
            this.comboBox1.Radius = 0;
            this.comboBox1.SelectedIndex = -1;
            this.comboBox1.ShowArrow = true;
            this.comboBox1.ShowButtonBorder = true;
            this.comboBox1.Size = new System.Drawing.Size(193, 25);
            this.comboBox1.TabIndex = 8;
            this.comboBox1.Text = "dSkinComboBox1";
            this.comboBox1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.comboBox1.TextPadding = 3;
            this.comboBox1.ToolStripDropDown.BorderColor = System.Drawing.Color.DarkGray;
            this.comboBox1.ToolStripDropDown.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.comboBox1.ToolStripDropDown.MinimumSize = new System.Drawing.Size(18, 18);
            this.comboBox1.ToolStripDropDown.Name = "";
            this.comboBox1.ToolStripDropDown.Padding = new System.Windows.Forms.Padding(0);
            this.comboBox1.ToolStripDropDown.Resizable = false;
            this.comboBox1.ToolStripDropDown.ResizeGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(125)))), ((int)(((byte)(125)))), ((int)(((byte)(125)))));
            this.comboBox1.ToolStripDropDown.ResizeGridSize = new System.Drawing.Size(16, 16);
            this.comboBox1.ToolStripDropDown.Size = new System.Drawing.Size(18, 18);
            this.comboBox1.ToolStripDropDown.WhereIsResizeGrid = DSkin.ResizeGridLocation.BottomRight;
            this.comboBox1.ValueMember = null;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // dSkinLabel7
            this.dSkinLabel7.Location = new System.Drawing.Point(6, 183);
            this.dSkinLabel7.Name = "dSkinLabel7";
            this.dSkinLabel7.Size = new System.Drawing.Size(66, 16);
            this.dSkinLabel7.TabIndex = 9;
            this.dSkinLabel7.Text = "所在区域：";
            // progressToolbar1
            this.progressToolbar1.Location = new System.Drawing.Point(78, 212);
            this.progressToolbar1.Name = "progressToolbar1";
            this.progressToolbar1.Percentage = 0F;
            this.progressToolbar1.Size = new System.Drawing.Size(27, 27);
            this.progressToolbar1.TabIndex = 39;
            this.progressToolbar1.Text = "正在处理,请稍后...";
            this.progressToolbar1.Visible = false;
            // ce_label
            this.ce_label.Location = new System.Drawing.Point(116, 218);
            this.ce_label.Name = "ce_label";
            this.ce_label.Size = new System.Drawing.Size(128, 18);
            this.ce_label.TabIndex = 40;
            this.ce_label.Text = "正在测试线路，请稍等";
            this.ce_label.Visible = false;
            // btn2
            this.btn2.ButtonBorderWidth = 1;
            this.btn2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btn2.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btn2.HoverColor = System.Drawing.Color.Empty;
            this.btn2.HoverImage = null;
            this.btn2.Location = new System.Drawing.Point(277, 179);
            this.btn2.Name = "btn2";
            this.btn2.NormalImage = null;
            this.btn2.PressColor = System.Drawing.Color.Empty;
            this.btn2.PressedImage = null;
            this.btn2.Radius = 5;
            this.btn2.ShowButtonBorder = true;
            this.btn2.Size = new System.Drawing.Size(52, 23);
            this.btn2.TabIndex = 7;
            this.btn2.Text = "保存";
            this.btn2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn2.TextInnerPadding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.btn2.TextPadding = 0;
            this.btn2.Click += new System.EventHandler(this.btn2_Click);
            // UserControl2
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.ce_label);
            this.Controls.Add(this.progressToolbar1);
            this.Controls.Add(this.dSkinLabel7);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.btn2);
            this.Controls.Add(this.dSkinButton1);
            this.Controls.Add(this.text_backuppath);
            this.Controls.Add(this.checkBox2);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.dSkinLabel6);
            this.Controls.Add(this.dSkinLabel4);
            this.Controls.Add(this.dSkinLabel2);
            this.Controls.Add(this.dSkinLabel5);
            this.Controls.Add(this.dSkinLabel3);
            this.Controls.Add(this.dSkinLabel1);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Name = "UserControl2";
            this.Size = new System.Drawing.Size(366, 418);
            this.Load += new System.EventHandler(this.UserControl2_Load);
            ((System.ComponentModel.ISupportInitialize)(this.comboBox1.InnerListBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
