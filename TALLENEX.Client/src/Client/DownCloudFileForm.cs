/*
 * Downloads a set of cloud backup objects from OSS into a local folder, showing one label and one
 * progress bar for each object. On load it looks up the backup records by id, newest first, reads
 * each object's length to size its bar, then starts a 3-second timer and a background download
 * thread. The thread downloads the items one at a time and records the current item and its target
 * path in shared fields. The timer reads those fields and uses the size of the path plus ".tmp" to
 * update progress. Closing only hides the form until isDownloaded is set, after which the tray
 * icon and timer are released.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DSkin.Forms;
using TALLENEX.Logic;
using Aliyun.OSS;
using DSkin;
using DSkin.Controls;
using DSkin.Common;
using System.Threading;
using System.IO;
using System.Timers;
using TALLENEX.Client.Properties;

namespace TALLENEX.Client
{
    /// <summary>
    /// 云盘文件下载
    /// </summary>
    public partial class DownCloudFileForm : DSkinForm
    {
        /// <summary>
        /// 需要下载的文件编号
        /// </summary>
        private List<Guid> backupids;
        /// <summary>
        /// 需要下载的备份文件
        /// </summary>
        private List<BackUpInfo> backup_items;
        /// <summary>
        /// 下载目录
        /// </summary>
        private string save_path;
        /// <summary>
        /// 是否下载完成
        /// </summary>
        private bool isDownloaded;
        /// <summary>
        /// 当前正在下载的备份文件信息
        /// </summary>
        private BackUpInfo nowdownbackupinfo;
        /// <summary>
        /// 当前正在下载的文件路径
        /// </summary>
        private string now_download_file_path;
        /// <summary>
        /// 计时器
        /// </summary>
        System.Timers.Timer timer;
        /// <summary>
        /// 云盘文件下载
        /// </summary>
        /// <param name="backupids">需要下载的文件编号</param>
        /// <param name="folderpath">下载目录</param>
        public DownCloudFileForm(List<Guid> backupids, string folderpath)
        {
            InitializeComponent();
            this.backupids = backupids;
            // A trailing backslash is ensured so that appending a file name forms a path, e.g.
            // "D:\bak" becomes "D:\bak\".
            this.save_path = folderpath.EndsWith("\\") ? folderpath : folderpath + "\\";
            // The timer is only created here; its interval, handler and start are set in Load.
            timer = new System.Timers.Timer();
        }

        private void DownCloudFileForm_Load(object sender, EventArgs e)
        {
            //获取OSS配置信息
            var backUpConfig = LiteDbHelper.GetBackUpConfig();
            var okey = TALLENEX.Client.Properties.Resources.OKey;
            var osecret = TALLENEX.Client.Properties.Resources.OSecert; 
            //查询下载的文件信息
            backup_items = LiteDbHelper.GetBackUpInfoById(backupids).OrderByDescending(c => c.CreateTime).ToList();
            // Each item adds a label and then a bar to the flow panel. Their names come from
            // OSSName plus "_name" or "_pross", which is how later code finds them, so two items
            // with the same OSSName would share the first match.
            foreach (var item in backup_items)
            {
                DSkinLabel title = new DSkinLabel();
                title.Name = item.OSSName+"_name";
                // ".tallenex" is shown as ".bak", the same mapping used for the local file name.
                title.Text = item.OSSName.Replace(".tallenex", ".bak") + "　下载进度:";
                title.Margin = new Padding(3, 8, 0, 3);
                down_panel.Controls.Add(title);
                DSkinProgressBar progressbar = new DSkinProgressBar();
                progressbar.Name = item.OSSName+"_pross";
                progressbar.BackColor = System.Drawing.Color.White;
                progressbar.Borders.AllColor = System.Drawing.Color.Silver;
                progressbar.Borders.AllWidth = 1;
                progressbar.ForeColors = new System.Drawing.Color[] {
            System.Drawing.Color.LimeGreen};
                progressbar.Size = new System.Drawing.Size(430, 12);
                //获取下载文件大小（这使用下载文件的大小作为进度条的最大值了）
                OssObject ossObject = OSSHelper.GetObject(backUpConfig.EndPointHost, backUpConfig.BucketName, okey, osecret, item.OSSName);
                if (ossObject != null)
                {
                    // The object length in KB is the bar's Maximum, so that objects above 2 GB fit
                    // its int range; saved in OSSFileLength, the length in bytes is the divisor
                    // for the percentage.
                    progressbar.Maximum = Convert.ToInt32(ossObject.ContentLength / 1024);
                    item.OSSFileLength = ossObject.ContentLength;//将长度保存起来，程序可后做随便用
                }
                else {
                    // When the object cannot be fetched, OSSFileLength keeps whatever value it
                    // already had and the bar has no range.
                    progressbar.Maximum = 0;
                }
                
                down_panel.Controls.Add(progressbar);
            }
            // A fixed 10-pixel-high label is added after the last bar.
            DSkinLabel spacer = new DSkinLabel();
            spacer.Name = "temp_lab";
            spacer.AutoSize = false;
            spacer.Height = 10;
            spacer.Margin = new Padding(3, 8, 0, 3);
            down_panel.Controls.Add(spacer);
            //启动计时器
            timer.Interval = 3000;
            // System.Timers.Timer raises Elapsed off the UI thread, which is why the handler
            // marshals through Invoke.
            timer.Elapsed += Timer_Elapsed;
            timer.Start();
            //启动一个线程进行下载
            Thread downloadthread = new Thread(() => {
                try
                {
                    // The config is loaded again inside the thread; the key and secret are
                    // captured from Load.
                    var backUpConfig1 = LiteDbHelper.GetBackUpConfig();
                    // Items are downloaded sequentially. nowdownbackupinfo and
                    // now_download_file_path are written here and read by Timer_Elapsed, so
                    // progress always follows the item in flight.
                    foreach (var item in backup_items)
                    {
                        nowdownbackupinfo = item;
                        now_download_file_path = save_path + item.OSSName.Replace(".tallenex", ".bak");
                        // An existing file at the target path is deleted first; a failed delete is
                        // ignored and the download still runs.
                        if (File.Exists(now_download_file_path)) {
                            try
                            {
                                File.Delete(now_download_file_path);
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                        // The target path here equals now_download_file_path. A result of "ok"
                        // means success, and any other value is shown as a failure.
                        var result = OSSHelper.DownloadObject(backUpConfig1.EndPointHost, backUpConfig1.BucketName, okey, osecret, item.OSSName,save_path + item.OSSName.Replace(".tallenex",".bak"));
                        if (result == "ok")
                        {
                            // Invoke blocks this thread until the UI update runs. On success the
                            // bar is set to its Maximum, e.g. 5,242,880 bytes gives 5120.
                            this.Invoke(new Action(() => {
                                var lab_bak = down_panel.Controls.Find(nowdownbackupinfo.OSSName+"_name",true);
                                if (lab_bak.Count() > 0) {
                                    (lab_bak[0] as DSkinLabel).Text = nowdownbackupinfo.OSSName.Replace(".tallenex", ".bak") + "　下载完成";
                                    var progressbar = down_panel.Controls.Find(nowdownbackupinfo.OSSName+"_pross",true)[0] as DSkinProgressBar;
                                    progressbar.Value = Convert.ToInt32( nowdownbackupinfo.OSSFileLength / 1024);
                                    progressbar.Refresh();
                                }
                            }));
                            
                        } else {
                            this.Invoke(new Action(() => {
                                var lab_bak = down_panel.Controls.Find(nowdownbackupinfo.OSSName + "_name", true);
                                if (lab_bak.Count() > 0) {
                                    (lab_bak[0] as DSkinLabel).Text = nowdownbackupinfo.OSSName.Replace(".tallenex", ".bak") + "　下载失败";
                                }
                            }));
                            
                        }

                    }
                    // This is set before the final Invoke so that Close passes the FormClosing
                    // check instead of only hiding the form.
                    isDownloaded = true;
                    this.Invoke(new Action(() => {
                        MessageBox.Show("全部下载完成", "", MessageBoxButtons.OK, MessageBoxIcon.None, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
                        this.Close();
                    }));
                }
                catch (Exception ex)
                {
                    // Any exception ends the loop and sets the flag so a later close really
                    // closes; no message is shown.
                    isDownloaded = true;
                }
            });
            // As a background thread it does not keep the process alive after the form's thread
            // exits.
            downloadthread.IsBackground = true;
            downloadthread.Start();
        }

        /// <summary>
        /// Progress is read from the size of the ".tmp" file for the current item; the handler does
        /// nothing until that file exists.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            //执行更新进度
            
            if (File.Exists(now_download_file_path + ".tmp"))
            {
                FileInfo file = new FileInfo(now_download_file_path + ".tmp");
                file.Refresh();
                try
                {
                    base.Invoke(new Action(() => {
                        var lab_name = down_panel.Controls.Find(nowdownbackupinfo.OSSName + "_name", true);
                        if (lab_name.Count() > 0)
                        {
                            // Example: with 2,621,440 bytes on disk out of 5,242,880, the fraction
                            // is 0.5, rounds to 0.5000, and shows as "50.00%". If OSSFileLength is
                            // 0 the division throws; Invoke rethrows it here and the empty catch
                            // drops it, leaving the label unchanged.
                            decimal fraction = (decimal)file.Length / nowdownbackupinfo.OSSFileLength;
                            decimal percent = Math.Round(fraction, 4) * 100;
                            (lab_name[0] as DSkinLabel).Text = nowdownbackupinfo.OSSName.Replace(".tallenex", ".bak") + "　下载进度：" + percent.ToString("0.00") + "%";
                            var progressbar = down_panel.Controls.Find(nowdownbackupinfo.OSSName + "_pross", true)[0] as DSkinProgressBar;
                            // The bar's Maximum was set to the full object length in KB, so the
                            // KB count on disk is the bar's Value.
                            progressbar.Value = Convert.ToInt32(file.Length / 1024);
                            progressbar.Refresh();
                        }
                    }));
                }
                catch (Exception ex)
                {

                }
            }
        }

        private void DownCloudFileForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While downloads are pending, closing is cancelled and the form is hidden; the tray
            // menu or icon double-click shows it again.
            if (!isDownloaded)
            {//如果没有下载完成窗体不允许关闭
                e.Cancel = true;
                this.Hide();
            }
            else
            { //退出
                // The icon is hidden before disposal so it leaves the tray, and the timer is
                // stopped so no more ticks touch the closed form.
                this.notifyIcon1.Visible = false;
                notifyIcon1.Dispose();
                timer.Stop();
                timer.Dispose();
            }

        }

        /// <summary>
        /// This does the same as the icon double-click: it shows the form hidden by FormClosing.
        /// </summary>
        private void 显示ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.Show();
        }

        private void notifyIcon1_DoubleClick(object sender, EventArgs e)
        {
            this.Show();
        }
    }
}
