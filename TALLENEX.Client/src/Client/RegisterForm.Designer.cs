namespace TALLENEX.Client
{
    partial class RegisterForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegisterForm));
            this.dSkinLabel3 = new DSkin.Controls.DSkinLabel();
            this.text_cusname = new DSkin.Controls.DSkinTextBox();
            this.dSkinLabel4 = new DSkin.Controls.DSkinLabel();
            this.text_linker = new DSkin.Controls.DSkinTextBox();
            this.dSkinLabel5 = new DSkin.Controls.DSkinLabel();
            this.text_tel = new DSkin.Controls.DSkinTextBox();
            this.dSkinLabel6 = new DSkin.Controls.DSkinLabel();
            this.label_ZYBSN = new DSkin.Controls.DSkinLabel();
            this.btn_submit = new DSkin.Controls.DSkinButton();
            this.label_enddate = new DSkin.Controls.DSkinLabel();
            this.label_yzm = new DSkin.Controls.DSkinLabel();
            this.text_yzm = new DSkin.Controls.DSkinTextBox();
            this.btn_sendyzm = new DSkin.Controls.DSkinButton();
            this.toolTip1 = new DSkin.Controls.DSkinToolTip(this.components);
            this.SuspendLayout();
            // 
            // dSkinLabel3
            // 
            this.dSkinLabel3.ForeColor = System.Drawing.Color.Red;
            this.dSkinLabel3.Location = new System.Drawing.Point(38, 45);
            this.dSkinLabel3.Name = "dSkinLabel3";
            this.dSkinLabel3.Size = new System.Drawing.Size(65, 18);
            this.dSkinLabel3.TabIndex = 3;
            this.dSkinLabel3.Text = "公 司 全 称";
            // 
            // text_cusname
            // 
            this.text_cusname.BitmapCache = false;
            this.text_cusname.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.text_cusname.Location = new System.Drawing.Point(109, 43);
            this.text_cusname.Name = "text_cusname";
            this.text_cusname.Size = new System.Drawing.Size(191, 23);
            this.text_cusname.TabIndex = 4;
            this.text_cusname.TransparencyKey = System.Drawing.Color.Empty;
            this.text_cusname.WaterFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.text_cusname.WaterText = "";
            this.text_cusname.WaterTextOffset = new System.Drawing.Point(0, 0);
            // 
            // dSkinLabel4
            // 
            this.dSkinLabel4.ForeColor = System.Drawing.Color.Red;
            this.dSkinLabel4.Location = new System.Drawing.Point(39, 74);
            this.dSkinLabel4.Name = "dSkinLabel4";
            this.dSkinLabel4.Size = new System.Drawing.Size(64, 18);
            this.dSkinLabel4.TabIndex = 5;
            this.dSkinLabel4.Text = "联   系   人";
            // 
            // text_linker
            // 
            this.text_linker.BitmapCache = false;
            this.text_linker.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.text_linker.Location = new System.Drawing.Point(109, 72);
            this.text_linker.Name = "text_linker";
            this.text_linker.Size = new System.Drawing.Size(191, 23);
            this.text_linker.TabIndex = 6;
            this.text_linker.TransparencyKey = System.Drawing.Color.Empty;
            this.text_linker.WaterFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.text_linker.WaterText = "";
            this.text_linker.WaterTextOffset = new System.Drawing.Point(0, 0);
            // 
            // dSkinLabel5
            // 
            this.dSkinLabel5.ForeColor = System.Drawing.Color.Red;
            this.dSkinLabel5.Location = new System.Drawing.Point(38, 103);
            this.dSkinLabel5.Name = "dSkinLabel5";
            this.dSkinLabel5.Size = new System.Drawing.Size(65, 18);
            this.dSkinLabel5.TabIndex = 7;
            this.dSkinLabel5.Text = "手 机 号 码";
            // 
            // text_tel
            // 
            this.text_tel.BitmapCache = false;
            this.text_tel.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.text_tel.Location = new System.Drawing.Point(109, 101);
            this.text_tel.Name = "text_tel";
            this.text_tel.Size = new System.Drawing.Size(191, 23);
            this.text_tel.TabIndex = 8;
            this.toolTip1.SetToolTip(this.text_tel, "即后台登录账号名，不能重复，不可更改");
            this.text_tel.TransparencyKey = System.Drawing.Color.Empty;
            this.text_tel.WaterFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.text_tel.WaterText = "";
            this.text_tel.WaterTextOffset = new System.Drawing.Point(0, 0);
            // 
            // dSkinLabel6
            // 
            this.dSkinLabel6.Location = new System.Drawing.Point(39, 133);
            this.dSkinLabel6.Name = "dSkinLabel6";
            this.dSkinLabel6.Size = new System.Drawing.Size(64, 18);
            this.dSkinLabel6.TabIndex = 5;
            this.dSkinLabel6.Text = "设   备   号";
            // 
            // label_ZYBSN
            // 
            this.label_ZYBSN.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_ZYBSN.ForeColor = System.Drawing.Color.Red;
            this.label_ZYBSN.Location = new System.Drawing.Point(109, 133);
            this.label_ZYBSN.Name = "label_ZYBSN";
            this.label_ZYBSN.Size = new System.Drawing.Size(83, 18);
            this.label_ZYBSN.TabIndex = 9;
            this.label_ZYBSN.Text = "ZYBY000000";
            // 
            // btn_submit
            // 
            this.btn_submit.ButtonBorderColor = System.Drawing.Color.Gray;
            this.btn_submit.ButtonBorderWidth = 1;
            this.btn_submit.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btn_submit.HoverColor = System.Drawing.Color.Empty;
            this.btn_submit.HoverImage = null;
            this.btn_submit.Location = new System.Drawing.Point(108, 222);
            this.btn_submit.Name = "btn_submit";
            this.btn_submit.NormalImage = null;
            this.btn_submit.PressColor = System.Drawing.Color.Empty;
            this.btn_submit.PressedImage = null;
            this.btn_submit.Radius = 6;
            this.btn_submit.ShowButtonBorder = true;
            this.btn_submit.Size = new System.Drawing.Size(81, 26);
            this.btn_submit.TabIndex = 10;
            this.btn_submit.Text = "提交注册";
            this.btn_submit.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_submit.TextPadding = 0;
            this.btn_submit.Click += new System.EventHandler(this.dSkinButton1_Click);
            // 
            // label_enddate
            // 
            this.label_enddate.Location = new System.Drawing.Point(39, 158);
            this.label_enddate.Name = "label_enddate";
            this.label_enddate.Size = new System.Drawing.Size(65, 18);
            this.label_enddate.TabIndex = 11;
            this.label_enddate.Text = "到 期 日 期";
            // 
            // label_yzm
            // 
            this.label_yzm.Location = new System.Drawing.Point(38, 186);
            this.label_yzm.Name = "label_yzm";
            this.label_yzm.Size = new System.Drawing.Size(64, 18);
            this.label_yzm.TabIndex = 12;
            this.label_yzm.Text = "验   证   码";
            // 
            // text_yzm
            // 
            this.text_yzm.BitmapCache = false;
            this.text_yzm.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.text_yzm.Location = new System.Drawing.Point(108, 184);
            this.text_yzm.Name = "text_yzm";
            this.text_yzm.Size = new System.Drawing.Size(82, 23);
            this.text_yzm.TabIndex = 8;
            this.text_yzm.TransparencyKey = System.Drawing.Color.Empty;
            this.text_yzm.WaterFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.text_yzm.WaterText = "";
            this.text_yzm.WaterTextOffset = new System.Drawing.Point(0, 0);
            // 
            // btn_sendyzm
            // 
            this.btn_sendyzm.ButtonBorderWidth = 1;
            this.btn_sendyzm.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btn_sendyzm.HoverColor = System.Drawing.Color.Empty;
            this.btn_sendyzm.HoverImage = null;
            this.btn_sendyzm.Location = new System.Drawing.Point(196, 184);
            this.btn_sendyzm.Name = "btn_sendyzm";
            this.btn_sendyzm.NormalImage = null;
            this.btn_sendyzm.PressColor = System.Drawing.Color.Empty;
            this.btn_sendyzm.PressedImage = null;
            this.btn_sendyzm.Radius = 5;
            this.btn_sendyzm.ShowButtonBorder = true;
            this.btn_sendyzm.Size = new System.Drawing.Size(50, 23);
            this.btn_sendyzm.TabIndex = 13;
            this.btn_sendyzm.Text = "发送";
            this.btn_sendyzm.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.btn_sendyzm.TextPadding = 0;
            this.btn_sendyzm.Click += new System.EventHandler(this.btn_sendyzm_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 2000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.OwnerDraw = true;
            this.toolTip1.ReshowDelay = 800;
            this.toolTip1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            // 
            // RegisterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BorderColor = System.Drawing.Color.Silver;
            this.CanResize = false;
            this.CaptionBackColors = new System.Drawing.Color[] {
        System.Drawing.Color.CornflowerBlue};
            this.CaptionColor = System.Drawing.Color.White;
            this.CaptionFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.CaptionOffset = new System.Drawing.Point(0, 3);
            this.CaptionShowMode = DSkin.TextShowModes.Ordinary;
            this.ClientSize = new System.Drawing.Size(350, 270);
            this.CloseBox.NormalColor = System.Drawing.Color.White;
            this.Controls.Add(this.btn_sendyzm);
            this.Controls.Add(this.label_yzm);
            this.Controls.Add(this.label_enddate);
            this.Controls.Add(this.btn_submit);
            this.Controls.Add(this.label_ZYBSN);
            this.Controls.Add(this.text_yzm);
            this.Controls.Add(this.text_tel);
            this.Controls.Add(this.dSkinLabel5);
            this.Controls.Add(this.text_linker);
            this.Controls.Add(this.dSkinLabel6);
            this.Controls.Add(this.dSkinLabel4);
            this.Controls.Add(this.text_cusname);
            this.Controls.Add(this.dSkinLabel3);
            this.DoubleClickMaximized = false;
            this.DrawIcon = false;
            this.EnableAnimation = false;
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinBox.NormalColor = System.Drawing.Color.White;
            this.Name = "RegisterForm";
            this.Radius = 8;
            this.Text = "账友宝-云版注册";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RegisterForm_FormClosing);
            this.Load += new System.EventHandler(this.RegisterForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DSkin.Controls.DSkinLabel dSkinLabel3;
        private DSkin.Controls.DSkinTextBox text_cusname;
        private DSkin.Controls.DSkinLabel dSkinLabel4;
        private DSkin.Controls.DSkinTextBox text_linker;
        private DSkin.Controls.DSkinLabel dSkinLabel5;
        private DSkin.Controls.DSkinTextBox text_tel;
        private DSkin.Controls.DSkinLabel dSkinLabel6;
        private DSkin.Controls.DSkinLabel label_ZYBSN;
        private DSkin.Controls.DSkinButton btn_submit;
        private DSkin.Controls.DSkinLabel label_enddate;
        private DSkin.Controls.DSkinLabel label_yzm;
        private DSkin.Controls.DSkinTextBox text_yzm;
        private DSkin.Controls.DSkinButton btn_sendyzm;
        private DSkin.Controls.DSkinToolTip toolTip1;
    }
}
