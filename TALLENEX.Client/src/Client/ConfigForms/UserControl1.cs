/*
 * Lets the user pick a local SQL Server instance, a port and an authentication mode, then tests
 * and saves those connection settings. On load, Init fills the instance list from
 * MSSQLHelper.GetDBServices, preselects the stored instance, and restores port, mode and
 * credentials from LiteDbHelper.GetSqlConnConfig(""). The save button builds a connection string
 * from the controls and checks it with MSSQLHandler.TestConn. It writes the config back only when
 * that test passes. Checking r1 disables the login and password boxes.
 */
using System;
using DSkin.DirectUI;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DSkin.Controls;
using TALLENEX.Logic;

namespace TALLENEX.Client.ConfigForms
{
    public partial class UserControl1 : DSkinUserControl
    {
        public UserControl1()
        {
            InitializeComponent();
        }

        private void UserControl1_Load(object sender, EventArgs e)
        {
            this.Init();
        }

        public void Init()
        {
            LoadServerNames();
            // 新机器上尚无连接配置: 显示空白
            SqlConnConfig config = LiteDbHelper.GetSqlConnConfig("") ?? new SqlConnConfig();
            // Only VerifyType 1 changes the radios; any other value leaves r2 checked as set in
            // the designer. Checking r1 here raises r1_CheckedChanged, which disables the
            // credential boxes.
            if(config.VerifyType == 1)
            {
                r1.Checked = true;
            }
            // The port is stored with a leading comma, so ",1450" shows as "1450"; an empty port
            // or the default ",1433" shows an empty box.
            textBox1.Text = string.IsNullOrEmpty(config.Port) || config.Port == ",1433" ? "": config.Port.Replace(",", "");
            textBox2.Text = config.UserId;
            textBox3.Text = config.Password;
        }

        private void LoadServerNames()
        {
            // Any exception, including one from a null config at the lookup below, is swallowed,
            // leaving whatever items were already added.
            try
            {
                List<string> list = MSSQLHelper.GetDBServices();
                foreach (string item in list)
                {
                    DuiLabel service = new DuiLabel();
                    service.Height = 21;
                    service.Width = 169;
                    service.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
                    service.Text = item;
                    comboBox1.Items.Add(service);
                    // Each handler captures that iteration's own label, so hovering recolors only
                    // the item under the mouse.
                    service.MouseMove += (a,b)=>
                    {
                        service.ForeColor = Color.White;
                    };

                    service.MouseLeave += (a, b) =>
                    {
                        service.ForeColor = Color.Black;
                    };
                }
                SqlConnConfig config = LiteDbHelper.GetSqlConnConfig("");
                // Maps the stored data source back to a service name: ".\SQLEXPRESS" becomes
                // "SQLEXPRESS" and "." becomes "MSSQLSERVER". A name not in the list gives -1,
                // which leaves nothing selected.
                int index = list.IndexOf(config.DataSource.Replace(".\\","").Replace(".","MSSQLSERVER"));
                comboBox1.SelectedIndex = index;
            }
            catch (Exception)
            {
            }
        }

        private void r1_CheckedChanged(object sender, EventArgs e)
        {
            if (r1.Checked)
            {
                textBox2.Enabled = false;
                textBox3.Enabled = false;
            }
            else
            {
                textBox2.Enabled = true;
                textBox3.Enabled = true;
            }
        }

        /// <summary>
        /// 设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dSkinButton1_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(comboBox1.Text))
            {
                MessageBox.Show("请选择实例名", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            SqlConnConfig config = LiteDbHelper.GetSqlConnConfig("") ?? new SqlConnConfig();
            string connStr;
            string dataSource = comboBox1.Text;
            // The default instance is addressed as "." and a named one as ".\name", the inverse of
            // the mapping in LoadServerNames.
            if(dataSource.ToUpper() == "MSSQLSERVER")
            {
                dataSource = ".";
            }else
            {
                dataSource = ".\\" + dataSource;
            }
            string port = textBox1.Text.Trim();
            // A blank port or 1433 is left out of the data source; "1450" becomes ",1450",
            // appended directly after the server name.
            if (port == "1433" || port == "")
            {
                port = "";
            }
            else
            {
                port = "," + port;
            }
            if (r1.Checked)
            {
                connStr = "Data Source=" + dataSource + port + ";Integrated Security=True;";
                config.VerifyType = 1;
                config.IntegratedSecurity = "Integrated Security=True";
            }
            else
            {
                // Single quotes are doubled so the quoted password parses, e.g. a'b becomes
                // 'a''b'.
                connStr = "Data Source=" + dataSource + port + ";User Id=" + textBox2.Text.Trim() + ";PassWord='" + textBox3.Text.Trim().Replace("'", "''") + "';";
                config.VerifyType = 2;
                config.IntegratedSecurity = "";
            }
            // The config fields set above are persisted only if the test connection succeeds.
            // Login and password are stored even under Windows authentication.
            if (BRIVEVEL.MSSQL.Library.MSSQLHandler.TestConn(connStr))
            {
                config.DataSource = dataSource;
                config.Port = port;
                config.UserId = textBox2.Text.Trim();
                config.Password = textBox3.Text.Trim();
                LiteDbHelper.SaveSqlConnConfig(config);
                MessageBox.Show("保存成功");
            }
            else
            {
                MessageBox.Show("参数不正确", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
