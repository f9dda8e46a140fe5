/*
 * Runs the tray-resident main window of a backup client. On load it applies an optional JSON host
 * configuration, runs a one-time fix-up of stored endpoint data, checks for a newer version, and
 * writes registry values. When started without arguments it exits if another instance answers on
 * the local client endpoint. Otherwise Init queues the registration check, starts the service
 * side, fills the UI and starts a watchdog timer. Worker threads set RegisterState and
 * BackUpTaskRunState, and the UI and backup start read them. Closing the window only hides it, and
 * the tray exit command is what ends the process.
 */
using DSkin.Controls;
using DSkin.DirectUI;
using DSkin.Drawing;
using BRIVEVEL.MSSQL.Library;
using BRIVEVEL.Utility.Library;
using BRIVEVEL.Utility.WinForm.Library;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using TALLENEX.Client.Properties;
using TALLENEX.Logic;
namespace TALLENEX.Client
{
    public partial class Main : DSkin.Forms.DSkinForm
    {
        /// <summary>
        /// Posting WM_SYSCOMMAND with SC_MOVE + HTCAPTION (0xF010 + 0x0002 = 0xF012) makes Windows
        /// begin a drag-move of the window, as if the user had grabbed a real caption bar.
        /// panel1_MouseDown uses this to make the borderless header draggable.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x0112;
        public const int SC_MOVE = 0xF010;
        public const int HTCAPTION = 0x0002;

        /// <summary>
        /// Called right before the move command is posted, so the mouse capture the panel took on
        /// mouse down is dropped and the system move loop can take the mouse.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        public static extern bool ReleaseCapture();

        private IContainer components;
        private DSkinPanel panel1;
        private DSkinLabel label1;
        private NotifyIcon notifyIcon1;
        private DSkinContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem 显示ToolStripMenuItem;
        private ToolStripMenuItem 退出ToolStripMenuItem;
        private DSkinPanel panel2;
        private DSkinPanel panel3;
        private DSkinPanel panel4;
        private DSkinLabel label2;
        private DSkinPictureBox pictureBox1;
        private DSkinToolTip toolTip1;
        private DSkinPanel panel5;
        private DSkinLabel label3;
        private DSkinLabel label4;
        private DSkinPictureBox pictureBox2;
        private DSkinComboBox db_combox;
        private DSkinLabel label5;
        private DSkinGridList gridList1;
        private DSkinCheckBox db_selectall;
        private DSkinRadioButton r_day;
        private DSkinPanel panel6;
        private DSkinNumericUpDown r_day_hour;
        private DSkinLabel label6;
        private DSkinLabel label7;
        private DSkinNumericUpDown r_day_min;
        private DSkinRadioButton r_week;
        private DSkinCheckBox r_wechatremind;
        private DSkinCheckBox r_week_3;
        private DSkinCheckBox r_week_2;
        private DSkinCheckBox r_week_7;
        private DSkinCheckBox r_week_6;
        private DSkinCheckBox r_week_5;
        private DSkinCheckBox r_week_4;
        private DSkinLabel label9;
        private DSkinLabel label8;
        private DSkinNumericUpDown r_week_min;
        private DSkinNumericUpDown r_week_hour;
        private DSkinLabel label11;
        private DSkinLabel label10;
        private DSkinNumericUpDown r_mouth_hour;
        private DSkinNumericUpDown r_mouth_day;
        private DSkinLabel label12;
        private DSkinNumericUpDown r_mouth_min;
        private DSkinRadioButton r_mouth;
        private DSkinLabel label14;
        private DSkinLabel label13;
        private DSkinNumericUpDown r_interval_min;
        private DSkinNumericUpDown r_interval_hour;
        private DSkinRadioButton r_interval;
        private DSkinPictureBox pictureBox5;
        private DSkinPanel panel7;
        private DSkinLabel label15;
        private DSkinRadioButton r_clear_category1;
        private DSkinRadioButton r_clear_category2;
        private DSkinNumericUpDown r_clear_day;
        private DSkinLabel label16;
        private DSkinPictureBox pic_start;
        private DSkinLabel start_text;
        private DSkinPanel panel8;
        private DSkinGridList gridList2;
        private DSkinLabel label17;
        private DSkinCheckBox gridlist_selectall;
        private DSkinButton btn_delete_multiple;
        private DSkinCheckBox r_week_1;
        private DSkinPictureBox pic_refresh_backupinfo;
        private DSkinButton dSkinButton2;
        private DSkinLabel label18;
        private DSkinPictureBox pic_state;
        private DSkinLabel label_state_text;
        private DSkinLabel label20;
        private DSkinLabel label21;
        private DSkinContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem 关于ToolStripMenuItem;
        private ToolStripMenuItem 设置中心ToolStripMenuItem;
        private DSkinPictureBox pictureBox6;
        private DSkinLabel label_enddate;
        private ToolStripMenuItem 删除服务ToolStripMenuItem;
        private DSkinButton btn_down_multiple;
        private DSkinPanel dSkinPanel2;
        private DSkinPanel dSkinPanel1;
        private ToolStripMenuItem 同步云盘列表ToolStripMenuItem;

