namespace TALLENEX.Client.ConfigForms
{
    partial class UserControl1
    {
        private System.ComponentModel.IContainer components = null;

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
            this.dSkinLabel1 = new DSkin.Controls.DSkinLabel();
            this.dSkinLabel2 = new DSkin.Controls.DSkinLabel();
            this.dSkinLabel3 = new DSkin.Controls.DSkinLabel();
            this.dSkinLabel4 = new DSkin.Controls.DSkinLabel();
            this.comboBox1 = new DSkin.Controls.DSkinComboBox();
            this.r1 = new DSkin.Controls.DSkinRadioButton();
            this.r2 = new DSkin.Controls.DSkinRadioButton();
            this.dSkinLabel5 = new DSkin.Controls.DSkinLabel();
            this.textBox2 = new DSkin.Controls.DSkinTextBox();
            this.dSkinLabel6 = new DSkin.Controls.DSkinLabel();
            this.textBox3 = new DSkin.Controls.DSkinTextBox();
            this.dSkinButton1 = new DSkin.Controls.DSkinButton();
            this.textBox1 = new DSkin.Controls.DSkinTextBox();
            ((System.ComponentModel.ISupportInitialize)(this.comboBox1.InnerListBox)).BeginInit();
            this.SuspendLayout();
            // 
            // dSkinLabel1
            // 
            this.dSkinLabel1.Location = new System.Drawing.Point(3, 3);
            this.dSkinLabel1.Name = "dSkinLabel1";
            this.dSkinLabel1.Size = new System.Drawing.Size(54, 16);
            this.dSkinLabel1.TabIndex = 0;
            this.dSkinLabel1.Text = "连接参数";
            // 
            // dSkinLabel2
            // 
            this.dSkinLabel2.AutoSize = false;
            this.dSkinLabel2.BackColor = System.Drawing.Color.LightGray;
            this.dSkinLabel2.Location = new System.Drawing.Point(0, 25);
            this.dSkinLabel2.Name = "dSkinLabel2";
            this.dSkinLabel2.Size = new System.Drawing.Size(330, 1);
            this.dSkinLabel2.TabIndex = 1;
            // 
            // dSkinLabel3
            // 
            this.dSkinLabel3.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.dSkinLabel3.Location = new System.Drawing.Point(6, 39);
            this.dSkinLabel3.Name = "dSkinLabel3";
            this.dSkinLabel3.Size = new System.Drawing.Size(54, 18);
            this.dSkinLabel3.TabIndex = 2;
            this.dSkinLabel3.Text = "实例名：";
            // 
            // dSkinLabel4
            // 
            this.dSkinLabel4.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.dSkinLabel4.Location = new System.Drawing.Point(66, 39);
            this.dSkinLabel4.Name = "dSkinLabel4";
            this.dSkinLabel4.Size = new System.Drawing.Size(13, 18);
            this.dSkinLabel4.TabIndex = 3;
            this.dSkinLabel4.Text = ".\\";
            // 
            // comboBox1
            // 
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
            this.comboBox1.ItemHoverBackColor = System.Drawing.Color.FromArgb(51, 153, 255);
            this.comboBox1.Location = new System.Drawing.Point(85, 36);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.NormalImage = null;
            this.comboBox1.PaddingLeft = 2;
            this.comboBox1.PressColor = System.Drawing.Color.Empty;
            this.comboBox1.PressedImage = null;
            this.comboBox1.Radius = 0;
            this.comboBox1.SelectedIndex = -1;
            this.comboBox1.ShowArrow = true;
            this.comboBox1.ShowButtonBorder = true;
            this.comboBox1.Size = new System.Drawing.Size(130, 25);
            this.comboBox1.TabIndex = 4;
            this.comboBox1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.comboBox1.TextPadding = 3;
            this.comboBox1.ToolStripDropDown.BorderColor = System.Drawing.Color.DarkGray;
            this.comboBox1.ToolStripDropDown.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.comboBox1.ToolStripDropDown.MinimumSize = new System.Drawing.Size(18, 18);
            this.comboBox1.ToolStripDropDown.Name = "";
            this.comboBox1.ToolStripDropDown.Padding = new System.Windows.Forms.Padding(0);
            this.comboBox1.ToolStripDropDown.Resizable = false;
            this.comboBox1.ToolStripDropDown.ResizeGridColor = System.Drawing.Color.FromArgb(125, 125, 125);
            this.comboBox1.ToolStripDropDown.ResizeGridSize = new System.Drawing.Size(16, 16);
            this.comboBox1.ToolStripDropDown.Size = new System.Drawing.Size(18, 18);
            this.comboBox1.ToolStripDropDown.WhereIsResizeGrid = DSkin.ResizeGridLocation.BottomRight;
            this.comboBox1.ValueMember = null;
            // 
            // r1
            // 
            this.r1.CheckAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.r1.Checked = false;
            this.r1.CheckFlagColor = System.Drawing.Color.FromArgb(93, 151, 2);
            this.r1.CheckFlagColorDisabled = System.Drawing.Color.Gray;
            this.r1.CheckRectBackColorDisabled = System.Drawing.Color.Silver;
            this.r1.CheckRectBackColorHighLight = System.Drawing.Color.FromArgb(246, 239, 219);
            this.r1.CheckRectBackColorNormal = System.Drawing.Color.FromArgb(246, 239, 219);
            this.r1.CheckRectBackColorPressed = System.Drawing.Color.FromArgb(239, 226, 188);
            this.r1.CheckRectColor = System.Drawing.Color.DodgerBlue;
            this.r1.CheckRectColorDisabled = System.Drawing.Color.Gray;
            this.r1.CheckRectWidth = 14;
            this.r1.CheckState = System.Windows.Forms.CheckState.Unchecked;
            this.r1.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.r1.InnerPaddingWidth = 2;
            this.r1.InnerRectInflate = 4;
            this.r1.Location = new System.Drawing.Point(6, 67);
            this.r1.Name = "r1";
            this.r1.Size = new System.Drawing.Size(133, 21);
            this.r1.SpaceBetweenCheckMarkAndText = 3;
            this.r1.TabIndex = 5;
            this.r1.Text = "Windows 身份验证";
            this.r1.TextColorDisabled = System.Drawing.Color.Gray;
            this.r1.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
            this.r1.CheckedChanged += new System.EventHandler(this.r1_CheckedChanged);
            // 
            // r2
            // 
            this.r2.CheckAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.r2.Checked = true;
            this.r2.CheckFlagColor = System.Drawing.Color.FromArgb(93, 151, 2);
            this.r2.CheckFlagColorDisabled = System.Drawing.Color.Gray;
            this.r2.CheckRectBackColorDisabled = System.Drawing.Color.Silver;
            this.r2.CheckRectBackColorHighLight = System.Drawing.Color.FromArgb(246, 239, 219);
            this.r2.CheckRectBackColorNormal = System.Drawing.Color.FromArgb(246, 239, 219);
            this.r2.CheckRectBackColorPressed = System.Drawing.Color.FromArgb(239, 226, 188);
            this.r2.CheckRectColor = System.Drawing.Color.DodgerBlue;
            this.r2.CheckRectColorDisabled = System.Drawing.Color.Gray;
            this.r2.CheckRectWidth = 14;
            this.r2.CheckState = System.Windows.Forms.CheckState.Checked;
            this.r2.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.r2.InnerPaddingWidth = 2;
            this.r2.InnerRectInflate = 4;
            this.r2.Location = new System.Drawing.Point(6, 94);
            this.r2.Name = "r2";
            this.r2.Size = new System.Drawing.Size(143, 21);
            this.r2.SpaceBetweenCheckMarkAndText = 3;
            this.r2.TabIndex = 5;
            this.r2.Text = "SQL Server 身份认证";
            this.r2.TextColorDisabled = System.Drawing.Color.Gray;
            this.r2.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SystemDefault;
            // 
            // dSkinLabel5
            // 
            this.dSkinLabel5.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.dSkinLabel5.Location = new System.Drawing.Point(6, 123);
            this.dSkinLabel5.Name = "dSkinLabel5";
            this.dSkinLabel5.Size = new System.Drawing.Size(54, 18);
            this.dSkinLabel5.TabIndex = 6;
            this.dSkinLabel5.Text = "登录名：";
            // 
            // textBox2
            // 
            this.textBox2.BitmapCache = false;
            this.textBox2.BorderColor = System.Drawing.Color.Silver;
            this.textBox2.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.textBox2.Location = new System.Drawing.Point(66, 121);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(198, 23);
            this.textBox2.TabIndex = 7;
            this.textBox2.TransparencyKey = System.Drawing.Color.Empty;
            this.textBox2.WaterFont = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.textBox2.WaterText = "数据库登录名";
            this.textBox2.WaterTextOffset = new System.Drawing.Point(0, 3);
            // 
            // dSkinLabel6
            // 
            this.dSkinLabel6.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.dSkinLabel6.Location = new System.Drawing.Point(3, 158);
            this.dSkinLabel6.Name = "dSkinLabel6";
            this.dSkinLabel6.Size = new System.Drawing.Size(54, 18);
            this.dSkinLabel6.TabIndex = 6;
            this.dSkinLabel6.Text = "密\u3000码：";
            // 
            // textBox3
            // 
            this.textBox3.BitmapCache = false;
            this.textBox3.BorderColor = System.Drawing.Color.Silver;
            this.textBox3.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.textBox3.Location = new System.Drawing.Point(66, 156);
            this.textBox3.Name = "textBox3";
            this.textBox3.PasswordChar = '*';
            this.textBox3.Size = new System.Drawing.Size(198, 23);
            this.textBox3.TabIndex = 7;
            this.textBox3.TransparencyKey = System.Drawing.Color.Empty;
            this.textBox3.WaterFont = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.textBox3.WaterText = "登录密码";
            this.textBox3.WaterTextOffset = new System.Drawing.Point(0, 3);
            // 
            // dSkinButton1
            // 
            this.dSkinButton1.ButtonBorderWidth = 1;
            this.dSkinButton1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.dSkinButton1.DialogResult = System.Windows.Forms.DialogResult.None;
            this.dSkinButton1.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.dSkinButton1.HoverColor = System.Drawing.Color.Empty;
            this.dSkinButton1.HoverImage = null;
            this.dSkinButton1.Location = new System.Drawing.Point(206, 188);
            this.dSkinButton1.Name = "dSkinButton1";
            this.dSkinButton1.NormalImage = null;
            this.dSkinButton1.PressColor = System.Drawing.Color.Empty;
            this.dSkinButton1.PressedImage = null;
            this.dSkinButton1.Radius = 5;
            this.dSkinButton1.ShowButtonBorder = true;
            this.dSkinButton1.Size = new System.Drawing.Size(58, 23);
            this.dSkinButton1.TabIndex = 8;
            this.dSkinButton1.Text = "保存";
            this.dSkinButton1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.dSkinButton1.TextPadding = 0;
            this.dSkinButton1.Click += new System.EventHandler(this.dSkinButton1_Click);
            // 
            // textBox1
            // 
            this.textBox1.BitmapCache = false;
            this.textBox1.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.textBox1.Location = new System.Drawing.Point(221, 37);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(43, 23);
            this.textBox1.TabIndex = 9;
            this.textBox1.TransparencyKey = System.Drawing.Color.Empty;
            this.textBox1.WaterFont = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 134);
            this.textBox1.WaterText = "端口";
            this.textBox1.WaterTextOffset = new System.Drawing.Point(0, 3);
            // 
            // UserControl1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Borders.AllColor = System.Drawing.Color.Transparent;
            this.Borders.BottomColor = System.Drawing.Color.Transparent;
            this.Borders.LeftColor = System.Drawing.Color.Transparent;
            this.Borders.RightColor = System.Drawing.Color.Transparent;
            this.Borders.TopColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.dSkinButton1);
            this.Controls.Add(this.textBox3);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.dSkinLabel6);
            this.Controls.Add(this.dSkinLabel5);
            this.Controls.Add(this.r2);
            this.Controls.Add(this.r1);
            this.Controls.Add(this.comboBox1);
            this.Controls.Add(this.dSkinLabel4);
            this.Controls.Add(this.dSkinLabel3);
            this.Controls.Add(this.dSkinLabel2);
            this.Controls.Add(this.dSkinLabel1);
            this.Name = "UserControl1";
            this.Size = new System.Drawing.Size(366, 418);
            this.Load += new System.EventHandler(this.UserControl1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.comboBox1.InnerListBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DSkin.Controls.DSkinLabel dSkinLabel1;
        private DSkin.Controls.DSkinLabel dSkinLabel2;
        private DSkin.Controls.DSkinLabel dSkinLabel3;
        private DSkin.Controls.DSkinLabel dSkinLabel4;
        private DSkin.Controls.DSkinComboBox comboBox1;
        private DSkin.Controls.DSkinRadioButton r1;
        private DSkin.Controls.DSkinRadioButton r2;
        private DSkin.Controls.DSkinLabel dSkinLabel5;
        private DSkin.Controls.DSkinTextBox textBox2;
        private DSkin.Controls.DSkinLabel dSkinLabel6;
        private DSkin.Controls.DSkinTextBox textBox3;
        private DSkin.Controls.DSkinButton dSkinButton1;
        private DSkin.Controls.DSkinTextBox textBox1;
    }
}
