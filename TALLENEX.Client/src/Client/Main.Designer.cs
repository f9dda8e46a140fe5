using DSkin.Controls;
using DSkin.DirectUI;

namespace TALLENEX.Client
{
    partial class Main
    {
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new DSkin.Controls.DSkinPanel();
            this.label1 = new DSkin.Controls.DSkinLabel();
            this.label2 = new DSkin.Controls.DSkinLabel();
            this.pictureBox5 = new DSkin.Controls.DSkinPictureBox();
            this.pictureBox1 = new DSkin.Controls.DSkinPictureBox();
            this.panel2 = new DSkin.Controls.DSkinPanel();
            this.pic_state = new DSkin.Controls.DSkinPictureBox();
            this.label_state_text = new DSkin.Controls.DSkinLabel();
            this.label18 = new DSkin.Controls.DSkinLabel();
            this.label20 = new DSkin.Controls.DSkinLabel();
            this.label_enddate = new DSkin.Controls.DSkinLabel();
            this.pictureBox6 = new DSkin.Controls.DSkinPictureBox();
            this.label21 = new DSkin.Controls.DSkinLabel();
            this.dSkinPanel1 = new DSkin.Controls.DSkinPanel();
            this.panel5 = new DSkin.Controls.DSkinPanel();
            this.panel3 = new DSkin.Controls.DSkinPanel();
            this.label3 = new DSkin.Controls.DSkinLabel();
            this.db_combox = new DSkin.Controls.DSkinComboBox();
            this.pictureBox2 = new DSkin.Controls.DSkinPictureBox();
            this.db_selectall = new DSkin.Controls.DSkinCheckBox();
            this.label5 = new DSkin.Controls.DSkinLabel();
            this.gridList1 = new DSkin.Controls.DSkinGridList();
            this.panel4 = new DSkin.Controls.DSkinPanel();
            this.label4 = new DSkin.Controls.DSkinLabel();
            this.panel6 = new DSkin.Controls.DSkinPanel();
            this.r_day = new DSkin.Controls.DSkinRadioButton();
            this.r_day_hour = new DSkin.Controls.DSkinNumericUpDown();
            this.label6 = new DSkin.Controls.DSkinLabel();
            this.r_day_min = new DSkin.Controls.DSkinNumericUpDown();
            this.label7 = new DSkin.Controls.DSkinLabel();
            this.r_week = new DSkin.Controls.DSkinRadioButton();
            this.r_week_hour = new DSkin.Controls.DSkinNumericUpDown();
            this.label8 = new DSkin.Controls.DSkinLabel();
            this.r_week_min = new DSkin.Controls.DSkinNumericUpDown();
            this.label9 = new DSkin.Controls.DSkinLabel();
            this.r_week_1 = new DSkin.Controls.DSkinCheckBox();
            this.r_week_2 = new DSkin.Controls.DSkinCheckBox();
            this.r_week_3 = new DSkin.Controls.DSkinCheckBox();
            this.r_week_4 = new DSkin.Controls.DSkinCheckBox();
            this.r_week_5 = new DSkin.Controls.DSkinCheckBox();
            this.r_week_6 = new DSkin.Controls.DSkinCheckBox();
            this.r_week_7 = new DSkin.Controls.DSkinCheckBox();
            this.r_mouth = new DSkin.Controls.DSkinRadioButton();
            this.r_mouth_day = new DSkin.Controls.DSkinNumericUpDown();
            this.label12 = new DSkin.Controls.DSkinLabel();
            this.r_mouth_hour = new DSkin.Controls.DSkinNumericUpDown();
            this.label10 = new DSkin.Controls.DSkinLabel();
            this.r_mouth_min = new DSkin.Controls.DSkinNumericUpDown();
            this.label11 = new DSkin.Controls.DSkinLabel();
            this.r_interval = new DSkin.Controls.DSkinRadioButton();
            this.r_interval_hour = new DSkin.Controls.DSkinNumericUpDown();
            this.label13 = new DSkin.Controls.DSkinLabel();
            this.r_interval_min = new DSkin.Controls.DSkinNumericUpDown();
            this.label14 = new DSkin.Controls.DSkinLabel();
            this.pic_start = new DSkin.Controls.DSkinPictureBox();
            this.start_text = new DSkin.Controls.DSkinLabel();
            this.panel7 = new DSkin.Controls.DSkinPanel();
            this.label15 = new DSkin.Controls.DSkinLabel();
            this.r_clear_category1 = new DSkin.Controls.DSkinRadioButton();
            this.r_clear_category2 = new DSkin.Controls.DSkinRadioButton();
            this.r_clear_day = new DSkin.Controls.DSkinNumericUpDown();
            this.label16 = new DSkin.Controls.DSkinLabel();
            this.r_wechatremind = new DSkin.Controls.DSkinCheckBox();
            this.dSkinPanel2 = new DSkin.Controls.DSkinPanel();
            this.panel8 = new DSkin.Controls.DSkinPanel();
            this.label17 = new DSkin.Controls.DSkinLabel();
            this.pic_refresh_backupinfo = new DSkin.Controls.DSkinPictureBox();
            this.gridlist_selectall = new DSkin.Controls.DSkinCheckBox();
            this.btn_down_multiple = new DSkin.Controls.DSkinButton();
            this.btn_delete_multiple = new DSkin.Controls.DSkinButton();
            this.dSkinButton2 = new DSkin.Controls.DSkinButton();
            this.gridList2 = new DSkin.Controls.DSkinGridList();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new DSkin.Controls.DSkinContextMenuStrip();
            this.显示ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.退出ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip2 = new DSkin.Controls.DSkinContextMenuStrip();
            this.设置中心ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.同步云盘列表ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.关于ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.删除服务ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip1 = new DSkin.Controls.DSkinToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.db_combox.InnerListBox)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel6.SuspendLayout();
            this.pic_start.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel8.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.contextMenuStrip2.SuspendLayout();
            this.SuspendLayout();
            // panel1 (标题栏)
            this.panel1.BackColor = System.Drawing.Color.FromArgb(43, 135, 230);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.pictureBox5);
            this.panel1.Controls.Add(this.pictureBox1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(760, 36);
            this.panel1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel1_MouseDown);
            // label1
            this.label1.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(12, 8);
            this.label1.Name = "label1";
            this.label1.Text = "账友宝-云版";
            // label2 (版本号, 加载时补上 v+版本)
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(120, 11);
            this.label2.Name = "label2";
            this.label2.Text = "";
            // pictureBox5 (菜单)
            this.pictureBox5.BackColor = System.Drawing.Color.FromArgb(28, 100, 180);
            this.pictureBox5.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox5.Location = new System.Drawing.Point(698, 7);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(22, 22);
            this.toolTip1.SetToolTip(this.pictureBox5, "菜单");
            this.pictureBox5.Click += new System.EventHandler(this.pictureBox5_Click);
            // pictureBox1 (关闭到托盘)
            this.pictureBox1.BackColor = System.Drawing.Color.FromArgb(28, 100, 180);
            this.pictureBox1.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox1.Location = new System.Drawing.Point(728, 7);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(22, 22);
            this.toolTip1.SetToolTip(this.pictureBox1, "关闭");
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // panel2 (注册状态)
            this.panel2.Controls.Add(this.pic_state);
            this.panel2.Controls.Add(this.label_state_text);
            this.panel2.Controls.Add(this.label18);
            this.panel2.Controls.Add(this.label20);
            this.panel2.Controls.Add(this.label_enddate);
            this.panel2.Controls.Add(this.pictureBox6);
            this.panel2.Controls.Add(this.label21);
            this.panel2.Location = new System.Drawing.Point(0, 36);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(760, 64);
            // pic_state
            this.pic_state.Image = Properties.Resources.tallenex_status_yellow;
            this.pic_state.Location = new System.Drawing.Point(16, 14);
            this.pic_state.Name = "pic_state";
            this.pic_state.Size = new System.Drawing.Size(36, 36);
            this.pic_state.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            // label_state_text
            this.label_state_text.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label_state_text.Location = new System.Drawing.Point(60, 22);
            this.label_state_text.Name = "label_state_text";
            this.label_state_text.Text = "未启动";
            // label18
            this.label18.Location = new System.Drawing.Point(180, 12);
            this.label18.Name = "label18";
            this.label18.Text = "设备号：";
            // label20 (设备号)
            this.label20.ForeColor = System.Drawing.Color.Red;
            this.label20.Location = new System.Drawing.Point(240, 12);
            this.label20.Name = "label20";
            this.label20.Text = "";
            // label_enddate
            this.label_enddate.Location = new System.Drawing.Point(180, 36);
            this.label_enddate.Name = "label_enddate";
            this.label_enddate.Text = "到期日期：";
            // pictureBox6 (注册信息)
            this.pictureBox6.BackColor = System.Drawing.Color.FromArgb(43, 135, 230);
            this.pictureBox6.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox6.Location = new System.Drawing.Point(440, 18);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(28, 28);
            this.toolTip1.SetToolTip(this.pictureBox6, "注册信息");
            this.pictureBox6.Click += new System.EventHandler(this.pictureBox6_Click);
            // label21 (云盘容量)
            this.label21.Location = new System.Drawing.Point(490, 23);
            this.label21.Name = "label21";
            this.label21.Text = "容量：--";
            // dSkinPanel1 (分隔线)
            this.dSkinPanel1.BackColor = System.Drawing.Color.LightGray;
            this.dSkinPanel1.Location = new System.Drawing.Point(0, 100);
            this.dSkinPanel1.Name = "dSkinPanel1";
            this.dSkinPanel1.Size = new System.Drawing.Size(760, 1);
            // panel5 (实例与备份计划)
            this.panel5.Controls.Add(this.panel3);
            this.panel5.Controls.Add(this.panel4);
            this.panel5.Location = new System.Drawing.Point(0, 101);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(760, 252);
            // panel3 (备份实例)
            this.panel3.Controls.Add(this.label3);
            this.panel3.Controls.Add(this.db_combox);
            this.panel3.Controls.Add(this.pictureBox2);
            this.panel3.Controls.Add(this.db_selectall);
            this.panel3.Controls.Add(this.label5);
            this.panel3.Controls.Add(this.gridList1);
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(262, 252);
            // label3
            this.label3.Location = new System.Drawing.Point(12, 10);
            this.label3.Name = "label3";
            this.label3.Text = "数据库实例：";
            // db_combox
            this.db_combox.ItemHoverBackColor = System.Drawing.Color.FromArgb(51, 153, 255);
            this.db_combox.Location = new System.Drawing.Point(12, 32);
            this.db_combox.Name = "db_combox";
            this.db_combox.SelectedIndex = -1;
            this.db_combox.Size = new System.Drawing.Size(164, 25);
            // pictureBox2 (刷新实例)
            this.pictureBox2.BackColor = System.Drawing.Color.FromArgb(43, 135, 230);
            this.pictureBox2.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBox2.Location = new System.Drawing.Point(181, 35);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(20, 20);
            this.toolTip1.SetToolTip(this.pictureBox2, "刷新实例");
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            // db_selectall
            this.db_selectall.Location = new System.Drawing.Point(206, 34);
            this.db_selectall.Name = "db_selectall";
            this.db_selectall.Size = new System.Drawing.Size(54, 22);
            this.db_selectall.Text = "全选";
            this.db_selectall.CheckedChanged += new System.EventHandler(this.db_selectall_CheckedChanged);
            // label5
            this.label5.Location = new System.Drawing.Point(12, 66);
            this.label5.Name = "label5";
            this.label5.Text = "已选择的实例：";
            // gridList1 (已选择的实例)
            this.gridList1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gridList1.Columns.AddRange(new DSkinGridListColumn[] {
            new DSkinGridListColumn { Name = "ExampleName", HeaderText = "实例名", DataPropertyName = "ExampleName", Width = 110 },
            new DSkinGridListColumn { Name = "DataSource", HeaderText = "连接地址", DataPropertyName = "DataSource", Width = 120 }});
            this.gridList1.Location = new System.Drawing.Point(12, 88);
            this.gridList1.Name = "gridList1";
            this.gridList1.Size = new System.Drawing.Size(240, 156);
            // panel4 (备份计划)
            this.panel4.Controls.Add(this.label4);
            this.panel4.Controls.Add(this.panel6);
            this.panel4.Controls.Add(this.panel7);
            this.panel4.Location = new System.Drawing.Point(262, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(498, 252);
            // label4
            this.label4.Location = new System.Drawing.Point(8, 10);
            this.label4.Name = "label4";
            this.label4.Text = "备份计划：";
            // panel6 (备份时间; 运行中除 pic_start 外不可用)
            this.panel6.Controls.Add(this.r_day);
            this.panel6.Controls.Add(this.r_day_hour);
            this.panel6.Controls.Add(this.label6);
            this.panel6.Controls.Add(this.r_day_min);
            this.panel6.Controls.Add(this.label7);
            this.panel6.Controls.Add(this.r_week);
            this.panel6.Controls.Add(this.r_week_hour);
            this.panel6.Controls.Add(this.label8);
            this.panel6.Controls.Add(this.r_week_min);
            this.panel6.Controls.Add(this.label9);
            this.panel6.Controls.Add(this.r_week_1);
            this.panel6.Controls.Add(this.r_week_2);
            this.panel6.Controls.Add(this.r_week_3);
            this.panel6.Controls.Add(this.r_week_4);
            this.panel6.Controls.Add(this.r_week_5);
            this.panel6.Controls.Add(this.r_week_6);
            this.panel6.Controls.Add(this.r_week_7);
            this.panel6.Controls.Add(this.r_mouth);
            this.panel6.Controls.Add(this.r_mouth_day);
            this.panel6.Controls.Add(this.label12);
            this.panel6.Controls.Add(this.r_mouth_hour);
            this.panel6.Controls.Add(this.label10);
            this.panel6.Controls.Add(this.r_mouth_min);
            this.panel6.Controls.Add(this.label11);
            this.panel6.Controls.Add(this.r_interval);
            this.panel6.Controls.Add(this.r_interval_hour);
            this.panel6.Controls.Add(this.label13);
            this.panel6.Controls.Add(this.r_interval_min);
            this.panel6.Controls.Add(this.label14);
            this.panel6.Controls.Add(this.pic_start);
            this.panel6.Location = new System.Drawing.Point(8, 32);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(482, 136);
            // r_day
            this.r_day.Location = new System.Drawing.Point(0, 4);
            this.r_day.Name = "r_day";
            this.r_day.Size = new System.Drawing.Size(64, 22);
            this.r_day.Text = "每天";
            this.r_day.CheckedChanged += new System.EventHandler(this.r_day_CheckedChanged);
            // r_day_hour
            this.r_day_hour.Location = new System.Drawing.Point(70, 4);
            this.r_day_hour.Maximum = new decimal(new int[] { 23, 0, 0, 0 });
            this.r_day_hour.Name = "r_day_hour";
            this.r_day_hour.Size = new System.Drawing.Size(46, 23);
            this.r_day_hour.ValueChanged += new System.EventHandler(this.r_day_hour_ValueChanged);
            // label6
            this.label6.Location = new System.Drawing.Point(118, 7);
            this.label6.Name = "label6";
            this.label6.Text = "时";
            // r_day_min
            this.r_day_min.Location = new System.Drawing.Point(140, 4);
            this.r_day_min.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.r_day_min.Name = "r_day_min";
            this.r_day_min.Size = new System.Drawing.Size(46, 23);
            this.r_day_min.ValueChanged += new System.EventHandler(this.r_day_min_ValueChanged);
            // label7
            this.label7.Location = new System.Drawing.Point(188, 7);
            this.label7.Name = "label7";
            this.label7.Text = "分";
            // r_week
            this.r_week.Location = new System.Drawing.Point(0, 32);
            this.r_week.Name = "r_week";
            this.r_week.Size = new System.Drawing.Size(64, 22);
            this.r_week.Text = "每周";
            this.r_week.CheckedChanged += new System.EventHandler(this.r_week_CheckedChanged);
            // r_week_hour
            this.r_week_hour.Location = new System.Drawing.Point(70, 32);
            this.r_week_hour.Maximum = new decimal(new int[] { 23, 0, 0, 0 });
            this.r_week_hour.Name = "r_week_hour";
            this.r_week_hour.Size = new System.Drawing.Size(46, 23);
            this.r_week_hour.ValueChanged += new System.EventHandler(this.r_week_hour_ValueChanged);
            // label8
            this.label8.Location = new System.Drawing.Point(118, 35);
            this.label8.Name = "label8";
            this.label8.Text = "时";
            // r_week_min
            this.r_week_min.Location = new System.Drawing.Point(140, 32);
            this.r_week_min.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.r_week_min.Name = "r_week_min";
            this.r_week_min.Size = new System.Drawing.Size(46, 23);
            this.r_week_min.ValueChanged += new System.EventHandler(this.r_week_min_ValueChanged);
            // label9
            this.label9.Location = new System.Drawing.Point(188, 35);
            this.label9.Name = "label9";
            this.label9.Text = "分";
            // r_week_1 ... r_week_7 (周一至周日)
            this.r_week_1.Location = new System.Drawing.Point(70, 58);
            this.r_week_1.Name = "r_week_1";
            this.r_week_1.Size = new System.Drawing.Size(46, 22);
            this.r_week_1.Text = "一";
            this.r_week_1.CheckedChanged += new System.EventHandler(this.r_week_1_CheckedChanged);
            this.r_week_2.Location = new System.Drawing.Point(116, 58);
            this.r_week_2.Name = "r_week_2";
            this.r_week_2.Size = new System.Drawing.Size(46, 22);
            this.r_week_2.Text = "二";
            this.r_week_2.CheckedChanged += new System.EventHandler(this.r_week_2_CheckedChanged);
            this.r_week_3.Location = new System.Drawing.Point(162, 58);
            this.r_week_3.Name = "r_week_3";
            this.r_week_3.Size = new System.Drawing.Size(46, 22);
            this.r_week_3.Text = "三";
            this.r_week_3.CheckedChanged += new System.EventHandler(this.r_week_3_CheckedChanged);
            this.r_week_4.Location = new System.Drawing.Point(208, 58);
            this.r_week_4.Name = "r_week_4";
            this.r_week_4.Size = new System.Drawing.Size(46, 22);
            this.r_week_4.Text = "四";
            this.r_week_4.CheckedChanged += new System.EventHandler(this.r_week_4_CheckedChanged);
            this.r_week_5.Location = new System.Drawing.Point(254, 58);
            this.r_week_5.Name = "r_week_5";
            this.r_week_5.Size = new System.Drawing.Size(46, 22);
            this.r_week_5.Text = "五";
            this.r_week_5.CheckedChanged += new System.EventHandler(this.r_week_5_CheckedChanged);
            this.r_week_6.Location = new System.Drawing.Point(300, 58);
            this.r_week_6.Name = "r_week_6";
            this.r_week_6.Size = new System.Drawing.Size(46, 22);
            this.r_week_6.Text = "六";
            this.r_week_6.CheckedChanged += new System.EventHandler(this.r_week_6_CheckedChanged);
            this.r_week_7.Location = new System.Drawing.Point(346, 58);
            this.r_week_7.Name = "r_week_7";
            this.r_week_7.Size = new System.Drawing.Size(46, 22);
            this.r_week_7.Text = "日";
            this.r_week_7.CheckedChanged += new System.EventHandler(this.r_week_7_CheckedChanged);
            // r_mouth
            this.r_mouth.Location = new System.Drawing.Point(0, 84);
            this.r_mouth.Name = "r_mouth";
            this.r_mouth.Size = new System.Drawing.Size(64, 22);
            this.r_mouth.Text = "每月";
            this.r_mouth.CheckedChanged += new System.EventHandler(this.r_mouth_CheckedChanged);
            // r_mouth_day
            this.r_mouth_day.Location = new System.Drawing.Point(70, 84);
            this.r_mouth_day.Maximum = new decimal(new int[] { 28, 0, 0, 0 });
            this.r_mouth_day.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.r_mouth_day.Name = "r_mouth_day";
            this.r_mouth_day.Size = new System.Drawing.Size(46, 23);
            this.r_mouth_day.ValueChanged += new System.EventHandler(this.r_mouth_day_ValueChanged);
            // label12
            this.label12.Location = new System.Drawing.Point(118, 87);
            this.label12.Name = "label12";
            this.label12.Text = "日";
            // r_mouth_hour
            this.r_mouth_hour.Location = new System.Drawing.Point(140, 84);
            this.r_mouth_hour.Maximum = new decimal(new int[] { 23, 0, 0, 0 });
            this.r_mouth_hour.Name = "r_mouth_hour";
            this.r_mouth_hour.Size = new System.Drawing.Size(46, 23);
            this.r_mouth_hour.ValueChanged += new System.EventHandler(this.r_mouth_hour_ValueChanged);
            // label10
            this.label10.Location = new System.Drawing.Point(188, 87);
            this.label10.Name = "label10";
            this.label10.Text = "时";
            // r_mouth_min
            this.r_mouth_min.Location = new System.Drawing.Point(210, 84);
            this.r_mouth_min.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.r_mouth_min.Name = "r_mouth_min";
            this.r_mouth_min.Size = new System.Drawing.Size(46, 23);
            this.r_mouth_min.ValueChanged += new System.EventHandler(this.r_mouth_min_ValueChanged);
            // label11
            this.label11.Location = new System.Drawing.Point(258, 87);
            this.label11.Name = "label11";
            this.label11.Text = "分";
            // r_interval
            this.r_interval.Location = new System.Drawing.Point(0, 110);
            this.r_interval.Name = "r_interval";
            this.r_interval.Size = new System.Drawing.Size(64, 22);
            this.r_interval.Text = "每隔";
            this.r_interval.CheckedChanged += new System.EventHandler(this.r_interval_CheckedChanged);
            // r_interval_hour
            this.r_interval_hour.Location = new System.Drawing.Point(70, 110);
            this.r_interval_hour.Maximum = new decimal(new int[] { 24, 0, 0, 0 });
            this.r_interval_hour.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.r_interval_hour.Name = "r_interval_hour";
            this.r_interval_hour.Size = new System.Drawing.Size(46, 23);
            this.r_interval_hour.ValueChanged += new System.EventHandler(this.r_interval_hour_ValueChanged);
            // label13
            this.label13.Location = new System.Drawing.Point(118, 113);
            this.label13.Name = "label13";
            this.label13.Text = "时";
            // r_interval_min
            this.r_interval_min.Location = new System.Drawing.Point(140, 110);
            this.r_interval_min.Maximum = new decimal(new int[] { 59, 0, 0, 0 });
            this.r_interval_min.Name = "r_interval_min";
            this.r_interval_min.Size = new System.Drawing.Size(46, 23);
            this.r_interval_min.ValueChanged += new System.EventHandler(this.r_interval_min_ValueChanged);
            // label14
            this.label14.Location = new System.Drawing.Point(188, 113);
            this.label14.Name = "label14";
            this.label14.Text = "分";
            // pic_start (启动/停止)
            this.pic_start.BackColor = System.Drawing.Color.FromArgb(43, 135, 230);
            this.pic_start.Controls.Add(this.start_text);
            this.pic_start.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_start.Image = Properties.Resources.start_on;
            this.pic_start.Location = new System.Drawing.Point(404, 24);
            this.pic_start.Name = "pic_start";
            this.pic_start.Size = new System.Drawing.Size(72, 72);
            this.pic_start.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pic_start.Click += new System.EventHandler(this.pic_start_Click);
            // start_text
            this.start_text.AutoSize = false;
            this.start_text.BackColor = System.Drawing.Color.Transparent;
            this.start_text.Dock = System.Windows.Forms.DockStyle.Fill;
            this.start_text.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.start_text.ForeColor = System.Drawing.Color.White;
            this.start_text.Name = "start_text";
            this.start_text.Text = "启动";
            this.start_text.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.start_text.Click += new System.EventHandler(this.pic_start_Click);
            // panel7 (备份集管理)
            this.panel7.Controls.Add(this.label15);
            this.panel7.Controls.Add(this.r_clear_category1);
            this.panel7.Controls.Add(this.r_clear_category2);
            this.panel7.Controls.Add(this.r_clear_day);
            this.panel7.Controls.Add(this.label16);
            this.panel7.Controls.Add(this.r_wechatremind);
            this.panel7.Location = new System.Drawing.Point(8, 172);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(482, 76);
            // label15
            this.label15.Location = new System.Drawing.Point(0, 2);
            this.label15.Name = "label15";
            this.label15.Text = "云盘备份保留：";
            // r_clear_category1
            this.r_clear_category1.Location = new System.Drawing.Point(0, 24);
            this.r_clear_category1.Name = "r_clear_category1";
            this.r_clear_category1.Size = new System.Drawing.Size(200, 22);
            this.r_clear_category1.Text = "空间不足时按时间顺序清理";
            this.r_clear_category1.CheckedChanged += new System.EventHandler(this.r_clear_category1_CheckedChanged);
            // r_clear_category2
            this.r_clear_category2.Location = new System.Drawing.Point(210, 24);
            this.r_clear_category2.Name = "r_clear_category2";
            this.r_clear_category2.Size = new System.Drawing.Size(82, 22);
            this.r_clear_category2.Text = "保留最近";
            // r_clear_day
            this.r_clear_day.Location = new System.Drawing.Point(294, 24);
            this.r_clear_day.Maximum = new decimal(new int[] { 30, 0, 0, 0 });
            this.r_clear_day.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.r_clear_day.Name = "r_clear_day";
            this.r_clear_day.Size = new System.Drawing.Size(46, 23);
            this.r_clear_day.ValueChanged += new System.EventHandler(this.r_clear_day_ValueChanged);
            // label16
            this.label16.Location = new System.Drawing.Point(342, 27);
            this.label16.Name = "label16";
            this.label16.Text = "天的备份";
            // r_wechatremind
            this.r_wechatremind.Location = new System.Drawing.Point(0, 50);
            this.r_wechatremind.Name = "r_wechatremind";
            this.r_wechatremind.Size = new System.Drawing.Size(200, 22);
            this.r_wechatremind.Text = "备份成功微信提醒";
            this.r_wechatremind.CheckedChanged += new System.EventHandler(this.r_wechatremind_CheckedChanged);
            // dSkinPanel2 (分隔线)
            this.dSkinPanel2.BackColor = System.Drawing.Color.LightGray;
            this.dSkinPanel2.Location = new System.Drawing.Point(0, 353);
            this.dSkinPanel2.Name = "dSkinPanel2";
            this.dSkinPanel2.Size = new System.Drawing.Size(760, 1);
            // panel8 (备份记录)
            this.panel8.Controls.Add(this.label17);
            this.panel8.Controls.Add(this.pic_refresh_backupinfo);
            this.panel8.Controls.Add(this.gridlist_selectall);
            this.panel8.Controls.Add(this.btn_down_multiple);
            this.panel8.Controls.Add(this.btn_delete_multiple);
            this.panel8.Controls.Add(this.dSkinButton2);
            this.panel8.Controls.Add(this.gridList2);
            this.panel8.Location = new System.Drawing.Point(0, 354);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(760, 286);
            // label17
            this.label17.Location = new System.Drawing.Point(12, 12);
            this.label17.Name = "label17";
            this.label17.Text = "备份记录";
            // pic_refresh_backupinfo
            this.pic_refresh_backupinfo.BackColor = System.Drawing.Color.FromArgb(43, 135, 230);
            this.pic_refresh_backupinfo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_refresh_backupinfo.Location = new System.Drawing.Point(80, 11);
            this.pic_refresh_backupinfo.Name = "pic_refresh_backupinfo";
            this.pic_refresh_backupinfo.Size = new System.Drawing.Size(20, 20);
            this.toolTip1.SetToolTip(this.pic_refresh_backupinfo, "刷新列表");
            this.pic_refresh_backupinfo.Click += new System.EventHandler(this.pic_refresh_backupinfo_Click);
            // gridlist_selectall
            this.gridlist_selectall.Location = new System.Drawing.Point(470, 10);
            this.gridlist_selectall.Name = "gridlist_selectall";
            this.gridlist_selectall.Size = new System.Drawing.Size(60, 22);
            this.gridlist_selectall.Text = "全选";
            this.gridlist_selectall.CheckedChanged += new System.EventHandler(this.gridlist_selectall_CheckedChanged);
            // btn_down_multiple
            this.btn_down_multiple.Location = new System.Drawing.Point(538, 7);
            this.btn_down_multiple.Name = "btn_down_multiple";
            this.btn_down_multiple.Radius = 5;
            this.btn_down_multiple.Size = new System.Drawing.Size(100, 27);
            this.btn_down_multiple.Text = "批量下载";
            this.btn_down_multiple.Click += new System.EventHandler(this.btn_down_multiple_Click);
            // btn_delete_multiple
            this.btn_delete_multiple.Location = new System.Drawing.Point(648, 7);
            this.btn_delete_multiple.Name = "btn_delete_multiple";
            this.btn_delete_multiple.Radius = 5;
            this.btn_delete_multiple.Size = new System.Drawing.Size(100, 27);
            this.btn_delete_multiple.Text = "批量删除";
            this.btn_delete_multiple.Click += new System.EventHandler(this.btn_delete_multiple_Click);
            // dSkinButton2 (未使用)
            this.dSkinButton2.Location = new System.Drawing.Point(360, 7);
            this.dSkinButton2.Name = "dSkinButton2";
            this.dSkinButton2.Size = new System.Drawing.Size(100, 27);
            this.dSkinButton2.Visible = false;
            this.dSkinButton2.Click += new System.EventHandler(this.dSkinButton2_Click);
            // gridList2 (备份记录: 选择, 序号, 状态, 备份时间, 下载, 删除)
            this.gridList2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.gridList2.Columns.AddRange(new DSkinGridListColumn[] {
            new DSkinGridListColumn { Name = "Check", HeaderText = "", Width = 40, Type = typeof(DuiCheckBox) },
            new DSkinGridListColumn { Name = "Number", HeaderText = "序号", Width = 50 },
            new DSkinGridListColumn { Name = "StateText", HeaderText = "备份信息", Width = 336 },
            new DSkinGridListColumn { Name = "BackUpTime", HeaderText = "备份时间", DataPropertyName = "BackUpTime", Width = 150 },
            new DSkinGridListColumn { Name = "Download", HeaderText = "下载", Width = 70, Type = typeof(DuiButton) },
            new DSkinGridListColumn { Name = "Delete", HeaderText = "删除", Width = 70, Type = typeof(DuiButton) }});
            this.gridList2.Location = new System.Drawing.Point(12, 40);
            this.gridList2.Name = "gridList2";
            this.gridList2.Size = new System.Drawing.Size(736, 236);
            this.gridList2.ItemClick += new System.EventHandler<DSkinGridListMouseEventArgs>(this.gridList2_ItemClick);
            // notifyIcon1
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            this.notifyIcon1.Icon = Properties.Resources.taskbar_ico_yellow;
            this.notifyIcon1.Text = "账友宝-云版";
            this.notifyIcon1.Visible = true;
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // contextMenuStrip1 (托盘菜单)
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.显示ToolStripMenuItem,
            this.退出ToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(101, 48);
            // 显示ToolStripMenuItem
            this.显示ToolStripMenuItem.Name = "显示ToolStripMenuItem";
            this.显示ToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.显示ToolStripMenuItem.Text = "显示";
            this.显示ToolStripMenuItem.Click += new System.EventHandler(this.显示ToolStripMenuItem_Click);
            // 退出ToolStripMenuItem
            this.退出ToolStripMenuItem.Name = "退出ToolStripMenuItem";
            this.退出ToolStripMenuItem.Size = new System.Drawing.Size(100, 22);
            this.退出ToolStripMenuItem.Text = "退出";
            this.退出ToolStripMenuItem.Click += new System.EventHandler(this.退出ToolStripMenuItem_Click);
            // contextMenuStrip2 (标题栏菜单)
            this.contextMenuStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.设置中心ToolStripMenuItem,
            this.同步云盘列表ToolStripMenuItem,
            this.关于ToolStripMenuItem,
            this.删除服务ToolStripMenuItem});
            this.contextMenuStrip2.Name = "contextMenuStrip2";
            this.contextMenuStrip2.Size = new System.Drawing.Size(149, 92);
            // 设置中心ToolStripMenuItem
            this.设置中心ToolStripMenuItem.Name = "设置中心ToolStripMenuItem";
            this.设置中心ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.设置中心ToolStripMenuItem.Text = "设置中心";
            this.设置中心ToolStripMenuItem.Click += new System.EventHandler(this.设置中心ToolStripMenuItem_Click);
            // 同步云盘列表ToolStripMenuItem
            this.同步云盘列表ToolStripMenuItem.Name = "同步云盘列表ToolStripMenuItem";
            this.同步云盘列表ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.同步云盘列表ToolStripMenuItem.Text = "同步云盘列表";
            this.同步云盘列表ToolStripMenuItem.Click += new System.EventHandler(this.同步云盘列表ToolStripMenuItem_Click);
            // 关于ToolStripMenuItem
            this.关于ToolStripMenuItem.Name = "关于ToolStripMenuItem";
            this.关于ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.关于ToolStripMenuItem.Text = "关于";
            this.关于ToolStripMenuItem.Click += new System.EventHandler(this.关于ToolStripMenuItem_Click);
            // 删除服务ToolStripMenuItem (TALLENEXConfig.JSON 的 ShowDeleteService=1 时显示)
            this.删除服务ToolStripMenuItem.Name = "删除服务ToolStripMenuItem";
            this.删除服务ToolStripMenuItem.Size = new System.Drawing.Size(148, 22);
            this.删除服务ToolStripMenuItem.Text = "删除服务";
            this.删除服务ToolStripMenuItem.Visible = false;
            this.删除服务ToolStripMenuItem.Click += new System.EventHandler(this.删除服务ToolStripMenuItem_Click);
            // Main
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(760, 640);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.dSkinPanel1);
            this.Controls.Add(this.panel5);
            this.Controls.Add(this.dSkinPanel2);
            this.Controls.Add(this.panel8);
            this.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = Properties.Resources.taskbar_ico_yellow;
            this.MaximizeBox = false;
            this.Name = "Main";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "账友宝-云版";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Main_FormClosing);
            this.Load += new System.EventHandler(this.Main_Load);
            ((System.ComponentModel.ISupportInitialize)(this.db_combox.InnerListBox)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.pic_start.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.contextMenuStrip2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
