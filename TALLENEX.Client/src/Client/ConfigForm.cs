using DSkin.Forms;

namespace TALLENEX.Client
{
    /// <summary>
    /// 设置中心: 数据库连接 (UserControl1) 与其他参数 (UserControl2)
    /// </summary>
    public partial class ConfigForm : DSkinForm
    {
        public ConfigForm()
        {
            InitializeComponent();
        }
    }
}
