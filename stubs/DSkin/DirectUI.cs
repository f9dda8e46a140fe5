// Stand-in for the DSkin skin library (no registry serves it): the light DirectUI items that the
// combo box lists and the grid list puts in its cells (label, link-like button, check box), as
// small self-drawn Windows Forms controls.
using System.Drawing;
using System.Windows.Forms;

namespace DSkin.DirectUI
{
    public class DuiBaseControl : Control
    {
        private static readonly ToolTip tips = new ToolTip();
        private ContentAlignment textAlign = ContentAlignment.MiddleLeft;
        private string toolTip;
        private string text;

        public DuiBaseControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            Margin = Padding.Empty;
        }

        protected override Size DefaultSize
        {
            get { return new Size(100, 18); }
        }

        public ContentAlignment TextAlign
        {
            get { return textAlign; }
            set
            {
                textAlign = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 项的文字, 按设置的值保存 (设为 null 时读回 null, 不像 Control 那样变为 "")
        /// </summary>
        public override string Text
        {
            get { return text; }
            set
            {
                text = value;
                base.Text = value;
            }
        }

        /// <summary>
        /// 窗口标题仍用 Control 的文字 (X11 不接受 null)
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.Caption = base.Text;
                return cp;
            }
        }

        /// <summary>
        /// 鼠标停留时显示的提示
        /// </summary>
        public string ToolTip
        {
            get { return toolTip; }
            set
            {
                toolTip = value;
                tips.SetToolTip(this, value);
            }
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawText(e.Graphics, ClientRectangle);
        }

        protected void DrawText(Graphics g, Rectangle bounds)
        {
            // ContentAlignment: 0x111 左, 0x222 中, 0x444 右; 0x007 上, 0x070 中, 0x700 下
            int a = (int)textAlign;
            TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
            flags |= (a & 0x444) != 0 ? TextFormatFlags.Right : (a & 0x222) != 0 ? TextFormatFlags.HorizontalCenter : TextFormatFlags.Left;
            flags |= (a & 0x700) != 0 ? TextFormatFlags.Bottom : (a & 0x070) != 0 ? TextFormatFlags.VerticalCenter : TextFormatFlags.Top;
            TextRenderer.DrawText(g, Text, Font, bounds, Enabled ? ForeColor : SystemColors.GrayText, flags);
        }
    }

    public class DuiLabel : DuiBaseControl
    {
    }

    /// <summary>
    /// 文字按钮 (无文字时不显示)
    /// </summary>
    public class DuiButton : DuiBaseControl
    {
        public DuiButton()
        {
            Cursor = Cursors.Hand;
            ForeColor = Color.FromArgb(0, 102, 204);
            TextAlign = ContentAlignment.MiddleCenter;
        }
    }

    /// <summary>
    /// 复选框: 单击时先通知 MouseClick, 再切换选中状态
    /// </summary>
    public class DuiCheckBox : DuiBaseControl
    {
        private bool isChecked;

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                Invalidate();
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button == MouseButtons.Left)
            {
                Checked = !Checked;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            int top = (Height - 13) / 2;
            ControlPaint.DrawCheckBox(e.Graphics, 2, top, 13, 13, (isChecked ? ButtonState.Checked : ButtonState.Normal) | ButtonState.Flat | (Enabled ? 0 : ButtonState.Inactive));
            DrawText(e.Graphics, new Rectangle(19, 0, Width - 19, Height));
        }
    }
}
