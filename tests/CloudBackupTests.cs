extern alias client;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using client::TALLENEX.Client;
using client::TALLENEX.Logic;
using DSkin.Controls;
using Xunit;

namespace TALLENEX.Tests
{
    /// <summary>
    /// The backup list's cloud side: download, delete, sync. The licence check in front of the
    /// cloud stays: with the refusing cloud it stops every path, so the cloud work is reached behind it.
    /// </summary>
    [Collection("stand-ins")]
    public class CloudBackupTests : IDisposable
    {
        private readonly StandIns s;

        public CloudBackupTests(StandIns standIns)
        {
            s = standIns;
            // Keep here and PutBack in Dispose bracket every test, because each test writes
            // records, objects and settings into the shared store.
            s.Keep();
        }

        public void Dispose()
        {
            s.PutBack();
        }

        /// <summary>The test's own registration: the stored key is this machine's and the end date is to come.</summary>
        private static void Registered()
        {
            var cus = LiteDbHelper.GetCusInfo();
            cus.S_Id = CommonHelper.ReadCuKey();
            // Thirty days ahead keeps the end date in the future on whatever day the test runs.
            cus.SoftEndTime = DateTime.Today.AddDays(30);
            LiteDbHelper.SaveCusInfo(cus);
        }

        private static T Field<T>(object obj, string name)
        {
            // Reads private instance fields of the object's own runtime type only. A wrong name
            // makes GetField return null and the call throw.
            return (T)obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
        }

        private static BackUpConfig Config => LiteDbHelper.GetBackUpConfig();

        private static bool InCloud(string key)
        {
            // A cloud object exists exactly when its file exists under the bucket folder.
            return File.Exists(StandIns.Base + "oss-bucket/zybback/" + key);
        }

        /// <summary>Puts an object of the given size (or content) through the client's OSSHelper.</summary>
        private static void Put(string key, string content, int size = 0)
        {
            // Null content means size characters of 'x', one byte each, so size is the object's
            // byte length.
            File.WriteAllText(StandIns.Work + key, content ?? new string('x', size));
            OSSHelper.ResumableUpload(Config.EndPointHost, Config.BucketName, CommonHelper.OKey, CommonHelper.OSecret, StandIns.Work + key, key);
        }

        /// <summary>A stored record; with content, its object is put in the cloud.</summary>
        private static BackUpInfo Record(string ossName, int state = 10, string content = null, int minutes = 0)
        {
            // State defaults to 10, the state these tests treat as a cloud row. The minutes offset
            // shifts both times, so records sort by age.
            var info = new BackUpInfo
            {
                id = Guid.NewGuid(), BackUpId = Guid.NewGuid(), ExampleName = "LOCAL", DbName = "Sales", OSSName = ossName, BackUpName = ossName,
                BackUpTime = DateTime.Now.AddMinutes(minutes), CreateTime = DateTime.Now.AddMinutes(minutes), State = state
            };
            if (content != null) Put(ossName, content);
            LiteDbHelper.SaveBackUpInfo(info);
            return info;
        }

        /// <summary>Waits for the client's next message box, answers it (None leaves it open) and returns its text.</summary>
        private string Answer(DialogResult answer = DialogResult.OK)
        {
            string text = null;
            StandIns.WaitFor(() => (text = s.OnClient(() =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                if (box == null) return null;
                // Setting DialogResult closes a modal box. None keeps it open, so later steps can
                // run while it shows.
                box.DialogResult = answer;
                return Field<string>(box, "msgbox_text");
            })) != null, 20);
            return text;
        }

        /// <summary>Starts a click on the UI thread without waiting, as its message box would block.</summary>
        private void Click(string handler)
        {
            // BeginInvoke returns at once. Invoke would wait on the modal box the handler raises,
            // and only Answer can close that box.
            s.Client.BeginInvoke(new Action(() => StandIns.Call(s.Client, handler, null, EventArgs.Empty)));
        }

