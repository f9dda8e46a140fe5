/*
 * Schedules database backups, optionally compresses the backup files, uploads them to an OSS
 * bucket, and reports each step to a remote API, a TCP socket server and a local desktop client.
 * OnStart begins the socket connection loop; Init then loads configuration, starts a local HTTP
 * listener, checks registration and, when registered, works off pending compression and uploads
 * and re-arms the backup timer. Each timer run saves one BackUpInfo record per database in the
 * store behind LiteDbHelper. ZipBackUpFile and PutFileToOSS then query that store for their work,
 * and their state flags make a call return early while a run is active. RegisterState, refreshed
 * by GetRegisterInfo, gates backups, socket commands and startup work.
 */
using Aliyun.OSS;
using BRIVEVEL.Utility.Library;
using BRIVEVEL.Utility.WinForm.Library;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using TALLENEX.Client.Logic;
using TALLENEX.Logic;
using Library = BRIVEVEL.Utility.Library;

namespace TALLENEX.BackUpService
{
    /// <summary>
    /// One instance is shared by the timer threads, thread-pool work items, the socket receive
    /// callback and the HTTP listener callback. All of them read and write the same RegisterState,
    /// ZipTaskState, OSSPutTaskState, timers and socket fields.
    /// </summary>
    public class WinService : ServiceBase
    {
        /// <summary>
        /// Container created empty by InitializeComponent and released in Dispose when disposing.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public WinService()
        {
            this.InitializeComponent();
        }


        /// <summary>
        /// 服务接收http对象
        /// </summary>
        private HttpListener ServiceHttpListener { get; set; }
        /// <summary>
        /// 客户端进程检测时间
        /// </summary>
        private System.Timers.Timer ClientStateTimer { get; set; }
        /// <summary>
        /// 备份任务定时器
        /// </summary>
        private System.Timers.Timer BackUpTaskTimer { get; set; }
        /// <summary>
        /// 程序是否注册 1 正常 -1 无返回 -2 到期 -3 未注册 -4 获取异常
        /// </summary>
        public int RegisterState { get; set; }
        /// <summary>
        /// 上传oss 任务标记 0未开始 10执行中
        /// </summary>
        public int OSSPutTaskState { get; set; }
        /// <summary>
        /// 文件追加压缩 任务标记 0 未开始10 执行中
        /// </summary>
        public int ZipTaskState { get; set; }

        /// <summary>
        /// socket客户端
        /// </summary>
        private Socket ClientSocket { get; set; }

        /// <summary>
        /// socket链接成功后是否发送过注册消息
        /// </summary>
        private bool IsSendRegisterMessage { get; set; }
        /// <summary>
        /// 是否发送过运行状态消息
        /// </summary>
        private bool IsSendRunStateMessage { get; set; }

        protected override void OnStart(string[] args)
        {
            Log.WriteLog("=========服务启动=========", true);
            //启动socket客户端
            this.CreateSocketTask();
            // CreateSocketTask starts before Init. Its loop polls every 5 s while RegisterState is
            // not 1, so the socket connects only after the GetRegisterInfo call inside Init
            // reports a valid registration.
            this.Init();
        }

        protected override void OnStop()
        {
            Log.WriteLog("========服务停止========", true);
            //停止服务的时候先不做任何操作，解决误停服务的问题
            base.OnStop();
        }
        /// <summary>
        /// Only logs and defers to the base class; the backup timer, watchdog timer, listener and
        /// socket are left as they are.
        /// </summary>
        protected override void OnShutdown()
        {
            Log.WriteLog("========系统关闭========", true);
            base.OnShutdown();
        }

        public void Init()
        {
            // LoadCustomConfig must come first, because the ServiceHost, ClientHost and
            // ServerApiHost values it may override are used by the listener, the registration post
            // and every client and server request that follows.
            this.LoadCustomConfig();
            //预先设置线程池数量
            this.ServiceThreadsInit();
            //开启服务角色http监听
            this.CreateServerHttpListener();
            //检查注册状态
            this.GetRegisterInfo();
            // OpenTALLENEXClient only queues its check on the pool, so Init continues at once
            // without waiting for the client process to start.
            this.OpenTALLENEXClient();
            // Pending work left from an earlier run is picked up only when registered. Compression
            // runs before upload in one background task, because ZipBackUpFile itself calls
            // PutFileToOSS when files are ready.
            if (this.RegisterState == 1)
            {
                //检查文件是否需要压缩，或者上传至阿里云

                Task t = new Task(() =>
                {
                    this.ZipBackUpFile();
                    // If ZipBackUpFile already ran an upload pass, OSSPutTaskState is back at 0 by
                    // now, so this call queries the store again and uploads whatever is still
                    // waiting.
                    this.PutFileToOSS();
                });
                t.Start();
            }
            //清理日志文件
            this.ClearTALLENEXLogs();
            // Re-arms the backup timer after a restart when auto-run is configured or the
            // persisted run flag shows the scheduler was running.
            this.BeginCheckBackupRunState();
            // Runs in its own task and does nothing once the bucket details have been accepted by
            // the server.
            this.SendBucketInfoToServer();

        }

