extern alias client;
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using client::TALLENEX.Logic;
using DSkin.Controls;
using Xunit;

namespace TALLENEX.Tests
{
    /// <summary>
    /// The tray menu's 设置中心 (SQL connection page, other settings page), 关于, and the WeChat
    /// binding dialog, each opened as the user opens it and answered through its message boxes.
    /// </summary>
    [Collection("stand-ins")]
    public class ConfigFormTests : IDisposable
    {
        private readonly StandIns s;

        public ConfigFormTests(StandIns standIns)
        {
            s = standIns;
            // Each test changes stored settings, which PutBack takes back after it.
            s.Keep();
        }

        public void Dispose()
        {
            s.PutBack();
        }

        private static object Field(object o, string name)
        {
            // Reads private instance fields of the runtime type only. A wrong name throws.
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
        }

        /// <summary>Waits for a shown form of the type named on the client.</summary>
        private Form Open(string type)
        {
            Form form = null;
            // Only visible forms count, so a hidden form of the same type is passed over.
            Assert.True(StandIns.WaitFor(() => (form = s.OnClient(() => Application.OpenForms.Cast<Form>()
                .FirstOrDefault(f => f.GetType().Name == type && f.Visible))) != null, 30), type + " not shown");
            return form;
        }

        /// <summary>Runs a handler on the UI thread without waiting, as a click does.</summary>
        private void Click(object target, string handler)
        {
            // BeginInvoke keeps the test free to answer the modal box the handler blocks in.
            s.Client.BeginInvoke(new Action(() => StandIns.Call(target, handler, null, EventArgs.Empty)));
        }

        /// <summary>Closes the message box the code shows and returns its text.</summary>
        private string Answer()
        {
            var box = Open("MessageBoxForm");
            return s.OnClient(() =>
            {
                var text = (string)Field(box, "msgbox_text");
                box.Close();
                return text;
            });
        }

        /// <summary>设置中心 from the tray menu; the page of the tab asked for.</summary>
        private object Page(int tab, out Form form)
        {
            Click(s.Client, "设置中心ToolStripMenuItem_Click");
            var f = form = Open("ConfigForm");
            return s.OnClient(() =>
            {
                ((TabControl)Field(f, "tabControl1")).SelectedIndex = tab;
                // Tab 0 holds userControl11, the SQL page; tab 1 holds userControl21.
                return Field(f, tab == 0 ? "userControl11" : "userControl21");
            });
        }

        /// <summary>
        /// Writes the combo's inner text box, so the instance is typed rather than picked from its
        /// list.
        /// </summary>
        private void Type(object page, string instance, string port, string user, string password)
        {
            s.OnClient(() =>
            {
                ((DSkinComboBox)Field(page, "comboBox1")).InnerTextBox.Text = instance;
                ((TextBox)Field(page, "textBox1")).Text = port;
                ((TextBox)Field(page, "textBox2")).Text = user;
                ((TextBox)Field(page, "textBox3")).Text = password;
                return 0;
            });
        }

        private void Close(Form form)
        {
            s.OnClient(() => { form.Close(); return 0; });
        }

