extern alias service;
extern alias client;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using DSkin.Controls;
using DSkin.DirectUI;
using service::TALLENEX.Logic;
using Xunit;

namespace TALLENEX.Tests
{
    /// <summary>The tray client's main window, its tray icon and HTTP API as the fixture starts it with fromservice.</summary>
    [Collection("stand-ins")]
    public class ClientMainTests : IDisposable
    {
        private readonly StandIns s;

        public ClientMainTests(StandIns standIns)
        {
            s = standIns;
            s.Keep();
            // each test starts from an idle client that has not passed the registration check
            s.OnClient(() => s.Client.RegisterState = 0);
            // A schedule left running by an earlier test is switched off through the client's own
            // toggle. StartRunBackTask with 1 stops a running schedule, as the tests below show,
            // so the window's flag and the stored state agree again.
            if (My<bool>("BackUpTaskRunState"))
            {
                StandIns.Call(s.Client, "StartRunBackTask", 1);
            }
            // The stored run state is cleared as well, because the tests assert on it directly.
            var run = LiteDbHelper.GetBackUpTaskRunState();
            run.State = false;
            LiteDbHelper.SaveBackUpTaskRunState(run);
        }

        public void Dispose()
        {
            s.PutBack();
        }

        private T Ui<T>(Func<T> work)
        {
            return s.OnClient(work);
        }

        /// <summary>A private member (control, field or property) of Main.</summary>
        private T My<T>(string name)
        {
            var flags = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
            var field = typeof(client::TALLENEX.Client.Main).GetField(name, flags);
            // Fields are tried first. A name that is neither a field nor a property makes
            // GetProperty return null, and the call then throws NullReferenceException.
            return (T)(field != null ? field.GetValue(s.Client) : typeof(client::TALLENEX.Client.Main).GetProperty(name, flags).GetValue(s.Client));
        }

        private static string ClientApi(string query)
        {
            return StandIns.Get(StandIns.ClientHost + "sign=" + query);
        }

        private static BackUpConfig Config(Action<BackUpConfig> change)
        {
            var config = LiteDbHelper.GetBackUpConfig();
            // All four schedule kinds are cleared and retention goes back to category 1, so each
            // test turns on exactly the kind it names. The change runs last and may override these
            // defaults.
            config.R_Day = config.R_Week = config.R_Month = config.R_Interval = false;
            config.ClearCatetory = 1;
            change(config);
            LiteDbHelper.SaveBackUpConfig(config);
            return config;
        }

        /// <summary>Ticks every instance through "select all" (off first, so that the change is seen).</summary>
        private void AllInstances()
        {
            Ui(() => My<DSkinCheckBox>("db_selectall").Checked = false);
            Ui(() => My<DSkinCheckBox>("db_selectall").Checked = true);
        }