        private System.Net.HttpListener ClientHttpListener { get; set; }

        private List<SqlConnConfig> SelectExamples { get; set; }

        private List<DbInfo> SelectDbInfoList { get; set; }

        /// <summary>
        /// Set by GetRegisterInfo and ShowRegisterForm: 1 on a successful check, -1, -2 or -3 from
        /// the server's state, and -4 when the check throws. It stays 0 until one of them runs.
        /// LoadExampleItems and the service notification at the end of GetRegisterInfo act only on
        /// 1.
        /// </summary>
        public int RegisterState { get; set; }

        /// <summary>
        /// Set to true when GetRegisterInfo decides to start backups, and false after a failed
        /// registration. ShowRegisterForm shows the yellow idle icon only while this is false.
        /// </summary>
        private bool BackUpTaskRunState { get; set; }

        private System.Timers.Timer ShowNotifyTimer { get; set; }

        private System.Timers.Timer ClientRunStateTimer { get; set; }

        /// <summary>
        /// Empty when the user starts the program. The first item is "fromservice" when the program
        /// is started through the Run entry that ReadLocalKey writes. It decides whether the
        /// single-instance check runs and whether the form hides itself.
        /// </summary>
        private string[] MainArgs { get; set; }

        public Main(string[] args)
        {
            InitializeComponent();
            this.MainArgs = args;
        }