        [Fact]
        public void Sql_page_saves_a_typed_instance_that_reaches_the_stand_in_and_the_main_window()
        {
            // a new machine: no connection stored yet, and the page must load without an error
            Exception error = null;
            // An error on the UI thread while the page loads reaches Application.ThreadException.
            // The handler is removed right after, so it catches nothing from later steps.
            System.Threading.ThreadExceptionEventHandler seen = (a, b) => error = b.Exception;
            s.OnClient(() => { Application.ThreadException += seen; return 0; });
            var page = Page(0, out var form);
            s.OnClient(() => { Application.ThreadException -= seen; return 0; });
            Assert.Null(error);
            Type(page, "MSSQLSERVER", StandIns.SqlPort.ToString(), "sa", "Passw0rd");
            Click(page, "dSkinButton1_Click");
            Assert.Equal("保存成功", Answer());
            Close(form);
            var saved = LiteDbHelper.GetSqlConnConfig("");
            try
            {
                // MSSQLSERVER is stored as DataSource ".", and the port keeps a leading comma, as
                // in "server,port".
                Assert.Equal(new[] { ".", "," + StandIns.SqlPort, "sa", "Passw0rd" }, new[] { saved.DataSource, saved.Port, saved.UserId, saved.Password });
                Assert.Equal(2, saved.VerifyType);
                Assert.NotEqual(Guid.Empty, saved.id);

                s.OnClient(() => StandIns.Call(s.Client, "pictureBox2_Click", null, EventArgs.Empty));
                // pictureBox2 reloads the main window's database list, so the saved connection
                // must actually reach the server at StandIns.SqlPort.
                Assert.Equal(2, s.OnClient(() => ((DSkinComboBox)Field(s.Client, "db_combox")).Items.Count));

                // opened again: the saved port and login; the instance is not in the (empty) list, so none is selected
                page = Page(0, out form);
                Assert.Equal(new[] { "", StandIns.SqlPort.ToString(), "sa", "Passw0rd" },
                    s.OnClient(() => new[] { "comboBox1", "textBox1", "textBox2", "textBox3" }.Select(n => ((Control)Field(page, n)).Text).ToArray()));
                Close(form);
            }
            finally
            {
                // Deleting and reloading leaves no connection stored, which the refusal test
                // asserts.
                LiteDbHelper.DeleteSqlConnConfig(new System.Collections.Generic.List<Guid> { saved.id });
                s.OnClient(() => StandIns.Call(s.Client, "pictureBox2_Click", null, EventArgs.Empty));
            }
        }

        [Fact]
        public void Sql_page_refuses_a_wrong_password_and_a_missing_instance_and_stores_nothing()
        {
            var page = Page(0, out var form);
            Type(page, "MSSQLSERVER", StandIns.SqlPort.ToString(), "sa", "wrong");
            Click(page, "dSkinButton1_Click");
            // A failed login stops before anything is stored.
            Assert.Equal("参数不正确", Answer());
            Type(page, "", StandIns.SqlPort.ToString(), "sa", "Passw0rd");
            Click(page, "dSkinButton1_Click");
            Assert.Equal("请选择实例名", Answer());
            Close(form);
            Assert.Null(LiteDbHelper.GetSqlConnConfig(""));
        }

        [Fact]
        public void Other_page_stores_its_switches_at_once_and_lists_the_lines_with_the_stored_one_selected()
        {
            var page = Page(1, out var form);
            var before = LiteDbHelper.GetBackUpConfig();
            var combo = (DSkinComboBox)Field(page, "comboBox1");
            // The line list fills after the page shows, hence the wait for a selection.
            Assert.True(StandIns.WaitFor(() => s.OnClient(() => combo.SelectedIndex) >= 0, 10));
            var stored = LiteDbHelper.GetEndPoint(before.BucketName, before.EndPointHost).EndPointName;
            // Ten lines are listed, with the stored bucket and host's line selected.
            Assert.Equal(new object[] { 10, stored }, s.OnClient(() => new object[] { combo.Items.Count, combo.Items[combo.SelectedIndex].Text }));

            s.OnClient(() =>
            {
                ((CheckBox)Field(page, "checkBox1")).Checked = !before.IsAutoRunBackUpTask;
                ((CheckBox)Field(page, "checkBox2")).Checked = !before.IsCompressBackUpFile;
                return 0;
            });
            // Read without any save click, because a tick change is stored at once.
            var after = LiteDbHelper.GetBackUpConfig();
            // Restored before the assertions, so a failing assertion cannot leave the switches
            // flipped.
            s.OnClient(() =>
            {
                ((CheckBox)Field(page, "checkBox1")).Checked = before.IsAutoRunBackUpTask;
                ((CheckBox)Field(page, "checkBox2")).Checked = before.IsCompressBackUpFile;
                return 0;
            });
            Close(form);
            Assert.Equal(!before.IsAutoRunBackUpTask, after.IsAutoRunBackUpTask);
            Assert.Equal(!before.IsCompressBackUpFile, after.IsCompressBackUpFile);
        }

