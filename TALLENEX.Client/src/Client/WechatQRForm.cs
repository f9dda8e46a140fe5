using System;
using DSkin.Forms;
using TALLENEX.Logic;

namespace TALLENEX.Client
{
    /// <summary>
    /// 微信提醒绑定: 用户在微信中绑定设备号后关闭本窗口, 主界面随后重新检查绑定状态
    /// </summary>
    public partial class WechatQRForm : DSkinForm
    {
        public WechatQRForm()
        {
            InitializeComponent();
        }

        private void WechatQRForm_Load(object sender, EventArgs e)
        {
            label_sn.Text = "设备号：" + LiteDbHelper.GetCusInfo().SN;
        }
    }
}
