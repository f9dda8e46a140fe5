namespace TALLENEX.Client
{
    partial class AboutBoxForm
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
            this.label_product = new DSkin.Controls.DSkinLabel();
            this.label_version = new DSkin.Controls.DSkinLabel();
            this.btn_ok = new DSkin.Controls.DSkinButton();
            this.SuspendLayout();
            // label_product
            this.label_product.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_product.Location = new System.Drawing.Point(30, 24);
            this.label_product.Name = "label_product";
            this.label_product.TabIndex = 0;
            this.label_product.Text = "账友宝-云版";
            // label_version
            this.label_version.Location = new System.Drawing.Point(32, 60);
            this.label_version.Name = "label_version";
            this.label_version.TabIndex = 1;
            this.label_version.Text = "版本：";
            // btn_ok
            this.btn_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btn_ok.Location = new System.Drawing.Point(200, 100);
            this.btn_ok.Name = "btn_ok";
            this.btn_ok.Radius = 5;
            this.btn_ok.Size = new System.Drawing.Size(81, 26);
            this.btn_ok.TabIndex = 2;
            this.btn_ok.Text = "确定";
            // AboutBoxForm
            this.AcceptButton = this.btn_ok;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.CanResize = false;
            this.ClientSize = new System.Drawing.Size(310, 145);
            this.Controls.Add(this.btn_ok);
            this.Controls.Add(this.label_version);
            this.Controls.Add(this.label_product);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Icon = Properties.Resources.taskbar_ico_yellow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutBoxForm";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "关于账友宝-云版";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DSkin.Controls.DSkinLabel label_product;
        private DSkin.Controls.DSkinLabel label_version;
        private DSkin.Controls.DSkinButton btn_ok;
    }
}