        [Fact]
        public void Line_save_needs_the_registration_then_tests_the_line_and_reports_it_to_the_cloud()
        {
            var page = Page(1, out var form);
            var combo = (DSkinComboBox)Field(page, "comboBox1");
            Assert.True(StandIns.WaitFor(() => s.OnClient(() => combo.SelectedIndex) >= 0, 10));
            Click(page, "btn2_Click");
            // Without a registration the line is not even tested.
            Assert.Equal("您的服务未注册或已到期", Answer());

            var before = LiteDbHelper.GetBackUpConfig();
            var cus = LiteDbHelper.GetCusInfo();
            cus.State = 10; // begins behind the registration check, in this test only
            LiteDbHelper.SaveCusInfo(cus);
            try
            {
                s.OnClient(() => combo.SelectedIndex = combo.Items.ToList().FindIndex(c => c.Text == "阿里华东2"));
                Click(page, "btn2_Click");
                // An unreachable line is reported by its host and is not stored.
                Assert.Equal("线路连接失败,线路地址:zybbackhd2.oss-cn-shanghai-internal.aliyuncs.com", Answer());

                // Cleared so that the call found below can only come from this save.
                lock (s.CloudCalls) s.CloudCalls.Clear();
                s.OnClient(() => combo.SelectedIndex = combo.Items.ToList().FindIndex(c => c.Text == "阿里华东1"));
                Click(page, "btn2_Click");
                Assert.Equal("线路连接成功", Answer());
                // The host may be stored only after the success box, hence the wait.
                Assert.True(StandIns.WaitFor(() => LiteDbHelper.GetBackUpConfig().EndPointHost == "oss-cn-hangzhou-internal.aliyuncs.com", 30));
                Assert.True(LiteDbHelper.GetBackUpConfig().IsBucketInfoToServer);
                lock (s.CloudCalls) Assert.Contains("UpdateOSSBucketInfo", s.CloudCalls);
            }
            finally
            {
                Close(form);
                // The stored line is put back even when an assertion fails.
                LiteDbHelper.SaveBackUpConfig(before);
            }
        }

        [Fact]
        public void About_shows_the_product_and_the_version()
        {
            Click(s.Client, "关于ToolStripMenuItem_Click");
            var about = Open("AboutBoxForm");
            var text = s.OnClient(() => ((Label)Field(about, "label_product")).Text + " " + ((Label)Field(about, "label_version")).Text);
            Close(about);
            Assert.Equal("账友宝-云版 版本：v" + CommonInfo.VersionTitle, text);
        }

        [Fact]
        public void Wechat_reminder_without_a_binding_shows_the_dialog_then_stays_off()
        {
            var cus = LiteDbHelper.GetCusInfo();
            // With no binding stored, this call shows the QR dialog.
            s.Client.GetWechatState(2);
            var dialog = Open("WechatQRForm");
            Assert.Equal("设备号：" + cus.SN, s.OnClient(() => ((Label)Field(dialog, "label_sn")).Text));
            Close(dialog);
            // Waits until no such dialog remains open before checking the switch.
            Assert.True(StandIns.WaitFor(() => s.OnClient(() => Application.OpenForms.Cast<Form>().All(f => f.GetType().Name != "WechatQRForm")), 40));
            Assert.False(s.OnClient(() => ((CheckBox)Field(s.Client, "r_wechatremind")).Checked));
            // The reminder is off both on screen and in the stored config.
            Assert.False(LiteDbHelper.GetBackUpConfig().WeChatRemind);
        }
    }
}
