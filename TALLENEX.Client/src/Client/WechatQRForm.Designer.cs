namespace TALLENEX.Client
{
    partial class WechatQRForm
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

        private void InitializeComponent()
        {
            this.label_tip = new DSkin.Controls.DSkinLabel();
            this.label_sn = new DSkin.Controls.DSkinLabel();
            this.btn_ok = new DSkin.Controls.DSkinButton();
            this.SuspendLayout();
            // label_tip
            this.label_tip.AutoSize = false;
            this.label_tip.Location = new System.Drawing.Point(24, 20);
            this.label_tip.Name = "label_tip";
            this.label_tip.Size = new System.Drawing.Size(272, 56);
            this.label_tip.TabIndex = 0;
            this.label_tip.Text = "请在微信中绑定下面的设备号，绑定后即可收到备份成功提醒。完成后点击“已绑定”。";
            // label_sn
            this.label_sn.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_sn.ForeColor = System.Drawing.Color.Red;
            this.label_sn.Location = new System.Drawing.Point(24, 84);
            this.label_sn.Name = "label_sn";
            this.label_sn.TabIndex = 1;
            this.label_sn.Text = "设备号：";
            // btn_ok
            this.btn_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btn_ok.Location = new System.Drawing.Point(215, 118);
            this.btn_ok.Name = "btn_ok";
            this.btn_ok.Radius = 5;
            this.btn_ok.Size = new System.Drawing.Size(81, 26);
            this.btn_ok.TabIndex = 2;
            this.btn_ok.Text = "已绑定";
            // WechatQRForm
            this.AcceptButton = this.btn_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CanResize = false;
            this.ClientSize = new System.Drawing.Size(320, 160);
            this.Controls.Add(this.btn_ok);
            this.Controls.Add(this.label_sn);
            this.Controls.Add(this.label_tip);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Icon = Properties.Resources.taskbar_ico_yellow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WechatQRForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "微信提醒绑定";
            this.Load += new System.EventHandler(this.WechatQRForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DSkin.Controls.DSkinLabel label_tip;
        private DSkin.Controls.DSkinLabel label_sn;
        private DSkin.Controls.DSkinButton btn_ok;
    }
}
