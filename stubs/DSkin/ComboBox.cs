// Stand-in for the DSkin skin library (no registry serves it): the combo box whose items are
// DirectUI controls. Clicking it drops down InnerListBox (a list of the items); clicking a label
// item selects it, a check box item toggles and the list stays open. InnerTextBox holds the shown
// text (Text is the same text); while the list is empty it lies over the text area, so the text is
// typed in (an instance name when no instance is listed).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DSkin.DirectUI;
using DSkin.Drawing;

namespace DSkin.Controls
{
    /// <summary>
    /// 下拉列表: 项目从上到下排列
    /// </summary>
    public class DSkinListBox : FlowLayoutPanel, ISupportInitialize
    {
        public DSkinListBox()
        {
            FlowDirection = FlowDirection.TopDown;
            WrapContents = false;
            AutoScroll = true;
            BackColor = Color.White;
            Margin = Padding.Empty;
        }

        public Borders Borders { get; } = new Borders();
        public int ScrollBarWidth { get; set; }
        public double Value { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class DSkinToolStripDropDown : ToolStripDropDown
    {
        public Color BorderColor { get; set; }
        public bool Resizable { get; set; }
        public Color ResizeGridColor { get; set; }
        public Size ResizeGridSize { get; set; }
        public ResizeGridLocation WhereIsResizeGrid { get; set; }
    }

    public class DuiItemCollection : Collection<DuiBaseControl>
    {
        private readonly DSkinComboBox owner;

        internal DuiItemCollection(DSkinComboBox owner)
        {
            this.owner = owner;
        }

        public void AddRange(IEnumerable<DuiBaseControl> items)
        {
            foreach (DuiBaseControl item in items)
            {
                Add(item);
            }
        }

        protected override void InsertItem(int index, DuiBaseControl item)
        {
            base.InsertItem(index, item);
            owner.OnItemAdded(item, index);
        }

        protected override void RemoveItem(int index)
        {
            DuiBaseControl item = this[index];
            base.RemoveItem(index);
            owner.OnItemRemoved(item);
        }

        protected override void ClearItems()
        {
            List<DuiBaseControl> items = this.ToList();
            base.ClearItems();
            items.ForEach(owner.OnItemRemoved);
        }

        protected override void SetItem(int index, DuiBaseControl item)
        {
            RemoveAt(index);
            Insert(index, item);
        }
    }

    public class DSkinComboBox : DSkinButton
    {
        private readonly ToolStripControlHost host;
        private int selectedIndex = -1;

        public DSkinComboBox()
        {
            BackColor = Color.White;
            InnerTextBox.TextChanged += (a, b) =>
            {
                Invalidate();
                OnTextChanged(b);
            };
            InnerTextBox.BorderStyle = BorderStyle.None;
            Controls.Add(InnerTextBox);
            Items = new DuiItemCollection(this);
            host = new ToolStripControlHost(InnerListBox) { AutoSize = false, Margin = Padding.Empty, Padding = Padding.Empty };
            ToolStripDropDown.Padding = Padding.Empty;
            ToolStripDropDown.Items.Add(host);
        }

        public event EventHandler SelectedIndexChanged;

        public TextBox InnerTextBox { get; } = new TextBox();
        public DSkinListBox InnerListBox { get; } = new DSkinListBox();
        public DSkinToolStripDropDown ToolStripDropDown { get; } = new DSkinToolStripDropDown();
        public DuiItemCollection Items { get; }
        public Type ItemTemplate { get; set; }
        public object DataSource { get; set; }
        public string DisplayMember { get; set; }
        public string ValueMember { get; set; }
        public bool AutoDrawSelecedItem { get; set; }
        public bool IsDrawText { get; set; }
        public Color ItemHoverBackColor { get; set; } = Color.FromArgb(51, 153, 255);
        public int PaddingLeft { get; set; }
        public bool ShowArrow { get; set; } = true;

        public override string Text
        {
            get { return InnerTextBox.Text; }
            set { InnerTextBox.Text = value; }
        }

        /// <summary>
        /// 选中项的序号 (-1 为未选中, 文字清空)
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value < -1 || value >= Items.Count)
                {
                    value = -1;
                }
                Text = value < 0 ? "" : Items[value].Text;
                if (selectedIndex != value)
                {
                    selectedIndex = value;
                    SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        internal void OnItemAdded(DuiBaseControl item, int index)
        {
            InnerListBox.Controls.Add(item);
            InnerListBox.Controls.SetChildIndex(item, index);
            item.MouseEnter += Item_MouseEnter;
            item.MouseLeave += Item_MouseLeave;
            item.MouseClick += Item_MouseClick;
            FitListHeight();
        }

        internal void OnItemRemoved(DuiBaseControl item)
        {
            InnerListBox.Controls.Remove(item);
            item.MouseEnter -= Item_MouseEnter;
            item.MouseLeave -= Item_MouseLeave;
            item.MouseClick -= Item_MouseClick;
            if (selectedIndex >= Items.Count)
            {
                selectedIndex = -1;
            }
            FitListHeight();
        }

        private void FitListHeight()
        {
            InnerListBox.Height = Math.Min(270, Math.Max(18, Items.Sum(c => c.Height)));
            InnerTextBox.Visible = Items.Count == 0;
        }

        private void Item_MouseEnter(object sender, EventArgs e)
        {
            ((Control)sender).BackColor = ItemHoverBackColor;
        }

        private void Item_MouseLeave(object sender, EventArgs e)
        {
            ((Control)sender).BackColor = Color.Empty;
        }

        private void Item_MouseClick(object sender, MouseEventArgs e)
        {
            if (sender is DuiCheckBox)
            {
                return;
            }
            SelectedIndex = Items.IndexOf((DuiBaseControl)sender);
            ToolStripDropDown.Close();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            InnerListBox.Width = Width;
            InnerTextBox.SetBounds(4, (Height - InnerTextBox.Height) / 2, Width - 24, InnerTextBox.Height);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            if (Items.Count == 0)
            {
                return;
            }
            InnerListBox.Font = Font;
            host.Size = InnerListBox.Size;
            ToolStripDropDown.Show(this, new Point(0, Height));
            // Mono 放置宿主控件时可能带上偏移, 打开后放回左上角
            InnerListBox.Location = Point.Empty;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(Enabled ? BackColor : SystemColors.Control);
            g.DrawRectangle(Pens.DarkGray, 0, 0, Width - 1, Height - 1);
            TextRenderer.DrawText(g, Text, Font, new Rectangle(4, 0, Width - 24, Height), Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
            if (ShowArrow)
            {
                int x = Width - 16, y = Height / 2 - 2;
                g.FillPolygon(Enabled ? Brushes.DimGray : Brushes.Silver, new[] { new Point(x, y), new Point(x + 9, y), new Point(x + 4, y + 5) });
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ToolStripDropDown.Dispose();
                InnerTextBox.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