        /// <summary>
        /// 加载自定义配置
        /// </summary>
        public void LoadCustomConfig()
        {
            // Reads TALLENEXConfig.JSON from the executable's directory as a flat string-to-string
            // JSON object. Each of the three host keys replaces CommonHelper's current value only
            // when it is present and non-empty. A missing file, an empty file, a null parse result
            // or an absent key leaves the value unchanged. A parse error is only logged, and
            // because it happens before any assignment, nothing is overridden in that case.
            try
            {
                string filepath = AppDomain.CurrentDomain.BaseDirectory + "TALLENEXConfig.JSON";
                if (File.Exists(filepath))
                {
                    string jsonstr = File.ReadAllText(filepath).Trim();
                    if (!string.IsNullOrEmpty(jsonstr))
                    {
                        Dictionary<string, string> configdic = Library.JsonHelper.JsonToObject<Dictionary<string, string>>(jsonstr);
                        if (configdic != null)
                        {
                            if (configdic.ContainsKey("ServiceHost") && !string.IsNullOrEmpty(configdic["ServiceHost"]))
                            {
                                CommonHelper.ServiceHost = configdic["ServiceHost"];
                            }
                            if (configdic.ContainsKey("ClientHost") && !string.IsNullOrEmpty(configdic["ClientHost"]))
                            {
                                CommonHelper.ClientHost = configdic["ClientHost"];
                            }
                            if (configdic.ContainsKey("ServerApiHost") && !string.IsNullOrEmpty(configdic["ServerApiHost"]))
                            {
                                CommonHelper.ServerApiHost = configdic["ServerApiHost"];
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("服务加载自定义配置信息异常:" + ex.Message);
            }
        }

        #region 进程执行方法

        /// <summary>
        /// 线程池响应数量设置
        /// </summary>
        private void ServiceThreadsInit()
        {
            //线程池有足够的线程来几乎立刻处理每个任务
            ThreadPool.SetMinThreads(5, 5);
            //预留物理资源给其他任务
            ThreadPool.SetMaxThreads(20, 20);
        }

        /// <summary>
        /// 获取注册信息
        /// </summary>
        /// <returns></returns>
        private void GetRegisterInfo()
        {
            // Posts the RSA-encrypted MAC address, system key and timestamp to the GetZYBSN
            // endpoint and maps the reply's "state" field to RegisterState. A null parse result
            // gives -1; "-1" or "-2" gives -2; "-3" gives -3; any other value gives 1. Any
            // exception gives -4, including a failed request or a reply with no "state" key.
            try
            {
                // Loaded before the request only so that the server's code can be written back
                // into the stored record in the "-1"/"-2" branch.
                CusInfo cusinfo = LiteDbHelper.GetCusInfo();

                string syskey = CommonHelper.ReadCuKey();
                var nvc = new NameValueCollection();
                //账友宝-云版设备网卡
                string mac = CommonHelper.RsaEncrypt(WinServiceApiHelper.GetMacAddress());
                nvc.Add("mac", mac);
                //账友宝-云版系统内码
                nvc.Add("sysid", CommonHelper.RsaEncrypt(syskey));
                //时间戳标识
                var timestamp = Library.DateHelper.GetTimeStamp();
                nvc.Add("timestamp", CommonHelper.RsaEncrypt(timestamp));
                string result = Library.HttpHelper.HttpWebPost(CommonHelper.ServerApiHost + "GetZYBSN", nvc);
                Dictionary<string, object> jsonobj = Library.JsonHelper.JsonToObject<Dictionary<string, object>>(result);
                if (jsonobj == null)
                {
                    this.RegisterState = -1;
                    return;
                }
                // Both server codes collapse to -2, the value the timer handler treats as expired.
                // The exact code the server sent survives only in CusInfo.State.
                if (jsonobj["state"].ToString() == "-1" || jsonobj["state"].ToString() == "-2")
                {

                    cusinfo.State = Convert.ToInt32(jsonobj["state"]);
                    LiteDbHelper.SaveCusInfo(cusinfo);
                    this.RegisterState = -2;
                }
                else if (jsonobj["state"].ToString() == "-3")
                {
                    this.RegisterState = -3;
                }
                else
                {
                    this.RegisterState = 1;
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("服务获取注册信息失败:" + ex.Message);
                this.RegisterState = -4;
            }
        }

        /// <summary>
        /// 服务开始执行时 检查备份任务执行状态已经运行 开启前台客户端
        /// fromcategory来源为0开机自动启动，为2Socket启动
        /// </summary>
        public void BeginCheckBackupRunState(int fromcategory=0)
        {
            // Does nothing unless RegisterState is 1 and GetSqlConnConfigList(true) returns at
            // least one connection config.
            var sqlConnConfigs = LiteDbHelper.GetSqlConnConfigList(true);
            if (this.RegisterState == 1 && sqlConnConfigs.Count > 0)
            {
                var backupconfig = LiteDbHelper.GetBackUpConfig();
                var runstate = LiteDbHelper.GetBackUpTaskRunState();
                // Any one condition starts the timer: the auto-run setting, the persisted run flag
                // saved by an earlier RunBackUpTask, or fromcategory 2 from a socket command.
                if (backupconfig.IsAutoRunBackUpTask || runstate.State ||fromcategory==2)
                {
                   
                        // The log records only the first enabled schedule mode, checked in the
                        // order day, week, month, interval. The timer handler and
                        // UpdateNextBackUpTime check the modes in that same order.
                        string log = "服务开机启动备份:";
                        if (backupconfig.R_Day)
                        {
                            log += ",备份方式:1,时间:" + backupconfig.R_Day_Hour + "时" + backupconfig.R_Day_Minute + "分";
                        }
                        else if (backupconfig.R_Week)
                        {
                            log += ",备份方式:2,星期:";
                            if (backupconfig.R_Week_Day1)
                            {
                                log += "周1,";
                            }
                            if (backupconfig.R_Week_Day2)
                            {
                                log += "周2,";
                            }
                            if (backupconfig.R_Week_Day3)
                            {
                                log += "周3,";
                            }
                            if (backupconfig.R_Week_Day4)
                            {
                                log += "周4,";
                            }
                            if (backupconfig.R_Week_Day5)
                            {
                                log += "周5,";
                            }
                            if (backupconfig.R_Week_Day6)
                            {
                                log += "周6,";
                            }
                            if (backupconfig.R_Week_Day7)
                            {
                                log += "周7,";
                            }
                            log += ",备份方式:2,时间:" + backupconfig.R_Week_Hour + "时" + backupconfig.R_Week_Minute + "分";

                        }
                        else if (backupconfig.R_Month)
                        {
                            log += ",备份方式:3,时间:" + backupconfig.R_Month_Day + "日" + backupconfig.R_Month_Hour + "时" + backupconfig.R_Month_Minute + "分";
                        }
                        else if (backupconfig.R_Interval)
                        {
                            log += ",备份方式:4,时间:" + backupconfig.R_Interval_Hour + "时" + backupconfig.R_Interval_Minute + "分";
                        }
                        log += ",清理方式:" + backupconfig.ClearCatetory + ",清理天数:" + backupconfig.ClearDay;
                        log += ",微信提醒:" + backupconfig.WeChatRemind.ToString();
                    switch (fromcategory)
                    {
                        case 0: log += ",操作来源:开启启动";break;
                        case 2: log += ",操作来源:Socket远程操作";break;
                        default:log += ",操作来源不明确";break;

                    }
                        Log.WriteLog(log, true);
                        // The already-loaded run state is passed on, so RunBackUpTask sets State
                        // true on this object and saves it rather than reading the record again.
                        this.RunBackUpTask(runstate);
                    
                }
            }
        }

        /// <summary>
        /// 启动前台客户端
        /// </summary>
        private void OpenTALLENEXClient()
        {
            // The process check runs on a pool thread. The client executable in the service's base
            // directory is started with the "fromservice" argument only when no process with the
            // client's name is running.
            ThreadPool.QueueUserWorkItem(a =>
            {
                if (Process.GetProcesses().Count(c => c.ProcessName == "TALLENEX.Client") == 0)
                {
                    string clientpath = System.AppDomain.CurrentDomain.BaseDirectory + "TALLENEX.Client.exe";
                    WinServiceApiHelper.CreateProcess("TALLENEX.Client.exe fromservice", clientpath);
                }
            }
            );
        }


        /// <summary>
        /// 开启客户端监听
        /// </summary>
        public void ClientStateListenerStart()
        {
            // Each call stops and closes any previous watchdog timer before creating a new one, so
            // repeated HTTP requests leave a single watchdog. With the 5000 ms interval, a client
            // that exits is started again within about five seconds.
            try
            {
                if (ClientStateTimer != null)
                {
                    ClientStateTimer.Stop();
                    ClientStateTimer.Close();
                }
                ClientStateTimer = new System.Timers.Timer();
                ClientStateTimer.Interval = 5000;
                // Elapsed runs on a pool thread and catches its own exceptions, so a failed launch
                // is logged and the next tick simply tries again.
                ClientStateTimer.Elapsed += (object sender, ElapsedEventArgs e) =>
                {
                    try
                    {
                        if (Process.GetProcesses().Count(c => c.ProcessName == "TALLENEX.Client") == 0)
                        {
                            string clientpath = System.AppDomain.CurrentDomain.BaseDirectory + "TALLENEX.Client.exe";
                            WinServiceApiHelper.CreateProcess("TALLENEX.Client.exe fromservice", clientpath);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.WriteLog("执行前台客户端监听异常:" + ex.Message);
                    }

                };
                ClientStateTimer.Start();
            }
            catch (Exception ex)
            {
                Log.WriteLog("开启前台客户端监听异常:" + ex.Message);
            }

        }
        /// <summary>
        /// 关闭参客户端监听
        /// </summary>
        public void ClientStateListenerStop()
        {
            // Stops and closes the watchdog; the field keeps the closed timer until the next
            // ClientStateListenerStart replaces it.
            try
            {
                if (ClientStateTimer != null)
                {
                    ClientStateTimer.Stop();
                    ClientStateTimer.Close();
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("停止前台客户端监听异常:" + ex.Message);
            }
        }

        /// <summary>
        /// 获取云盘容量信息
        /// </summary>
        private void GetCloudDiskSize()
        {
            // Runs on a pool thread. It lists every object whose name starts with the stored SN
            // plus "_", which is the prefix the timer handler gives each OSSName, so only this
            // device's backups count as used space.
            ThreadPool.QueueUserWorkItem((object a) =>
            {
                try
                {
                    var okey = CommonHelper.OKey;
                    var osecret = CommonHelper.OSecret;

                    var cusinfo = LiteDbHelper.GetCusInfo();
                    //MB  //无法实时获取注意时间差
                    var backupconfig = LiteDbHelper.GetBackUpConfig();
                    // Bytes become MB, are rounded by Convert.ToInt64, and 1 is added. For
                    // example, 3,435,973,837 bytes is 3276.8 MB, which rounds to 3277 and is
                    // stored as 3278.
                    var cloudsize = Convert.ToInt64(OSSHelper.GetListObjectAll(backupconfig.EndPointHost, backupconfig.BucketName, okey, osecret, cusinfo.SN + "_").Sum(c => c.Size) / 1024.0 / 1024.0) + 1;
                    // AllSize times 1024 is in the same MB units as cloudsize. For example,
                    // AllSize 10 with 3278 MB used leaves LastSize at 10240 − 3278 = 6962.
                    cusinfo.LastSize = cusinfo.AllSize * 1024 - cloudsize;
                    LiteDbHelper.SaveCusInfo(cusinfo);
                    // The client is asked to reread the figure. An unreachable client, like any
                    // other failure in this work item, is only logged.
                    HttpHelper.HttpGet(CommonHelper.ClientHost + "sign=ShowCloudDiskSize");
                }
                catch (Exception ex)
                {
                    Log.WriteLog("获取云盘空间容量异常:" + ex.Message);
                }
            });

        }

        /// <summary>
        /// 开启备份任务
        /// </summary>
        public string RunBackUpTask(BackUpTaskRunState run_state = null)
        {
            // Any existing timer is stopped and closed first, so a repeated call does not leave
            // two timers both firing the handler.
            try
            {
                if (this.BackUpTaskTimer != null)
                {
                    this.BackUpTaskTimer.Stop();
                    this.BackUpTaskTimer.Close();
                }

                this.BackUpTaskTimer = new System.Timers.Timer();
                // Interval mode gets a short 15 s first tick, which the handler recognizes and
                // replaces with the configured period. The other modes poll every 30 s and compare
                // the clock with the configured minute.
                if (LiteDbHelper.GetBackUpConfig().R_Interval)
                {
                    this.BackUpTaskTimer.Interval = 15000;
                }
                else
                {
                    this.BackUpTaskTimer.Interval = 30000;
                }
                this.BackUpTaskTimer.Elapsed += new ElapsedEventHandler(this.BackUpTaskTimer_Elapsed);
                // The next-backup record and its BackUpId must exist before the first tick,
                // because the handler reads them. Calling UpdateNextBackUpTime before Start
                // guarantees that.
                this.UpdateNextBackUpTime();
                this.BackUpTaskTimer.Start();
                this.GetCloudDiskSize();
                // The persisted flag saved as true here is what lets BeginCheckBackupRunState
                // restart the timer after a service restart. When no run state is passed in, the
                // stored one is loaded.
                if (run_state == null)
                {
                    run_state = LiteDbHelper.GetBackUpTaskRunState();
                }
                run_state.State = true;
                LiteDbHelper.SaveBackUpTaskRunState(run_state);
                // Socket state 1 tells the server the scheduler is armed. The returned "ok" or
                // exception message becomes the HTTP response body when called from the listener.
                this.SendRunStateToSocket(1);
                Log.WriteLog("---------启动备份---------", true);
                return "ok";
            }
            catch (Exception ex)
            {
                Log.WriteLog("开启循环备份任务异常:" + ex.Message);
                return ex.Message;
            }

        }
        /// <summary>
        /// Stops the scheduler, clears the persisted run flag and tells the API server and socket
        /// server. It returns "ok" or the exception message for the HTTP caller.
        /// </summary>
        private string StopBackUpTask()
        {
            try
            {
                if (this.BackUpTaskTimer != null)
                {
                    this.BackUpTaskTimer.Stop();
                    this.BackUpTaskTimer.Close();
                }
                var nexttime = LiteDbHelper.GetNextBackUpTime();
                if (nexttime != null)
                {
                    // Moving the stored time to yesterday makes it earlier than now. The next
                    // UpdateNextBackUpTime therefore treats it as expired and issues a new
                    // BackUpId and time instead of reusing this slot.
                    nexttime.BackUpTime = DateTime.Today.AddDays(-1);
                    LiteDbHelper.SaveNextBackUpTime(nexttime);
                }
                var run_state = LiteDbHelper.GetBackUpTaskRunState();
                // With the persisted flag false, BeginCheckBackupRunState restarts the timer on
                // the next service start only if auto-run is configured.
                run_state.State = false;
                LiteDbHelper.SaveBackUpTaskRunState(run_state);
                // The cancel report reads the stored record, whose BackUpId was kept above, so the
                // server is told that slot was cancelled. Socket state 0 then marks the scheduler
                // as stopped.
                this.SendCancelBackUpInfoToServer();
                this.SendRunStateToSocket(0);
                Log.WriteLog("---------停止备份---------", true);
                return "ok";
            }
            catch (Exception ex)
            {
                Log.WriteLog("停止循环备份任务异常:" + ex.Message);
                return ex.Message;
            }
        }
        /// <summary>
        /// Stops the timer on entry, so a long backup cannot overlap the next tick. Every exit,
        /// including the early returns when the time does not match, passes through finally, which
        /// starts the timer again.
        /// </summary>
        private void BackUpTaskTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            //防止备份过程中再次备份，备份过程中不会执行备份的定时,执行完后重新开启定时器
            this.BackUpTaskTimer.Stop();
            try
            {
                DateTime now = DateTime.Now;
                BackUpConfig backupconfig = LiteDbHelper.GetBackUpConfig();
                // Day, week and month modes return unless the current hour and minute equal the
                // configured ones. For example, a daily 02:30 setting with 30 s ticks matches on
                // one or two ticks during that minute.
                if (backupconfig.R_Day)
                {
                    if (!(backupconfig.R_Day_Hour == now.Hour && backupconfig.R_Day_Minute == now.Minute))
                    {
                        return;
                    }
                    else
                    {
                        // After a match, the 35 s sleep plus the 30 s interval that restarts only
                        // in finally puts the next tick at least 65 s later. That is outside the
                        // matched minute, so one configured minute cannot start two backups.
                        Thread.Sleep(35000);
                    }

                }
                else if (backupconfig.R_Week)
                {
                    bool flag = false;
                    // Monday maps to R_Week_Day1 and so on through Sunday to R_Week_Day7; the
                    // day's flag and the hour and minute must all match.
                    switch (now.DayOfWeek)
                    {
                        case DayOfWeek.Monday: flag = backupconfig.R_Week_Day1; break;
                        case DayOfWeek.Tuesday: flag = backupconfig.R_Week_Day2; break;
                        case DayOfWeek.Wednesday: flag = backupconfig.R_Week_Day3; break;
                        case DayOfWeek.Thursday: flag = backupconfig.R_Week_Day4; break;
                        case DayOfWeek.Friday: flag = backupconfig.R_Week_Day5; break;
                        case DayOfWeek.Saturday: flag = backupconfig.R_Week_Day6; break;
                        case DayOfWeek.Sunday: flag = backupconfig.R_Week_Day7; break;
                    }
                    if (!flag || !(backupconfig.R_Week_Hour == now.Hour && backupconfig.R_Week_Minute == now.Minute))
                    {
                        return;
                    }
                    else
                    {
                        Thread.Sleep(35000);
                    }
                }
                else if (backupconfig.R_Month)
                {
                    // Month mode requires the day of month, hour and minute all to equal the
                    // configured values.
                    if (!(backupconfig.R_Month_Day == now.Day && backupconfig.R_Month_Hour == now.Hour && backupconfig.R_Month_Minute == now.Minute))
                    {
                        return;
                    }
                    else
                    {
                        Thread.Sleep(35000);
                    }
                }
                else if (this.BackUpTaskTimer.Interval == 15000)
                {
                    this.BackUpTaskTimer.Interval = (backupconfig.R_Interval_Hour * 3600 + backupconfig.R_Interval_Minute * 60) * 1000;
                }
                // Socket state 2 marks a backup in progress. Both the normal end and the catch
                // send 1 again.
                this.SendRunStateToSocket(2);
                Log.WriteLog("*********执行备份********", true);
                this.SendBackUpTaskRunToServer();
                // The record is read before UpdateNextBackUpTime replaces it. This run's
                // BackUpInfo records therefore carry the BackUpId of the slot that just came due,
                // while the update issues the id for the following slot.
                var nextbacktime = LiteDbHelper.GetNextBackUpTime();
                this.UpdateNextBackUpTime();
                //加载数据库配置
                var sqlconnconfigs = LiteDbHelper.GetSqlConnConfigList(true);
                // With no connection config, the run ends after a log entry and a reminder. The
                // schedule has already moved on to the next slot.
                if (sqlconnconfigs.Count == 0)
                {
                    Log.WriteLog("备份时检查数据库状态:数据库未连接",true);
                    this.SendWechatMsg("您的账友宝-云版在" + now.ToString("yyyy-MM-dd HH:mm") + "备份时数据库参数未设置", 2, "", "", nextbacktime.BackUpId.ToString(), nextbacktime.BackUpTime, "数据库参数未设置");
                    return;
                }
                else
                {

                    Log.WriteLog("备份时检查数据库状态:ok", true);
                }
                //重新检查是否注册
                this.GetRegisterInfo();
                if (this.RegisterState == -2 || this.RegisterState == -3)
                {
                    Log.WriteLog("备份时注册状态检查:失败[" + this.RegisterState + "]", true);
                    this.ClientShowMsgBox((this.RegisterState == -2) ? "您的账友宝-云版服务已到期" : "您的账友宝-云版未注册");
                    this.StopBackUpTask();
                    //发消息给前台，如果客户端服务均为未开启则都不发送消息
                    if (HttpHelper.HttpGet(CommonHelper.ClientHost + "sign=GetTime").StartsWith(DateTime.Today.Year + "-"))
                    {
                        HttpHelper.HttpGet(CommonHelper.ClientHost + "sign=StopBackUpTaskRun");
                        HttpHelper.HttpGet(CommonHelper.ClientHost + "sign=ServiceSetClientState");
                    }

                    return;
                }
                this.ClientShowNotify("账友宝-云版正在备份", "　");
                var dbinfos = LiteDbHelper.GetDbInfoList();
                var cusinfo = LiteDbHelper.GetCusInfo();

                // Databases are backed up one at a time on this timer thread. Each instance's
                // database list comes from MSSQLHelper.GetMSDBList.
                foreach (var sqlconnconfig in sqlconnconfigs)
                {
                    foreach (var dbname in MSSQLHelper.GetMSDBList(sqlconnconfig.ExampleName))
                    {
                        //检查备份临时目录大小
                        var flag = this.CheckBackUpTempSize(nextbacktime.BackUpId);
                        // Before each database, this thread waits in 5 s steps until
                        // CheckBackUpTempSize allows another file. Compression and upload run on
                        // other threads and move records out of the counted states, which
                        // eventually lets the loop continue.
                        if (!flag)
                        {
                            while (!flag)
                            {
                                //每隔5秒检查一次
                                Thread.Sleep(5000);
                                flag = CheckBackUpTempSize(nextbacktime.BackUpId);
                            }
                        }

                        // Spaces are removed from the database name and a 14-digit local timestamp
                        // appended. For example, database "A B" becomes "AB_<timestamp>.tallenex"
                        // locally and "<SN>_AB_<timestamp>.tallenex" as the object name, the
                        // prefix GetCloudDiskSize lists by.
                        var backupname = dbname.Replace(" ", "") + "_" + DateTime.Now.ToString("yyyyMMddHHmmss");
                        BackUpInfo backupinfo = new BackUpInfo();
                        backupinfo.BackUpId = nextbacktime.BackUpId;
                        backupinfo.BackUpName = backupname + ".tallenex";
                        backupinfo.BackUpTime = DateTime.Now;
                        backupinfo.OSSName = $"{cusinfo.SN}_{backupname}.tallenex";
                        backupinfo.CreateTime = DateTime.Now;
                        backupinfo.IsZipBackUpFile = backupconfig.IsCompressBackUpFile;
                        backupinfo.ExampleName = sqlconnconfig.ExampleName;
                        backupinfo.DbName = dbname;
                        backupinfo.EndPointHost = backupconfig.EndPointHost;
                        backupinfo.BucketName = backupconfig.BucketName;
                        backupinfo.id = Guid.NewGuid();
                        // State 0 marks a record that is not yet compressed or uploaded.
                        // CheckBackUpTempSize counts it, and state 3, as still occupying local
                        // space.
                        backupinfo.State = 0;
                        // Category 1 reports the start of this database with a timestamp. Later
                        // reports for the same database use 2 for a finished backup and 3 for a
                        // failed one.
                        this.SendDbBackUpResultToServer(backupinfo.BackUpId, sqlconnconfig.ExampleName, dbname, 1, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));//备份开始发送
                        string dbstatus = MSSQLHelper.GetDbStatus(backupinfo.DbName, backupinfo.ExampleName);
                        // An offline database is skipped with continue. No record is saved, and
                        // the server gets only the start report for it.
                        if (dbstatus.StartsWith("OFFLINE"))
                        {
                            continue;
                        }
                        string result = MSSQLHelper.BackUpDB(backupconfig.BackUpPath, dbname, backupinfo.BackUpName, sqlconnconfig.ExampleName);
                        Log.WriteLog("备份账套:" + dbname + "," + result, true);
                        if (result == "ok")
                        {
                            // Log shrinking is queued on the pool, so the next database does not
                            // wait for it.
                            this.ShrinkageDbLog(backupinfo.DbName, backupinfo.ExampleName);
                            // BackUpPath is joined directly to the file name, with no separator
                            // added.
                            backupinfo.BackUpFilePath = backupconfig.BackUpPath + backupinfo.BackUpName;
                            backupinfo.UpdateTime = DateTime.Now;
                            this.SendDbBackUpResultToServer(backupinfo.BackUpId, sqlconnconfig.ExampleName, dbname, 2, "");
                            //获取文件大小 转为整数数字
                            try
                            {
                                //MB
                                System.IO.FileInfo fi = new System.IO.FileInfo(backupinfo.BackUpFilePath);
                                // Size in MB. An exact multiple of 1 MB is divided exactly, so
                                // 5,242,880 bytes gives 5. Otherwise the MB value is rounded by
                                // Convert.ToInt64 and 1 added: 5,300,000 bytes is about 5.05 MB,
                                // rounds to 5 and is stored as 6. An IO error leaves the field
                                // unchanged.
                                if (fi.Length % 1024 % 1024 == 0)
                                {
                                    backupinfo.OSSFileLength = fi.Length / 1024 / 1024;
                                }
                                else
                                {
                                    backupinfo.OSSFileLength = Convert.ToInt64(fi.Length / 1024.0 / 1024.0) + 1;
                                }


                            }
                            catch (Exception)
                            {
                            }

                            // The record must be saved before a worker is triggered, because
                            // ZipBackUpFile and PutFileToOSS find their work by querying the
                            // store, not from this object.
                            LiteDbHelper.SaveBackUpInfo(backupinfo);
                            // A worker is started per file, so compression or upload of one
                            // database overlaps the backup of the next. When the flag shows a
                            // worker already running, that worker's re-query loop picks the new
                            // record up instead.
                            if (backupconfig.IsCompressBackUpFile && this.ZipTaskState == 0)
                            {
                                //开启压缩文件任务
                                ThreadPool.QueueUserWorkItem((object a) =>
                                {
                                    this.ZipBackUpFile();
                                }
                                );
                            }
                            else
                            {
                                if (this.OSSPutTaskState == 0)
                                {
                                    //开启任务
                                    ThreadPool.QueueUserWorkItem((object a) =>
                                    {
                                        this.PutFileToOSS();
                                    }
                                    );
                                }
                            }
                        }
                        else
                        {
                            // A failed backup is saved with State -1 and the BackUpDB result as
                            // FailReason, reported with category 3, and sent as a failure
                            // reminder. No file is queued for compression or upload.
                            backupinfo.FailReason = result;
                            backupinfo.State = -1;
                            //备份失败
                            this.SendDbBackUpResultToServer(backupinfo.BackUpId, sqlconnconfig.ExampleName, dbname, 3, result);
                            this.SendWechatMsg("您的账友宝-云版在" + now.ToString("yyyy-MM-dd HH:mm") + "备份账套【" + backupinfo.DbName + "】失败", 2, sqlconnconfig.ExampleName, backupinfo.DbName, backupinfo.BackUpId.ToString(), backupinfo.BackUpTime, result);
                            backupinfo.UpdateTime = DateTime.Now;
                            LiteDbHelper.SaveBackUpInfo(backupinfo);
                        }
                    }
                }
                // The workers are triggered once more after all databases. This covers records
                // saved while every per-file trigger found a worker busy.
                if (backupconfig.IsCompressBackUpFile && this.ZipTaskState == 0)
                {
                    //开启压缩文件任务
                    ThreadPool.QueueUserWorkItem((object a) =>
                   {
                        this.ZipBackUpFile();
                   }
                    );

                }
                else
                {
                    if (this.OSSPutTaskState == 0)
                    {
                        //开启任务
                        ThreadPool.QueueUserWorkItem((object a) =>
                       {
                            this.PutFileToOSS();
                       }
                        );
                    }
                }
                // Normal end: the client's bubble is hidden and socket state 1 reports the
                // scheduler as armed again.
                this.ClientHideNotify();
                this.SendRunStateToSocket(1);
            }
            catch (Exception ex)
            {
                // On an exception the same socket state and bubble cleanup run, so the server and
                // client do not stay in the backing-up state.
                this.SendRunStateToSocket(1);
                Log.WriteLog("备份任务执行异常:" + ex.Message);
                this.ClientHideNotify();
                return;
            }
            finally
            {
                this.BackUpTaskTimer.Start();
            }

        }
        /// <summary>
        /// 检查备份临时目录能存放2G文件，不能则返回flase
        /// </summary>
        /// <param name="backupid"></param>
        /// <returns></returns>
        public bool CheckBackUpTempSize(Guid backupid)
        {
            // Sums OSSFileLength, in MB, over this BackUpId's records in state 0 and state 3.
            // Another backup is allowed while the total is under 2048 MB: for example, 1500 + 600
            // = 2100 returns false. No matching records returns true. A store error returns false,
            // which keeps the caller waiting.
            try
            {
                //当任务状态为0 、3 的也算存在，包括备份中的任务
                var unfinishedBackUpInfoList = LiteDbHelper.GetBackUpInfoListByBackUpId(backupid, 0);
                var zippedBackUpInfoList = LiteDbHelper.GetBackUpInfoListByBackUpId(backupid, 3);
                unfinishedBackUpInfoList.AddRange(zippedBackUpInfoList);
                if (unfinishedBackUpInfoList.Count == 0)
                {
                    return true;
                }


                if (unfinishedBackUpInfoList.Sum(c => c.OSSFileLength) < (1024 * 2))
                {
                    return true;
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 收缩数据库日志
        /// </summary>
        public void ShrinkageDbLog(string dbname,string examplename)
        {
            // The database and instance names travel as the pool work item's state object and are
            // read back from the array, with [0] the database and [1] the instance. Success and
            // failure are only logged.
            ThreadPool.QueueUserWorkItem((object a) =>
            {
                try
                {
                    string[] _params = a as string[];
                    var result= MSSQLHelper.ShrinkageDataBase(_params[0], _params[1]);
                    if (result == "ok")
                    {
                        Log.WriteLog("收缩数据库" + _params[0] + "成功", true);
                    }
                    else
                    {
                        Log.WriteLog("收缩数据库" + _params[0] + "失败", true);
                        Log.WriteLog("收缩数据库" + _params[0] + "失败:"+result);
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteLog("收缩数据库异常:" + ex.Message);
                }
            }
            , new string[] { dbname,examplename});
        }
        /// <summary>
        /// 更新下次备份时间
        /// </summary>
        private void UpdateNextBackUpTime()
        {
            // Recomputes only when no record exists or the stored time is not after now. A future
            // time is left untouched, so calls made before the slot comes due keep the same
            // BackUpId.
            Log.WriteLog("更新下次备份时间",true);
            DateTime now = DateTime.Now;
            DateTime today = DateTime.Today;
            var backupconfig = LiteDbHelper.GetBackUpConfig();
            var nextbacktime= LiteDbHelper.GetNextBackUpTime();

            //如果下次运行时间是在此之前则更新

            if (nextbacktime == null || (nextbacktime.BackUpTime <= now))
            {
                if (nextbacktime == null) { nextbacktime = new NextBackUpTime(); nextbacktime.id = Guid.NewGuid(); }
                //更新备份任务ID
                nextbacktime.BackUpId = Guid.NewGuid();
                if (backupconfig.R_Day)
                {
                    // Daily: today at the configured hour and minute, with the current second. If
                    // that is not after now, it moves to tomorrow. For example, 02:30 evaluated at
                    // 10:15:42 gives 02:30:42 today, which has passed, so tomorrow 02:30:42.
                    var newtime = today.AddHours(backupconfig.R_Day_Hour).AddMinutes(backupconfig.R_Day_Minute).AddSeconds(now.Second);
                    if (newtime > now)
                    {
                        nextbacktime.BackUpTime = newtime;
                    }
                    else
                    {
                        nextbacktime.BackUpTime = newtime.AddDays(1);
                    }
                }
                else if (backupconfig.R_Week)
                {
                    //添加周几,然后循环出几点出最小执行时间
                    List<DateTime> datetimeList = new List<DateTime>();
                    // Weekly: each ticked weekday gives one candidate, either today's time if
                    // today is that weekday and the time is still ahead, or the first of the next
                    // seven days on that weekday. The earliest candidate wins. For example, on a
                    // Wednesday at 10:00 with Monday and Wednesday at 09:00, Monday is found at i
                    // = 5 and Wednesday at i = 7, so Monday is chosen.
                    var newtime = today.AddHours(backupconfig.R_Week_Hour).AddMinutes(backupconfig.R_Week_Minute).AddSeconds(now.Second);
                    if (backupconfig.R_Week_Day1)
                    {
                        if (now.DayOfWeek == DayOfWeek.Monday && newtime > now)
                        {
                            datetimeList.Add(newtime);
                        }
                        else
                        {
                            for (int i = 1; i <= 7; i++)
                            {
                                var newday = newtime.AddDays(i);
                                if (newday.DayOfWeek == DayOfWeek.Monday)
                                {
                                    datetimeList.Add(newtime.AddDays(i));
                                    break;
                                }
                            }
                        }
                    }
                    if (backupconfig.R_Week_Day2)
                    {
                        if (now.DayOfWeek == DayOfWeek.Tuesday && newtime > now)
                        {
                            datetimeList.Add(newtime);
                        }
                        else
                        {
                            for (int i = 1; i <= 7; i++)
                            {
                                var newday = newtime.AddDays(i);
                                if (newday.DayOfWeek == DayOfWeek.Tuesday)
                                {
                                    datetimeList.Add(newtime.AddDays(i));
                                    break;
                                }
                            }
                        }
                    }
                    if (backupconfig.R_Week_Day3)
                    {
                        if (now.DayOfWeek == DayOfWeek.Wednesday && newtime > now)
                        {
                            datetimeList.Add(newtime);
                        }
                        else
                        {
                            for (int i = 1; i <= 7; i++)
                            {
                                var newday = newtime.AddDays(i);
                                if (newday.DayOfWeek == DayOfWeek.Wednesday)
                                {
                                    datetimeList.Add(newtime.AddDays(i));
                                    break;
                                }
                            }
                        }
                    }
                    if (backupconfig.R_Week_Day4)
                    {
                        if (now.DayOfWeek == DayOfWeek.Thursday && newtime > now)
                        {
                            datetimeList.Add(newtime);
                        }
                        else
                        {
                            for (int i = 1; i <= 7; i++)
                            {
                                var newday = newtime.AddDays(i);
                                if (newday.DayOfWeek == DayOfWeek.Thursday)
                                {
                                    datetimeList.Add(newtime.AddDays(i));
                                    break;
                                }
                            }
                        }
                    }
                    if (backupconfig.R_Week_Day5)
                    {
                        if (now.DayOfWeek == DayOfWeek.Friday && newtime > now)
                        {
                            datetimeList.Add(newtime);
                        }
                        else
                        {
                            for (int i = 1; i <= 7; i++)
                            {
                                var newday = newtime.AddDays(i);
                                if (newday.DayOfWeek == DayOfWeek.Friday)
                                {
                                    datetimeList.Add(newtime.AddDays(i));
                                    break;
                                }
                            }
                        }
                    }
                    if (backupconfig.R_Week_Day6)
                    {
                        if (now.DayOfWeek == DayOfWeek.Saturday && newtime > now)
                        {
                            datetimeList.Add(newtime);
                        }
                        else
                        {
                            for (int i = 1; i <= 7; i++)
                            {
                                var newday = newtime.AddDays(i);
                                if (newday.DayOfWeek == DayOfWeek.Saturday)
                                {
                                    datetimeList.Add(newtime.AddDays(i));
                                    break;
                                }
                            }
                        }
                    }
                    if (backupconfig.R_Week_Day7)
                    {
                        if (now.DayOfWeek == DayOfWeek.Sunday && newtime > now)
                        {
                            datetimeList.Add(newtime);
                        }
                        else
                        {
                            for (int i = 1; i <= 7; i++)
                            {
                                var newday = newtime.AddDays(i);
                                if (newday.DayOfWeek == DayOfWeek.Sunday)
                                {
                                    datetimeList.Add(newtime.AddDays(i));
                                    break;
                                }
                            }
                        }
                    }
                    // With no weekday ticked the list stays empty. BackUpTime then keeps its old
                    // value, while the new BackUpId is still saved.
                    if (datetimeList.Count > 0)
                    {
                        nextbacktime.BackUpTime = datetimeList.OrderBy(c => c).FirstOrDefault();
                    }
                }
                else if (backupconfig.R_Month)
                {
                    // Monthly: the configured day is clamped to the current month's length, so day
                    // 31 in a 30-day month means the 30th. If that moment has passed, AddMonths(1)
                    // moves it one month on.
                    DateTime monthday = new DateTime(today.Year, today.Month, Math.Min(backupconfig.R_Month_Day, DateTime.DaysInMonth(today.Year, today.Month)));
                    var newtime = monthday.AddHours(backupconfig.R_Month_Hour).AddMinutes(backupconfig.R_Month_Minute).AddSeconds(now.Second);
                    if (newtime > now)
                    {
                        nextbacktime.BackUpTime = newtime;
                    }
                    else
                    {
                        nextbacktime.BackUpTime = newtime.AddMonths(1);
                    }
                }
                else
                {
                    // Interval: now plus the configured hours and minutes as seconds, for example
                    // 1 h 30 min gives 5400 s. The AddMonths branch is reached only when that
                    // total is zero or negative.
                    int seconds = backupconfig.R_Interval_Hour * 60 * 60 + (backupconfig.R_Interval_Minute * 60);
                    var newtime = now.AddSeconds(seconds);
                    if (newtime > now)
                    {
                        nextbacktime.BackUpTime = newtime;
                    }
                    else
                    {
                        nextbacktime.BackUpTime = newtime.AddMonths(1);
                    }

                }
                // Only a successful save leads to the server update. The ServerBackUpInfo stored
                // locally is deleted by SendBackUpInfoToServer once the server answers state "1",
                // so a stored record marks a schedule the server has not acknowledged.
                var flag = LiteDbHelper.SaveNextBackUpTime(nextbacktime);
                if (flag)
                {
                    //保存下次自动备份时间至服务器
                    ServerBackUpInfo serverbackupinfo = new ServerBackUpInfo();
                    serverbackupinfo.BackUpId = nextbacktime.BackUpId;
                    // Rule codes: 1 day, 2 week, 3 month, 4 interval. SendBackUpInfoToServer and
                    // the startup log use the same codes.
                    if (backupconfig.R_Day)
                    {
                        serverbackupinfo.BackUpRule = "1";
                    }
                    else if (backupconfig.R_Week)
                    {
                        serverbackupinfo.BackUpRule = "2";
                    }
                    else if (backupconfig.R_Month)
                    {
                        serverbackupinfo.BackUpRule = "3";
                    }
                    else if (backupconfig.R_Interval)
                    {
                        serverbackupinfo.BackUpRule = "4";
                    }
                    serverbackupinfo.ClientBackUpTime = nextbacktime.BackUpTime;
                    // The database list is rebuilt from every configured instance and passed to
                    // AddDbInfo with true. SendBackUpInfoToServer later reads it back through
                    // GetDbInfoList to build db_list.
                    List<DbInfo> dbinfoList = new List<DbInfo>();
                    var sqlconnconfigs = LiteDbHelper.GetSqlConnConfigList(true);
                    foreach (var sqlconnconfig in sqlconnconfigs)
                    {
                        foreach (var dbname in MSSQLHelper.GetMSDBList(sqlconnconfig.ExampleName))
                        {
                            DbInfo dbinfo = new DbInfo();
                            dbinfo.id = Guid.NewGuid();
                            dbinfo.ExampleName = sqlconnconfig.ExampleName;
                            dbinfo.DbName = dbname;
                            dbinfoList.Add(dbinfo);
                        }
                    }
                    LiteDbHelper.AddDbInfo(dbinfoList, true);
                    serverbackupinfo.id = Guid.NewGuid();
                    serverbackupinfo.SqlVsersion = MSSQLHelper.GetSqlServerVersion("");
                    var cusinfo = LiteDbHelper.GetCusInfo();
                    serverbackupinfo.ZYBSN = cusinfo.SN;
                    serverbackupinfo.TALLENEXVersion = CommonInfo.VersionTitle;
                    LiteDbHelper.SaveServerBackUpInfo(serverbackupinfo);
                    // Queued on the pool, and SendBackUpInfoToServer queues its own work item as
                    // well, so the scheduling thread never waits on the network for this.
                    ThreadPool.QueueUserWorkItem((object a) =>
                    {
                        this.SendBackUpInfoToServer();
                    }
                    );

                }
            }

        }


        /// <summary>
        /// 发送备份时间
        /// </summary>
        public void SendBackUpInfoToServer()
        {
            // Reads the schedule from the store when the work item runs rather than from the
            // caller, so it always reports the latest saved next time and BackUpId.
            ThreadPool.QueueUserWorkItem((object a) =>
                       {
                           try
                           {

                               var backupconfig = LiteDbHelper.GetBackUpConfig();
                               var nextbacktime = LiteDbHelper.GetNextBackUpTime();
                               var cusinfo = LiteDbHelper.GetCusInfo();
                               NameValueCollection nvc = new NameValueCollection();
                               nvc.Add("ZYBSN", cusinfo.SN);
                               nvc.Add("BackUpId", nextbacktime.BackUpId.ToString());
                               if (backupconfig.R_Day)
                               {
                                   nvc.Add("BackUpRule", "1");
                               }
                               else if (backupconfig.R_Week)
                               {
                                   nvc.Add("BackUpRule", "2");
                               }
                               else if (backupconfig.R_Month)
                               {
                                   nvc.Add("BackUpRule", "3");
                               }
                               else if (backupconfig.R_Interval)
                               {
                                   nvc.Add("BackUpRule", "4");
                               }
                               // ClientBackUpTime is sent as local time text, and TimeSpan as the
                               // seconds from now until that time. TimeSpan is negative when the
                               // stored time has already passed.
                               nvc.Add("ClientBackUpTime", nextbacktime.BackUpTime.ToString("yyyy-MM-dd HH:mm:ss"));
                               nvc.Add("TimeSpan", (nextbacktime.BackUpTime - DateTime.Now).TotalSeconds.ToString());
                               var sqlversion = MSSQLHelper.GetSqlServerVersion("");
                               nvc.Add("SqlVersion", sqlversion);
                               nvc.Add("TALLENEXVersion", TALLENEX.Logic.CommonInfo.VersionTitle);
                               var dbinfos = LiteDbHelper.GetDbInfoList();
                               // Entries are joined with "#!" and instance and database with "$@".
                               // For example, instance X with databases A and B gives
                               // "X$@A#!X$@B".
                               nvc.Add("db_list", string.Join("#!", dbinfos.Select(c => (c.ExampleName + "$@" + c.DbName))));
                               string res = Library.HttpHelper.HttpPost(CommonHelper.ServerApiHost + "SaveBackUpInfo", nvc, 30);
                               // A reply that does not parse gives null and is logged with its raw
                               // text. A parsed reply without "state", or a "-1" reply without
                               // "msg", throws KeyNotFoundException into the catch.
                               Dictionary<string, string> dic = Library.JsonHelper.JsonToObject<Dictionary<string, string>>(res);
                               if (dic == null)
                               {
                                   Log.WriteLog("保存备份信息至服务器异常:" + res,true);
                                   return;
                               }
                               if (dic["state"] == "-1")
                               {
                                   Log.WriteLog("保存备份信息至服务器失败:" + dic["msg"], true);
                                   return;
                               }
                               if (dic["state"] == "1")
                               {
                                   LiteDbHelper.DeleteServerBackUpInfo(nextbacktime.BackUpId);
                                   Log.WriteLog("发送备份信息至服务器:ok", true);
                               }
                           }
                           catch (Exception ex)
                           {
                               Log.WriteLog("保存备份信息至服务器异常:" + ex.Message);
                           }

                       }
            );
        }
        /// <summary>
        /// 发送备份工作执行状态
        /// </summary>
        public void SendBackUpTaskRunToServer()
        {
            // Tells the API server that a run started, using state 1. It posts to the same
            // endpoint that SendCancelBackUpInfoToServer uses with state 2.
            ThreadPool.QueueUserWorkItem((object a) =>
            {
                try
                {
                    var nextbacktime = LiteDbHelper.GetNextBackUpTime();
                    Log.WriteLog("通知服务器备份执行:" + nextbacktime.BackUpId);
                    NameValueCollection nvc = new NameValueCollection();
                    nvc.Add("BackUpId", nextbacktime.BackUpId.ToString());
                    nvc.Add("state", "1");
                    string res = Library.HttpHelper.HttpPost(CommonHelper.ServerApiHost + "UpdateServerBackUpState", nvc, 30);
                    Dictionary<string, string> dic = Library.JsonHelper.JsonToObject<Dictionary<string, string>>(res);
                    if (dic == null)
                    {
                        Log.WriteLog("通知服务器备份执行返回异常:" + res);
                        return;
                    }
                    if (dic["state"] == "-1")
                    {
                        Log.WriteLog("通知服务器备份执行返回结果:" + dic["msg"]);
                        return;
                    }
                    if (dic["state"] == "1")
                    {
                        Log.WriteLog("通知服务器备份执行返回结果:ok");
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteLog("通知备份执行异常:" + ex.Message);
                }

            }
            );

        }
        /// <summary>
        /// 发送备份取消请求
        /// </summary>
        public void SendCancelBackUpInfoToServer()
        {
            // Posts state 2 for the stored BackUpId. StopBackUpTask calls it after moving that
            // record's time to yesterday, which keeps the id unchanged.
            ThreadPool.QueueUserWorkItem((object a) =>
            {
                try
                {
                    var nextbacktime = LiteDbHelper.GetNextBackUpTime();
                    NameValueCollection nvc = new NameValueCollection();
                    nvc.Add("BackUpId", nextbacktime.BackUpId.ToString());
                    nvc.Add("state", "2");
                    string res = Library.HttpHelper.HttpPost(CommonHelper.ServerApiHost + "UpdateServerBackUpState", nvc, 30);
                    Dictionary<string, string> dic = Library.JsonHelper.JsonToObject<Dictionary<string, string>>(res);
                    if (dic == null)
                    {
                        Log.WriteLog("通知取消备份返回异常:" + res,false);
                        return;
                    }
                    if (dic["state"] == "-1")
                    {
                        Log.WriteLog("通知取消备份返回结果:" + dic["msg"],false);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteLog("通知取消备份异常:" + ex.Message);
                }

            }
            );
        }
        /// <summary>
        /// 发送账套备份结果至服务器
        /// </summary>
        /// <param name="backupid"></param>
        /// <param name="dbname"></param>
        /// <param name="category"></param>
        private void SendDbBackUpResultToServer(Guid backupid,string examplename,string dbname, int category, string detail, string oss_objname = "")
        {
            // Each call is queued and not awaited. Categories used in this file: 1 start, 2 backed
            // up, 3 backup failed, 4 reminder sent, 5 upload result or space failure, 6 upload
            // start. The "ossname" field is added only when non-empty, which happens only in the
            // upload-success report.
            ThreadPool.QueueUserWorkItem((object a) =>
            {
                try
                {

                    NameValueCollection nvc = new NameValueCollection();
                    nvc.Add("BackUpId", backupid.ToString());
                    nvc.Add("ExampleName", examplename);
                    nvc.Add("DbName", dbname);
                    nvc.Add("category", category.ToString());
                    nvc.Add("d", detail);
                    if (!string.IsNullOrEmpty(oss_objname))
                    {
                        nvc.Add("ossname", oss_objname);
                    }
                    string res = Library.HttpHelper.HttpPost(CommonHelper.ServerApiHost + "UpdateServerBackUpDbResult", nvc, 30);
                    Dictionary<string, string> dic = Library.JsonHelper.JsonToObject<Dictionary<string, string>>(res);
                    if (dic == null)
                    {
                        Log.WriteLog("通知服务器账套备份结果或状态返回异常:" + res);
                        return;
                    }
                    if (dic["state"] == "-1")
                    {
                        Log.WriteLog("通知服务器账套备份结果或状态返回结果:" + dic["msg"]);
                        return;
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteLog("通知服务器账套备份结果或状态异常:" + ex.Message);
                }

            }
            );
        }

        /// <summary>
        /// 发送微信提醒消息
        /// </summary>
        /// <param name="msg"></param>
        private void SendWechatMsg(string msg, int category, string examplename, string dbname, string backupid, DateTime backuptime, string failreason = "")
        {
            // The WeChatRemind setting is read before queueing, so nothing is queued when
            // reminders are off. Category 1 is sent for success and 2 for failure by this file's
            // callers.
            if (!LiteDbHelper.GetBackUpConfig().WeChatRemind)
            {
                return;
            }
            ThreadPool.QueueUserWorkItem((object a) =>
           {
               try
               {
                   var cusinfo = LiteDbHelper.GetCusInfo();
                   NameValueCollection nvc = new NameValueCollection();
                   nvc.Add("category", category.ToString());
                   nvc.Add("sn", cusinfo.SN);
                   nvc.Add("dbname", dbname);
                   nvc.Add("msg", msg);
                   nvc.Add("failreason", failreason);
                   nvc.Add("backupid", backupid);
                   nvc.Add("backuptime", backuptime.ToString("yyyy-MM-dd HH:mm"));
                   string res = HttpHelper.HttpPost("http://notify.example/ZYTService/SendTALLENEXWechatMsg", nvc, 30);
                   // Only the exact reply "ok" leads to a category 4 report to the API server. The
                   // backupid text is parsed back into a Guid; text that is not a Guid throws into
                   // the catch.
                   if (res == "ok")
                   {
                       nvc.Clear();
                       this.SendDbBackUpResultToServer(new Guid(backupid), examplename, dbname, 4, failreason);
                   }

               }
               catch (Exception ex)
               {
                   Log.WriteLog("通知服务器账套备份结果或状态异常:" + ex.Message);
               }

           }
            );
        }

        #region 压缩备份文件
        /// <summary>
        /// 压缩备份文件
        /// </summary>
        private void ZipBackUpFile()
        {

            try
            {
                // A call that finds ZipTaskState at 10 returns immediately without compressing
                // anything.
                if (this.ZipTaskState == 10)
                {
                    return;
                }
                this.ZipTaskState = 10;
                Log.WriteLog("开始执行压缩", true);
                var waitzipbackupinfolist = LiteDbHelper.GetWaitZipBackUpInfoList();
                if (waitzipbackupinfolist.Count > 0)//若没有需要执行的任务就不弹提示
                {
                    this.ClientShowNotify("账友宝-云版正在压缩备份文件", "　");
                }
                // The do-while queries the store again after each pass and ends only when
                // GetWaitZipBackUpInfoList returns nothing. Records the timer handler saves during
                // compression are therefore included in the same run.
                do
                {
                    foreach (var backupinfo in waitzipbackupinfolist)
                    {
                        if (File.Exists(backupinfo.BackUpFilePath))
                        {
                            // The zip path drops the last three characters of the backup path and
                            // appends "zip", so "X.tallenex" becomes "X.tallezip". OSSName is
                            // renamed the same way after a successful zip.
                            var zipfilepath = backupinfo.BackUpFilePath.Substring(0, backupinfo.BackUpFilePath.Length - 3) + "zip";
                            var flag = ZipHelper.Zip(backupinfo.BackUpFilePath, zipfilepath);
                            //压缩文件时会引用该文件，导致回收不了。如果不加gc的话会影响删除文件
                            GC.Collect();
                            Log.WriteLog("压缩文件:" + flag + "," + backupinfo.OSSName, true);
                            if (flag)
                            {
                                backupinfo.ZipFilePath = zipfilepath;
                                // State 3 marks a compressed file awaiting upload, and
                                // PutFileToOSS uploads ZipFilePath for it. OSSFileLength is then
                                // recomputed from the zip size with the same MB rounding as the
                                // timer handler.
                                backupinfo.State = 3;
                                backupinfo.UpdateTime = DateTime.Now;
                                backupinfo.OSSName = backupinfo.OSSName.Substring(0, backupinfo.OSSName.Length - 3) + "zip";
                                //记录压缩文件的大小            
                                try
                                {
                                    //MB
                                    System.IO.FileInfo fi = new System.IO.FileInfo(zipfilepath);
                                    if (fi.Length % 1024 % 1024 == 0)
                                    {
                                        backupinfo.OSSFileLength = fi.Length / 1024 / 1024;
                                    }
                                    else
                                    {
                                        backupinfo.OSSFileLength = Convert.ToInt64(fi.Length / 1024.0 / 1024.0) + 1;
                                    }


                                }
                                catch (Exception)
                                {
                                }
                                // The original backup file is deleted only after the record with
                                // ZipFilePath is saved. A failed save keeps the source file on
                                // disk.
                                flag = LiteDbHelper.SaveBackUpInfo(backupinfo);
                                if (flag)
                                {
                                    this.DeleteBackUpFile(backupinfo.BackUpFilePath, "");
                                }

                                // PutFileToOSS is called inline here, not queued. This thread
                                // therefore uploads before compressing the next file, and
                                // ZipTaskState stays at 10 meanwhile.
                                if (this.OSSPutTaskState == 0)
                                {
                                    //开启上传文件任务
                                    this.PutFileToOSS();
                                }
                            }
                            else
                            {
                                // Each failed zip increments ZipFileCount and is retried on a
                                // later pass. Once the count has reached 10, the next failure
                                // marks the record -4, deletes the source file and sends a failure
                                // reminder.
                                if (backupinfo.ZipFileCount >= 10)
                                {
                                    backupinfo.State = -4;
                                    backupinfo.FailReason = "文件压缩失败";
                                    backupinfo.UpdateTime = DateTime.Now;
                                    LiteDbHelper.SaveBackUpInfo(backupinfo);
                                    DeleteBackUpFile(backupinfo.BackUpFilePath, "");
                                    this.SendWechatMsg("您的账友宝-云版在" + backupinfo.BackUpTime.ToString("yyyy-MM-dd HH:mm") + "备份账套【" + backupinfo.DbName + "】失败", 2, backupinfo.ExampleName, backupinfo.DbName, backupinfo.BackUpId.ToString(), backupinfo.BackUpTime, "文件压缩失败");
                                }
                                else
                                {
                                    backupinfo.ZipFileCount++;
                                    backupinfo.UpdateTime = DateTime.Now;
                                    LiteDbHelper.SaveBackUpInfo(backupinfo);
                                }

                            }
                        }
                        else
                        {
                            // A missing source file is marked -2 at once, without retrying.
                            backupinfo.State = -2;
                            backupinfo.FailReason = "备份文件被删除";
                            backupinfo.UpdateTime = DateTime.Now;
                            LiteDbHelper.SaveBackUpInfo(backupinfo);
                            this.SendWechatMsg("您的账友宝-云版在" + backupinfo.BackUpTime.ToString("yyyy-MM-dd HH:mm") + "备份账套【" + backupinfo.DbName + "】失败", 2, backupinfo.ExampleName, backupinfo.DbName, backupinfo.BackUpId.ToString(), backupinfo.BackUpTime, "备份文件已被删除");
                        }
                    }
                    waitzipbackupinfolist = LiteDbHelper.GetWaitZipBackUpInfoList();

                }
                while (waitzipbackupinfolist.Count > 0);
                // A final upload pass runs after compression ends, in case the inline calls were
                // skipped because an upload was already running.
                if (this.OSSPutTaskState == 0)
                {
                    //开启上传文件任务
                    this.PutFileToOSS();
                }
                Log.WriteLog("压缩完成", true);
                this.ClientHideNotify();
            }
            catch (Exception ex)
            {
                Log.WriteLog("压缩备份文件异常:" + ex.Message);
                this.ClientHideNotify();
            }
            finally
            {
                // Cleared on every exit so a later trigger can start compression again, even after
                // an exception.
                this.ZipTaskState = 0;
            }
        }
        #endregion
        #region 上传文件

        /// <summary>
        /// 上传文件
        /// </summary>
        private void PutFileToOSS()
        {
            // The check and the set of OSSPutTaskState happen together under lock(this). The
            // upload work itself runs after the lock is released.
            lock (this)
            {
                if (this.OSSPutTaskState == 10)
                    return;
                this.OSSPutTaskState = 10;
            }
            // Keys and the backup config are read once per run. A bucket or clearing-rule change
            // saved during a run applies from the next call.
            var okey = CommonHelper.OKey;
            var osecret = CommonHelper.OSecret;
            var backupconfig = LiteDbHelper.GetBackUpConfig();

            try
            {
                Log.WriteLog("开始执行上传", true);
                var waitputfile = LiteDbHelper.GetWaitPutOSSBackUpInfo();
                if (waitputfile.Count > 0)//若没有需要执行的任务就不弹提示
                {
                    this.ClientShowNotify("账友宝-云版正在上传备份文件", "　");
                }
                // Like compression, the loop queries the store again after each pass and ends only
                // when GetWaitPutOSSBackUpInfo returns an empty list.
                do
                {
                    foreach (var backupinfo in waitputfile)
                    {
                        //为压缩的话使用BackUpFilePath
                        var finalputfilepath = backupinfo.State == 3 ? backupinfo.ZipFilePath : backupinfo.BackUpFilePath;
                        if (File.Exists(finalputfilepath))
                        {
                            //判断磁盘大小取总大小，然后查看当前保存文件占用了多少，如果则通知失败,M
                            var cusinfo = LiteDbHelper.GetCusInfo();
                            long allsize = cusinfo.AllSize * 1024;//取整再乘以1024
                            FileInfo finalfi = new FileInfo(finalputfilepath);


                            // The file size in MB is taken by integer division plus 1, so a file
                            // of exactly 800 MB counts as 801. AllSize times 1024 and LastSize are
                            // in the same MB units.
                            long finalfilelength = finalfi.Length / 1024 / 1024 + 1;

                            // Records in state 10 are the uploaded backups, which are the
                            // candidates for deletion when cloud space runs short.
                            var uploadedbackupinfolist = LiteDbHelper.GetBackUpInfoListByState(10);
                            //已使用的
                            long usedspace = allsize - cusinfo.LastSize;
                            //剩余的
                            long remainingspace = cusinfo.LastSize;
                            //关键是要保证剩余 >新增文件
                            if (finalfilelength >= remainingspace)
                            {


                                //云盘空间不足判断

                                if (backupconfig.ClearCatetory == 1)
                                {
                                    // Category 1 frees space by deleting the oldest uploaded
                                    // backups first. For example, with AllSize 10 (10240 MB),
                                    // LastSize 500 and an 801 MB file, used space is 9740. Walking
                                    // oldest first through 300 and 200 MB reaches 500 + 500 = 1000
                                    // > 801, so those two are cleared. If the file is at least as
                                    // large as all used space, or the list runs out first,
                                    // shouldback stays false.
                                    bool shouldback = true;
                                    List<BackUpInfo> tobecleared = new List<BackUpInfo>();
                                    if (finalfilelength >= usedspace) { shouldback = false; }
                                    else
                                    {
                                        shouldback = false;
                                        long deletespace = 0;
                                        foreach (var info in uploadedbackupinfolist.OrderBy(c => c.BackUpTime))
                                        {
                                            tobecleared.Add(info);
                                            deletespace += info.OSSFileLength;
                                            if (remainingspace + deletespace > finalfilelength)
                                            {
                                                shouldback = true;
                                                break;
                                            }
                                        }
                                    }


                                    // Not enough can be freed: upload start (6) and failure (5)
                                    // are reported three seconds apart. The record is marked -3,
                                    // its local files are deleted, and continue moves on to the
                                    // next record.
                                    if (shouldback == false)
                                    {

                                        //停止
                                        this.SendDbBackUpResultToServer(backupinfo.BackUpId, backupinfo.ExampleName, backupinfo.DbName, 6, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                                        Thread.Sleep(3000);
                                        this.SendDbBackUpResultToServer(backupinfo.BackUpId, backupinfo.ExampleName, backupinfo.DbName, 5, "云盘空间不足");
                                        backupinfo.State = -3;
                                        backupinfo.FailReason = "云盘空间不足";
                                        backupinfo.UpdateTime = DateTime.Now;
                                        LiteDbHelper.SaveBackUpInfo(backupinfo);
                                        DeleteBackUpFile(backupinfo.BackUpFilePath, backupinfo.ZipFilePath);
                                        continue;
                                    }
                                    else
                                    {
                                        if (tobecleared.Count > 0)
                                        {
                                            Log.WriteLog("上传前顺序清理文件,顺序清理",true);

                                            //删除数据库
                                            tobecleared.ForEach(c =>
                                            {
                                                // Records are marked 20 and saved before their
                                                // objects are deleted. The cloud deletion runs only
                                                // if that save succeeded.
                                                c.State = 20;//20已顺序清理
                                                c.UpdateTime = DateTime.Now;
                                            }
                                            );
                                            var flag = LiteDbHelper.SaveBackUpInfo(tobecleared);
                                            //删除阿里云文件
                                            if (flag)
                                            {
                                                foreach (var endpointgroup in tobecleared.GroupBy(c => c.EndPointHost))
                                                {
                                                    var first = endpointgroup.First();
                                                    // Names are deleted per endpoint in batches of at
                                                    // most 1000, so 2500 records give three batches of
                                                    // 1000, 1000 and 500. The bucket of the group's
                                                    // first record is used for the whole group.
                                                    int batchcount = 1;
                                                    int count = endpointgroup.Count();
                                                    if (count > 1000)
                                                    {
                                                        batchcount = count % 1000 == 0 ? count / 1000 : count / 1000 + 1;
                                                    }
                                                    for (int i = 1; i <= batchcount; i++)
                                                    {
                                                        var ossnamelist = endpointgroup
                                                         .OrderBy(c => c.BackUpTime).Skip((i - 1) * 1000)
                                                         .Take(1000)
                                                         .Select(c => c.OSSName).ToList();
                                                        OSSHelper.DeleteListObject(first.EndPointHost, first.BucketName, CommonHelper.OKey, CommonHelper.OSecret, ossnamelist);
                                                    }

                                                }
                                            }
                                        }

                                    }
                                }
                                else
                                {
                                    // Any other category clears by age. Uploaded records whose
                                    // BackUpTime is at least ClearDay days old are deleted when
                                    // their total size exceeds the new file's size; otherwise the
                                    // record fails as above. For example, ClearDay 30 with 1200 MB
                                    // of older backups allows an 801 MB file.
                                    Log.WriteLog("上传前顺序清理文件,按天清理", true);
                                    var diffDay = DateTime.Now.AddDays(-1 * backupconfig.ClearDay);
                                    var outdatedbackupinfolist = uploadedbackupinfolist.Where(c => c.BackUpTime <= diffDay).ToList();
                                    if (finalfilelength >= outdatedbackupinfolist.Sum(c => c.OSSFileLength))
                                    {
                                        //等于证明删不了 不够存
                                        //空间不足无法执行备份
                                        this.SendDbBackUpResultToServer(backupinfo.BackUpId, backupinfo.ExampleName, backupinfo.DbName, 6, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                                        Thread.Sleep(3000);
                                        this.SendDbBackUpResultToServer(backupinfo.BackUpId, backupinfo.ExampleName, backupinfo.DbName, 5, "云盘空间不足");
                                        backupinfo.State = -3;
                                        backupinfo.FailReason = "云盘空间不足";
                                        backupinfo.UpdateTime = DateTime.Now;
                                        LiteDbHelper.SaveBackUpInfo(backupinfo);
                                        DeleteBackUpFile(backupinfo.BackUpFilePath, backupinfo.ZipFilePath);
                                        continue;
                                    }
                                    else
                                    {
                                        this.DeleteCloudFileBeforeDate(outdatedbackupinfolist);
                                    }

                                }

                            }

                            //开始上传
                            this.SendDbBackUpResultToServer(backupinfo.BackUpId, backupinfo.ExampleName, backupinfo.DbName, 6, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                            // The start report is queued on a pool thread. The three-second pause
                            // separates it from the result report, which goes out from another
                            // pool thread with no ordering between them.
                            Thread.Sleep(3000);
                            string res = OSSHelper.ResumableUpload(backupconfig.EndPointHost, backupconfig.BucketName, okey, osecret, finalputfilepath, backupinfo.OSSName);
                            //压缩文件时会引用该文件，导致回收不了。如果不加gc的话会影响删除文件
                            GC.Collect();
                            Log.WriteLog("上传文件:" + res + "," + backupinfo.OSSName, true);
                            // A result starting with "ok" is success, the exact text "文件不存在" means
                            // the file was missing, and any other text is a failure to retry.
                            if (res.StartsWith("ok"))
                            {
                                //成功减少云盘剩余量

                                var cusinfo2 = LiteDbHelper.GetCusInfo();
                                // LastSize is reduced locally at once. The finally block later
                                // recomputes it from the bucket listing.
                                cusinfo2.LastSize = cusinfo2.LastSize - finalfilelength;
                                LiteDbHelper.SaveCusInfo(cusinfo2);

                                this.SendDbBackUpResultToServer(backupinfo.BackUpId, backupinfo.ExampleName, backupinfo.DbName, 5, "上传成功", backupinfo.OSSName);

                                backupinfo.State = 10;
                                backupinfo.UpdateTime = DateTime.Now;

                                // The success reminder and local file deletion follow only a
                                // successful save of state 10. A failed save leaves the files on
                                // disk.
                                if (LiteDbHelper.SaveBackUpInfo(backupinfo))
                                {
                                    this.SendWechatMsg("您的账友宝-云版在" + backupinfo.BackUpTime.ToString("yyyy-MM-dd HH:mm") + "备份账套【" + backupinfo.DbName + "】成功", 1, backupinfo.ExampleName, backupinfo.DbName, backupinfo.BackUpId.ToString(), backupinfo.BackUpTime);
                                    //上传成功后删除文件
                                    this.DeleteBackUpFile(backupinfo.BackUpFilePath, backupinfo.ZipFilePath);
                                }

                            }
                            else if (res == "文件不存在")
                            {
                                this.SendDbBackUpResultToServer(backupinfo.BackUpId, backupinfo.ExampleName, backupinfo.DbName, 5, "备份文件不存在");

                                backupinfo.State = -2;
                                backupinfo.FailReason = "备份文件已被删除";
                                backupinfo.UpdateTime = DateTime.Now;
                                LiteDbHelper.SaveBackUpInfo(backupinfo);
                                this.SendWechatMsg("您的账友宝-云版在" + backupinfo.BackUpTime.ToString("yyyy-MM-dd HH:mm") + "备份账套【" + backupinfo.DbName + "】失败", 2, backupinfo.ExampleName, backupinfo.DbName, backupinfo.BackUpId.ToString(), backupinfo.BackUpTime, "备份文件不存在");


                            }
                            else
                            {
                                // Each failed upload increments OSSPutCount. Once it has reached
                                // 10, the next failure marks the record -3, deletes its local
                                // files and reports the upload result text.
                                if (backupinfo.OSSPutCount >= 10)
                                {
                                    backupinfo.State = -3;
                                    backupinfo.FailReason = "云盘上传失败";
                                    backupinfo.UpdateTime = DateTime.Now;
                                    LiteDbHelper.SaveBackUpInfo(backupinfo);
                                    DeleteBackUpFile(backupinfo.BackUpFilePath, backupinfo.ZipFilePath);
                                    this.SendDbBackUpResultToServer(backupinfo.BackUpId, backupinfo.ExampleName, backupinfo.DbName, 5, res);
                                    this.SendWechatMsg("您的账友宝-云版在" + backupinfo.BackUpTime.ToString("yyyy-MM-dd HH:mm") + "备份账套【" + backupinfo.DbName + "】失败", 2, backupinfo.ExampleName, backupinfo.DbName, backupinfo.BackUpId.ToString(), backupinfo.BackUpTime, "云盘上传失败");

                                }
                                else
                                {
                                    backupinfo.OSSPutCount++;
                                    backupinfo.UpdateTime = DateTime.Now;
                                    LiteDbHelper.SaveBackUpInfo(backupinfo);
                                }

                            }
                        }
                        else
                        {
                            //上传前文件已被删除
                            backupinfo.State = -2;
                            // A file already gone before upload is marked -2 and sent as a failure
                            // reminder, with no retry.
                            backupinfo.FailReason = "备份文件已被删除";
                            backupinfo.UpdateTime = DateTime.Now;
                            LiteDbHelper.SaveBackUpInfo(backupinfo);
                            this.SendWechatMsg("您的账友宝-云版在" + backupinfo.BackUpTime.ToString("yyyy-MM-dd HH:mm") + "备份账套【" + backupinfo.DbName + "】失败", 2, backupinfo.ExampleName, backupinfo.DbName, backupinfo.BackUpId.ToString(), backupinfo.BackUpTime, "备份文件已被删除");

                        }
                    }
                    waitputfile = LiteDbHelper.GetWaitPutOSSBackUpInfo();
                }
                while (waitputfile.Count > 0);
                Log.WriteLog("上传完成", true);
                this.ClientHideNotify();
            }
            catch (Exception ex)
            {
                Log.WriteLog("上传文件异常:" + ex.Message);
                this.ClientHideNotify();
            }
            finally
            {
                // GetCloudDiskSize is queued, and the flag is cleared even after an exception so a
                // later trigger can start a new upload run. The client is then asked to refresh
                // its view.
                GetCloudDiskSize();
                this.OSSPutTaskState = 0;
                //每次上传完成都通知前台刷新服务器数据
                HttpHelper.HttpGet(CommonHelper.ClientHost + "sign=RefreshBackUpInfo");
                try
                {
                    //计算空间
                    var cusinfo = LiteDbHelper.GetCusInfo();
                    // Recomputes used space here, with integer division: 3,435,973,837 bytes gives
                    // 3276 + 1 = 3277 MB, and LastSize becomes AllSize times 1024 minus that.
                    var lastsize = OSSHelper.GetListObjectAll(backupconfig.EndPointHost, backupconfig.BucketName, okey, osecret, cusinfo.SN + "_").Sum(c => c.Size) / 1024 / 1024 + 1;
                    cusinfo.LastSize = cusinfo.AllSize * 1024 - lastsize;
                    LiteDbHelper.SaveCusInfo(cusinfo);
                }
                catch (Exception ex)
                {
                    Log.WriteLog("上传后计算云盘空间异常:" + ex.Message);
                }
            }
        }

        /// <summary>
        /// 删除磁盘文件
        /// </summary>
        /// <param name="backupfilepath"></param>
        /// <param name="zipfilepath"></param>
        private void DeleteBackUpFile(string backupfilepath, string zipfilepath)
        {
            // Either path may be null or empty and is then skipped. A delete that throws, for
            // example on a file still in use, is swallowed and the file stays.
            if (!string.IsNullOrEmpty(backupfilepath) && File.Exists(backupfilepath))
            {
                try
                {
                    File.Delete(backupfilepath);
                }
                catch (Exception)
                {
                }
            }
            if (!string.IsNullOrEmpty(zipfilepath) && File.Exists(zipfilepath))
            {
                try
                {
                    File.Delete(zipfilepath);
                }
                catch (Exception)
                {

                }
            }

        }
        /// <summary>
        /// 删除早于 指定时间的数据
        /// </summary>
        /// <param name="sourcedata"></param>
        public void DeleteCloudFileBeforeDate(List<BackUpInfo> sourcedata)
        {
            // Groups records by endpoint and works in batches of at most 1000, ordered oldest
            // first. Each batch is marked 20 and saved, and its objects are deleted only if that
            // save succeeded. An exception stops the remaining batches and is logged.
            try
            {
                foreach (var endpointgroup in sourcedata.GroupBy(c => c.EndPointHost))
                {
                    var first = endpointgroup.First();
                    int batchcount = 1;
                    int count = endpointgroup.Count();
                    if (count > 1000)
                    {
                        batchcount = count % 1000 == 0 ? count / 1000 : count / 1000 + 1;
                    }
                    for (int i = 1; i <= batchcount; i++)
                    {
                        var todelete = endpointgroup
                         .OrderBy(c => c.BackUpTime).Skip((i - 1) * 1000)
                         .Take(1000)
                         .ToList();
                        todelete.ForEach(c =>
                        {
                            c.State = 20;
                            c.UpdateTime = DateTime.Now;
                        }
                        );
                        var flag = LiteDbHelper.SaveBackUpInfo(todelete);
                        if (flag)
                        {
                            //只删除数据库有数据的
                            var ossnamelist = todelete.Select(c => c.OSSName).ToList();
                            OSSHelper.DeleteListObject(first.EndPointHost, first.BucketName, CommonHelper.OKey, CommonHelper.OSecret, ossnamelist);
                        }

                    }

                }

            }
            catch (Exception ex)
            {
                Log.WriteLog("按天清理云盘文件异常:" + ex.Message);
            }
        }

        #endregion
        /// <summary>
        /// 通知前台显示气泡
        /// </summary>
        /// <param name="title"></param>
        /// <param name="msg"></param>
        public void ClientShowNotify(string title, string msg)
        {
            // Title and message are DES-encrypted by CommonHelper and appended to the client's
            // query string as they are. The client's reply is only logged.
            ThreadPool.QueueUserWorkItem((object a) =>
            {
                try
                {
                    title = CommonHelper.DesEncrypt(title);
                    msg = CommonHelper.DesEncrypt(msg);
                    var result = HttpHelper.HttpGet(CommonHelper.ClientHost + "sign=ShowNotify&title=" + title + "&msg=" + msg);
                    Log.WriteLog("通知前台显示气泡:" + result, true);
                }
                catch (Exception ex)
                {
                    Log.WriteLog("通知前台显示气泡异常:" + ex.Message);
                }

            }
            );
        }
        /// <summary>
        /// 通知前台关闭气泡
        /// </summary>
        public void ClientHideNotify()
        {
            ThreadPool.QueueUserWorkItem((object a) =>
            {
                try
                {
                    // Queued and not awaited; the sign value sent to the client is spelled
                    // "HideNoitfy".
                    var result = HttpHelper.HttpGet(CommonHelper.ClientHost + "sign=HideNoitfy");
                    Log.WriteLog("通知前台关闭气泡:" + result, true);
                }
                catch (Exception ex)
                {
                    Log.WriteLog("通知前台关闭气泡异常:" + ex.Message);
                }

            }
            );
        }

        /// <summary>
        /// 通知前台 弹框提示
        /// </summary>
        /// <param name="msg"></param>
        public void ClientShowMsgBox(string msg)
        {
            ThreadPool.QueueUserWorkItem((object a) =>
            {
                try
                {

                    // Errors are swallowed silently, so an unreachable client simply shows
                    // nothing.
                    HttpHelper.HttpGet(CommonHelper.ClientHost + "sign=ShowMessage&msg&msg=" + CommonHelper.DesEncrypt(msg));
                }
                catch (Exception)
                {
                }

            }
            );
        }

        /// <summary>
        /// 清除日志文件
        /// </summary>
        private void ClearTALLENEXLogs()
        {
            // Keeps the five most recently created files in each group under Logs, so eight
            // matching files means the three oldest are deleted. Names starting with "RunLog" do
            // not start with "Log", so the two groups never overlap. Files that fail to delete are
            // skipped.
            ThreadPool.QueueUserWorkItem((object a) =>
            {
                try
                {
                    if (Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "Logs\\"))
                    {
                        DirectoryInfo dirInfo = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "Logs\\");
                        var fileinfos = dirInfo.GetFiles().Where(c => c.Name.StartsWith("Log")).ToArray();
                        if (fileinfos.Length > 5)
                        {
                            var cnt = fileinfos.Length - 5;
                            foreach (var fi in fileinfos.OrderBy(c => c.CreationTime).Take(cnt))
                            {
                                try
                                {
                                    fi.Delete();
                                }
                                catch
                                {
                                }
                            }
                        }
                        var fileinfos2 = dirInfo.GetFiles().Where(c => c.Name.StartsWith("RunLog")).ToArray();
                        if (fileinfos2.Length > 5)
                        {
                            var cnt = fileinfos2.Length - 5;
                            foreach (var fi in fileinfos2.OrderBy(c => c.CreationTime).Take(cnt))
                            {
                                try
                                {
                                    fi.Delete();
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteLog("清理账友通日志文件异常:" + ex.Message);
                }

            }
            );
        }

        /// <summary>
        /// 上传oss桶信息到服务器
        /// </summary>
        private void SendBucketInfoToServer()
        {
            // Sends the endpoint and bucket only when both are set and they have not been accepted
            // before. Only the exact reply "ok" sets IsBucketInfoToServer, so other replies lead
            // to another attempt at the next service start.
            Task t = new Task(() =>
            {

                try
                {
                    var backupconfig = LiteDbHelper.GetBackUpConfig();
                    if (!(backupconfig.IsBucketInfoToServer) && !string.IsNullOrEmpty(backupconfig.EndPointHost) && (!string.IsNullOrEmpty(backupconfig.BucketName)))
                    {
                        var cusinfo = LiteDbHelper.GetCusInfo();
                        var nvc = new NameValueCollection();
                        nvc.Add("zybsn", cusinfo.SN);
                        nvc.Add("endpoint", backupconfig.EndPointHost);
                        nvc.Add("bucket", backupconfig.BucketName);
                        string res = HttpHelper.HttpWebPost($"{CommonHelper.ServerApiHost}UpdateOSSBucketInfo", nvc);
                        if (res == "ok")
                        {
                            backupconfig.IsBucketInfoToServer = true;
                            LiteDbHelper.SaveBackUpConfig(backupconfig);
                        }
                        else
                        {
                            Log.WriteLog("上传oss bucket信息到服务器失败:" + res);
                        }

                    }

                }
                catch (Exception ex)
                {
                    Log.WriteLog("上传oss bucket信息到服务器异常:" + ex.Message);

                }

            });
            t.Start();

        }
        #region Socket客服端

        /// <summary>
        /// 启动Socket客户端服务
        /// </summary>
        public void CreateSocketTask()
        {
            // The task loops until one connection succeeds and then ends. Reconnection happens
            // when the receive callback calls this method again, which starts a fresh task.
            Task task = new Task(() =>
            {
                while (true)
                {
                    try
                    {
                        //没注册应该暂时不往下执行
                        if (this.RegisterState != 1)
                        {
                            // Registration and the stored socket address are rechecked every 5 s
                            // until both are usable.
                            Thread.Sleep(5000);
                            continue;
                        }
                        var cusinfo = LiteDbHelper.GetCusInfo();
                        if (string.IsNullOrEmpty(cusinfo.SocketIp) || string.IsNullOrEmpty(cusinfo.SocketPort))
                        {
                            Thread.Sleep(5000);
                            continue;
                        }
                        //请求链接socket客户端，如果成功则开启一个socket接收任务
                        if (ClientSocket != null && ClientSocket.Connected)
                        {
                            // Any older socket is shut down and closed before the field is
                            // replaced. The receive callback reads the field, so it moves to the
                            // new connection.
                            ClientSocket.Shutdown(SocketShutdown.Both);
                            ClientSocket.Close();
                            ClientSocket.Dispose();
                        }
                        else if (ClientSocket != null)
                        {
                            ClientSocket.Close();
                        }
                        // SocketIp must parse as an IP address literal and the socket is IPv4. A
                        // parse or connect failure falls to the catch, which waits 30 s and tries
                        // again.
                        IPEndPoint iPEndPoint = new IPEndPoint(IPAddress.Parse(cusinfo.SocketIp), Convert.ToInt32(cusinfo.SocketPort));
                        ClientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        ClientSocket.Connect(iPEndPoint);
                        // After connecting, receiving starts, then the SocketConnect message is
                        // sent. If the persisted flag is set, a run state of -1 follows, which
                        // SendRunStateToSocket turns into "1" from the store.
                        this.CreateSocketReceiveTask(ClientSocket);//接收服务端发来的消息                                                         
                        this.SendRegisterInfoToSocket();//发送注册信息
                        var runstate = LiteDbHelper.GetBackUpTaskRunState();
                        if (runstate.State)
                        {
                            this.SendRunStateToSocket(-1);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log.WriteLog("CreateSocketTask 异常 :" + ex.Message + "," + ex.StackTrace);
                        Thread.Sleep(30000);
                        continue;//失败后重新连接
                    }
                    break;
                }
            });
            task.Start();
        }

        /// <summary>
        /// 创建StocktReceive任务
        /// </summary>
        /// <param name="socket"></param>
        public void CreateSocketReceiveTask(Socket socket)//初始化接受任务
        {
            // A new 100 KB buffer is used for each receive. Each completed read is decoded as one
            // UTF-8 JSON SocketMessage, with no framing between messages.
            byte[] buffer = new byte[1024 * 100];
            // Receives on the ClientSocket field, and the callback reads the field again rather
            // than the socket parameter.
            ClientSocket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, new System.AsyncCallback((IAsyncResult a) =>
            {
                Socket so = ClientSocket;
                // A disconnected socket is torn down, and a new connection task is started in
                // place of another receive.
                if (!so.Connected)
                {
                    //断开链接时 尝试重新链接
                    try
                    {
                        so.Shutdown(SocketShutdown.Both);
                        so.Close();
                        so.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Log.WriteLog("接收消息回调1:" + ex.Message + "," + ex.StackTrace);
                    }

                    this.CreateSocketTask();
                    return;
                }
                try
                {
                    int length = so.EndReceive(a);
                    a.AsyncWaitHandle.Close();
                    // Zero bytes means the server closed the connection, so the socket is closed
                    // and a new connection task started.
                    if (length == 0)
                    {
                        //服务端关闭链接时 重新链接
                        so.Close();
                        this.CreateSocketTask();
                        return;
                    }
                    // The next receive is armed before the message is handled, so reading
                    // continues while a command is processed on this callback thread.
                    this.CreateSocketReceiveTask(so);//创建下一个监听
                    if (length > 0)
                    {
                        SocketMessage message = Library.JsonHelper.JsonToObject<SocketMessage>(System.Text.Encoding.UTF8.GetString(buffer, 0, length));
                        if (message != null)
                        {

                            if (message.Category == "StartRunBackUpTask")//启动备份
                            {
                                var dbconfigList = LiteDbHelper.GetSqlConnConfigList(true);
                                Log.WriteLog("Socekt执行启动备份操作,注册状态:" + this.RegisterState + ",实例数量:" + dbconfigList.Count, true);
                                // Start requests pass the same checks as BeginCheckBackupRunState.
                                // Otherwise a ShowMsg reply explains why. RegisterState -3 with
                                // configs present adds no Message key, so only the category is
                                // sent.
                                if (this.RegisterState == 1 && dbconfigList.Count > 0)
                                {
                                    this.BeginCheckBackupRunState(2);
                                    HttpHelper.HttpGet(CommonHelper.ClientHost + "sign=ServiceSetClientState");
                                }
                                else
                                {
                                    var cusinfo = LiteDbHelper.GetCusInfo();
                                    Dictionary<string, string> dic = new Dictionary<string, string>();
                                    dic.Add("Category", "ShowMsg");
                                    if (dbconfigList.Count == 0)
                                    {
                                        dic.Add("Message", "设备" + cusinfo.SN + "没有要备份的实例名");
                                    }
                                    else if (this.RegisterState == -2)
                                    {
                                        dic.Add("Message", "设备" + cusinfo.SN + "服务已到期");
                                    }
                                    else if (this.RegisterState == -1)
                                    {
                                        dic.Add("Message", "设备" + cusinfo.SN + "已被禁用");
                                    }
                                    else if (this.RegisterState == -4)
                                    {
                                        dic.Add("Message", "设备" + cusinfo.SN + "注册状态异常");
                                    }
                                    this.SendMessageToSocket(dic);
                                }

                            }
                            else if (message.Category == "StopRunBackUpTask")//终止备份
                            {
                                Log.WriteLog("Socekt执行停止备份操作", true);
                                // Stopping is first requested from the client. Any reply other
                                // than "ok" makes the service stop the scheduler itself.
                                if (HttpHelper.HttpGet(CommonHelper.ClientHost + "sign=StopBackUpTaskRun") != "ok")
                                {
                                    //前台未响应时由服务直接停止备份
                                    this.StopBackUpTask();
                                }
                            }
                            else if (message.Category == "UpdateBackUpConfig")
                            {
                                Log.WriteLog("Socekt执行更新配置参数操作", true);
                                try
                                {
                                    // Data1 holds the settings as a JSON string map. A mode is on
                                    // when its key is "1". Weekday flags go through
                                    // Convert.ToBoolean, which accepts "True" or "False" text and
                                    // throws FormatException for "1". A missing key throws
                                    // KeyNotFoundException. Because the save comes after every
                                    // assignment, a throw leaves the stored config unchanged.
                                    Dictionary<string, string> dic = Library.JsonHelper.JsonToObject<Dictionary<string, string>>(message.Data1);
                                    var backupconfig = LiteDbHelper.GetBackUpConfig();
                                    backupconfig.R_Day = dic["p1"] == "1";
                                    backupconfig.R_Day_Hour = Convert.ToInt32(dic["p1_h"]);
                                    backupconfig.R_Day_Minute = Convert.ToInt32(dic["p1_m"]);
                                    backupconfig.R_Week = dic["p2"] == "1";
                                    backupconfig.R_Week_Day1 = Convert.ToBoolean(dic["p2_w1"]);
                                    backupconfig.R_Week_Day2 = Convert.ToBoolean(dic["p2_w2"]);
                                    backupconfig.R_Week_Day3 = Convert.ToBoolean(dic["p2_w3"]);
                                    backupconfig.R_Week_Day4 = Convert.ToBoolean(dic["p2_w4"]);
                                    backupconfig.R_Week_Day5 = Convert.ToBoolean(dic["p2_w5"]);
                                    backupconfig.R_Week_Day6 = Convert.ToBoolean(dic["p2_w6"]);
                                    backupconfig.R_Week_Day7 = Convert.ToBoolean(dic["p2_w7"]);
                                    backupconfig.R_Week_Hour = Convert.ToInt32(dic["p2_h"]);
                                    backupconfig.R_Week_Minute = Convert.ToInt32(dic["p2_m"]);
                                    backupconfig.R_Month = dic["p3"] == "1";
                                    backupconfig.R_Month_Day = Convert.ToInt32(dic["p3_d"]);
                                    backupconfig.R_Month_Hour = Convert.ToInt32(dic["p3_h"]);
                                    backupconfig.R_Month_Minute = Convert.ToInt32(dic["p3_m"]);
                                    backupconfig.R_Interval = dic["p4"] == "1";
                                    backupconfig.R_Interval_Hour = Convert.ToInt32(dic["p4_h"]);
                                    backupconfig.R_Interval_Minute = Convert.ToInt32(dic["p4_m"]);
                                    backupconfig.ClearCatetory = Convert.ToInt32(dic["p20"]);
                                    backupconfig.ClearDay = Convert.ToInt32(dic["p20_d"]);
                                    backupconfig.WeChatRemind = dic["wx_state"] == "1";
                                    LiteDbHelper.SaveBackUpConfig(backupconfig);
                                    //通知前台加载新的自动备份时间
                                    HttpHelper.HttpGet(CommonHelper.ClientHost + "sign=LoadBackUpConfig");
                                    // After saving, the client reloads the config, and
                                    // BeginCheckBackupRunState(2) recreates the timer so the new
                                    // mode and interval take effect at once.
                                    var dbconfigList = LiteDbHelper.GetSqlConnConfigList(true);
                                    //执行备份
                                    if (this.RegisterState == 1 && dbconfigList.Count > 0)
                                    {
                                        this.BeginCheckBackupRunState(2);
                                        HttpHelper.HttpGet(CommonHelper.ClientHost + "sign=ServiceSetClientState");
                                        Log.WriteLog("Socekt执行启动备份操作,注册状态:" + this.RegisterState + ",实例数量:" + dbconfigList.Count, true);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    Log.WriteLog("服务端更新备份参数异常:" + ex.Message + "," + ex.StackTrace);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.WriteLog("接收消息回调2:" + ex.Message + "," + ex.StackTrace);
                    if (so.Connected)
                    {
                        this.CreateSocketReceiveTask(so);
                    }
                    else
                    {
                        this.CreateSocketTask();
                    }
                }

            }), null);
        }
        /// <summary>
        /// 发送注册信息
        /// </summary>
        private void SendRegisterInfoToSocket()
        {
            try
            {
                // Identifies this device to the socket server by SN and customer name right after
                // each connect. Any error is logged.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                CusInfo cusinfo = LiteDbHelper.GetCusInfo();
                dic.Add("Category", "SocketConnect");
                dic.Add("ZYBSN", cusinfo.SN);
                dic.Add("CusName", cusinfo.CusName);
                this.SendMessageToSocket(dic);
            }
            catch (Exception ex)
            {
                Log.WriteLog("SendRegisterInfoToSocket 注册信息 异常:" + ex.Message + "," + ex.StackTrace);
            }



        }
        /// <summary>
        /// 发送运行状态信息
        /// </summary>
        private void SendRunStateToSocket(int state = -1)
        {
            try
            {
                // Returns silently when no socket is connected, so callers such as RunBackUpTask
                // can call it whether or not a connection exists.
                if (this.ClientSocket == null || (!this.ClientSocket.Connected))
                {
                    return;
                }
                Dictionary<string, string> dic = new Dictionary<string, string>();
                CusInfo cusinfo = LiteDbHelper.GetCusInfo();
                dic.Add("Category", "TALLENEXRunState");
                dic.Add("ZYBSN", cusinfo.SN);
                // -1 means the persisted flag is read and sent as "1" or "0". Any other value is
                // sent as given: 0 stopped, 1 armed, 2 backing up.
                if (state == -1)
                {
                    var run_state = LiteDbHelper.GetBackUpTaskRunState();
                    dic.Add("RunState", run_state.State ? "1" : "0");
                }
                else
                {
                    dic.Add("RunState", state.ToString());
                }

                this.SendMessageToSocket(dic);
            }
            catch (Exception ex)
            {
                Log.WriteLog("SendRunStateToSocket 运行状态 异常:" + ex.Message + "," + ex.StackTrace + ",State=" + state);
            }
        }
        /// <summary>
        /// 发送Sokcet消息
        /// </summary>
        /// <param name="dic"></param>
        private void SendMessageToSocket(Dictionary<string, string> dic)
        {
            try
            {
                // The dictionary is serialized to JSON and sent as UTF-8 bytes with no delimiter
                // or length prefix. Failures are logged with the message category.
                if (ClientSocket != null && ClientSocket.Connected)
                {

                    Log.WriteLog("发送消息 Category：" + dic["Category"]);
                    string json = Library.JsonHelper.ObjectToJson(dic);
                    byte[] bytes = System.Text.Encoding.UTF8.GetBytes(json);
                    this.ClientSocket.Send(bytes);

                }
            }
            catch (System.Exception ex)
            {
                Log.WriteLog("发送消息至Socket服务端异常:" + ex.Message + ",Category:" + dic["Category"]);
            }
        }
        #endregion
        #region 启动http监听

        /// <summary>
        /// 创建系统服务http监听
        /// </summary>
        private string CreateServerHttpListener()
        {
            try
            {
                // ServiceHost with any "?" removed is the listener prefix. A listener that is
                // already listening is closed before a new one is created. The method returns "ok"
                // or the error text instead of throwing.
                string serverhost = CommonHelper.ServiceHost.Replace("?", "");
                if (ServiceHttpListener != null && ServiceHttpListener.IsListening)
                {
                    ServiceHttpListener.Close();
                }
                ServiceHttpListener = new HttpListener();
                this.ServiceHttpListener.Prefixes.Add(serverhost);
                ServiceHttpListener.Start();
                // Only one BeginGetContext is outstanding at a time; the callback arms the next
                // one.
                ServiceHttpListener.BeginGetContext(new AsyncCallback(this.GetServerContextCallBack), null);
                return "ok";
            }
            catch (System.Exception ex)
            {
                return "创建服务通信异常：" + ex.Message;
            }
        }
        /// <summary>
        /// 服务http回调
        /// </summary>
        /// <param name="asyncResult"></param>
        private void GetServerContextCallBack(IAsyncResult asyncResult)
        {
            try
            {
                // The next accept is armed right after EndGetContext, so a long command such as
                // RunBackUpTask does not block new requests. If the listener has been closed,
                // EndGetContext throws into the outer catch and no further accept is armed.
                HttpListenerContext http = ServiceHttpListener.EndGetContext(asyncResult);
                ServiceHttpListener.BeginGetContext(new AsyncCallback(GetServerContextCallBack), null);
                try
                {
                    string sign = http.Request.QueryString["sign"];
                    // The client sends this header; a web page cannot add it to a request to this
                    // host without the listener's consent, so a browser's request runs no command.
                    if (http.Request.Headers["X-Requested-With"] == null) sign = "";
                    string resultStr = "";
                    byte[] bytes = null;
                    string ctype = "application/text";
                    // Dispatches on the sign value; each command runs synchronously in this
                    // callback. Unknown or blanked signs fall to default and get status 200 with
                    // an empty body.
                    switch (sign)
                    {
                        case "GetTime": resultStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); break;
                        case "RunBackUpTask": Log.WriteLog("客户端请求RunBackUpTask"); resultStr = this.RunBackUpTask(); break;
                        case "StopBackUpTask": resultStr = this.StopBackUpTask(); break;
                        case "GetCloudDiskSize": this.GetCloudDiskSize(); resultStr = "ok"; break;
                        case "ClientStateListenerStart": this.ClientStateListenerStart(); resultStr = "ok"; break;
                        case "ClientStateListenerStop": this.ClientStateListenerStop(); resultStr = "ok"; break;
                        case "GetRegisterInfo": this.GetRegisterInfo(); resultStr = "ok"; break;
                        default: break;
                    }
                    http.Response.StatusCode = 200;
                    // The response allows any origin to read it.
                    http.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                    http.Response.ContentType = ctype;
                    http.Response.ContentEncoding = System.Text.Encoding.UTF8;
                    if (ctype == "application/text")
                    {
                        // The text result is written as UTF-8 with an explicit content length
                        // before the stream is closed.
                        byte[] resultbytes = System.Text.Encoding.UTF8.GetBytes(resultStr);
                        http.Response.ContentLength64 = resultbytes.Length;
                        System.IO.Stream output = http.Response.OutputStream;
                        output.Write(resultbytes, 0, resultbytes.Length);
                        output.Close();
                    }
                    else if (ctype == "application/octet-stream")
                    {
                        http.Response.ContentLength64 = bytes.Length;
                        System.IO.Stream output = http.Response.OutputStream;
                        output.Write(bytes, 0, bytes.Length);
                        output.Close();
                    }
                    http.Response.Close();
                }
                catch (System.Exception ex)
                {
                    Log.WriteLog("Service http: " + ex.Message);
                    try
                    {
                        // A failure while handling a request returns status 500 with the exception
                        // message. A failure while writing that response is only logged.
                        http.Response.StatusCode = 500;
                        http.Response.ContentType = "application/text";
                        http.Response.ContentEncoding = System.Text.Encoding.UTF8;
                        byte[] errorbytes = System.Text.Encoding.UTF8.GetBytes("System Error:" + ex.Message);
                        http.Response.ContentLength64 = errorbytes.Length;
                        System.IO.Stream output = http.Response.OutputStream;
                        output.Write(errorbytes, 0, errorbytes.Length);
                        output.Close();
                    }
                    catch (Exception ex2)
                    {
                        Log.WriteLog("StatusCode500处理异常:" + ex2.Message);
                    }

                }
            }
            catch (System.Exception ex)
            {
                Log.WriteLog("获取监听异常:" + ex.Message);
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Releases the designer container when disposing, then lets the base class finish.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The service is registered under the name "Service1".
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "Service1";
        }
    }

}
