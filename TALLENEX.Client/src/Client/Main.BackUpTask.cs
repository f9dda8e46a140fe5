/*
 * Runs the backup page of the main window. It keeps the cloud retention and notification settings
 * in the local store read through LiteDbHelper. It fills the backup grid from stored BackUpInfo
 * records, adding records for objects found in the OSS bucket, and handles single and batch
 * download and delete. StartRunBackTask starts or stops the backup service through HTTP calls to
 * CommonHelper.ServiceHost, gated by RegisterState, BeforeStartCheck and, for cleanup category 2,
 * the space estimate in CalcDataBaseSize. The running state is held twice, in the
 * BackUpTaskRunState flag and in the persisted task-run record, and the two are compared before
 * acting.
 */
using DSkin.Controls;
using DSkin.Forms;
using BRIVEVEL.Utility.Library;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows.Forms;
using TALLENEX.Logic;

namespace TALLENEX.Client
{
    public partial class Main : DSkinForm
    {
        /// <summary>
        /// 保持云盘本地记录天数发生改变
        /// </summary>
        private void r_clear_day_ValueChanged(object sender, EventArgs e)
        {
            // A fractional value is found from its decimal text; for example 6.7 is rounded to 7
            // before saving. Math.Round with no mode uses banker's rounding, so 2.5 becomes 2.
            decimal d = r_clear_day.Value;
            if (d.ToString().Contains("."))
            {
                r_clear_day.Value = Math.Round(r_clear_day.Value, 0);
                // Without a stored backup config nothing is saved, but the control still keeps the
                // rounded value.
                var backConfig = LiteDbHelper.GetBackUpConfig();
                if (backConfig == null) return;
                else
                {
                    backConfig.ClearDay = Convert.ToInt32(r_clear_day.Value);
                    LiteDbHelper.SaveBackUpConfig(backConfig);
                }
            }
            else
            {
                // Whole values are saved as they are; a missing config again skips the save.
                var backConfig = LiteDbHelper.GetBackUpConfig();
                if (backConfig == null) return;
                else
                {
                    backConfig.ClearDay = Convert.ToInt32(r_clear_day.Value);
                    LiteDbHelper.SaveBackUpConfig(backConfig);
                }
            }
        }

        /// <summary>
        /// 备份成功微信提醒
        /// </summary>
        private void r_wechatremind_CheckedChanged(object sender, EventArgs e)
        {
            // With no stored config the checkbox change is not saved at all.
            var backConfig = LiteDbHelper.GetBackUpConfig();
            if (backConfig == null) return;
            else
            {
                // Turning the option on does not save it here. If it was stored off,
                // GetWechatState(2) is called instead, and if it was already stored on nothing
                // happens. Turning it off is saved at once.
                if (r_wechatremind.Checked == true)
                {
                    if (backConfig.WeChatRemind == false)
                    {
                        GetWechatState(2);
                    }
                }
                else
                {
                    backConfig.WeChatRemind = r_wechatremind.Checked;
                    LiteDbHelper.SaveBackUpConfig(backConfig);
                }
            }

        }