        private void ClickCell(Guid id, int cell)
        {
            s.Client.BeginInvoke(new Action(() => StandIns.Call(Row(id).Cells[cell].CellControl, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0))));
        }

        private DSkinGridListRow Row(Guid id)
        {
            return s.OnClient(() => Field<DSkinGridList>(s.Client, "gridList2").Rows.FirstOrDefault(r => ((BackUpInfo)r.RowData).id == id));
        }

        /// <summary>Reloads the list and ticks exactly the given records.</summary>
        private void Tick(IEnumerable<BackUpInfo> records)
        {
            var ids = records.Select(c => c.id).ToList();
            StandIns.Call(s.Client, "LoadBackUpInfoList");
            s.OnClient(() =>
            {
                // Cell 0 is the tick box. Every row is set, so ticks left over from an earlier
                // step are cleared.
                foreach (var r in Field<DSkinGridList>(s.Client, "gridList2").Rows) r.Cells[0].Value = ids.Contains(((BackUpInfo)r.RowData).id);
                return true;
            });
        }

        [Fact]
        public void Download_form_saves_each_object_as_bak_shows_progress_and_closes_when_all_are_done()
        {
            string folder = StandIns.Work + "down";
            Directory.CreateDirectory(folder);
            // 12 + 4084 = 4096 bytes, exactly 4 KB, so the 2048 bytes written later are half of
            // it.
            string content = "first backup" + new string(' ', 4084);
            var first = Record("DOWN_Sales_20240101000000.tallenex", 10, content, -2);
            var second = Record("DOWN_Stock_20240101000001.tallenex", 10, "second backup", -1);
            // No content means no object, so this download must end as failed.
            var lost = Record("DOWN_Lost_20240101000002.tallenex");
            Registered();
            DownCloudFileForm form = null;
            Assert.False(s.OnClient(() =>
            {
                form = new DownCloudFileForm(new List<Guid> { first.id, second.id, lost.id }, folder);
                form.Show();
                form.Close();
                // Closing while the downloads run must neither leave the form visible nor dispose
                // it. The form goes away only after its final box is answered.
                return form.Visible || form.IsDisposed;
            }));
            // The box is kept open so the labels and the timer can still be read before the form
            // closes.
            Assert.Equal("全部下载完成", Answer(DialogResult.None));
            Assert.Equal(content, File.ReadAllText(folder + "/DOWN_Sales_20240101000000.bak"));
            Assert.Equal("second backup", File.ReadAllText(folder + "/DOWN_Stock_20240101000001.bak"));
            Func<string, string> label = name => s.OnClient(() => form.Controls.Find(name + "_name", true)[0].Text);
            Assert.Equal("DOWN_Stock_20240101000001.bak　下载完成", label(second.OSSName));
            Assert.Equal("DOWN_Lost_20240101000002.bak　下载失败", label(lost.OSSName));

            // the timer reads the current file's .tmp: half of the last object (the bar counts KB)
            File.WriteAllText(folder + "/DOWN_Sales_20240101000000.bak.tmp", content.Substring(0, 2048));
            StandIns.Call(form, "Timer_Elapsed", null, null);
            Assert.Equal("DOWN_Sales_20240101000000.bak　下载进度：50.00%", label(first.OSSName));
            // 2 KB of the 4 KB have been read.
            Assert.Equal(2, s.OnClient(() => ((DSkinProgressBar)form.Controls.Find(first.OSSName + "_pross", true)[0]).Value));
            Answer();
            // Answering the final box is what lets the form dispose.
            Assert.True(StandIns.WaitFor(() => form.IsDisposed, 10));

            // an object above 2 GB opens the form too (its folder is missing, so it fails at once)
            var huge = Record("HUGE_Sales_20240101000003.tallenex");
            // 3L << 30 is 3 GB. The long shift matters, because 3 << 30 overflows an int.
            using (var file = File.Create(StandIns.Base + "oss-bucket/zybback/" + huge.OSSName)) file.SetLength(3L << 30);
            try
            {
                // The maximum is in KB: 3 GB / 1024 = 3 << 20 = 3,145,728, which fits the bar's
                // int.
                Assert.Equal(3 << 20, s.OnClient(() =>
                {
                    form = new DownCloudFileForm(new List<Guid> { huge.id }, StandIns.Work + "missing");
                    form.Show();
                    return ((DSkinProgressBar)form.Controls.Find(huge.OSSName + "_pross", true)[0]).Maximum;
                }));
                Assert.Equal("全部下载完成", Answer(DialogResult.None));
                Assert.Equal("HUGE_Sales_20240101000003.bak　下载失败", label(huge.OSSName));
                Answer();
            }
            finally
            {
                // Deleted in finally, so the 3 GB file never outlives a failed assertion.
                File.Delete(StandIns.Base + "oss-bucket/zybback/" + huge.OSSName);
            }
        }

        [Fact]
        public void Deleting_a_row_removes_its_record_and_behind_the_check_its_object()
        {
            var row = Record("DEL_Sales_20240101000000.tallenex", 10, "one");
            StandIns.Call(s.Client, "LoadBackUpInfoList");
            // Cell 5 starts the delete of that row.
            ClickCell(row.id, 5);
            Assert.Equal("是否删除此备份？", Answer(DialogResult.Yes));
            // Without the registration the record and the row still go, but the object stays in
            // the cloud.
            Assert.Equal("注册信息不匹配", Answer());
            Assert.Null(Row(row.id));
            Assert.Null(LiteDbHelper.GetBackUpInfoById(row.id));
            Assert.True(InCloud(row.OSSName));

            Registered();
            row = Record("DEL_Sales_20240101000001.tallenex", 10, "one");
            StandIns.Call(s.Client, "LoadBackUpInfoList");
            ClickCell(row.id, 5);
            Assert.Equal("是否删除此备份？", Answer(DialogResult.Yes));
            // The object is removed without blocking the UI thread, hence the wait.
            Assert.True(StandIns.WaitFor(() => !InCloud(row.OSSName), 20));
            Assert.Null(LiteDbHelper.GetBackUpInfoById(row.id));

            // DEL_Old_1 has state 3 and no object. Its record must go too, while only the first
            // two are checked in the cloud.
            var ticked = new[] { Record("DEL_Sales_20240101000002.tallenex", 10, "two"), Record("DEL_Stock_20240101000002.tallenex", 10, "three"), Record("DEL_Old_1", 3) };
            Tick(ticked);
            Click("btn_delete_multiple_Click");
            Assert.Equal("是否删除所选备份？", Answer(DialogResult.Yes));
            Assert.True(StandIns.WaitFor(() => ticked.Take(2).All(c => !InCloud(c.OSSName)), 20));
            Assert.All(ticked, c => Assert.Null(LiteDbHelper.GetBackUpInfoById(c.id)));
            Assert.All(ticked, c => Assert.Null(Row(c.id)));
        }

        [Fact]
        public void Buttons_want_ticked_rows_count_only_cloud_ones_up_to_fifty_and_stop_at_the_licence_check()
        {
            // 51 cloud rows, one over the batch limit of 50.
            var rows = Enumerable.Range(0, 51).Select(i => Record("MSG_Sales_" + i, 10)).ToList();
            var waiting = Record("MSG_Stock_1", 3);
            // With nothing ticked, both buttons ask for a tick before any other check.
            Tick(new BackUpInfo[0]);
            Click("btn_down_multiple_Click");
            Assert.Equal("请勾选要下载的备份", Answer());
            Click("btn_delete_multiple_Click");
            Assert.Equal("请勾选要删除的备份", Answer());
            // A single row's cell 4 goes straight to the licence check.
            ClickCell(rows[0].id, 4);
            Assert.Equal("注册信息不匹配", Answer());

            // 51 rows are ticked but only 50 are in state 10. The state-3 row is not counted, so
            // the limit is not hit and the licence check answers.
            Tick(rows.Take(50).Concat(new[] { waiting }));
            Click("btn_down_multiple_Click");
            Assert.Equal("注册信息不匹配", Answer());
            Tick(rows);
            Click("btn_down_multiple_Click");
            Assert.Equal("最多批量下载50个文件", Answer());
            LiteDbHelper.DeleteBackUpInfo(rows.Concat(new[] { waiting }).Select(c => c.id).ToList());
        }

        [Fact]
        public void Sync_adds_a_record_for_each_cloud_object_of_the_SN_without_one_once_registered()
        {
            var cus = LiteDbHelper.GetCusInfo();
            // Only objects named with this SN and an underscore are synced, so the OTHER_ object
            // must stay without a record.
            cus.SN = "SYNC";
            LiteDbHelper.SaveCusInfo(cus);
            // This object already has a record, so sync must not add a second.
            Record("SYNC_Sales_20240101000000.tallenex", 10, "known");
            // 1024*1024*3/2 = 1,572,864 bytes (1.5 MB), recorded below as an OSSFileLength of 2.
            // The 1 MB object is recorded as 1.
            Put("SYNC_Sales_20240102030405.tallenex", null, 1024 * 1024 * 3 / 2);
            // The .tallezip ending marks a zip backup. The part between the SN and the timestamp,
            // Old_Db, keeps its underscore as the DbName.
            Put("SYNC_Old_Db_20240103000000.tallezip", null, 1024 * 1024);
            Put("OTHER_Sales_20240103000000.tallenex", "other");
            Func<List<BackUpInfo>> synced = () => LiteDbHelper.GetBackUpInfoList().Where(c => c.OSSName.StartsWith("SYNC_")).OrderBy(c => c.BackUpTime).ToList();
            // Unregistered, the menu sync must add nothing. Nothing signals that, so a fixed pause
            // follows.
            s.Client.RegisterState = -3;
            StandIns.Call(s.Client, "同步云盘列表ToolStripMenuItem_Click", null, EventArgs.Empty);
            System.Threading.Thread.Sleep(3000);
            Assert.Single(synced());

            s.Client.RegisterState = 1;
            StandIns.Call(s.Client, "LoadCloudFiles");
            Assert.True(StandIns.WaitFor(() => synced().Count == 3, 20));
            // Sorted by BackUpTime, the two added records come first. Their times come from names
            // in early 2024, while the known record's time is now.
            var added = synced().Take(2).ToList();
            Assert.Equal(new[] { "Sales", "Old_Db" }, added.Select(c => c.DbName));
            // 20240102030405 is read as yyyyMMddHHmmss.
            Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5), added[0].BackUpTime);
            Assert.Equal(new long[] { 2, 1 }, added.Select(c => c.OSSFileLength));
            Assert.All(added, c => Assert.Equal(10, c.State));
            Assert.True(added[1].IsZipBackUpFile);
            Assert.DoesNotContain(LiteDbHelper.GetBackUpInfoList(), c => c.OSSName.StartsWith("OTHER_"));
            // The list is reloaded after the sync, so the new record has a row.
            Assert.NotNull(Row(added[0].id));
        }
    }
}
