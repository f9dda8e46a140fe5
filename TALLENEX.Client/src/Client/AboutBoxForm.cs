using DSkin.Forms;
using TALLENEX.Logic;

namespace TALLENEX.Client
{
    /// <summary>
    /// 关于
    /// </summary>
    public partial class AboutBoxForm : DSkinForm
    {
        public AboutBoxForm()
        {
            InitializeComponent();
            // This must run after InitializeComponent, which sets the placeholder text it
            // replaces.
            label_version.Text = "版本：v" + CommonInfo.VersionTitle;
        }
    }
}
