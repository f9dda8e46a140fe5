/*
 * Keeps the main form's backup settings in step with a local store reached through LiteDbHelper.
 * It builds a checkbox drop-down of SQL Server instance configurations and tracks the ticked ones
 * in SelectExamples. It finds local instances on a worker thread, registers and starts the backup
 * Windows service, and loads and saves the schedule and cleanup options. Each option handler
 * rereads the stored BackUpConfig, changes one field and saves the whole object, so no copy of the
 * config is kept between events. Network and SQL Server work runs on the thread pool and returns
 * to the UI thread through Invoke before touching controls; LoadExampleFromSqlDataSource ends by
 * rebuilding the drop-down there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using DSkin.Forms;
using BRIVEVEL.Utility.WinForm.Library;
using TALLENEX.Logic;
using System.Net;
using System.Threading;
using System.Data;
using DSkin.DirectUI;
using BRIVEVEL.Utility.Library;
using System.ServiceProcess;
using System.Net.Sockets;
using System.Dynamic;
using System.Collections.Specialized;
using System.IO.Compression;
#pragma warning disable CS0162 // 检测到无法访问的代码

namespace TALLENEX.Client
{
    public partial class Main : DSkinForm
    {

        #region  公共方法

        /// <summary>
        /// 加载数据库下载源
        /// </summary>
        private void InitDbCombox()
        {
            ///获得可用的数据库列表
            List<SqlConnConfig> DbExamples = LiteDbHelper.GetSqlConnConfigList();

            // The status label and tray icon switch to the connected look only when at least one
            // instance config is stored and RegisterState is 1; otherwise they are left as they
            // were.
            if (DbExamples.Count > 0 && RegisterState == 1)
            {
                label_state_text.Text = "数据库已连接";
                pic_state.Image = Properties.Resources.tallenex_status_yellow;
                this.notifyIcon1.Icon = Properties.Resources.taskbar_ico_yellow;
            }

            // The text box shows only the first selected instance name; with several selected, the
            // others appear only as ticked items in the list.
            if (SelectExamples.Count > 0)
            {
                db_combox.InnerTextBox.Text = SelectExamples.First().ExampleName;
            }

            // Items are built as DuiCheckBox controls so each instance can be ticked on its own;
            // the list is 234 wide and each item 230, so items sit slightly inside the list.
            db_combox.ItemTemplate = typeof(DuiCheckBox);
            db_combox.InnerListBox.Width = 234;
            List<DuiCheckBox> checkboxes = new List<DuiCheckBox>();

            List<String> dbexamplenames = DbExamples.Select(c => c.ExampleName).ToList();

            foreach (String item in dbexamplenames)
            {
                DuiCheckBox ck = new DuiCheckBox();

                ck.Text = item;
                ck.AutoSize = false;
                ck.Width = 230;
                // An item starts ticked when SelectExamples already holds a config with the same
                // name; if names repeat, every item with that name starts ticked.
                if (SelectExamples.Where(c => c.ExampleName == ck.Text).Count() > 0)
                {
                    ck.Checked = true;
                }
                // Hover only changes the text colour, white while the mouse moves over the item
                // and black again when it leaves.
                ck.MouseMove += (a, b) =>
                {
                    ck.ForeColor = Color.White;
                };
                ck.MouseLeave += (a, b) =>
                {
                    ck.ForeColor = Color.Black;
                };
                // The click handler rereads the stored list on every click, so the State it saves
                // is applied to the current stored copy rather than to the DbExamples snapshot
                // captured when the list was built.
                ck.MouseClick += (a, b) =>
                {
                    List<SqlConnConfig> DbExamplesClone = LiteDbHelper.GetSqlConnConfigList();
                    DuiCheckBox checkbox = a as DuiCheckBox;
                    // When Checked reads true the config is dropped from SelectExamples and stored
                    // with State false; when it reads false the config is added and stored with
                    // State true. Only the first config with a matching name is changed in each
                    // list.
                    if (checkbox.Checked)
                    {
                        var ExistConfig = SelectExamples.FirstOrDefault(c => c.ExampleName == checkbox.Text);
                        if (ExistConfig != null)
                        {
                            SelectExamples.Remove(ExistConfig);
                        }
                        var Cf = DbExamplesClone.FirstOrDefault(c => c.ExampleName == checkbox.Text);
                        if (Cf != null)
                        {
                            Cf.State = false;
                            LiteDbHelper.SaveSqlConnConfig(Cf);
                        }
                    }
                    else
                    {
                        // The membership test keeps SelectExamples free of duplicate names even if
                        // this branch is reached twice for the same item.
                        if (SelectExamples.Where(c => c.ExampleName == checkbox.Text).Count() == 0)
                        {
                            // The object put into SelectExamples comes from the DbExamples
                            // snapshot, while the saved object comes from DbExamplesClone, so the
                            // two are separate instances and a later State change on one is not
                            // seen on the other.
                            var Cf = DbExamples.FirstOrDefault(c => c.ExampleName == checkbox.Text);
                            if (Cf != null)
                            {
                                SelectExamples.Add(Cf);
                            }
                            var Cf2 = DbExamplesClone.FirstOrDefault(c => c.ExampleName == checkbox.Text);
                            if (Cf2 != null)
                            {
                                Cf2.State = true;
                                LiteDbHelper.SaveSqlConnConfig(Cf2);
                            }
                        }

                    }

                    // Rebinding the grid after every click lets it reflect the changed selection.
                    this.gridList1.DataBind();
                };

                checkboxes.Add(ck);
            }

            // Clearing the items first lets this method run again, as LoadExampleFromSqlDataSource
            // does, without stacking duplicate checkboxes.
            this.db_combox.Items.Clear();
            this.db_combox.Items.AddRange(checkboxes);

            // Each item gets 18 pixels, capped at 15 items: 4 items give a height of 72, 15 give
            // 270, and 20 also give 270.
            if (this.db_combox.Items.Count > 15)
            {
                this.db_combox.InnerListBox.Height = 270;
            }
            else
            {
                this.db_combox.InnerListBox.Height = this.db_combox.Items.Count * 18;
            }
            
        }

        private void pictureBox2_Click(object sender, EventArgs e)
        {
            // Reloading the instance items is skipped while BackUpTaskRunState is true.
            if (BackUpTaskRunState)
            {
                return;
            }
            LoadExampleItems();
        }

        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void db_selectall_CheckedChanged(object sender, EventArgs e)
        {
            // The stored list is read once and saved once at the end, so every State change made
            // below is written in a single save.
            var examples = LiteDbHelper.GetSqlConnConfigList();
            // SelectExamples is rebuilt from scratch in both branches; ticking all adds, in list
            // order, each item that has a stored config with its name.
            SelectExamples.Clear();
            if (db_selectall.Checked)
            {
                this.db_combox.Items.ToList().ForEach(c =>
                {
                    var config = examples.FirstOrDefault(f => f.ExampleName == c.Text);
                    // An item with no stored config of the same name is still ticked but is not
                    // added to SelectExamples.
                    if (config != null)
                    {
                        config.State = true;
                        SelectExamples.Add(config);
                    }
                    ((DuiCheckBox)c).Checked = true;
                });
            }
            else
            {
                SelectExamples.Clear();
                this.db_combox.Items.ToList().ForEach(c =>
                {
                    var config = examples.FirstOrDefault(f => f.ExampleName == c.Text);
                    if (config != null)
                    {
                        config.State = false;
                    }
                    ((DuiCheckBox)c).Checked = false;

                });
            }
            this.gridList1.DataBind();
            LiteDbHelper.SaveSqlConnConfig(examples);
        }




        public void LoadExampleFromSqlDataSource()
        {
            // Discovery runs on a thread-pool thread, and controls are only touched inside the
            // Invoke at the end.
            ThreadPool.QueueUserWorkItem((a) =>
            {
                try
                {
                    string hostname = Dns.GetHostName();
                    // Column 0 of each row is read as the server name and the InstanceName column
                    // as the instance name.
                    System.Data.DataTable SqlInstanceTable = MSSQLHelper.GetSqlServerExample();
                    List<String> DbServices = MSSQLHelper.GetDBServices();
                    List<SqlConnConfig> DbExamplesClone = LiteDbHelper.GetSqlConnConfigList();
                    foreach (DataRow dr in SqlInstanceTable.Rows)
                    {
                        var srvname = dr[0].ToString();
                        var name = dr["InstanceName"].ToString();
                        // An instance is kept only when an entry in the service list equals its
                        // instance name exactly, using a case-sensitive string comparison.
                        var NameExist = DbServices.Where(c => c == name).Count() > 0;
                        if (NameExist)
                        {
                            // The existence test runs against DbExamplesClone, which grows as
                            // configs are added, so a name seen twice in one scan is added once
                            // and stored configs are never replaced.
                            var isnewconfig = DbExamplesClone.Where(c => c.ExampleName == name).Count() == 0;
                            // Only instances whose server name equals this machine's host name are
                            // added, which lets the data source use the local dot prefix: instance
                            // SQLEXPRESS becomes .\SQLEXPRESS.
                            if (hostname == srvname && isnewconfig)
                            {
                                SqlConnConfig config = new SqlConnConfig();
                                config.DataBase = "";
                                config.DataSource = ".\\" + dr["InstanceName"].ToString();
                                config.ExampleName = dr["InstanceName"].ToString();
                                config.id = Guid.NewGuid();
                                // New configs use Windows integrated security with empty user,
                                // password, port and database, and start with State false, so they
                                // are not ticked in the drop-down until the user picks them.
                                config.IntegratedSecurity = "Integrated Security=True;";
                                config.Password = "";
                                config.Port = "";
                                config.State = false;
                                config.UserId = "";
                                config.VerifyType = 1;
                                DbExamplesClone.Add(config);
                            }
                        }
                        

                    }
                    // The list is saved and the drop-down rebuilt whenever any config exists, even
                    // if this scan added nothing; with an empty list nothing is saved and the UI
                    // is left as it was.
                    if (DbExamplesClone.Count > 0)
                    {
                        LiteDbHelper.SaveSqlConnConfig(DbExamplesClone);
                        this.Invoke(new Action(() =>
                        {
                            InitDbCombox();
                            // SetBackUpParamsState(true) is reached only once at least one
                            // instance config exists.
                            SetBackUpParamsState(true);
                        }));
                    }

                }
                catch (Exception ex)
                {
                    // Any failure in the scan, the save or the UI refresh is only logged with its
                    // message; nothing is rethrown from the worker thread.
                    Log.WriteLog("加载数据库实例异常:" + ex.Message);
                }
            });
        }

        /// <summary>
        /// 检查账友宝服务是否存在
        /// </summary>
        public void CheckTALLENEXService()
        {
            // Any exception, including one from listing the installed services, is swallowed, so a
            // failed registration shows nothing to the user here.
            try
            {
                // When no service with this name is registered, the service executable in the
                // application folder is registered by running the .NET Framework 4 InstallUtil
                // from its fixed Windows path; RunCmd gets false as its second argument.
                if (ServiceController.GetServices().Where(c => c.ServiceName == "TALLENEXBackUpService").Count() == 0)
                {
                    WinServiceApiHelper.RunCmd(new List<string> {
                    "C:\\Windows\\Microsoft.NET\\Framework\\v4.0.30319\\InstallUtil.exe \""+AppDomain.CurrentDomain.BaseDirectory+"TALLENEX.BackUpService.exe\""
                }, false);
                }
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// 打开账友宝服务
        /// </summary>
        /// <param name="IsMustStart">是否强制启动，不管windows的启动参数</param>
        /// <returns>服务启动返回true,否则返回false</returns>
        private bool StartBackUpService(bool IsMustStart = false)
        {
            // The service is handled unless the first command-line argument is "fromservice";
            // IsMustStart forces it either way. The non-short-circuit | evaluates both sides,
            // which has no side effect here.
            if ((MainArgs.Length == 0 || MainArgs[0] != "fromservice") | IsMustStart)
            {
                try
                {
                    if (ServiceController.GetServices().Where(c => c.ServiceName == "TALLENEXBackUpService").Count() > 0)
                    {
                        ServiceController service = new ServiceController("TALLENEXBackUpService");
                        // Stopped, stop-pending, paused and pause-pending states lead to Start
                        // followed by a wait of up to 30 seconds for Running; if the wait times
                        // out it throws and the catch below ends the process.
                        if (service.Status == ServiceControllerStatus.Paused || service.Status == ServiceControllerStatus.PausePending || service.Status == ServiceControllerStatus.Stopped || service.Status == ServiceControllerStatus.StopPending)
                        {
                            service.Start();
                            service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                        }
                        else if (service.Status == ServiceControllerStatus.ContinuePending || service.Status == ServiceControllerStatus.StartPending)
                        {
                            // Start-pending and continue-pending states only wait; a service
                            // already Running falls through to return true without any call.
                            service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromSeconds(30));
                        }
                        return true;
                    }
                    else
                    {
                        // A missing service ends the whole process: the tray icon is disposed
                        // first so it does not linger in the notification area, then
                        // Environment.Exit terminates with the current exit code.
                        MessageBox.Show("账友宝-云版备份服务不存在,系统启动失败");
                        this.notifyIcon1.Dispose();
                        Environment.Exit(Environment.ExitCode);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, such as a wait timing out, is logged, shown to the user and
                    // also ends the process.
                    Log.WriteLog("打开服务异常:" + ex.Message);
                    MessageBox.Show("无法启动账友宝-云版备份服务");
                    this.notifyIcon1.Dispose();
                    Environment.Exit(Environment.ExitCode);
                    return false;
                }
            }
            // When launched with "fromservice" and not forced, the service is not checked at all
            // and true is returned.
            return true;
        }

        /// <summary>
        /// 从Lite数据库里面加载备份配置
        /// </summary>
        private void LoadBackUpConfig()
        {
            // The body runs through Invoke, so this can be called from a worker thread; the caller
            // waits until the controls are filled.
            this.Invoke(new Action(() =>
            {
                // Each control is set from the stored config; where the handlers below are
                // attached, each value that actually changes raises a handler that rereads the
                // config and saves the same value back.
                BackUpConfig config = LiteDbHelper.GetBackUpConfig();
                this.r_day.Checked = config.R_Day;
                this.r_day_hour.Value = config.R_Day_Hour;
                this.r_day_min.Value = config.R_Day_Minute;
                this.r_week.Checked = config.R_Week;
                this.r_week_1.Checked = config.R_Week_Day1;
                this.r_week_2.Checked = config.R_Week_Day2;
                this.r_week_3.Checked = config.R_Week_Day3;
                this.r_week_4.Checked = config.R_Week_Day4;
                this.r_week_5.Checked = config.R_Week_Day5;
                this.r_week_6.Checked = config.R_Week_Day6;
                this.r_week_7.Checked = config.R_Week_Day7;
                this.r_week_hour.Value = config.R_Week_Hour;
                this.r_week_min.Value = config.R_Week_Minute;
                this.r_mouth.Checked = config.R_Month;
                this.r_mouth_day.Value = config.R_Month_Day;
                this.r_mouth_hour.Value = config.R_Month_Hour;
                this.r_mouth_min.Value = config.R_Month_Minute;
                this.r_interval.Checked = config.R_Interval;
                this.r_interval_hour.Value = config.R_Interval_Hour;
                this.r_interval_min.Value = config.R_Interval_Minute;
                // ClearCatetory 1 selects the first cleanup option; any other value, including 0,
                // selects the second.
                if (config.ClearCatetory == 1)
                {
                    r_clear_category1.Checked = true;
                }
                else
                {
                    r_clear_category2.Checked = true;
                }
                r_clear_day.Value = config.ClearDay;
                this.r_wechatremind.Checked = config.WeChatRemind;
            }));
        }

        /// <summary>
        ///  获得微信绑定用户的接口信息
        /// </summary>
        /// <param name="category">1只用于检测是否绑定了微信，0用于控件初始化</param>
        public void GetWechatState(int category)
        {
            // The bind check runs on a thread-pool thread and touches controls only through
            // Invoke.
            ThreadPool.QueueUserWorkItem((a) =>
            {
                // The serial number from the stored customer info is DES-encoded with a fixed key
                // and posted as the form field sn, with 30 as HttpPost's third argument; only a
                // reply of exactly "true" counts as bound.
                var sn = EncryptHelper.DESEncode(LiteDbHelper.GetCusInfo().SN, "CHANGEME");
                NameValueCollection nv = new NameValueCollection();
                nv.Add("sn", sn);

                var rsp = HttpHelper.HttpPost("http://backup-service.example/ZYTService/CheckBindState", nv,30);
                // Category 1 only ticks the checkbox for a bound account; it never writes the
                // config and never unticks the box.
                if (category == 1)
                {
                    if (rsp == "true")
                    {
                        this.Invoke(new Action(() =>
                        {
                            this.r_wechatremind.Checked = true;
                        }));
                    }
                    else
                    {
                        return;
                    }
                }
                else
                {
                    // For any other category the stored WeChatRemind flag is overwritten with the
                    // server's answer before the checkbox is updated.
                    var config = LiteDbHelper.GetBackUpConfig();
                    if (rsp == "true")
                    {
                        config.WeChatRemind = true;
                        LiteDbHelper.SaveBackUpConfig(config);

                        this.Invoke(new Action(() =>
                        {
                            this.r_wechatremind.Checked = true;
                        }));

                    }
                    else
                    {
                        config.WeChatRemind = false;
                        LiteDbHelper.SaveBackUpConfig(config);

                        this.Invoke(new Action(() =>
                        {
                            this.r_wechatremind.Checked = false;
                            // When not bound, a modal QR dialog is shown; after it closes the bind
                            // state is posted again with the same form data, and because this
                            // second request runs inside Invoke, the UI thread waits for its
                            // reply.
                            WechatQRForm currentForm = new WechatQRForm();
                            currentForm.ShowDialog();
                            currentForm.Dispose();
                           
                                rsp = HttpHelper.HttpPost("http://backup-service.example/ZYTService/CheckBindState", nv,30);
                                if (rsp == "true")
                                {
                                    // The config is read again rather than reusing the earlier
                                    // copy, so changes saved while the dialog was open are kept;
                                    // if the second check is not "true" the flag stays false.
                                    config = LiteDbHelper.GetBackUpConfig();
                                    config.WeChatRemind = true;
                                    LiteDbHelper.SaveBackUpConfig(config);

                                    this.r_wechatremind.Checked = true;
                            }
                            
                        }));
                    }
                }

            });
        }

        #endregion

        #region 备份方案配置

        #region 每天备份

        /// <summary>
        /// Each schedule toggle follows the same steps: reread the stored config, return silently
        /// if there is none, change one field and save the whole config.
        /// </summary>
        private void r_day_CheckedChanged(object sender, EventArgs e)
        {
            BackUpConfig config = LiteDbHelper.GetBackUpConfig();
            if (config == null)
            {
                return;
            }
            config.R_Day = r_day.Checked;
            LiteDbHelper.SaveBackUpConfig(config);
        }

        private void r_day_hour_ValueChanged(object sender, EventArgs e)
        {
            var num = r_day_hour.Value;
            // decimal keeps its scale in ToString, so both 7.6 and 7.0 contain a dot here; such
            // values are rounded to a whole number and written back to the control. Math.Round on
            // decimal rounds halves to even, so 7.5 becomes 8 and 6.5 becomes 6.
            if (num.ToString().Contains("."))
            {
                // Writing the rounded value back can raise this handler again if it is attached,
                // and that second run saves through the else branch.
                r_day_hour.Value = Math.Round(r_day_hour.Value, 0);

                BackUpConfig conf = LiteDbHelper.GetBackUpConfig();
                if (conf == null)
                {
                    return;
                }
                // Both branches store the same whole number, because Convert.ToInt32 on a decimal
                // also rounds halves to even; the branches differ only in whether the control is
                // reset.
                conf.R_Day_Hour = Convert.ToInt32(r_day_hour.Value);
                LiteDbHelper.SaveBackUpConfig(conf);
            }
            else
            {
                // Where the current culture's decimal separator is not a dot, fractional values
                // come here, and Convert.ToInt32 rounds them for storage while the control keeps
                // the fraction.
                BackUpConfig config = LiteDbHelper.GetBackUpConfig();
                if (config == null)
                {
                    return;
                }
                config.R_Day_Hour = Convert.ToInt32(r_day_hour.Value);
                LiteDbHelper.SaveBackUpConfig(config);
            }
        }

        private void r_day_min_ValueChanged(object sender, EventArgs e)
        {
            var num = r_day_min.Value;
            // Minutes follow the same rule as the hour handler: 30.5 is saved as 30 and the
            // control is reset to 30.
            if (num.ToString().Contains("."))
            {
                r_day_min.Value = Math.Round(r_day_min.Value, 0);

                BackUpConfig conf = LiteDbHelper.GetBackUpConfig();
                if (conf == null)
                {
                    return;
                }
                conf.R_Day_Minute = Convert.ToInt32(r_day_min.Value);
                LiteDbHelper.SaveBackUpConfig(conf);
            }
            else
            {
                BackUpConfig config = LiteDbHelper.GetBackUpConfig();
                if (config == null)
                {
                    return;
                }
                config.R_Day_Minute = Convert.ToInt32(r_day_min.Value);
                LiteDbHelper.SaveBackUpConfig(config);
            }
        }

        #endregion

        #region 每周备份

        /// <summary>
        /// The weekly flag is saved on its own; the day boxes and the time keep their stored values
        /// whether it is on or off.
        /// </summary>
        private void r_week_CheckedChanged(object sender, EventArgs e)
        {
            BackUpConfig config = LiteDbHelper.GetBackUpConfig();
            if (config == null)
            {
                return;
            }
            config.R_Week = r_week.Checked;
            LiteDbHelper.SaveBackUpConfig(config);
        }

        /// <summary>
        /// R_Week_Day1 to R_Week_Day7 each follow their own checkbox, and any combination,
        /// including none, is saved as it stands.
        /// </summary>
        private void r_week_1_CheckedChanged(object sender, EventArgs e)
        {
            BackUpConfig config = LiteDbHelper.GetBackUpConfig();
            if (config == null)
            {
                return;
            }
            config.R_Week_Day1 = r_week_1.Checked;
            LiteDbHelper.SaveBackUpConfig(config);
        }

        private void r_week_2_CheckedChanged(object sender, EventArgs e)
        {
            BackUpConfig config = LiteDbHelper.GetBackUpConfig();
            if (config == null)
            {
                return;
            }
            config.R_Week_Day2 = r_week_2.Checked;
            LiteDbHelper.SaveBackUpConfig(config);
        }

        private void r_week_3_CheckedChanged(object sender, EventArgs e)
        {
            BackUpConfig config = LiteDbHelper.GetBackUpConfig();
            if (config == null)
            {
                return;
            }
            config.R_Week_Day3 = r_week_3.Checked;
            LiteDbHelper.SaveBackUpConfig(config);
        }

        private void r_week_4_CheckedChanged(object sender, EventArgs e)
        {
            BackUpConfig config = LiteDbHelper.GetBackUpConfig();
            if (config == null)
            {
                return;
            }
            config.R_Week_Day4 = r_week_4.Checked;
            LiteDbHelper.SaveBackUpConfig(config);
        }

        private void r_week_5_CheckedChanged(object sender, EventArgs e)
        {
            BackUpConfig config = LiteDbHelper.GetBackUpConfig();
            if (config == null)
            {
                return;
            }
            config.R_Week_Day5 = r_week_5.Checked;
            LiteDbHelper.SaveBackUpConfig(config);
        }

        private void r_week_6_CheckedChanged(object sender, EventArgs e)
        {
            BackUpConfig config = LiteDbHelper.GetBackUpConfig();
            if (config == null)
            {
                return;
            }
            config.R_Week_Day6 = r_week_6.Checked;
            LiteDbHelper.SaveBackUpConfig(config);
        }

        private void r_week_7_CheckedChanged(object sender, EventArgs e)
        {
            BackUpConfig config = LiteDbHelper.GetBackUpConfig();
            if (config == null)
            {
                return;
            }
            config.R_Week_Day7 = r_week_7.Checked;
            LiteDbHelper.SaveBackUpConfig(config);
        }

        /// <summary>
        /// The weekly hour uses the same rounding and save steps as the daily hour handler.
        /// </summary>
        private void r_week_hour_ValueChanged(object sender, EventArgs e)
        {
            var num = r_week_hour.Value;
            if (num.ToString().Contains("."))
            {
                r_week_hour.Value = Math.Round(r_week_hour.Value, 0);

                BackUpConfig conf = LiteDbHelper.GetBackUpConfig();
                if (conf == null)
                {
                    return;
                }
                conf.R_Week_Hour = Convert.ToInt32(r_week_hour.Value);
                LiteDbHelper.SaveBackUpConfig(conf);
            }
            else
            {
                BackUpConfig config = LiteDbHelper.GetBackUpConfig();
                if (config == null)
                {
                    return;
                }
                config.R_Week_Hour = Convert.ToInt32(r_week_hour.Value);
                LiteDbHelper.SaveBackUpConfig(config);
            }
        }

        /// <summary>
        /// The weekly minute is rounded and saved in the same way, into R_Week_Minute.
        /// </summary>
        private void r_week_min_ValueChanged(object sender, EventArgs e)
        {
            var num = r_week_min.Value;
            if (num.ToString().Contains("."))
            {
                r_week_min.Value = Math.Round(r_week_min.Value, 0);

                BackUpConfig conf = LiteDbHelper.GetBackUpConfig();
                if (conf == null)
                {
                    return;
                }
                conf.R_Week_Minute = Convert.ToInt32(r_week_min.Value);
                LiteDbHelper.SaveBackUpConfig(conf);
            }
            else
            {
                BackUpConfig config = LiteDbHelper.GetBackUpConfig();
                if (config == null)
                {
                    return;
                }
                config.R_Week_Minute = Convert.ToInt32(r_week_min.Value);
                LiteDbHelper.SaveBackUpConfig(config);
            }
        }

        #endregion

        #region 每月备份

        /// <summary>
        /// The monthly flag is saved independently of the day, hour and minute fields below.
        /// </summary>
        private void r_mouth_CheckedChanged(object sender, EventArgs e)
        {
            BackUpConfig config = LiteDbHelper.GetBackUpConfig();
            if (config == null)
            {
                return;
            }
            config.R_Month = r_mouth.Checked;
            LiteDbHelper.SaveBackUpConfig(config);
        }

        /// <summary>
        /// The month day is stored as a whole number in the same way: 15.5 is rounded to 16 both in
        /// the control and in the saved config.
        /// </summary>
        private void r_mouth_day_ValueChanged(object sender, EventArgs e)
        {
            var num = r_mouth_day.Value;
            if (num.ToString().Contains("."))
            {
                r_mouth_day.Value = Math.Round(r_mouth_day.Value, 0);

                BackUpConfig conf = LiteDbHelper.GetBackUpConfig();
                if (conf == null)
                {
                    return;
                }
                conf.R_Month_Day = Convert.ToInt32(r_mouth_day.Value);
                LiteDbHelper.SaveBackUpConfig(conf);
            }
            else
            {
                BackUpConfig config = LiteDbHelper.GetBackUpConfig();
                if (config == null)
                {
                    return;
                }
                config.R_Month_Day = Convert.ToInt32(r_mouth_day.Value);
                LiteDbHelper.SaveBackUpConfig(config);
            }
        }

        /// <summary>
        /// The monthly hour follows the shared rounding and save steps, into R_Month_Hour.
        /// </summary>
        private void r_mouth_hour_ValueChanged(object sender, EventArgs e)
        {
            var num = r_mouth_hour.Value;
            if (num.ToString().Contains("."))
            {
                r_mouth_hour.Value = Math.Round(r_mouth_hour.Value, 0);

                BackUpConfig conf = LiteDbHelper.GetBackUpConfig();
                if (conf == null)
                {
                    return;
                }
                conf.R_Month_Hour = Convert.ToInt32(r_mouth_hour.Value);
                LiteDbHelper.SaveBackUpConfig(conf);
            }
            else
            {
                BackUpConfig config = LiteDbHelper.GetBackUpConfig();
                if (config == null)
                {
                    return;
                }
                config.R_Month_Hour = Convert.ToInt32(r_mouth_hour.Value);
                LiteDbHelper.SaveBackUpConfig(config);
            }
        }

        /// <summary>
        /// The monthly minute follows the shared rounding and save steps, into R_Month_Minute.
        /// </summary>
        private void r_mouth_min_ValueChanged(object sender, EventArgs e)
        {
            var num = r_mouth_min.Value;
            if (num.ToString().Contains("."))
            {
                r_mouth_min.Value = Math.Round(r_mouth_min.Value, 0);

                BackUpConfig conf = LiteDbHelper.GetBackUpConfig();
                if (conf == null)
                {
                    return;
                }
                conf.R_Month_Minute = Convert.ToInt32(r_mouth_min.Value);
                LiteDbHelper.SaveBackUpConfig(conf);
            }
            else
            {
                BackUpConfig config = LiteDbHelper.GetBackUpConfig();
                if (config == null)
                {
                    return;
                }
                config.R_Month_Minute = Convert.ToInt32(r_mouth_min.Value);
                LiteDbHelper.SaveBackUpConfig(config);
            }
        }

        #endregion

        #region 间隔备份


        /// <summary>
        /// The interval flag is saved independently of the hour and minute values.
        /// </summary>
        private void r_interval_CheckedChanged(object sender, EventArgs e)
        {
            BackUpConfig config = LiteDbHelper.GetBackUpConfig();
            if (config == null)
            {
                return;
            }
            config.R_Interval = r_interval.Checked;
            LiteDbHelper.SaveBackUpConfig(config);
        }

        /// <summary>
        /// Interval hours and minutes are saved as two separate fields; this handler does not
        /// combine or check them, so 0 in both is stored as is.
        /// </summary>
        private void r_interval_hour_ValueChanged(object sender, EventArgs e)
        {
            var num = r_interval_hour.Value;
            if (num.ToString().Contains("."))
            {
                r_interval_hour.Value = Math.Round(r_interval_hour.Value, 0);

                BackUpConfig conf = LiteDbHelper.GetBackUpConfig();
                if (conf == null)
                {
                    return;
                }
                conf.R_Interval_Hour = Convert.ToInt32(r_interval_hour.Value);
                LiteDbHelper.SaveBackUpConfig(conf);
            }
            else
            {
                BackUpConfig config = LiteDbHelper.GetBackUpConfig();
                if (config == null)
                {
                    return;
                }
                config.R_Interval_Hour = Convert.ToInt32(r_interval_hour.Value);
                LiteDbHelper.SaveBackUpConfig(config);
            }
        }

        /// <summary>
        /// The interval minute is rounded and saved like the others, into R_Interval_Minute.
        /// </summary>
        private void r_interval_min_ValueChanged(object sender, EventArgs e)
        {
            var num = r_interval_min.Value;
            if (num.ToString().Contains("."))
            {
                r_interval_min.Value = Math.Round(r_interval_min.Value, 0);

                BackUpConfig conf = LiteDbHelper.GetBackUpConfig();
                if (conf == null)
                {
                    return;
                }
                conf.R_Interval_Minute = Convert.ToInt32(r_interval_min.Value);
                LiteDbHelper.SaveBackUpConfig(conf);
            }
            else
            {
                BackUpConfig config = LiteDbHelper.GetBackUpConfig();
                if (config == null)
                {
                    return;
                }
                config.R_Interval_Minute = Convert.ToInt32(r_interval_min.Value);
                LiteDbHelper.SaveBackUpConfig(config);
            }
        }

        #endregion

        #region 备份集管理

        /// <summary>
        /// Only this handler writes ClearCatetory: checked saves 1 and unchecked saves 2, so
        /// unchecking the first option is what stores the second.
        /// </summary>
        private void r_clear_category1_CheckedChanged(object sender, EventArgs e)
        {
            BackUpConfig config = LiteDbHelper.GetBackUpConfig();
            if (config == null)
            {
                return;
            }
            config.ClearCatetory = r_clear_category1.Checked == true ? 1 : 2;
            LiteDbHelper.SaveBackUpConfig(config);
        }

        #endregion

        #endregion

    }
}