        /// <summary>
        /// Order matters here. LoadConfigJson runs first because it can replace ClientHost and
        /// ServerApiHost, which every later HTTP call uses. The version check can exit the process
        /// before any listener, timer or service work is started.
        /// </summary>
        private void Main_Load(object sender, EventArgs e)
        {
            LoadConfigJson();
            RunDebug();
            GetSoftVersionInfo();
            ReadLocalKey();
            Log.WriteLog("……………客户端启动……………", true);
            label2.Text += "v"+CommonInfo.VersionTitle;
            // Single-instance check. A GET for sign=GetTime is sent to the local client host with
            // a 5-second timeout. If the reply begins with the current year followed by a dash,
            // another instance's listener is running. That instance is asked to show its window,
            // and this one exits. An empty reply means nothing answered, so startup continues.
            if (MainArgs.Length == 0)
            {
                string datetime = HttpHelper.HttpGet(CommonHelper.ClientHost + "sign=GetTime", 5000);
                if (!string.IsNullOrEmpty(datetime))
                {
                     if(datetime.StartsWith(DateTime.Today.Year.ToString()+"-"))
                     {
                        HttpHelper.HttpGet(CommonHelper.ClientHost + "sign=ShowMainForm", 60000);
                        // The tray icon is disposed before Environment.Exit so that no dead icon
                        // stays in the notification area.
                        notifyIcon1.Dispose();
                        Environment.Exit(Environment.ExitCode);
                     }
                }
            }
            Init();
        }
        /// <summary>
        /// Runs only when the version number is 1005 and no debug task record with id 10050001
        /// exists. It rewrites the host of one stored endpoint from the dash-separated form to the
        /// dotted form. It makes the same change in the backup config, but only if that config
        /// points at the same bucket and old host. The marker record is saved only when the
        /// endpoint was found, so the check repeats at each start until it is found.
        /// </summary>
        private void RunDebug()
        {
            if (CommonInfo.VersionNumber==1005&&LiteDbHelper.GetDebugTaskCount(10050001) == 0)
            {
                CloudServerEndPoint endpoint = LiteDbHelper.GetEndPoint("zybbackhb1", "oss-cn-qingdao-internal-aliyuncs.com");
                if (endpoint != null)
                {
                    endpoint.EndPointHost = "oss-cn-qingdao-internal.aliyuncs.com";
                    LiteDbHelper.SaveEndPointById(endpoint);

                    BackUpConfig backUpConfig = LiteDbHelper.GetBackUpConfig();
                    if (backUpConfig.BucketName == "zybbackhb1" && backUpConfig.EndPointHost == "oss-cn-qingdao-internal-aliyuncs.com")
                    {
                        backUpConfig.EndPointHost = "oss-cn-qingdao-internal.aliyuncs.com";
                        LiteDbHelper.SaveBackUpConfig(backUpConfig);
                    }

                    LiteDbHelper.SaveDebugTaskCount(new DebugTask() { Id = 10050001 });
                }
            }
        }
        /// <summary>
        /// GetRegisterInfo and ShowCloudDiskSize only queue thread-pool work and return at once.
        /// The steps after them run before the registration result arrives, so LoadExampleItems
        /// sees RegisterState as it is at that moment. HideMainForm comes last, so a
        /// service-started instance finishes loading its data before hiding.
        /// </summary>
        public void Init()
        {
            MainThreadsInit();
            CreateClientHttpListener();
            GetRegisterInfo();
            CheckTALLENEXService();
            StartBackUpService(false);
            LoadExampleItems();
            LoadBackUpConfig();
            ShowCloudDiskSize(2);
            LoadBackUpInfoList();
            SetClientStateTimer();
            HideMainForm();
        }
        /// <summary>
        /// Sets up two registry entries. The first makes sure the RegisteredApplications key exists
        /// and holds a GUID under the name Freely.Application.517. The second points the Run key at
        /// this executable with the "fromservice" argument, which HideMainForm later reads. Each
        /// part swallows its own errors so that startup goes on.
        /// </summary>
        public void ReadLocalKey()
        {
            try
            {
                var regKey = WinServiceApiHelper.GetRegistryKey("SOFTWARE\\RegisteredApplications");
                if(regKey==null)
                {
                    WinServiceApiHelper.CreateRegistryKey("SOFTWARE\\RegisteredApplications");
                    regKey = WinServiceApiHelper.GetRegistryKey("SOFTWARE\\RegisteredApplications");
                }

                // GetValue returns the supplied default when the name is missing, so an absent
                // value comes back as "10087". The test below catches that case and writes a new
                // Guid in its place.
                var regValue = regKey.GetValue("Freely.Application.517", "10087");
                if(regValue==null)
                {
                    regKey.SetValue("Freely.Application.517", Guid.NewGuid());
                    regValue = regKey.GetValue("Freely.Application.517", "10087");
                }

                if (regValue.ToString()=="10087")
                {
                    regKey.SetValue("Freely.Application.517", Guid.NewGuid());
                }
            }
            catch
            {
            }

            try
            {
                var runKey = WinServiceApiHelper.GetRegistryKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
                // "10089" is the default returned when the Run value is missing. Any stored text
                // that differs from the expected command line also makes the value be written
                // again.
                var data = runKey.GetValue("TALLENEX2020", "10089");
                if (data.ToString() == "10089" || data.ToString() != AppDomain.CurrentDomain.BaseDirectory + "TALLENEX.Client.exe fromservice")
                {
                    runKey.SetValue("TALLENEX2020", "\"" + AppDomain.CurrentDomain.BaseDirectory + "TALLENEX.Client.exe\"" + " fromservice");
                }
            }
            catch {

            }
        }
        /// <summary>
        /// All the background work queued by this form runs on this pool, with at least 5 and at
        /// most 20 worker and I/O threads. This includes the registration check, the disk size
        /// request and the service notifications.
        /// </summary>
        private void MainThreadsInit()
        {
            ThreadPool.SetMinThreads(5, 5);
            ThreadPool.SetMaxThreads(20, 20);
        }
        /// <summary>
        /// Sends the stored serial number, or "NoRegister" when there is none, together with the
        /// current version number. If the server replies with state 1 and a larger number in data,
        /// the update zip is downloaded and named "{msg}_{data}.zip". For example, msg "Client" and
        /// data 1006 give Client_1006.zip, fetched from UpdateFiles under ServerApiHost with
        /// "ServiceApi/" removed. The backup service is then stopped, the updater is started and
        /// this process exits. Any failure is only logged.
        /// </summary>
        public void GetSoftVersionInfo()
        {
            try
            {
                string sn = "NoRegister";
                CusInfo cus = LiteDbHelper.GetCusInfo();
                if (cus!=null&&!string.IsNullOrEmpty(cus.SN))
                {
                    sn = cus.SN;
                }
                var json = HttpHelper.HttpWebGet(CommonHelper.ServerApiHost + "GetSoftVersionNumber?sn=" + sn + "&VersionNumber=" + CommonInfo.VersionNumber);
                ServerResult serverResult= JsonHelper.JsonToObject<ServerResult>(json);
                if (serverResult != null && serverResult.state == 1 && Convert.ToInt32(serverResult.data) > CommonInfo.VersionNumber)
                {
                    Log.WriteLog("↑↑↑↑↑↑客户端更新升级↑↑↑↑↑↑", true);
                    WebClient client = new WebClient();
                    string filename = $"{serverResult.msg}_{Convert.ToInt32(serverResult.data)}.zip";
                    client.DownloadFile(CommonHelper.ServerApiHost.Replace("ServiceApi/", "") + "UpdateFiles/" + filename, AppDomain.CurrentDomain.BaseDirectory + "TALLENEXUpdate.zip");
                    CommonHelper.StopTALLENEXService();
                    notifyIcon1.Dispose();
                    System.Diagnostics.Process.Start("TALLENEX.Update.exe");
                    Environment.Exit(Environment.ExitCode);
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("版本更新异常:" + ex.Message, false);
            }
        }
        /// <summary>
        /// Hide is posted through a worker thread and BeginInvoke, so it runs on the UI thread
        /// after Load has returned. That way the form is not shown again by the display that
        /// follows Load. It does nothing unless the first argument is "fromservice".
        /// </summary>
        private void HideMainForm()
        {
            if (MainArgs.Length > 0 && MainArgs[0] == "fromservice")
            {
                Log.WriteLog("main close", false);
                ThreadPool.QueueUserWorkItem(a =>
                {
                    this.BeginInvoke(new Action(() =>
                    {
                        this.Hide();
                    }));
                });
            }
        }
        private void panel1_MouseDown(object sender, MouseEventArgs e)
        {
            Main.ReleaseCapture();
            WinApi.PostMessage(base.Handle, Main.WM_SYSCOMMAND, SC_MOVE + HTCAPTION, 0);
        }
        /// <summary>
        /// Any close request other than a Windows shutdown is cancelled, and the form is hidden.
        /// The process keeps running in the tray, and only the exit menu item ends it.
        /// </summary>
        private void Main_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.WindowsShutDown)
            {
                e.Cancel = true;
                Hide();
            }
        }
        /// <summary>
        /// Watchdog that runs every 5 seconds on a thread-pool thread. If no process named
        /// TALLENEX.Client.State exists, it starts that executable. The timer is stopped during
        /// each check and restarted in finally, so ticks cannot overlap and the watch continues
        /// even if the start throws.
        /// </summary>
        public void SetClientStateTimer()
        {
            ClientRunStateTimer = new System.Timers.Timer();
            ClientRunStateTimer.Interval = 5000;
            ClientRunStateTimer.Enabled = true;
            ClientRunStateTimer.Elapsed += (a, b) =>
            {
                try
                {
                    ClientRunStateTimer.Stop();
                    if (Process.GetProcesses().Count(c => c.ProcessName == "TALLENEX.Client.State") == 0)
                    {
                        System.Diagnostics.Process.Start(AppDomain.CurrentDomain.BaseDirectory + "TALLENEX.Client.State.exe");
                    }
                }
                catch(Exception) {
                    
                }
                finally
                {
                    ClientRunStateTimer.Start();
                }
            };
            ClientRunStateTimer.Start();
        }
        /// <summary>
        /// The config file is optional. ServiceHost, ClientHost and ServerApiHost replace the
        /// current values only when they are present and non-empty. ShowDeleteService equal to "1"
        /// reveals the delete-service menu item. A parse error is logged, and the defaults stay in
        /// place.
        /// </summary>
        public void LoadConfigJson()
        {
            if (File.Exists(AppDomain.CurrentDomain.BaseDirectory + "TALLENEXConfig.JSON"))
            {
                try
                {
                    var json = File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "TALLENEXConfig.JSON").Trim();
                    if (!string.IsNullOrEmpty(json))
                    {
                        var dic = JsonHelper.JsonToObject<Dictionary<string, string>>(json);
                        if (dic != null)
                        {
                            if (dic.ContainsKey("ServiceHost") && !string.IsNullOrEmpty(dic["ServiceHost"]))
                            {
                                CommonHelper.ServiceHost = dic["ServiceHost"];
                            }
                            if (dic.ContainsKey("ClientHost") && !string.IsNullOrEmpty(dic["ClientHost"]))
                            {
                                CommonHelper.ClientHost = dic["ClientHost"];
                            }
                            if (dic.ContainsKey("ServerApiHost") && !string.IsNullOrEmpty(dic["ServerApiHost"]))
                            {
                                CommonHelper.ServerApiHost = dic["ServerApiHost"];
                            }
                            if (dic.ContainsKey("ShowDeleteService") && dic["ShowDeleteService"] == "1")
                            {
                                this.删除服务ToolStripMenuItem.Visible = true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteLog("客户端加载自定义配置信息异常:" + ex.Message, false);
                }
            }
        }
        /// <summary>
        /// Category 1 asks the service to start its client-state listener, and any other value asks
        /// it to stop. The request is fire-and-forget on the thread pool with a 60-second timeout,
        /// and errors are dropped.
        /// </summary>
        public void SetServiceToClientState(int category)
        {
            ThreadPool.QueueUserWorkItem(a => {
                try
                {
                    HttpHelper.HttpGet(CommonHelper.ServiceHost + "sign=" + (category == 1 ? "ClientStateListenerStart" : "ClientStateListenerStop"), 60000);
                }
                catch(Exception)
                {
           
                }
            });
        }
        #region 菜单事件区
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            this.Hide();
        }
        /// <summary>
        /// The watchdog timer is stopped before the state process is killed. Otherwise the next
        /// tick would start that process again.
        /// </summary>
        private void 退出ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("是否退出账友宝-云版？", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                if (ClientRunStateTimer != null)
                {
                    try
                    {
                        ClientRunStateTimer.Stop();
                        ClientRunStateTimer.Close();
                        Process p= Process.GetProcesses().FirstOrDefault(c => c.ProcessName == "TALLENEX.Client.State");
                        if (p!=null)
                        {
                            p.Kill();
                        }
                    }
                    catch(Exception)
                    {
                    }
                }
                // told before the exit, or the service's watchdog starts the client again
                HttpHelper.HttpGet(CommonHelper.ServiceHost + "sign=ClientStateListenerStop", 60000);
                notifyIcon1.Dispose();
                Environment.Exit(Environment.ExitCode);
            }
        }
        private void 显示ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Show();
        }

        private void notifyIcon1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.Show();
        }
        private void pictureBox5_Click(object sender, EventArgs e)
        {
            // Opens the settings menu under pictureBox5, offset 95 pixels left and 20 down from
            // its corner.
            contextMenuStrip2.Show(pictureBox5, -95, 20);
        }

        private void 设置中心ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ConfigForm config = new ConfigForm();
            config.ShowDialog();
        }
        /// <summary>
        /// Acts only if a service named TALLENEXBackUpService is installed and the user confirms.
        /// The watchdog and the state process are stopped first. Then InstallUtil from the .NET 4.0
        /// folder is run with -u on the service executable to uninstall it.
        /// </summary>
        private void 删除服务ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                int count = ServiceController.GetServices().Count(c => c.ServiceName == "TALLENEXBackUpService");
                if (count>0 && MessageBox.Show("删除服务后备份将无法执行,是否删除? 重启账友宝-云版后可重新恢复", "", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    if (ClientRunStateTimer != null)
                    {
                        try
                        {
                            ClientRunStateTimer.Stop();
                            ClientRunStateTimer.Close();
                            Process p = Process.GetProcesses().FirstOrDefault(c => c.ProcessName == "TALLENEX.Client.State");
                            if (p != null)
                            {
                                p.Kill();
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    WinServiceApiHelper.RunCmd(new List<string> { "C:\\Windows\\Microsoft.NET\\Framework\\v4.0.30319\\InstallUtil.exe \"" + AppDomain.CurrentDomain.BaseDirectory +"TALLENEX.BackUpService.exe\" -u" },false);
                    MessageBox.Show("执行完成");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("删除服务失败:" + ex.Message);
            }
        }
        private void 同步云盘列表ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoadCloudFiles();
        }

        private void 关于ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutBoxForm aboutBoxForm = new AboutBoxForm();
            aboutBoxForm.ShowDialog();
        }

        /// <summary>
        /// After the register dialog closes, the customer record is read again. An empty SN leaves
        /// everything unchanged. State 10 sets RegisterState to 1, fills the serial and end-date
        /// labels, and switches to the yellow idle icon when no backup is running. Any other state
        /// sets -3.
        /// </summary>
        private void ShowRegisterForm()
        {
            RegisterForm register = new RegisterForm();
            register.ShowDialog();
            CusInfo cus = LiteDbHelper.GetCusInfo();
            if (!string.IsNullOrEmpty(cus.SN))
            {
                if (cus.State == 10)
                {
                    RegisterState = 1;
                    label20.Text = cus.SN;
                    label_state_text.Text = "未启动";
                    label_enddate.Text = "到期日期：" + cus.SoftEndTime.Value.ToString("yyyy-MM-dd");
                    if (BackUpTaskRunState == false)
                    {
                        pic_state.Image = Resources.tallenex_status_yellow;
                        notifyIcon1.Icon = Resources.taskbar_ico_yellow;
                    }
                }
                else
                {
                    RegisterState = -3;
                }
            }
        }
        #endregion
        private void pictureBox6_Click(object sender, EventArgs e)
        {
            ShowRegisterForm();
        }
        /// <summary>
        /// Category 1 is the startup check. Category 2 also shows message boxes on failure and then
        /// calls StartRunBackTask(2) on the UI thread. The MAC address, the key from ReadCuKey and
        /// a timestamp are each RSA-encrypted and posted to GetZYBSN. The reply's state decides
        /// what happens next: "1" stores the customer fields and sets RegisterState to 1. Any other
        /// state clears the saved run state and unlocks the backup settings.
        /// </summary>
        private void GetRegisterInfo(int category = 1)
        {
            ThreadPool.QueueUserWorkItem(a =>
            {
                Convert.ToInt32(a);
                try
                {
                    CusInfo cus = LiteDbHelper.GetCusInfo();
                    string cukey = CommonHelper.ReadCuKey();
                    NameValueCollection param = new NameValueCollection();
                    string macaddress = CommonHelper.RsaEncrypt(WinServiceApiHelper.GetMacAddress());
                    param.Add("mac", macaddress);
                    param.Add("sysid", CommonHelper.RsaEncrypt(cukey));
                    string timestamp = DateHelper.GetTimeStamp();
                    param.Add("timestamp", CommonHelper.RsaEncrypt(timestamp));
                    string json = HttpHelper.HttpWebPost(CommonHelper.ServerApiHost + "GetZYBSN", param);
                    var dic = JsonHelper.JsonToObject<Dictionary<string, object>>(json);
                    // A null dictionary means the reply was empty or not valid JSON. The method
                    // returns before any state or UI change, so RegisterState keeps its earlier
                    // value.
                    if (dic == null)
                    {
                        if(category==2)
                        {
                            MessageBox.Show("服务器连接失败, 请检查网络");
                        }
                        return;
                    }
                    if (dic["state"].ToString() == "1")
                    {
                        var data_dic = dic["data"] as Dictionary<string, object>;
                        cus.AllSize = Convert.ToInt32(data_dic["TALLENEXSize"]);
                        cus.CusCode = Convert.ToString(data_dic["CusCode"].ToString());
                        cus.CusName = Convert.ToString(data_dic["CusName"].ToString());
                        cus.Linker = Convert.ToString(data_dic["Linker"].ToString());
                        cus.SN = Convert.ToString(data_dic["ZYBSN"].ToString());
                        cus.State = Convert.ToInt32(data_dic["State"]);
                        cus.S_Id = Convert.ToString(data_dic["S_Id"].ToString());
                        cus.Tel = Convert.ToString(data_dic["Tel"].ToString());
                        cus.SoftEndTime = Convert.ToDateTime(data_dic["SoftEndDate"].ToString());
                        cus.SocketIp = Convert.ToString(data_dic["SocketIp"]);
                        cus.SocketPort = Convert.ToString(data_dic["SocketPort"]);
                        cus.CuId = Convert.ToInt32(data_dic["CuId"]);
                        cus.CuOpenId = Convert.ToString(data_dic["CuOpenId"]);
                        LiteDbHelper.SaveCusInfo(cus);
                        RegisterState = 1;

                        this.Invoke(new Action(() =>
                        {
                            label20.Text = cus.SN;
                            label_enddate.Text =$"到期日期："+ data_dic["SoftEndDate"].ToString();
                        }));

                        if (category == 1)
                        {
                            BackUpConfig backUpConfig = LiteDbHelper.GetBackUpConfig();
                            BackUpTaskRunState backUpTaskRunState = LiteDbHelper.GetBackUpTaskRunState();
                            List<SqlConnConfig> sqlConfigs = LiteDbHelper.GetSqlConnConfigList();
                            // Backups resume if auto-run is configured or the last saved run state
                            // was on, and at least one SQL config is enabled. For example, with
                            // auto-run off, the saved state on and one of two configs enabled,
                            // SetBackUpParamsState(false) is called.
                            if ((backUpConfig.IsAutoRunBackUpTask || backUpTaskRunState.State) && sqlConfigs.Count(c => c.State) > 0)
                            {
                                BackUpTaskRunState = true;
                                this.SetBackUpParamsState(false);
                            }
                            else
                            {
                                if (sqlConfigs.Count > 0)
                                {
                                    label_state_text.Text = "数据库已连接";
                                    pic_state.Image = Resources.tallenex_status_yellow;
                                    notifyIcon1.Icon = Resources.taskbar_ico_yellow;
                                }
                            }
                        }
                    }
                    else
                    {
                        // -1 and -2 are stored into the customer record's State and mirrored into
                        // RegisterState, the status icon turns red, and the end-date label shows
                        // the reply's data text. -3 only sets RegisterState. Other states leave
                        // RegisterState unchanged.
                        if (dic["state"].ToString() == "-1" || dic["state"].ToString() == "-2")
                        {
                            cus.State = Convert.ToInt32(dic["state"]);
                            LiteDbHelper.SaveCusInfo(cus);
                            this.Invoke(new Action(() =>
                            {
                                pic_state.Image = Resources.tallenex_status_red;
                                if (dic["state"].ToString() == "-1")
                                {
                                    RegisterState = -1;
                                }
                                else
                                {
                                    RegisterState = -2;
                                }
                                label_enddate.Text = $"到期日期："+ dic["data"].ToString();
                            }));
                        }
                        else if (dic["state"].ToString() == "-3")
                        {
                            RegisterState = -3;
                        }

                        // The persisted run state is cleared so the next startup does not resume
                        // backups. SetBackUpParamsState(true) then re-enables the settings
                        // controls.
                        BackUpTaskRunState backUpTaskRunState = LiteDbHelper.GetBackUpTaskRunState();
                        BackUpTaskRunState = false;
                        backUpTaskRunState.State = false;
                        LiteDbHelper.SaveBackUpTaskRunState(backUpTaskRunState);

                        this.Invoke(new Action(() =>
                        {
                            SetBackUpParamsState(true);
                        }));
                    }

                    if (category == 2)
                    {
                        this.Invoke(new Action(() =>
                        {
                            StartRunBackTask(2);
                        }));
                    }

                    // When registration holds at this point, the service is asked to fetch its own
                    // registration information as well.
                    if (RegisterState == 1)
                    {
                        HttpHelper.HttpGet(CommonHelper.ServiceHost + "sign=GetRegisterInfo", 60 * 1000);
                    }
                }
                catch (Exception ex)
                {
                    // Any exception, including a missing key in the reply, marks the registration
                    // as unknown with -4 and is logged.
                    RegisterState = -4;
                    if (category == 2)
                    {
                        MessageBox.Show("验证注册信息异常");
                    }
                    Log.WriteLog("获取注册信息异常:" + ex.Message, false);
                }
            }, category);
        }

        /// <summary>
        /// 显示云盘容量大小
        /// </summary>
        /// <param name="category"></param>
        public void ShowCloudDiskSize(int category = 1)
        {
            // Category 1 reads the stored customer record and shows its capacity and remaining
            // space. LastSize is divided by 1024, so a LastSize of 2560 shows as "2.50"G. Any
            // other category, such as the 2 that Init passes, only asks the service to send
            // GetCloudDiskSize.
            if (category == 1)
            {
                ThreadPool.QueueUserWorkItem(a =>
                {
                    this.Invoke(new Action(() =>
                    {
                        CusInfo cus = LiteDbHelper.GetCusInfo();
                        label21.Text = $"容量：{cus.AllSize}G  剩余：{(cus.LastSize / (1.0 * 1024)).ToString("0.00")}G";
                    }));
                });
                return;
            }

            ThreadPool.QueueUserWorkItem(a =>
            {
                HttpHelper.HttpGet(CommonHelper.ServiceHost + "sign=GetCloudDiskSize", 60 * 1000);
            });
        }
        /// <summary>
        /// The grid lists only enabled connection configs. When no configs are stored at all,
        /// entries are loaded from the SQL data source instead, and a registered client shows the
        /// yellow "database not connected" status. If any config exists, even a disabled one, the
        /// database combo box is filled.
        /// </summary>
        private void LoadExampleItems()
        {
            List<SqlConnConfig> sqlConfigs = LiteDbHelper.GetSqlConnConfigList();
            this.SelectExamples = sqlConfigs.Where(c => c.State).ToList();
            this.gridList1.DataSource = this.SelectExamples;
            this.gridList1.DataBind();
            if (sqlConfigs.Count == 0)
            {
                LoadExampleFromSqlDataSource();
                if (RegisterState == 1)
                {
                    label_state_text.Text = "数据库未连接";
                    pic_state.Image = Resources.tallenex_status_yellow;
                    notifyIcon1.Icon = Resources.taskbar_ico_yellow;
                }
            }
            else
            {
                InitDbCombox();
            }
        }
    }
}
