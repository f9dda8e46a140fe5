// Stand-in for the DSkin skin library (no registry serves it): the simple skinned controls, each
// the matching Windows Forms control. Skin settings (colours, radius, images, borders) are plain
// properties that change nothing.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using DSkin.Common;
using DSkin.Drawing;

namespace DSkin.Controls
{
    public class DSkinPanel : Panel
    {
    }

    public class DSkinFlowLayoutPanel : FlowLayoutPanel
    {
        public Borders Borders { get; } = new Borders();
        public bool BitmapCache { get; set; }
        public Image RightBottom { get; set; }
    }

    public class DSkinUserControl : UserControl
    {
        public Borders Borders { get; } = new Borders();
    }

    public class DSkinLabel : Label
    {
        public DSkinLabel()
        {
            AutoSize = true;
        }
    }

    public class DSkinPictureBox : PictureBox
    {
    }

    public class DSkinNumericUpDown : NumericUpDown
    {
    }

    public class DSkinButton : Button
    {
        public Color ButtonBorderColor { get; set; }
        public int ButtonBorderWidth { get; set; }
        public Color HoverColor { get; set; }
        public Image HoverImage { get; set; }
        public Image NormalImage { get; set; }
        public Color PressColor { get; set; }
        public Image PressedImage { get; set; }
        public int Radius { get; set; }
        public bool ShowButtonBorder { get; set; }
        public int TextPadding { get; set; }
        public Padding TextInnerPadding { get; set; }

        /// <summary>
        /// 平面按钮: 背景, 一像素边框, 居中文字 (不裁剪, 矮按钮的文字也显示)
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(BackColor);
            using (Pen pen = new Pen(ButtonBorderColor.IsEmpty ? Color.DarkGray : ButtonBorderColor))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
            }
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.NoClipping);
        }
    }

    public class DSkinTextBox : TextBox
    {
        public bool BitmapCache { get; set; }
        public Color TransparencyKey { get; set; }
        public Color BorderColor { get; set; }
        public Font WaterFont { get; set; }
        public string WaterText { get; set; }
        public Point WaterTextOffset { get; set; }
    }

    public class DSkinCheckBox : CheckBox
    {
        public Color CheckFlagColor { get; set; }
        public Color CheckFlagColorDisabled { get; set; }
        public Color CheckRectBackColorDisabled { get; set; }
        public Color CheckRectBackColorHighLight { get; set; }
        public Color CheckRectBackColorNormal { get; set; }
        public Color CheckRectBackColorPressed { get; set; }
        public Color CheckRectColor { get; set; }
        public Color CheckRectColorDisabled { get; set; }
        public int CheckRectWidth { get; set; }
        public int InnerPaddingWidth { get; set; }
        public int InnerRectInflate { get; set; }
        public int SpaceBetweenCheckMarkAndText { get; set; }
        public Color TextColorDisabled { get; set; }
        public TextRenderingHint TextRenderingHint { get; set; }
    }

    public class DSkinRadioButton : RadioButton
    {
        public Color CheckFlagColor { get; set; }
        public Color CheckFlagColorDisabled { get; set; }
        public Color CheckRectBackColorDisabled { get; set; }
        public Color CheckRectBackColorHighLight { get; set; }
        public Color CheckRectBackColorNormal { get; set; }
        public Color CheckRectBackColorPressed { get; set; }
        public Color CheckRectColor { get; set; }
        public Color CheckRectColorDisabled { get; set; }
        public int CheckRectWidth { get; set; }
        public int InnerPaddingWidth { get; set; }
        public int InnerRectInflate { get; set; }
        public int SpaceBetweenCheckMarkAndText { get; set; }
        public Color TextColorDisabled { get; set; }
        public TextRenderingHint TextRenderingHint { get; set; }

        public CheckState CheckState
        {
            get { return Checked ? CheckState.Checked : CheckState.Unchecked; }
            set { Checked = value != CheckState.Unchecked; }
        }
    }

    /// <summary>
    /// 进度条: 值超出范围时取边界值
    /// </summary>
    public class DSkinProgressBar : ProgressBar
    {
        public Borders Borders { get; } = new Borders();
        public Color[] ForeColors { get; set; }

        public new int Value
        {
            get { return base.Value; }
            set { base.Value = Math.Max(Minimum, Math.Min(Maximum, value)); }
        }
    }

    /// <summary>
    /// 等待指示器: Start 后转动, Stop 后停止
    /// </summary>
    public class DSkinProgressIndicator : Control
    {
        private readonly Timer timer = new Timer { Interval = 100 };
        private int angle;

        public DSkinProgressIndicator()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            timer.Tick += (a, b) =>
            {
                angle = (angle + 30) % 360;
                Invalidate();
            };
        }

        public float Percentage { get; set; }

        public void Start()
        {
            timer.Start();
        }

        public void Stop()
        {
            timer.Stop();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            using (Pen pen = new Pen(Color.DodgerBlue, 3))
            {
                e.Graphics.DrawArc(pen, 3, 3, Width - 7, Height - 7, angle, 270);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public class DSkinContextMenuStrip : ContextMenuStrip
    {
        public Color Arrow { get; set; }
        public Color Back { get; set; }
        public int BackRadius { get; set; }
        public Color Base { get; set; }
        public Image CheckedImage { get; set; }
        public Color DropDownImageSeparator { get; set; }
        public Color Fore { get; set; }
        public Color HoverFore { get; set; }
        public bool ItemAnamorphosis { get; set; }
        public Color ItemBorder { get; set; }
        public bool ItemBorderShow { get; set; }
        public Color ItemHover { get; set; }
        public Color ItemPressed { get; set; }
        public int ItemRadius { get; set; }
        public RoundStyle ItemRadiusStyle { get; set; }
        public Color ItemSplitter { get; set; }
        public RoundStyle RadiusStyle { get; set; }
        public bool SkinAllColor { get; set; }
        public bool TitleAnamorphosis { get; set; }
        public Color TitleColor { get; set; }
        public int TitleRadius { get; set; }
        public RoundStyle TitleRadiusStyle { get; set; }
    }

    /// <summary>
    /// 提示: 由系统绘制 (OwnerDraw 只是皮肤设置, 不交给调用方绘制)
    /// </summary>
    public class DSkinToolTip : ToolTip
    {
        public DSkinToolTip(IContainer container) : base(container)
        {
        }

        public new bool OwnerDraw { get; set; }
        public TextRenderingHint TextRenderingHint { get; set; }
    }
}