        /// <summary>
        /// 获取备份信息列表
        /// </summary>
        private void LoadBackUpInfoList()
        {
            // The whole reload runs on the UI thread through Invoke, so LoadCloudFiles can call it
            // from a pool thread.
            this.Invoke(new Action(() =>
            {
                // All stored records are loaded and shown newest first by BackUpTime.
                var list = LiteDbHelper.GetBackUpInfoList(null);
                list = list.OrderByDescending(c => c.BackUpTime).ToList();
                this.gridList2.DataSource = list;
                this.gridList2.DataBind();
                int i = 1;
                // Columns as used below: 0 is the selection checkbox, 1 the running number, 2 the
                // status text, 3 the time, and 4 and 5 the download and delete buttons.
                foreach (DSkinGridListRow item in this.gridList2.Rows)
                {
                    var model = item.RowData as BackUpInfo;

                    // Button captions are blanked first so that only rows in State 10 show
                    // download and delete.
                    item.Cells[4].Value = "";

                    item.Cells[5].Value = "";

                    // State 10 marks a backup whose file is in the cloud; LoadCloudFiles also
                    // creates records with this state.
                    if (model.State == 10)
                    {
                        item.Cells[4].Value = "下载";
                        item.Cells[5].Value = "删除";

                        item.Cells[2].Value = $"【{model.DbName}】备份成功";

                        ((DSkin.DirectUI.DuiButton)item.Cells[4].CellControl).MouseClick += (a, b) =>
                        {
                            // The row's data is read again at click time, and a record no longer
                            // in State 10 gets a message instead of a download.
                            var d = (item.RowData as BackUpInfo);
                            if (d.State != 10)
                            {

                                this.Invoke(new Action(() =>
                                {
                                    MessageBox.Show("备份文件未上传, 无法下载");
                                }));
                            }
                            else
                            {
                                DownLoadCloudFile(new List<Guid> { d.id }, d.DbName, d.OSSName);
                            }
                        };

                        ((DSkin.DirectUI.DuiButton)item.Cells[5].CellControl).MouseClick += (a, b) =>
                        {
                            var d = (item.RowData as BackUpInfo);
                            if (MessageBox.Show("是否删除此备份？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                            {
                                // The row position is found by matching the running number in
                                // column 1, because earlier deletions may have shifted the rows.
                                var index = this.gridList2.Rows.FindIndex(c => Convert.ToInt32(c.Cells[1].Value) == Convert.ToInt32(item.Cells[1].Value));
                                // The grid row is removed and the cloud object deleted only after
                                // the local record delete reports success. The cloud delete runs
                                // only for State 10 records.
                                var checkResult = LiteDbHelper.DeleteBackUpInfo(d.id);
                                if (checkResult)
                                {
                                    this.gridList2.Rows.RemoveAt(index);
                                    // When the last row goes, the select-all box is cleared.
                                    if(this.gridList2.Rows.Count == 0)
                                    {
                                        this.gridlist_selectall.Checked = false;
                                    }
                                    if (d.State == 10)
                                    {
                                        DeleteOssFile(d.OSSName);
                                    }
                                }
                            }
                        };
                    }
                    else if (model.State == 20)
                    {
                        // Other states only change the status text: 20 means cleaned up, 3 means
                        // waiting for upload, and 0 means waiting for compression when
                        // IsZipBackUpFile is true and for upload otherwise.
                        item.Cells[2].Value = $"【{model.DbName}】文件已清理";
                    }
                    else if (model.State == 3)
                    {
                        item.Cells[2].Value = $"【{model.DbName}】等待上传";
                    }
                    else if (model.State == 0)
                    {
                        item.Cells[2].Value = $"【{model.DbName}】" + (model.IsZipBackUpFile == true ? "等待压缩" : "等待上传");
                    }
                    else
                    {
                        // Any other state is shown as a failure with FailReason. The same text is
                        // set as a tooltip because the cell may cut it off.
                        item.Cells[2].Value = $"【{model.DbName}】备份失败:{model.FailReason}";
                        item.Cells[2].CellControl.ToolTip = $"【{model.DbName}】备份失败:{model.FailReason}";
                    }
                    // The running number starts at 1 in display order, and the time column is
                    // reformatted to minute precision.
                    item.Cells[1].Value = i;
                    item.Cells[3].Value = Convert.ToDateTime(item.Cells[3].Value).ToString("yyyy-MM-dd HH:mm");
                    i++;
                }
            }));

        }

        /// <summary>
        /// 获取阿里云list
        /// </summary>
        private void LoadCloudFiles()
        {
            // The listing and save run on a pool thread, and nothing happens unless RegisterState
            // is 1.
            ThreadPool.QueueUserWorkItem(a =>
            {
                if (this.RegisterState == 1)
                {
                    var backConfig = LiteDbHelper.GetBackUpConfig();
                    var cusInfo = LiteDbHelper.GetCusInfo();
                    // Only objects whose key starts with the customer SN followed by an underscore
                    // are listed.
                    var ossList = OSSHelper.GetListObjectAll(backConfig.EndPointHost, backConfig.BucketName, CommonHelper.OKey, CommonHelper.OSecret, cusInfo.SN + "_", "", 1000, true);
                    // Local State 10 records are the match set: an object is added only if no such
                    // record has the same OSSName.
                    var localBackUpList = LiteDbHelper.GetBackUpInfoListByState(10);
                    List<BackUpInfo> list = new List<BackUpInfo>();
                    foreach (var item in ossList)
                    {
                        var ossNameQuery = localBackUpList.Count(c => c.OSSName == item.Key);
                        if (ossNameQuery == 0)
                        {
                            BackUpInfo model = new BackUpInfo();
                            model.BackUpId = Guid.NewGuid();
                            model.BackUpName = item.Key;
                            // Keys are read as SN_dbName_stamp. The database name is everything
                            // between the first and last underscore, so it may itself hold
                            // underscores, and the 14 characters after the last underscore are the
                            // time.
                            var beginIndex = item.Key.IndexOf('_');
                            var lastIndex = item.Key.LastIndexOf('_');
                            var dbName = item.Key.Substring(beginIndex + 1, lastIndex - beginIndex - 1);
                            var timetext = item.Key.Substring(lastIndex + 1, 14);
                            // Inserts at 4, 7, 10, 13 and 16 turn a yyyyMMddHHmmss stamp into
                            // yyyy-MM-dd HH:mm:ss. Each index counts the separators already added.
                            timetext = timetext.Insert(4, "-").Insert(7, "-").Insert(10, " ").Insert(13, ":").Insert(16, ":");
                            model.BackUpTime = DateTime.Parse(timetext);
                            model.CreateTime = model.BackUpTime;
                            model.DbName = dbName;
                            model.ExampleName = "";
                            model.FailReason = "";
                            model.id = Guid.NewGuid();
                            // A key ending in zip marks a compressed backup.
                            model.IsZipBackUpFile = item.Key.EndsWith("zip");
                            model.OSSName = item.Key;
                            // Size is rounded up to whole megabytes: 2,097,152 bytes gives exactly
                            // 2, while 1,500,000 bytes gives 1 plus 1, so 2.
                            if (item.Size % (1024 * 1024) == 0)
                            {
                                model.OSSFileLength = (item.Size / 1024 / 1024);
                            }
                            else
                            {
                                model.OSSFileLength = item.Size / 1024 / 1024 + 1;
                            }
                            model.OSSPutCount = 0;
                            model.Remark = "";
                            // The new record is stored as uploaded, so the grid offers download
                            // and delete for it.
                            model.State = 10;
                            model.UpdateTime = DateTime.Now;
                            model.ZipFileCount = 0;
                            model.ZipFilePath = "";
                            list.Add(model);
                        }
                    }

                    // Records are saved and the grid reloaded only when something new was found.
                    if (list.Count > 0)
                    {
                        LiteDbHelper.SaveBackUpInfo(list);
                        LoadBackUpInfoList();
                    }
                }
            });
        }

        /// <summary>
        /// 刷新备份云盘列表
        /// </summary>
        private void pic_refresh_backupinfo_Click(object sender, EventArgs e)
        {
            LoadBackUpInfoList();
        }

        /// <summary>
        /// 批量选择
        /// </summary>
        private void gridlist_selectall_CheckedChanged(object sender, EventArgs e)
        {
            // Sets every row's checkbox cell to the select-all state, whether it is on or off.
            this.gridList2.Rows.ToList().ForEach(c =>
            {
                c.Cells[0].Value = this.gridlist_selectall.Checked;
            });
        }

        /// <summary>
        /// 批量下载
        /// </summary>
        private void btn_down_multiple_Click(object sender, EventArgs e)
        {
            // Only checked rows in State 10 are collected; checked rows in other states are
            // skipped without a message.
            List<BackUpInfo> backupList = new List<BackUpInfo>();
            foreach (DSkinGridListRow dr in this.gridList2.Rows)
            {
                if (Convert.ToBoolean(dr.Cells[0].Value))
                {
                    var model = dr.RowData as BackUpInfo;
                    if (model.State == 10)
                    {
                        backupList.Add(model);
                    }
                }
            }
            // No eligible rows, or more than 50, stops with a message before any download starts.
            if (backupList.Count == 0)
            {
                MessageBox.Show("请勾选要下载的备份");
                return;
            }
            if (backupList.Count > 50)
            {
                MessageBox.Show("最多批量下载50个文件");
                return;
            }
            // Batch downloads pass only the record IDs; the database and object name arguments are
            // empty.
            DownLoadCloudFile(backupList.Select(c => c.id).ToList(), "", "");
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        private void btn_delete_multiple_Click(object sender, EventArgs e)
        {
            // Unlike batch download, every checked row is taken whatever its state.
            List<BackUpInfo> backupList = new List<BackUpInfo>();
            foreach (DSkinGridListRow dr in this.gridList2.Rows)
            {
                if (Convert.ToBoolean(dr.Cells[0].Value))
                {
                    var model = dr.RowData as BackUpInfo;
                    backupList.Add(model);
                }
            }

            if (backupList.Count == 0)
            {
                MessageBox.Show("请勾选要删除的备份");
                return;
            }

            if (MessageBox.Show("是否删除所选备份？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // All local records are deleted in one call. Only if that succeeds is the grid
                // reloaded and cloud objects removed, and then only for State 10 records, since
                // other states have no uploaded file.
                var checkResult = LiteDbHelper.DeleteBackUpInfo(backupList.Select(c => c.id).ToList());
                if (checkResult)
                {
                    // Select-all is cleared before the reload so that it does not stay on over a
                    // fresh list.
                    this.gridlist_selectall.Checked = false;
                    LoadBackUpInfoList();
                    DeleteOssListFile(backupList.Where(c => c.State == 10).Select(c => c.OSSName).ToList());
                }
            }
        }

        /// <summary>
        /// 云盘列表单元格点击
        /// </summary>
        private void gridList2_ItemClick(object sender, DSkinGridListMouseEventArgs e)
        {
        }

        /// <summary>
        /// 启动前检查
        /// </summary>
        private string BeforeStartCheck()
        {
            // Returns "ok" or a message for the user. An exception anywhere, including a missing
            // backup config, shows an error box and returns "fail".
            try
            {
                // Checks run in order: at least one SQL connection config, at least one selected
                // instance, then at least one weekday when weekly mode is set.
                if (LiteDbHelper.GetSqlConnConfigList(null).Count == 0)
                {
                    return "数据库实例未设置";
                }
                if (this.SelectExamples == null || this.SelectExamples.Count == 0)
                {
                    return "请选择备份数据库实例";
                }
                var backConfig = LiteDbHelper.GetBackUpConfig();
                if (backConfig.R_Week == true)
                {
                    // The else-if chain stops at the first selected day, because it only matters
                    // whether any day is set.
                    var selectWeek = false;
                    if (backConfig.R_Week_Day1)
                        selectWeek = true;
                    else if (backConfig.R_Week_Day2)
                        selectWeek = true;
                    else if (backConfig.R_Week_Day3)
                        selectWeek = true;
                    else if (backConfig.R_Week_Day4)
                        selectWeek = true;
                    else if (backConfig.R_Week_Day5)
                        selectWeek = true;
                    else if (backConfig.R_Week_Day6)
                        selectWeek = true;
                    else if (backConfig.R_Week_Day7)
                        selectWeek = true;
                    if (selectWeek == false)
                    {
                        return "周一至周日请至少选择一个或多个";
                    }
                }
                return "ok";
            }
            catch (Exception)
            {
                MessageBox.Show("启动前检查失败");
                return "fail";
            }
        }

        /// <summary>
        /// 计算数据库文件大小
        /// </summary>
        public string CalcDataBaseSize(out string result, out double dbsize)
        {
            // Sums the sizes of every database on every selected instance and compares that
            // single-run size with the customer's remaining cloud space. The verdict is both
            // returned and written to result, and dbsize receives the single-run size.
            var backConfig = LiteDbHelper.GetBackUpConfig();
            double SingleDBAllSize = 0;
            foreach (var item in this.SelectExamples)
            {
                var dbList = MSSQLHelper.GetMSDBList(item.ExampleName);
                foreach (var db in dbList)
                {
                    var dbSize = MSSQLHelper.GetDBSize(db, item.ExampleName);
                    SingleDBAllSize += dbSize;
                }
            }
            // One is added to each run's size as a margin.
            SingleDBAllSize += 1;
            var cusinfo = LiteDbHelper.GetCusInfo();
            // Non-interval modes count as one run per day. For an interval of hours plus minutes /
            // 60, runs per day is 24 divided by the interval, rounded up: 6 hours gives 4, and 5
            // hours gives 24 / 5 + 1 = 5.
            int PerDayMaxTimes = 1;
            if (backConfig.R_Interval == true)
            {
                if (24 % (backConfig.R_Interval_Hour + backConfig.R_Interval_Minute / 60) == 0)
                {
                    PerDayMaxTimes = 24 / (backConfig.R_Interval_Hour + backConfig.R_Interval_Minute / 60);
                }
                else
                {
                    PerDayMaxTimes = 24 / (backConfig.R_Interval_Hour + backConfig.R_Interval_Minute / 60) + 1;
                }
            }
            dbsize = SingleDBAllSize;
            // needSize covers every run kept for ClearDay days plus one more run. For example,
            // size 100, 5 runs a day and 7 days give (35 + 1) * 100 = 3600.
            var needSize = ((PerDayMaxTimes * backConfig.ClearDay + 1) * SingleDBAllSize);
            // clearday is how many whole days of runs the remaining space holds, less one, capped
            // at 30. For example, 3000 left with 500 per day gives 3000 / 500 - 1 = 5.
            var clearday = (int)(cusinfo.LastSize / (SingleDBAllSize * PerDayMaxTimes) - 1);
            if(clearday > 30)
            {
                clearday = 30;
            }
            // Cleanup category 1 only needs room for one run.
            if (backConfig.ClearCatetory == 1)
            {
                if (cusinfo.LastSize < SingleDBAllSize)
                {
                    result = "账友宝-云版云盘剩余空间预计不足";
                    return "账友宝-云版云盘剩余空间预计不足";
                }
                result = "ok";
                return "ok";
            }
            else
            {
                // In other categories a shortfall against needSize is still accepted when the
                // affordable days are at least 1 and not fewer than ClearDay. In the example
                // above, ClearDay 7 exceeds 5, so the check fails.
                if (cusinfo.LastSize < needSize)
                {
                    if (clearday >= 1)
                    {
                        if (backConfig.ClearDay > clearday)
                        {
                            result = "账友宝-云版本预计剩余空间不足";
                            return "账友宝-云版本预计剩余空间不足";
                        }
                        result = "ok";
                        return "ok";

                    }
                    else
                    {
                        result = "账友宝-云版本预计剩余空间不足";
                        return "账友宝-云版本预计剩余空间不足";
                    }
                }
                else
                {
                    result = "ok";
                    return "ok";
                }
            }
        }

        /// <summary>
        /// 开启备份任务运行
        /// </summary>
        /// <param name="category">操作入口</param>
        private void StartRunBackTask(int category)
        {
            // The whole start/stop toggle runs on the UI thread. Only category 2, the entry from
            // the start button, shows registration, check and capacity messages; other categories
            // return silently.
            this.Invoke(new Action(() =>
            {
                var backTaskInfo = LiteDbHelper.GetBackUpTaskRunState();
                // When the in-memory flag is on but the persisted state is off, only the flag and
                // the UI are reset, without calling the service.
                if (BackUpTaskRunState)
                {
                    if (backTaskInfo.State)
                    {
                        // An unreachable service is treated as already stopped. The stop is
                        // recorded and the service is started again through
                        // StartBackUpService(true).
                        var result = HttpHelper.HttpGet(CommonHelper.ServiceHost + "sign=StopBackUpTask", 60000);
                        if (result == "ok" || result == "无法连接到远程服务器")
                        {
                            BackUpTaskRunState = false;
                            backTaskInfo.State = false;
                            SetBackUpParamsState(true);
                            LiteDbHelper.SaveBackUpTaskRunState(backTaskInfo);
                            if (result == "无法连接到远程服务器")
                            {
                                StartBackUpService(true);
                            }
                            Log.WriteLog("手动停止备份", true);
                        }
                        else
                        {
                            MessageBox.Show("停止失败", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }
                    }
                    else
                    {
                        BackUpTaskRunState = false;
                        SetBackUpParamsState(true);
                    }
                }
                else
                {
                    // Starting needs RegisterState 1. Codes -1 to -4 each map to a message for the
                    // interactive entry.
                    if (RegisterState != 1)
                    {
                        if (category == 2)
                        {
                            switch (RegisterState)
                            {
                                case -1:
                                    MessageBox.Show("账友宝-云版已被禁用", "提示", MessageBoxButtons.OK);
                                    break;
                                case -2:
                                    MessageBox.Show("账友宝-云版已到期", "提示", MessageBoxButtons.OK);
                                    break;
                                case -3:
                                    MessageBox.Show("账友宝-云版未注册", "提示", MessageBoxButtons.OK);
                                    break;
                                case -4:
                                    MessageBox.Show("账友宝-云版注册信息验证失败", "提示", MessageBoxButtons.OK);
                                    break;
                            }
                        }
                        return;
                    }
                    // Any result other than ok stops the start, and the message is shown only for
                    // the interactive entry.
                    var result = BeforeStartCheck();
                    if (result != "ok")
                    {
                        if (category == 2 && result != "noresult")
                        {
                            MessageBox.Show(result, "提示", MessageBoxButtons.OK);
                        }
                        return;
                    }
                    var backConfig = LiteDbHelper.GetBackUpConfig();
                    // The space estimate is made only for cleanup category 2. For the interactive
                    // entry, a shortfall asks whether to continue and enough space just reports
                    // the single-run size. For other entries a shortfall does not block the start.
                    if (backConfig.ClearCatetory == 2)
                    {
                        var calcResult = CalcDataBaseSize(out _, out double singledbsize);
                        if (calcResult != "ok")
                        {
                            if (category == 2)
                            {
                                var result1 = MessageBox.Show("单次不压缩需容量：" + singledbsize + "M，预计空间不足，是否继续启动？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                                if (result1 != DialogResult.Yes)
                                {
                                    return;
                                }
                            }
                        }
                        else if (category == 2)
                        {
                            MessageBox.Show("单次不压缩需容量：" + singledbsize + "M。");
                        }
                    }
                    // The service is asked to run only when the persisted state says it is
                    // stopped; otherwise only the flag and UI are synced.
                    if (!backTaskInfo.State)
                    {
                        var result2 = HttpHelper.HttpGet(CommonHelper.ServiceHost + "sign=RunBackUpTask", 60000);
                        // Only an "ok" reply marks both states as running, locks the settings and
                        // persists the run state.
                        if (result2 == "ok")
                        {
                            BackUpTaskRunState = true;
                            backTaskInfo.State = true;
                            SetBackUpParamsState(false);
                            LiteDbHelper.SaveBackUpTaskRunState(backTaskInfo);

                            // The log line records schedule mode 1 to 4 (day, week, month,
                            // interval) with its time fields, then the cleanup category, retention
                            // days and notification setting.
                            var config = LiteDbHelper.GetBackUpConfig();
                            string log = "手动启动备份";
                            if (config.R_Day)
                            {
                                log += $"备份方式:1,时间:{config.R_Day_Hour}时{config.R_Day_Minute}分";
                            }
                            else if (config.R_Week)
                            {
                                log += $"备份方式:2,星期:";
                                if (config.R_Week_Day1)
                                {
                                    log += $"周1,";
                                }
                                if (config.R_Week_Day2)
                                {
                                    log += $"周2,";
                                }
                                if (config.R_Week_Day3)
                                {
                                    log += $"周3,";
                                }
                                if (config.R_Week_Day4)
                                {
                                    log += $"周4,";
                                }
                                if (config.R_Week_Day5)
                                {
                                    log += $"周5,";
                                }
                                if (config.R_Week_Day6)
                                {
                                    log += $"周6,";
                                }
                                if (config.R_Week_Day7)
                                {
                                    log += $"周7,";
                                }
                                log += $"备份方式:2,时间:{config.R_Week_Hour}时{config.R_Week_Minute}分";
                            }
                            else if (config.R_Month)
                            {
                                log += $"备份方式:3,时间:{config.R_Month_Day}日{config.R_Month_Hour}时{config.R_Month_Minute}分";
                            }
                            else if (config.R_Interval)
                            {
                                log += $"备份方式:4,时间:{config.R_Interval_Hour}时{config.R_Interval_Minute}分";
                            }
                            log += $",清理方式:{config.ClearCatetory},清理天数:{config.ClearDay}";
                            log += ",微信提醒:" + config.WeChatRemind;
                            Log.WriteLog(log, true);
                        }
                        else if (result2 == "无法连接到远程服务器")
                        {
                            // An unreachable service is restarted, but the user must press start
                            // again.
                            StartBackUpService(true);
                            MessageBox.Show("启动失败,请重试");
                        }
                        else
                        {
                            MessageBox.Show("启动失败[" + result2 + "]", "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        }

                    }
                    else
                    {
                        BackUpTaskRunState = true;
                        SetBackUpParamsState(false);
                    }
                }
            }));
        }

        /// <summary>
        /// 启动备份任务
        /// </summary>
        public void pic_start_Click(object sender, EventArgs e)
        {
            // When either running flag is off, the click goes through GetRegisterInfo(2). Only
            // when both are on does it go straight to StartRunBackTask(2), which then takes the
            // stop path.
            var backTaskInfo = LiteDbHelper.GetBackUpTaskRunState();
            if (!BackUpTaskRunState || !backTaskInfo.State)
            {
                GetRegisterInfo(2);
            }
            else
            {
                StartRunBackTask(2);
            }
        }


        /// <summary>
        /// 备份参数控件状态修改
        /// </summary>
        private void SetBackUpParamsState(bool state)
        {
            // A state of true means stopped, with settings editable and the status shown as not
            // started; false locks the settings and shows running.
            this.Invoke(new Action(() =>
            {
                foreach (Control item in this.panel6.Controls)
                {
                    // The start button is never disabled, so a running task can still be stopped.
                    if (item.Name != "pic_start")
                    {
                        item.Enabled = state;
                    }

                    // Label colours are dimmed while running. In panel7 only labels are touched.
                    if (item.Name.StartsWith("label"))
                    {
                        item.ForeColor = state == true ? Color.Black : Color.DimGray;
                    }

                }
                foreach (Control item in this.panel7.Controls)
                {
                    if (item.Name.StartsWith("label"))
                    {
                        item.ForeColor = state == true ? Color.Black : Color.DimGray;
                    }
                }
                this.db_combox.Enabled = state;
                this.db_selectall.Enabled = state;
                if (state)
                {
                    this.label_state_text.Text = "未启动";
                    pic_state.Image = Properties.Resources.tallenex_status_yellow;
                    start_text.Text = "启动";
                    pic_start.Image = Properties.Resources.start_on;
                    this.notifyIcon1.Icon = Properties.Resources.taskbar_ico_yellow;
                    // For RegisterState -1, -2 and -3 the stopped look is replaced by a red status
                    // and tray icon; -4 keeps the yellow not-started look.
                    switch (RegisterState)
                    {
                        case -1:
                            label_state_text.Text = "已禁用";
                            pic_state.Image = Properties.Resources.tallenex_status_red;
                            this.notifyIcon1.Icon = Properties.Resources.taskbar_ico_rad;
                            break;
                        case -2:
                            label_state_text.Text = "已过期";
                            pic_state.Image = Properties.Resources.tallenex_status_red;
                            this.notifyIcon1.Icon = Properties.Resources.taskbar_ico_rad;
                            break;
                        case -3:
                            label_state_text.Text = "未注册";
                            pic_state.Image = Properties.Resources.tallenex_status_red;
                            this.notifyIcon1.Icon = Properties.Resources.taskbar_ico_rad;
                            break;
                    }
                }
                else
                {
                    this.label_state_text.Text = "已启动";
                    pic_state.Image = Properties.Resources.tallenex_status_green;
                    start_text.Text = "停止";
                    pic_start.Image = Properties.Resources.stop_off;
                    this.notifyIcon1.Icon = Properties.Resources.taskbar_ico_green;
                }
            }));
        }

        private void ShowServiceMessage(string msg)
        {
            // The call is marshalled to the UI thread, and ServiceNotification makes the box
            // appear on the active desktop.
            this.Invoke(new Action(() =>
            {
                MessageBox.Show(msg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
                MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
            }));
        }

        public void ServiceSetClientState()
        {
            // Registration is rechecked on a pool thread with entry 1, the non-interactive path,
            // so the caller is not blocked.
            ThreadPool.QueueUserWorkItem(a =>
            {
                GetRegisterInfo(1);
            });
        }

        /// <summary>
        /// 云盘文件下载
        /// </summary>
        public void DownLoadCloudFile(List<Guid> backupid, string dbname, string objname)
        {
            // Before a download, the stored customer key must match S_Id and the end date must
            // exist and not be before today. An end date of today still passes.
            var cusInfo = LiteDbHelper.GetCusInfo();
            if (CommonHelper.ReadCuKey() != cusInfo.S_Id)
            {
                MessageBox.Show("注册信息不匹配");
                return;
            }
            if (!cusInfo.SoftEndTime.HasValue)
            {
                MessageBox.Show("注册信息验证失败");
                return;
            }
            if (cusInfo.SoftEndTime.Value < DateTime.Today)
            {
                MessageBox.Show("您的账友宝-云版已到期");
                return;
            }
            if (MessageBox.Show("是否下载云盘文件？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // After confirmation and a chosen folder, the IDs and the folder go to
                // DownCloudFileForm, which is shown modelessly.
                FolderBrowserDialog fbd = new FolderBrowserDialog();
                if (fbd.ShowDialog() == DialogResult.OK)
                {
                    DownCloudFileForm f = new DownCloudFileForm(backupid, fbd.SelectedPath);
                    f.Show();
                }

            }

        }

        /// <summary>
        /// 删除OSS文件
        /// </summary>
        public void DeleteOssFile(string objname)
        {
            // These are the same registration and expiry checks as for download; failing one shows
            // a message and deletes nothing.
            var cusInfo = LiteDbHelper.GetCusInfo();
            if (CommonHelper.ReadCuKey() != cusInfo.S_Id)
            {
                MessageBox.Show("注册信息不匹配");
                return;
            }
            if (!cusInfo.SoftEndTime.HasValue)
            {
                MessageBox.Show("注册信息验证失败");
                return;
            }
            if (cusInfo.SoftEndTime.Value < DateTime.Today)
            {
                MessageBox.Show("您的账友宝-云版已到期");
                return;
            }
            // The object delete runs on a pool thread, and the cloud disk size display is then
            // refreshed with ShowCloudDiskSize(2).
            ThreadPool.QueueUserWorkItem(a =>
            {
                var okey = Properties.Resources.OKey;
                var osecret = Properties.Resources.OSecert;
                var backConfig = LiteDbHelper.GetBackUpConfig();
                OSSHelper.DeleteObject(backConfig.EndPointHost, backConfig.BucketName, okey, osecret, objname);
                ShowCloudDiskSize(2);
            });
        }

        /// <summary>
        /// 批量删除阿里云文件
        /// </summary>
        /// <param name="objnames"></param>
        public void DeleteOssListFile(List<string> objnames)
        {
            // An empty list returns before the registration checks, so no message appears.
            if (objnames.Count == 0)
            {
                return;
            }
            var cusInfo = LiteDbHelper.GetCusInfo();
            if (CommonHelper.ReadCuKey() != cusInfo.S_Id)
            {
                MessageBox.Show("注册信息不匹配");
                return;
            }
            if (!cusInfo.SoftEndTime.HasValue)
            {
                MessageBox.Show("注册信息验证失败");
                return;
            }
            if (cusInfo.SoftEndTime.Value < DateTime.Today)
            {
                MessageBox.Show("您的账友宝-云版已到期");
                return;
            }
            ThreadPool.QueueUserWorkItem(a =>
            {
                try
                {
                    var okey = Properties.Resources.OKey;
                    var osecret = Properties.Resources.OSecert;
                    var backConfig = LiteDbHelper.GetBackUpConfig();
                    // The list arrives as the work item's state object.
                    var list = a as List<string>;

                    // Names are deleted in chunks of at most 1000. For example, 2500 names give
                    // num 3, with chunks of 1000, 1000 and 500.
                    int num = 1;
                    if (list.Count > 1000)
                    {
                        if (list.Count % 1000 == 0)
                        {
                            num = list.Count / 1000;
                        }
                        else
                        {
                            num = (list.Count / 1000) + 1;
                        }
                    }
                    for (int t = 1; t <= num; t++)
                    {
                        // Sorting on each pass gives a fixed order, so Skip and Take page through
                        // chunks that don't overlap.
                        var tlist = list.OrderBy(c => c).Skip((t - 1) * 1000).Take(1000).ToList();
                        OSSHelper.DeleteListObject(backConfig.EndPointHost, backConfig.BucketName, okey, osecret, tlist);
                    }
                    ShowCloudDiskSize(2);
                }
                catch (Exception)
                {
                    // A failure stops the remaining chunks, but the disk size is still refreshed.
                    ShowCloudDiskSize(2);
                }

            }, objnames);

        }





    }
}
