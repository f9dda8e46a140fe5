/*
 * Runs a local HTTP listener through which another process drives this form: each request's "sign"
 * query value picks one action, such as showing or closing the window, reloading settings,
 * refreshing lists, or showing or hiding tray balloon notifications. The reply is a UTF-8 text
 * body. CreateClientHttpListener must run first; each callback then re-arms the listener before
 * handling its request, so requests keep being accepted. Work that touches controls is marshalled
 * to the UI thread with Invoke. Notifications share one System.Timers.Timer whose Elapsed handler
 * is replaced on every ShowNotify call and which HideNotify stops.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using BRIVEVEL.Utility.Library;
using BRIVEVEL.MSSQL.Library;
using BRIVEVEL.Utility.WinForm.Library;
using System.IO;
using System.ServiceProcess;
using System.Timers;
using System.Net;
using TALLENEX.Logic;
using System.Net.Sockets;

namespace TALLENEX.Client
{
    /// <summary>
    /// 主控制面板界面
    /// </summary>
    public partial class Main : DSkin.Forms.DSkinForm
    {
        /// <summary>
        /// 当前气泡提醒处理
        /// </summary>
        private System.Timers.ElapsedEventHandler ShowNotifyHandler;

        /// <summary>
        /// Shows a tray balloon after a delay, using the shared timer. With AutoReset left at its
        /// default, the balloon repeats every interval until HideNotify stops the timer. For
        /// example, a call at t=0 shows balloons at 5 s, 10 s, 15 s and so on.
        /// </summary>
        public void ShowNotify(string title, string msg)
        {
            try
            {
                if (ShowNotifyTimer == null)
                {
                    ShowNotifyTimer = new System.Timers.Timer();
                    ShowNotifyTimer.Interval = 5000;
                }
                // Stopping first restarts the 5-second delay from this call rather than from an
                // earlier one.
                if (ShowNotifyTimer.Enabled)
                {
                    ShowNotifyTimer.Stop();
                    ShowNotifyTimer.Enabled = false;
                }
                // Unhooking the previous handler keeps only the latest title and message. Without
                // this, every earlier notification would fire again on each tick.
                if (ShowNotifyHandler != null)
                {
                    ShowNotifyTimer.Elapsed -= ShowNotifyHandler;
                }
                ShowNotifyHandler = delegate
                {
                    // Elapsed runs on a thread-pool thread, so the balloon call is sent to the UI
                    // thread.
                    this.Invoke(new Action(() =>
                    {
                        notifyIcon1.ShowBalloonTip(3500, title, msg, ToolTipIcon.Info);
                    }));
                };
                ShowNotifyTimer.Elapsed += ShowNotifyHandler;
                ShowNotifyTimer.Enabled = true;
                ShowNotifyTimer.Start();
            }
            catch (Exception ex)
            {
                Log.WriteLog("显示气泡异常:" + ex.Message, false);
            }
        }
        /// <summary>
        /// Only stops the timer. The handler stays attached, and a later ShowNotify replaces it.
        /// </summary>
        public void HideNotify()
        {
            try
            {
                if (ShowNotifyTimer != null)
                {
                    if (ShowNotifyTimer.Enabled)
                    {
                        ShowNotifyTimer.Stop();
                        ShowNotifyTimer.Enabled = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteLog("关闭气泡异常:" + ex.Message, false);
            }
        }

        /// <summary>
        /// 显示Client面板
        /// </summary>
        private void ShowMainForm()
        {
            try
            {
                // This is called from the listener callback thread, so Show is marshalled to the
                // UI thread.
                this.Invoke(new Action(() =>
                {
                    this.Show();
                }));
            }
            catch { }
        }

        /// <summary>
        /// 关闭Client面板
        /// </summary>
        private void CloseMainForm()
        {
            try
            {
                // Runs the whole shutdown on the UI thread. Environment.Exit ends the process, so
                // nothing after it runs.
                this.Invoke(new Action(() =>
                {
                    //停止ClientRun计时器
                    if (ClientRunStateTimer != null)
                    {
                        try
                        {
                            ClientRunStateTimer.Stop();
                            ClientRunStateTimer.Close();
                            // Only the first process with this exact name is killed. Any error
                            // here is swallowed so that shutdown continues.
                            Process p_clientrunstate = Process.GetProcesses().FirstOrDefault(s => s.ProcessName == "TALLENEX.Client.State");
                            if (p_clientrunstate != null)
                            {
                                p_clientrunstate.Kill();
                            }
                        }
                        catch { }
                    }
                    //退出时修改Client状态
                    SetServiceToClientState(2);
                    // Disposing the tray icon before exit removes it from the notification area
                    // straight away.
                    notifyIcon1.Dispose();
                    System.Environment.Exit(System.Environment.ExitCode);
                }));
            }
            catch { }
        }


        /// <summary>
        /// 客户端前台控件显示监听
        /// </summary>
        private string CreateClientHttpListener()
        {
            try
            {
                // The listener prefix is the configured host with every "?" removed.
                string clientlistenurl = CommonHelper.ClientHost.Replace("?", "");
                // An existing listener is closed first, so the same prefix can be registered again
                // on the new instance.
                if (ClientHttpListener != null)
                {
                    if (ClientHttpListener.IsListening)
                    {
                        ClientHttpListener.Close();
                    }
                }
                ClientHttpListener = new System.Net.HttpListener();
                ClientHttpListener.Prefixes.Add(clientlistenurl);
                ClientHttpListener.Start();
                ClientHttpListener.BeginGetContext(new AsyncCallback(GetClientContextCallBack), null);
                Log.WriteLog("创建前台监听", false);
                // Returns "ok" on success, or "Server Error:" followed by the exception message,
                // instead of throwing.
                return "ok";
            }
            catch (Exception ex)
            {
                return "Server Error:" + ex.Message;
            }
        }

        /// <summary>
        /// 客户端接受前台控件监听
        /// </summary>
        private void GetClientContextCallBack(IAsyncResult asyncResult)
        {  
            try
            {
                // Ends the pending accept, then immediately posts the next one, so a slow command
                // does not block later requests. If EndGetContext throws, the outer catch logs it
                // and no new accept is posted, so listening stops until CreateClientHttpListener
                // runs again.
                HttpListenerContext context = ClientHttpListener.EndGetContext(asyncResult);
                ClientHttpListener.BeginGetContext(new AsyncCallback(GetClientContextCallBack), null);
                try
                {
                    string sign = context.Request.QueryString["sign"];
                    // The service sends this header; a web page cannot add it to a request to this
                    // host without the listener's consent, so a browser's request runs no command.
                    if (context.Request.Headers["X-Requested-With"] == null) sign = "";
                    string response_content = "";
                    byte[] response_bytes = null;
                    string response_content_type = "application/text";
                    // A missing or unrecognised sign, including null, matches no case and still
                    // gets a 200 with an empty body.
                    switch (sign)
                    {
                        case "GetTime":
                            response_content = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            break;
                        case "LoadBackUpConfig":
                            LoadBackUpConfig();
                            response_content = "ok";
                            break;
                        case "ShowMainForm":
                            ShowMainForm();
                            response_content = "ok";
                            break;
                        case "CloseMainForm":
                            CloseMainForm();
                            response_content = "ok";
                            break;
                        case "ShowMessage":
                            string msg = context.Request.QueryString["msg"];
                            // The message arrives encrypted and is decrypted with
                            // CommonHelper.DesDecrypt before it is shown.
                            msg = CommonHelper.DesDecrypt(msg);
                            ShowServiceMessage(msg);
                            response_content = "ok";
                            break;
                        case "RefreshBackUpInfo":
                            LoadBackUpInfoList();
                            response_content = "ok";
                            break;
                        case "StopBackUpTaskRun":
                            // Reuses the start button's click handler, passing null for the sender
                            // and event arguments.
                            pic_start_Click(null, null);
                            response_content = "ok";
                            break;
                        case "ServiceSetClientState":
                            //由Service设置允许焦点设置项
                            BackUpTaskRunState = true;
                            SetBackUpParamsState(false);
                            response_content = "ok";
                            break;
                        case "ShowCloudDiskSize":
                            ShowCloudDiskSize(1);
                            response_content = "ok";
                            break;
                        case "ShowNotify":
                            string title = context.Request.QueryString["title"];
                            string notify_msg = context.Request.QueryString["msg"];
                            // Both the title and the text are decrypted before they reach
                            // ShowNotify.
                            title = CommonHelper.DesDecrypt(title);
                            notify_msg = CommonHelper.DesDecrypt(notify_msg);
                            ShowNotify(title, notify_msg);
                            response_content = "ok";
                            break;
                        case "HideNoitfy":
                            HideNotify();
                            response_content = "ok";
                            break;
                    }
                    context.Response.StatusCode = 200;
                    context.Response.Headers.Add("Access-Control-Allow-Origin", "*");
                    context.Response.ContentType = response_content_type;
                    context.Response.ContentEncoding = Encoding.UTF8;
                    if (response_content_type == "application/text")
                    {
                        // ContentLength64 is the UTF-8 byte count, not the character count. For
                        // example, "ok" is 2 bytes and the GetTime reply is 19.
                        byte[] data = Encoding.UTF8.GetBytes(response_content);
                        context.Response.ContentLength64 = data.Length;
                        Stream output = context.Response.OutputStream;
                        output.Write(data, 0, data.Length);
                        output.Close();
                    }
                    else if (response_content_type == "application/octet-stream")
                    {
                        context.Response.ContentLength64 = response_bytes.Length;
                        Stream output = context.Response.OutputStream;
                        output.Write(response_bytes, 0, response_bytes.Length);
                        output.Close();
                    }
                    // Closing the response sends it and frees the connection for this context.
                    context.Response.Close();
                }
                catch (Exception ex)
                {
                    // Any exception from a command is logged and reported as a 500 reply carrying
                    // the exception message.
                    Log.WriteLog("Client http处理异常:" + ex.Message, false);
                    // This has its own try because the response may already be partly written or
                    // closed, and writing to it again can throw.
                    try
                    {
                        context.Response.StatusCode = 500;
                        context.Response.ContentType = "application/text";
                        context.Response.ContentEncoding = Encoding.UTF8;
                        var catch_data = Encoding.UTF8.GetBytes("System Error:" + ex.Message);
                        context.Response.ContentLength64 = catch_data.Length;
                        Stream output = context.Response.OutputStream;
                        output.Write(catch_data, 0, catch_data.Length);
                        output.Close();
                    }
                    catch (Exception ex2)
                    {
                        Log.WriteLog("StatusCode500处理异常:" + ex2.Message, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from EndGetContext or the re-arm land here and are only logged.
                Log.WriteLog("获取监听异常:" + ex.Message, false);
            }
        }

        private void dSkinButton2_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Disposes the designer-created components container when disposing, then calls the base
        /// form's Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
