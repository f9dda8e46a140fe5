// Stand-in for the DSkin skin library (no registry serves it): the skinned form and the small
// enums and the border settings the forms' designers set. The skin itself (colours, radius,
// caption drawing) is kept as plain properties; the window is an ordinary Form.
using System.Drawing;
using System.Windows.Forms;

namespace DSkin
{
    public enum TextShowModes { Ordinary, Center }

    public enum ResizeGridLocation { BottomRight }
}

namespace DSkin.Common
{
    public enum RoundStyle { All }
}

namespace DSkin.Drawing
{
    /// <summary>
    /// 控件边框设置 (皮肤属性)
    /// </summary>
    public class Borders
    {
        public Color AllColor { get; set; }
        public Color TopColor { get; set; }
        public Color BottomColor { get; set; }
        public Color LeftColor { get; set; }
        public Color RightColor { get; set; }
        public int AllWidth { get; set; }
    }
}

namespace DSkin.Forms
{
    /// <summary>
    /// 标题栏按钮的皮肤设置
    /// </summary>
    public class ControlBoxSkin
    {
        public Color NormalColor { get; set; }
    }

    public class DSkinForm : Form
    {
        private bool canResize = true;

        public ControlBoxSkin CloseBox { get; } = new ControlBoxSkin();
        public ControlBoxSkin MinBox { get; } = new ControlBoxSkin();
        public Color BorderColor { get; set; }
        public Color[] CaptionBackColors { get; set; }
        public Color CaptionColor { get; set; }
        public Font CaptionFont { get; set; }
        public Point CaptionOffset { get; set; }
        public TextShowModes CaptionShowMode { get; set; }
        public bool DoubleClickMaximized { get; set; }
        public bool DrawIcon { get; set; }
        public bool EnableAnimation { get; set; }
        public int Radius { get; set; }
        public bool ShowSystemMenu { get; set; }

        /// <summary>
        /// 是否可以拖动边框改变大小
        /// </summary>
        public bool CanResize
        {
            get { return canResize; }
            set
            {
                canResize = value;
                FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle;
            }
        }
    }
}