        /// <summary>Waits for the message box the client shows (on any thread), presses the button and returns the box's text.</summary>
        private static string Answer(string button)
        {
            Form box = null;
            // OpenForms is copied before the search because the client opens and closes forms on
            // other threads. The found form is kept through the assignment inside the predicate.
            StandIns.WaitFor(() => (box = Application.OpenForms.Cast<Form>().ToList().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm")) != null, 30);
            Assert.NotNull(box);
            string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
            // The click goes through Invoke because the box belongs to the thread that showed it.
            box.Invoke(new Action(() => box.Controls.OfType<Button>().First(b => b.Text == button).PerformClick()));
            // Waiting for the box to close keeps a later Answer from finding this same box.
            StandIns.WaitFor(() => !Application.OpenForms.Cast<Form>().ToList().Contains(box), 10);
            return text;
        }

        // start

        [Fact]
        public void Starts_hidden_and_a_second_start_without_arguments_shows_the_window()
        {
            var main = s.Client;
            Assert.True(StandIns.WaitFor(() => !Ui(() => main.Visible), 10));
            Assert.EndsWith("v" + client::TALLENEX.Logic.CommonInfo.VersionTitle, Ui(() => My<DSkinLabel>("label2").Text));
            Assert.StartsWith(DateTime.Today.Year + "-", ClientApi("GetTime"));

            // The second process is expected to hand over to the running client and exit with 0,
            // instead of staying up as another window.
            var second = Process.Start(new ProcessStartInfo("mono", StandIns.Base + "TALLENEX.Client.exe") { UseShellExecute = false, WorkingDirectory = StandIns.Base });
            Assert.True(second.WaitForExit(60000));
            Assert.Equal(0, second.ExitCode);
            Assert.True(Ui(() => main.Visible));
            // The window is hidden again so that later tests start from the hidden state.
            Ui(() => { main.Hide(); return 0; });
        }

        [Fact]
        public void A_client_started_fromservice_answers_on_its_host_and_CloseMainForm_ends_it()
        {
            // The copy gets a host of its own in its config, so the answers checked here come from
            // it and not from the fixture's client.
            string dir = StandIns.Work + "client2/", host = "http://127.0.0.1:" + (16439 + StandIns.Offset) + "/Api/?";
            Directory.CreateDirectory(dir);
            // the libraries, not the settings database (TALLENEX.Extensi.dll) that the other programs have open
            foreach (var file in Directory.GetFiles(StandIns.Base, "*.dll").Where(f => !f.Contains("TALLENEX.Extensi")).Concat(new[] { StandIns.Base + "TALLENEX.Client.exe" }))
            {
                File.Copy(file, dir + Path.GetFileName(file), true);
            }
            File.WriteAllText(dir + "TALLENEXConfig.JSON", "{\"ClientHost\":\"" + host + "\",\"ServiceHost\":\"" + StandIns.ServiceHost + "\",\"ServerApiHost\":\"" + StandIns.CloudHost + "\"}");
            var p = Process.Start(new ProcessStartInfo("mono", dir + "TALLENEX.Client.exe fromservice") { UseShellExecute = false, WorkingDirectory = dir });
            try
            {
                // Until the copy listens, requests fail with WebException. That is read as an
                // empty answer so WaitFor keeps polling.
                Func<string, string> api = sign => { try { return StandIns.Get(host + "sign=" + sign); } catch (WebException) { return ""; } };
                Assert.True(StandIns.WaitFor(() => api("GetTime").StartsWith(DateTime.Today.Year + "-"), 60));
                api("CloseMainForm");
                Assert.True(p.WaitForExit(20000));
            }
            finally
            {
                // The copy is killed when an assertion failed, so it does not outlive the test.
                if (!p.HasExited) p.Kill();
            }
        }

        // instances

        [Fact]
        public void Ticking_an_instance_or_select_all_saves_its_state_and_refreshes_the_chosen_list()
        {
            AllInstances();
            var local = Ui(() => My<DSkinComboBox>("db_combox").Items.OfType<DuiCheckBox>().Single(c => c.Text == "LOCAL"));
            // This is a left single click at (2, 2), passed to the protected handler by
            // reflection.
            Ui(() => StandIns.Call(local, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0)));
            Assert.False(Ui(() => local.Checked));
            Assert.False(LiteDbHelper.GetSqlConnConfig("LOCAL").State);
            // With LOCAL unticked no instance is chosen, so the chosen list is empty.
            Assert.Equal(0, Ui(() => My<DSkinGridList>("gridList1").Rows.Count));

            AllInstances();
            Assert.True(Ui(() => local.Checked));
            Assert.True(LiteDbHelper.GetSqlConnConfig("LOCAL").State);
            Assert.Equal("LOCAL", Ui(() => My<DSkinGridList>("gridList1").Rows.Single().Cells[0].Value));
        }

        [Fact]
        public void Refresh_lists_an_instance_configured_since()
        {
            var extra = new SqlConnConfig { id = Guid.NewGuid(), ExampleName = "EXTRA", DataSource = ".", Port = ",1", VerifyType = 2, State = true };
            AllInstances();
            LiteDbHelper.SaveSqlConnConfig(new List<SqlConnConfig> { extra });
            try
            {
                Ui(() => StandIns.Call(s.Client, "pictureBox2_Click", null, EventArgs.Empty));
                // The names are sorted because only the set of rows is asserted, not their order.
                Assert.Equal(new[] { "EXTRA", "LOCAL" }, Ui(() => My<DSkinGridList>("gridList1").Rows.Select(r => (string)r.Cells[0].Value).OrderBy(n => n).ToArray()));
                Assert.Equal(2, Ui(() => My<DSkinComboBox>("db_combox").Items.Count));
            }
            finally
            {
                LiteDbHelper.DeleteSqlConnConfig(new List<Guid> { extra.id });
                // Refreshing after the delete leaves LOCAL as the only instance for the tests that
                // follow.
                Ui(() => StandIns.Call(s.Client, "pictureBox2_Click", null, EventArgs.Empty));
            }
            Assert.Equal(1, Ui(() => My<DSkinGridList>("gridList1").Rows.Count));
        }

        // schedule and retention

        [Fact]
        public void LoadBackUpConfig_fills_the_schedule_and_retention_controls()
        {
            Config(c =>
            {
                c.R_Week = true; c.R_Week_Day1 = false; c.R_Week_Day2 = c.R_Week_Day6 = true; c.R_Week_Hour = 21; c.R_Week_Minute = 45;
                c.R_Month_Day = 15; c.ClearCatetory = 2; c.ClearDay = 9; c.WeChatRemind = true;
            });
            Assert.Equal("ok", ClientApi("LoadBackUpConfig"));
            Assert.True(Ui(() => My<DSkinRadioButton>("r_week").Checked && !My<DSkinRadioButton>("r_day").Checked));
            Assert.True(Ui(() => My<DSkinCheckBox>("r_week_2").Checked && My<DSkinCheckBox>("r_week_6").Checked && !My<DSkinCheckBox>("r_week_1").Checked));
            // The values are hour, minute, day of month and days kept: 21, 45, 15 and 9 as
            // configured above.
            Assert.Equal(new decimal[] { 21, 45, 15, 9 }, Ui(() => new[] { "r_week_hour", "r_week_min", "r_mouth_day", "r_clear_day" }.Select(n => My<DSkinNumericUpDown>(n).Value).ToArray()));
            Assert.True(Ui(() => My<DSkinRadioButton>("r_clear_category2").Checked && My<DSkinCheckBox>("r_wechatremind").Checked));
        }

        [Fact]
        public void Every_change_is_saved_at_once_with_fractions_rounded()
        {
            Config(c => { c.R_Week = true; c.R_Week_Day4 = false; c.ClearCatetory = 2; c.WeChatRemind = true; });
            ClientApi("LoadBackUpConfig");
            Ui(() =>
            {
                My<DSkinRadioButton>("r_day").Checked = true;
                My<DSkinNumericUpDown>("r_day_hour").Value = 7.6m;
                My<DSkinNumericUpDown>("r_interval_min").Value = 29.4m;
                My<DSkinNumericUpDown>("r_clear_day").Value = 4.5m;
                My<DSkinCheckBox>("r_week_4").Checked = true;
                My<DSkinRadioButton>("r_clear_category1").Checked = true;
                My<DSkinCheckBox>("r_wechatremind").Checked = false;
                return 0;
            });
            var saved = LiteDbHelper.GetBackUpConfig();
            Assert.True(saved.R_Day && !saved.R_Week && saved.R_Week_Day4 && !saved.WeChatRemind);
            // 7.6 gives 8, 29.4 gives 29 and 4.5 gives 4, so halves go to the even number.
            // ClearCatetory 1 comes from r_clear_category1.
            Assert.Equal(new[] { 8, 29, 4, 1 }, new[] { saved.R_Day_Hour, saved.R_Interval_Minute, saved.ClearDay, saved.ClearCatetory });
            // The control itself shows the rounded value, not only the saved config.
            Assert.Equal(8m, Ui(() => My<DSkinNumericUpDown>("r_day_hour").Value));
        }

        // start and stop

        [Fact]
        public void Start_with_the_cloud_refusing_says_not_registered_and_starts_nothing()
        {
            // BeginInvoke is used because the message box blocks the UI thread until Answer
            // presses its button. Invoke would never return.
            s.Client.BeginInvoke(new Action(() => StandIns.Call(s.Client, "pic_start_Click", null, EventArgs.Empty)));
            Assert.Equal("账友宝-云版未注册", Answer("OK"));
            Assert.Equal(-3, Ui(() => s.Client.RegisterState));
            Assert.Equal("未注册", Ui(() => My<DSkinLabel>("label_state_text").Text));
            Assert.False(LiteDbHelper.GetBackUpTaskRunState().State);
        }

        [Fact]
        public void Registered_answer_is_stored_shown_and_handed_on_to_the_service()
        {
            Config(c => { c.R_Day = true; c.IsAutoRunBackUpTask = false; });
            // SoftEndDate 2030-06-30 is stored as SoftEndTime and shown as the end date checked
            // below.
            s.RegisterAnswer = "{\"state\":\"1\",\"msg\":\"\",\"data\":{\"TALLENEXSize\":5,\"CusCode\":\"C1\",\"CusName\":\"Test Co\",\"Linker\":\"Zhang\",\"ZYBSN\":\"REG1\",\"State\":10,\"S_Id\":\"KEY1\"," +
                "\"Tel\":\"13800138000\",\"SoftEndDate\":\"2030-06-30\",\"SocketIp\":\"127.0.0.1\",\"SocketPort\":\"" + (16482 + StandIns.Offset) + "\",\"CuId\":1,\"CuOpenId\":\"\"}}";
            StandIns.Call(s.Client, "GetRegisterInfo", 1);
            // The answer reaches the service on its own time, so the test polls instead of
            // asserting at once.
            Assert.True(StandIns.WaitFor(() => s.Service.RegisterState == 1, 30));
            var cus = LiteDbHelper.GetCusInfo();
            Assert.Equal(new object[] { "REG1", 5, "KEY1", new DateTime(2030, 6, 30), "127.0.0.1", (16482 + StandIns.Offset).ToString() },
                new object[] { cus.SN, cus.AllSize, cus.S_Id, cus.SoftEndTime, cus.SocketIp, cus.SocketPort });
            Assert.Equal(1, s.Client.RegisterState);
            Assert.Equal(new[] { "REG1", "到期日期：2030-06-30" }, Ui(() => new[] { My<DSkinLabel>("label20").Text, My<DSkinLabel>("label_enddate").Text }));
        }

        [Fact]
        public void Before_start_check_names_what_is_missing()
        {
            Func<string> check = () => Ui(() => (string)StandIns.Call(s.Client, "BeforeStartCheck"));
            Config(c => c.R_Day = true);
            AllInstances();
            Assert.Equal("ok", check());

            // Unticking "select all" leaves no instance chosen.
            Ui(() => My<DSkinCheckBox>("db_selectall").Checked = false);
            Assert.Equal("请选择备份数据库实例", check());
            AllInstances();

            var configs = LiteDbHelper.GetSqlConnConfigList();
            LiteDbHelper.DeleteSqlConnConfig(configs.Select(c => c.id).ToList());
            Assert.Equal("数据库实例未设置", check());
            // The configs are put back so later tests still see LOCAL.
            LiteDbHelper.SaveSqlConnConfig(configs);

            // Weekly is chosen with all seven days off, which is the rule the answer below names.
            Config(c => { c.R_Week = true; c.R_Week_Day1 = c.R_Week_Day2 = c.R_Week_Day3 = c.R_Week_Day4 = c.R_Week_Day5 = c.R_Week_Day6 = c.R_Week_Day7 = false; });
            // The state is set to registered so the start gets past the registration check to the
            // weekday rule.
            Ui(() => s.Client.RegisterState = 1);
            s.Client.BeginInvoke(new Action(() => StandIns.Call(s.Client, "StartRunBackTask", 2)));
            Assert.Equal("周一至周日请至少选择一个或多个", Answer("OK"));
            Assert.False(LiteDbHelper.GetBackUpTaskRunState().State);
        }

        [Fact]
        public void Space_estimate_weighs_the_databases_against_the_cloud_space_left()
        {
            AllInstances();
            System.Threading.Thread.Sleep(2000);
            Func<long, string> calc = lastSize =>
            {
                var cus = LiteDbHelper.GetCusInfo();
                cus.LastSize = lastSize;
                LiteDbHelper.SaveCusInfo(cus);
                var args = new object[2];
                string result = Ui(() => (string)StandIns.Call(s.Client, "CalcDataBaseSize", args));
                Assert.True((double)args[1] > 1);
                return result;
            };
            Config(c => c.R_Day = true);
            Assert.Equal("账友宝-云版云盘剩余空间预计不足", calc(0));
            Assert.Equal("ok", calc(100));
            // 5 runs a day kept for 7 days need about 36 M; 20 M holds (20 / 5 - 1) = 3 days
            Config(c => { c.R_Interval = true; c.R_Interval_Hour = 5; c.R_Interval_Minute = 0; c.ClearCatetory = 2; c.ClearDay = 7; });
            Assert.Equal("账友宝-云版本预计剩余空间不足", calc(20));
            Assert.Equal("ok", calc(100));

            // LastSize 20 is left in place for the user's start below, where the estimate does not
            // fit.
            calc(20);
            Ui(() => s.Client.RegisterState = 1);
            s.Client.BeginInvoke(new Action(() => StandIns.Call(s.Client, "StartRunBackTask", 2)));
            // Answering "No" declines the start, so the run state stays off.
            Assert.StartsWith("单次不压缩需容量：", Answer("No"));
            Assert.False(LiteDbHelper.GetBackUpTaskRunState().State);

            // a start that is not the user's own shows no box, also when the space suffices
            calc(100);
            // A box shown here would block this call. Running it on a task with a 30 second wait
            // makes such a box fail the test instead of hanging it.
            Assert.True(Task.Run(() => StandIns.Call(s.Client, "StartRunBackTask", 1)).Wait(30000));
            Assert.True(LiteDbHelper.GetBackUpTaskRunState().State);
            // A second call stops the schedule started above.
            StandIns.Call(s.Client, "StartRunBackTask", 1);
        }

        [Fact]
        public void Start_behind_the_check_runs_and_stops_the_service_schedule()
        {
            Config(c => { c.R_Day = true; c.R_Day_Hour = 3; });
            AllInstances();
            // The image is kept to check that starting swaps the state picture.
            var before = Ui(() => My<DSkinPictureBox>("pic_state").Image);
            Ui(() => s.Client.RegisterState = 1);
            StandIns.Call(s.Client, "StartRunBackTask", 2);
            Assert.Equal(new[] { "已启动", "停止" }, Ui(() => new[] { My<DSkinLabel>("label_state_text").Text, My<DSkinLabel>("start_text").Text }));
            Assert.NotSame(before, Ui(() => My<DSkinPictureBox>("pic_state").Image));
            Assert.False(Ui(() => My<DSkinComboBox>("db_combox").Enabled));
            Assert.True(LiteDbHelper.GetBackUpTaskRunState().State);
            Assert.True(LiteDbHelper.GetNextBackUpTime().BackUpTime > DateTime.Now);

            // the service asks the client to stop, as it does when the cloud stops the schedule
            Assert.Equal("ok", ClientApi("StopBackUpTaskRun"));
            Assert.Equal(new[] { "未启动", "启动" }, Ui(() => new[] { My<DSkinLabel>("label_state_text").Text, My<DSkinLabel>("start_text").Text }));
            Assert.True(Ui(() => My<DSkinComboBox>("db_combox").Enabled));
            Assert.False(LiteDbHelper.GetBackUpTaskRunState().State);

            // the service reports a schedule it started itself
            Assert.Equal("ok", ClientApi("ServiceSetClientState"));
            Assert.True(Ui(() => My<bool>("BackUpTaskRunState")));
            Assert.Equal("已启动", Ui(() => My<DSkinLabel>("label_state_text").Text));
            // Calling with 1 while running stops the schedule, so the label goes back to "未启动".
            StandIns.Call(s.Client, "StartRunBackTask", 1);
            Assert.Equal("未启动", Ui(() => My<DSkinLabel>("label_state_text").Text));
        }

        // backup list

        [Fact]
        public void Backup_list_shows_the_text_for_each_state_refreshes_and_selects_all()
        {
            var time = new DateTime(2001, 1, 1);
            // Six records are built. State 10 is a success and 20 means the file was cleared.
            // State 0 reads "等待压缩" only for the zipped record (i == 3) and "等待上传" otherwise. State
            // -1 is a failure with its reason.
            var records = new[] { 10, 20, 3, 0, 0, -1 }.Select((state, i) => new BackUpInfo
            {
                id = Guid.NewGuid(), BackUpId = Guid.NewGuid(), DbName = "C5_" + i, State = state, IsZipBackUpFile = i == 3,
                FailReason = "磁盘已满", BackUpTime = time.AddHours(-i), CreateTime = time
            }).ToList();
            // Only five records are saved before the API refresh. The sixth is saved afterwards,
            // to show that the refresh button picks it up.
            LiteDbHelper.SaveBackUpInfo(records.Take(5).ToList());
            try
            {
                Assert.Equal("ok", ClientApi("RefreshBackUpInfo"));
                LiteDbHelper.SaveBackUpInfo(records[5]);
                Ui(() => StandIns.Call(s.Client, "pic_refresh_backupinfo_Click", null, EventArgs.Empty));
                var rows = Ui(() => My<DSkinGridList>("gridList2").Rows.Select(r => new { r.RowData, Cells = r.Cells.Select(c => Convert.ToString(c.Value)).ToArray() }).ToList())
                    .Where(r => records.Any(b => b.id == ((client::TALLENEX.Logic.BackUpInfo)r.RowData).id)).ToList();
                Assert.Equal(new[] { "【C5_0】备份成功", "【C5_1】文件已清理", "【C5_2】等待上传", "【C5_3】等待压缩", "【C5_4】等待上传", "【C5_5】备份失败:磁盘已满" }, rows.Select(r => r.Cells[2]));
                // Only the successful record offers download and delete.
                Assert.Equal(new[] { "下载", "删除" }, rows[0].Cells.Skip(4));
                Assert.All(rows.Skip(1), r => Assert.Equal("", r.Cells[4] + r.Cells[5]));
                Assert.Equal("2001-01-01 00:00", rows[0].Cells[3]);
                // Cell 1 is a running number. With six rows in a row, latest BackUpTime first, the
                // last row is numbered five above the first.
                Assert.Equal(int.Parse(rows[0].Cells[1]) + 5, int.Parse(rows[5].Cells[1]));

                Ui(() => My<DSkinCheckBox>("gridlist_selectall").Checked = true);
                Assert.True(Ui(() => My<DSkinGridList>("gridList2").Rows.All(r => (bool)r.Cells[0].Value)));
                Ui(() => My<DSkinCheckBox>("gridlist_selectall").Checked = false);
                Assert.True(Ui(() => My<DSkinGridList>("gridList2").Rows.All(r => !(bool)r.Cells[0].Value)));
            }
            finally
            {
                LiteDbHelper.DeleteBackUpInfo(records.Select(r => r.id).ToList());
                ClientApi("RefreshBackUpInfo");
            }
        }

        // tray icon and the signs the service sends

        [Fact]
        public void Tray_icon_shows_the_window_asks_before_exit_and_shows_balloon_tips()
        {
            var tray = My<NotifyIcon>("notifyIcon1");
            Assert.True(Ui(() => tray.Visible && tray.Icon != null));
            Assert.Equal(new[] { "显示", "退出" }, Ui(() => tray.ContextMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray()));
            Assert.Equal(new[] { "设置中心", "同步云盘列表", "关于" }, Ui(() => My<DSkinContextMenuStrip>("contextMenuStrip2").Items.Cast<ToolStripItem>().Take(3).Select(i => i.Text).ToArray()));
            Ui(() => { tray.ContextMenuStrip.Items[0].PerformClick(); return 0; });
            Assert.True(Ui(() => s.Client.Visible));
            Ui(() => { s.Client.Hide(); return 0; });
            // a page in a browser cannot add the header the service sends: the window stays hidden
            Assert.Equal("", StandIns.Get(StandIns.ClientHost + "sign=ShowMainForm", false));
            Assert.False(Ui(() => s.Client.Visible));

            // Exit asks through a modal box, so the click is queued rather than invoked.
            s.Client.BeginInvoke(new Action(() => tray.ContextMenuStrip.Items[1].PerformClick()));
            // Answering "No" keeps the client running, which the GetTime call confirms.
            Assert.Equal("是否退出账友宝-云版？", Answer("No"));
            Assert.StartsWith(DateTime.Today.Year + "-", ClientApi("GetTime"));

            // Title and message are DES-encrypted, as the service sends them.
            Assert.Equal("ok", ClientApi("ShowNotify&title=" + CommonHelper.DesEncrypt("账友宝-云版正在备份") + "&msg=" + CommonHelper.DesEncrypt("Sales 1/2")));
            Assert.True(StandIns.WaitFor(() => Application.OpenForms.Cast<Form>().ToList().Any(f => f.Text == "Sales 1/2"), 15));
            Assert.Equal("ok", ClientApi("HideNoitfy"));
            Assert.False(My<System.Timers.Timer>("ShowNotifyTimer").Enabled);
        }

        [Fact]
        public void Service_message_and_cloud_space_are_shown()
        {
            string text = "备份失败: 磁盘已满 & 请检查";
            // The request does not return until the box is answered, so it runs on a task while
            // Answer presses OK.
            var request = Task.Run(() => ClientApi("ShowMessage&msg&msg=" + CommonHelper.DesEncrypt(text)));
            Assert.Equal(text, Answer("OK"));
            Assert.Equal("ok", request.Result);

            System.Threading.Thread.Sleep(2000);
            var cus = LiteDbHelper.GetCusInfo();
            cus.AllSize = 5;
            // AllSize is counted in G and LastSize in M. 1536 / 1024 = 1.50, so the label reads
            // "容量：5G  剩余：1.50G".
            cus.LastSize = 1536;
            LiteDbHelper.SaveCusInfo(cus);
            Assert.Equal("ok", ClientApi("ShowCloudDiskSize"));
            Assert.True(StandIns.WaitFor(() => Ui(() => My<DSkinLabel>("label21").Text) == "容量：5G  剩余：1.50G", 10));
        }
    }
}
