// Stand-in for the DSkin skin library (no registry serves it): the grid list. Columns are set by
// the designer; DataBind makes one row per item of DataSource (RowData is the item), each cell a
// DirectUI control of the column's Type whose Value starts as the item's DataPropertyName
// property. Rows can be removed, cells changed; a click on a cell raises ItemClick.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DSkin.DirectUI;

namespace DSkin.Controls
{
    public class DSkinGridListColumn
    {
        public string Name { get; set; }
        public string HeaderText { get; set; }
        public string DataPropertyName { get; set; }
        public int Width { get; set; } = 100;

        /// <summary>
        /// 单元格控件类型 (DuiLabel, DuiButton, DuiCheckBox)
        /// </summary>
        public Type Type { get; set; } = typeof(DuiLabel);
    }

    public class DSkinGridListCell
    {
        private object value;

        public DuiBaseControl CellControl { get; internal set; }

        /// <summary>
        /// 单元格的值: 复选框为选中状态, 其余显示为文字
        /// </summary>
        public object Value
        {
            get { return CellControl is DuiCheckBox check ? check.Checked : value; }
            set
            {
                this.value = value;
                if (CellControl is DuiCheckBox check)
                {
                    check.Checked = value is bool b && b;
                }
                else
                {
                    CellControl.Text = Convert.ToString(value);
                }
            }
        }
    }

    public class DSkinGridListRow : Panel
    {
        public object RowData { get; set; }
        public List<DSkinGridListCell> Cells { get; } = new List<DSkinGridListCell>();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawLine(Pens.Gainsboro, 0, Height - 1, Width, Height - 1);
        }
    }

    public class DSkinGridListMouseEventArgs : MouseEventArgs
    {
        public DSkinGridListMouseEventArgs(DSkinGridListRow item, int cellIndex, MouseEventArgs e)
            : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
        {
            Item = item;
            CellIndex = cellIndex;
        }

        public DSkinGridListRow Item { get; }
        public int CellIndex { get; }
    }

    public class DSkinGridListRowCollection : Collection<DSkinGridListRow>
    {
        private readonly DSkinGridList owner;

        internal DSkinGridListRowCollection(DSkinGridList owner)
        {
            this.owner = owner;
        }

        public int FindIndex(Predicate<DSkinGridListRow> match)
        {
            return ((List<DSkinGridListRow>)Items).FindIndex(match);
        }

        protected override void InsertItem(int index, DSkinGridListRow item)
        {
            base.InsertItem(index, item);
            owner.Body.Controls.Add(item);
            owner.Body.Controls.SetChildIndex(item, index);
        }

        protected override void RemoveItem(int index)
        {
            DSkinGridListRow row = this[index];
            base.RemoveItem(index);
            owner.Body.Controls.Remove(row);
            // 行可能在它自己的单元格的点击事件中被删除, 稍后再释放
            if (owner.IsHandleCreated)
            {
                owner.BeginInvoke(new Action(row.Dispose));
            }
        }

        protected override void ClearItems()
        {
            List<DSkinGridListRow> rows = this.ToList();
            base.ClearItems();
            owner.Body.Controls.Clear();
            rows.ForEach(r => r.Dispose());
        }

        protected override void SetItem(int index, DSkinGridListRow item)
        {
            RemoveAt(index);
            Insert(index, item);
        }
    }

    public class DSkinGridList : Panel
    {
        private readonly Panel header = new Panel { Dock = DockStyle.Top, Height = 26, BackColor = Color.FromArgb(240, 240, 240) };

        public DSkinGridList()
        {
            Body = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            Rows = new DSkinGridListRowCollection(this);
            Controls.Add(Body);
            Controls.Add(header);
        }

        public event EventHandler<DSkinGridListMouseEventArgs> ItemClick;

        internal FlowLayoutPanel Body { get; }
        public List<DSkinGridListColumn> Columns { get; } = new List<DSkinGridListColumn>();
        public DSkinGridListRowCollection Rows { get; }
        public object DataSource { get; set; }
        public int RowHeight { get; set; } = 26;

        /// <summary>
        /// 按 DataSource 重新生成全部行
        /// </summary>
        public void DataBind()
        {
            BuildHeader();
            Body.SuspendLayout();
            Rows.Clear();
            if (DataSource is IEnumerable list)
            {
                foreach (object data in list)
                {
                    Rows.Add(CreateRow(data));
                }
            }
            Body.ResumeLayout();
        }

        /// <summary>
        /// 窗体自动缩放时列宽与行高一起缩放
        /// </summary>
        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            Columns.ForEach(c => c.Width = (int)Math.Round(c.Width * factor.Width));
            RowHeight = (int)Math.Round(RowHeight * factor.Height);
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            BuildHeader();
        }

        private void BuildHeader()
        {
            if (header.Controls.Count == Columns.Count)
            {
                return;
            }
            header.Controls.Clear();
            int x = 0;
            foreach (DSkinGridListColumn column in Columns)
            {
                header.Controls.Add(new Label { Text = column.HeaderText, Location = new Point(x, 0), Size = new Size(column.Width, header.Height), TextAlign = ContentAlignment.MiddleCenter });
                x += column.Width;
            }
        }

        private DSkinGridListRow CreateRow(object data)
        {
            DSkinGridListRow row = new DSkinGridListRow { RowData = data, Height = RowHeight, Margin = Padding.Empty };
            int x = 0;
            for (int i = 0; i < Columns.Count; i++)
            {
                DSkinGridListColumn column = Columns[i];
                DuiBaseControl control = (DuiBaseControl)Activator.CreateInstance(column.Type);
                control.SetBounds(x, 0, column.Width, RowHeight - 1);
                if (column.Type == typeof(DuiLabel))
                {
                    control.TextAlign = ContentAlignment.MiddleCenter;
                }
                int cellIndex = i;
                control.MouseClick += (a, b) => ItemClick?.Invoke(this, new DSkinGridListMouseEventArgs(row, cellIndex, b));
                row.Controls.Add(control);
                DSkinGridListCell cell = new DSkinGridListCell { CellControl = control };
                cell.Value = string.IsNullOrEmpty(column.DataPropertyName) ? null : data.GetType().GetProperty(column.DataPropertyName)?.GetValue(data, null);
                row.Cells.Add(cell);
                x += column.Width;
            }
            row.Width = x;
            return row;
        }
    }
}
