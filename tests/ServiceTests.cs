extern alias service;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using BRIVEVEL.Utility.Library;
using service::TALLENEX.Logic;
using Xunit;

namespace TALLENEX.Tests
{
    /// <summary>
    /// The shared collection keeps these tests from running in parallel with the others that use
    /// the one WinService.
    /// </summary>
    [Collection("stand-ins")]
    public class ServiceTests : IDisposable
    {
        private readonly StandIns s;

        public ServiceTests(StandIns standIns)
        {
            s = standIns;
            s.Keep();
        }

        public void Dispose()
        {
            s.PutBack();
        }

        /// <summary>
        /// Turns off all four schedule kinds and compression and points backups at the work folder,
        /// so a test only turns on what it sets in change.
        /// </summary>
        private static BackUpConfig Config(Action<BackUpConfig> change)
        {
            var config = LiteDbHelper.GetBackUpConfig();
            config.R_Day = config.R_Week = config.R_Month = config.R_Interval = false;
            config.BackUpPath = StandIns.Work + "backup/";
            config.IsCompressBackUpFile = false;
            change(config);
            LiteDbHelper.SaveBackUpConfig(config);
            return config;
        }

        private CusInfo Capacity(string sn, int allSize, long lastSize)
        {
            // lets a running upload and the cloud size count it queues save their figures first
            StandIns.WaitFor(() => s.Service.OSSPutTaskState == 0 && s.Service.ZipTaskState == 0, 60);
            // Both tasks being idle is not enough: a queued size count can still write CusInfo and
            // overwrite the values set below.
            System.Threading.Thread.Sleep(2000);
            var cus = LiteDbHelper.GetCusInfo();
            cus.SN = sn;
            cus.AllSize = allSize;
            cus.LastSize = lastSize;
            LiteDbHelper.SaveCusInfo(cus);
            return cus;
        }

        private static List<string> CloudKeys(string prefix)
        {
            var config = LiteDbHelper.GetBackUpConfig();
            // Lists the bucket itself, so assertions see what the cloud holds rather than what the
            // records say.
            return OSSHelper.GetListObjectAll(config.EndPointHost, config.BucketName, CommonHelper.OKey, CommonHelper.OSecret, prefix).Select(c => c.Key).ToList();
        }

        private static BackUpInfo Record(string ossName, int state, DateTime time, long mb, string file = null)
        {
            var config = LiteDbHelper.GetBackUpConfig();
            var info = new BackUpInfo
            {
                id = Guid.NewGuid(), BackUpId = Guid.NewGuid(), ExampleName = "LOCAL", DbName = "Sales", OSSName = ossName,
                BackUpName = ossName, BackUpTime = time, CreateTime = time, State = state, OSSFileLength = mb,
                EndPointHost = config.EndPointHost, BucketName = config.BucketName, BackUpFilePath = file
            };
            // Only a record in state 10 gets an object in the bucket, holding its own name as
            // content; other states exist only locally.
            if (state == 10)
            {
                File.WriteAllText(StandIns.Work + ossName, ossName);
                OSSHelper.ResumableUpload(config.EndPointHost, config.BucketName, CommonHelper.OKey, CommonHelper.OSecret, StandIns.Work + ossName, ossName);
            }
            LiteDbHelper.SaveBackUpInfo(info);
            return info;
        }

        [Fact]
        public void Http_api_starts_and_stops_the_schedule()
        {
            Config(c => { c.R_Day = true; c.R_Day_Hour = 3; });
            Assert.StartsWith(DateTime.Today.Year + "-", StandIns.Api("GetTime"));
            // a page in a browser cannot add the header the programs send: it starts nothing
            Assert.Equal("", StandIns.Get(StandIns.ServiceHost + "sign=RunBackUpTask", false));
            Assert.False(LiteDbHelper.GetBackUpTaskRunState().State);
            // Starting stores the run state and a next time in the future; stopping moves that
            // time before today.
            Assert.Equal("ok", StandIns.Api("RunBackUpTask"));
            Assert.True(LiteDbHelper.GetBackUpTaskRunState().State);
            Assert.True(LiteDbHelper.GetNextBackUpTime().BackUpTime > DateTime.Now);
            Assert.Equal("ok", StandIns.Api("StopBackUpTask"));
            Assert.True(LiteDbHelper.GetNextBackUpTime().BackUpTime < DateTime.Today);
            // stopped by the service itself, the schedule does not resume at the next start
            Assert.False(LiteDbHelper.GetBackUpTaskRunState().State);
        }

        [Fact]
        public void First_read_of_the_settings_creates_the_default_schedule()
        {
            // The settings database is this LiteDB file; Shared mode opens it only for each
            // operation, so the service can still use it.
            using (var db = new LiteDB.LiteDatabase(new LiteDB.ConnectionString { Filename = StandIns.Base + "TALLENEX.Extensi.dll", Password = "YOUR_DB_PASSWORD", Connection = LiteDB.ConnectionType.Shared }))
            {
                db.DropCollection("BackUpConfig");
            }
            var config = LiteDbHelper.GetBackUpConfig();
            Assert.True(config.R_Day && config.IsAutoRunBackUpTask);
            Assert.Equal(12, config.R_Day_Hour);
            Assert.Equal(1, config.ClearCatetory);
            // The default path ends with a backslash, and the folder is created by the first read.
            Assert.EndsWith("TALLENEXBackUp\\", config.BackUpPath);
            Assert.True(Directory.Exists(config.BackUpPath));
        }

        [Fact]
        public void Log_cleanup_keeps_the_newest_five_of_each_kind()
        {
            string logs = StandIns.Base + "Logs/";
            // Log.WriteLog comes first: the File.WriteAllText calls below need the Logs folder to
            // exist.
            Log.WriteLog("cleanup", true);
            for (int i = 0; i < 7; i++)
            {
                // Seven dated files of each kind, more than the five kept.
                File.WriteAllText(logs + "Log1999010" + i + ".txt", "");
                File.WriteAllText(logs + "RunLog1999010" + i + ".txt", "");
            }
            StandIns.Call(s.Service, "ClearTALLENEXLogs");
            // Cleanup may finish later, hence a wait rather than one check.
            Assert.True(StandIns.WaitFor(() => Directory.GetFiles(logs, "Log*").Length == 5 && Directory.GetFiles(logs, "RunLog*").Length == 5, 10));
        }

        [Fact]
        public void Scheduled_run_backs_up_zips_and_uploads_every_online_database()
        {
            // Compression on, so the uploaded object is a zip of the database file.
            Config(c => { c.R_Interval = true; c.R_Interval_Hour = 24; c.IsCompressBackUpFile = true; c.ClearCatetory = 1; });
            Capacity("RUN", 1, 1024);
            // No registration answer at all: unlike the refusal, this does not stop the run.
            s.RegisterAnswer = "";
            Assert.Equal("ok", StandIns.Api("RunBackUpTask"));
            Func<List<BackUpInfo>> records = () => LiteDbHelper.GetBackUpInfoList().Where(c => c.OSSName.StartsWith("RUN_")).ToList();
            // Two records, for the two online databases; the offline Old must get none.
            StandIns.WaitFor(() => records().Count == 2 && records().All(c => c.State == 10) && s.Service.OSSPutTaskState == 0, 90);
            StandIns.Api("StopBackUpTask");

            Assert.Equal(new[] { "Sales", "Stock" }, records().Select(c => c.DbName).OrderBy(c => c));
            Assert.All(records(), c => Assert.Equal(10, c.State));
            // Both the .bak and the zip are deleted once uploaded.
            Assert.All(records(), c => Assert.False(File.Exists(c.BackUpFilePath) || File.Exists(c.ZipFilePath)));
            var sales = records().Single(c => c.DbName == "Sales");
            Assert.EndsWith("zip", sales.OSSName);
            Assert.Contains(sales.OSSName, CloudKeys("RUN_"));
            var config = LiteDbHelper.GetBackUpConfig();
            // The zip's one entry holds the bytes StandIns wrote to Sales.mdf.
            using (var zip = new ZipArchive(OSSHelper.GetObject(config.EndPointHost, config.BucketName, CommonHelper.OKey, CommonHelper.OSecret, sales.OSSName).Content))
            using (var reader = new StreamReader(zip.Entries.Single().Open()))
            {
                Assert.Equal("sales data", reader.ReadToEnd());
            }
            Assert.Contains("SaveBackUpInfo", s.CloudCalls);
            Assert.Contains("UpdateServerBackUpDbResult", s.CloudCalls);
        }

        [Fact]
        public void A_backup_the_server_cannot_write_is_recorded_with_its_reason()
        {
            // a relative folder: the service makes it beside itself, the server looks for it in its own folder
            Config(c => { c.R_Interval = true; c.R_Interval_Hour = 24; c.BackUpPath = "unseen/"; });
            Capacity("BAD", 1, 1024);
            s.RegisterAnswer = "";
            Assert.Equal("ok", StandIns.Api("RunBackUpTask"));
            // The timer handler is called directly, so the run happens now rather than when the
            // schedule says.
            StandIns.Call(s.Service, "BackUpTaskTimer_Elapsed", null, null);
            StandIns.Api("StopBackUpTask");
            var failed = LiteDbHelper.GetBackUpInfoList().Where(c => c.OSSName.StartsWith("BAD_")).ToList();
            Assert.Equal(new[] { "Sales", "Stock" }, failed.Select(c => c.DbName).OrderBy(c => c));
            // Each database gets its own failed record with State -1 and the reason.
            Assert.All(failed, c => Assert.Equal(-1, c.State));
            Assert.All(failed, c => Assert.Equal("备份失败", c.FailReason));
        }

        [Fact]
        public void Upload_without_cloud_capacity_fails_and_removes_the_local_file()
        {
            Config(c => c.ClearCatetory = 1);
            // AllSize 0 leaves no capacity at all.
            Capacity("FULL", 0, 0);
            string file = StandIns.Work + "full.bak";
            File.WriteAllText(file, "x");
            // State 0 is a backup waiting for upload; its OSSFileLength of 1 is what is checked
            // against the capacity.
            var info = Record("FULL_1.tallenex", 0, DateTime.Now, 1, file);
            StandIns.Call(s.Service, "PutFileToOSS");
            var stored = LiteDbHelper.GetBackUpInfoById(info.id);
            // A failed upload is marked -3 with the reason; the local file is deleted and nothing
            // reaches the bucket.
            Assert.Equal(-3, stored.State);
            Assert.Equal("云盘空间不足", stored.FailReason);
            Assert.False(File.Exists(file));
            Assert.Empty(CloudKeys("FULL_"));
        }

        [Fact]
        public void Full_cloud_is_cleared_oldest_first_or_by_age_before_the_upload()
        {
            // ClearCatetory 1: the oldest uploads go until the new file fits.
            Config(c => c.ClearCatetory = 1);
            Capacity("ORD", 1, 1);
            var oldest = Record("ORD_1.tallenex", 10, DateTime.Now.AddHours(-2), 1);
            var newer = Record("ORD_2.tallenex", 10, DateTime.Now.AddHours(-1), 1);
            File.WriteAllText(StandIns.Work + "ord.bak", "new");
            var added = Record("ORD_3.tallenex", 0, DateTime.Now, 1, StandIns.Work + "ord.bak");
            StandIns.Call(s.Service, "PutFileToOSS");
            // State 20 marks an upload removed from the cloud; the record itself stays.
            Assert.Equal(20, LiteDbHelper.GetBackUpInfoById(oldest.id).State);
            Assert.Equal(10, LiteDbHelper.GetBackUpInfoById(newer.id).State);
            Assert.Equal(10, LiteDbHelper.GetBackUpInfoById(added.id).State);
            Assert.Equal(new[] { "ORD_2.tallenex", "ORD_3.tallenex" }, CloudKeys("ORD_"));
            Assert.False(File.Exists(StandIns.Work + "ord.bak"));
            // Capacity stored LastSize 1; after the upload it reads 1024 - 1.
            Assert.Equal(1024 - 1, LiteDbHelper.GetCusInfo().LastSize);

            // ClearCatetory 2: the uploads older than ClearDay days go.
            Config(c => { c.ClearCatetory = 2; c.ClearDay = 1; });
            Capacity("DAY", 1, 1);
            // Three days old against ClearDay 1, so it goes; the three-hour-old one stays.
            var old = Record("DAY_1.tallenex", 10, DateTime.Now.AddDays(-3), 2);
            var recent = Record("DAY_2.tallenex", 10, DateTime.Now.AddHours(-3), 1);
            File.WriteAllText(StandIns.Work + "day.bak", "new");
            Record("DAY_3.tallenex", 0, DateTime.Now, 1, StandIns.Work + "day.bak");
            StandIns.Call(s.Service, "PutFileToOSS");
            Assert.Equal(20, LiteDbHelper.GetBackUpInfoById(old.id).State);
            Assert.Equal(10, LiteDbHelper.GetBackUpInfoById(recent.id).State);
            Assert.Equal(new[] { "DAY_2.tallenex", "DAY_3.tallenex" }, CloudKeys("DAY_"));

            // ClearCatetory 1 with too little to clear: nothing goes and the upload fails.
            Config(c => c.ClearCatetory = 1);
            Capacity("BIG", 1, 1);
            var kept = Record("BIG_1.tallenex", 10, DateTime.Now.AddHours(-1), 1);
            // 50L << 20 is 52428800 bytes, 50 MB; SetLength makes the file without writing data,
            // and removing the one 1 MB upload would not make room.
            using (var file = File.Create(StandIns.Work + "big.bak")) file.SetLength(50L << 20);
            var big = Record("BIG_2.tallenex", 0, DateTime.Now, 50, StandIns.Work + "big.bak");
            StandIns.Call(s.Service, "PutFileToOSS");
            Assert.Equal(10, LiteDbHelper.GetBackUpInfoById(kept.id).State);
            Assert.Equal("云盘空间不足", LiteDbHelper.GetBackUpInfoById(big.id).FailReason);
            Assert.Equal(new[] { "BIG_1.tallenex" }, CloudKeys("BIG_"));
        }

        [Fact]
        public void Database_size_and_status_queries_give_their_connections_back()
        {
            int before = StandIns.SqlConnections();
            for (int i = 0; i < 5; i++)
            {
                // Each call must close its connection; the range below allows one for the pool.
                Assert.True(MSSQLHelper.GetDBSize("Sales", "LOCAL") > 0);
                Assert.Equal("ONLINE", MSSQLHelper.GetDbStatus("Sales", "LOCAL"));
            }
            Assert.InRange(StandIns.SqlConnections() - before, 0, 1);
        }

        [Fact]
        public void Next_run_time_follows_the_day_week_month_and_interval_rules()
        {
            DateTime now = DateTime.Now;
            Func<Action<BackUpConfig>, DateTime> next = change =>
            {
                Config(change);
                var stored = LiteDbHelper.GetNextBackUpTime();
                if (stored != null)
                {
                    // A stored time in the past is what makes UpdateNextBackUpTime work out a new
                    // one here.
                    stored.BackUpTime = now.AddDays(-1);
                    LiteDbHelper.SaveNextBackUpTime(stored);
                }
                StandIns.Call(s.Service, "UpdateNextBackUpTime");
                return LiteDbHelper.GetNextBackUpTime().BackUpTime;
            };
            // Whatever the clock, the result is the next hh:15 after now, at most a day ahead.
            DateTime day = next(c => { c.R_Day = true; c.R_Day_Hour = now.AddHours(-1).Hour; c.R_Day_Minute = 15; });
            Assert.True(day > now && day <= now.AddDays(1));
            Assert.Equal(now.AddHours(-1).Hour * 60 + 15, day.Hour * 60 + day.Minute);
            DateTime tomorrow = DateTime.Today.AddDays(1);
            // Only tomorrow's weekday is set, so the next run is tomorrow at 06:30.
            DateTime week = next(c => { c.R_Week = true; c.R_Week_Day1 = tomorrow.DayOfWeek == DayOfWeek.Monday; c.R_Week_Day2 = tomorrow.DayOfWeek == DayOfWeek.Tuesday; c.R_Week_Day3 = tomorrow.DayOfWeek == DayOfWeek.Wednesday; c.R_Week_Day4 = tomorrow.DayOfWeek == DayOfWeek.Thursday; c.R_Week_Day5 = tomorrow.DayOfWeek == DayOfWeek.Friday; c.R_Week_Day6 = tomorrow.DayOfWeek == DayOfWeek.Saturday; c.R_Week_Day7 = tomorrow.DayOfWeek == DayOfWeek.Sunday; c.R_Week_Hour = 6; c.R_Week_Minute = 30; });
            Assert.Equal(tomorrow.AddHours(6).AddMinutes(30), week.AddSeconds(-week.Second));
            DateTime month = next(c => { c.R_Month = true; c.R_Month_Day = 1; c.R_Month_Hour = 0; c.R_Month_Minute = 0; });
            // Day 1 at 00:00 has passed this month, so the next run is the first of next month.
            Assert.Equal(new DateTime(now.Year, now.Month, 1).AddMonths(1), month.AddSeconds(-month.Second));
            // 2 h 30 m is 150 minutes; the bounds are taken before and after the call.
            DateTime before = DateTime.Now.AddMinutes(150);
            DateTime interval = next(c => { c.R_Interval = true; c.R_Interval_Hour = 2; c.R_Interval_Minute = 30; });
            Assert.InRange(interval, before, DateTime.Now.AddMinutes(150));
        }

        [Fact]
        public void Temporary_folder_check_waits_while_two_gigabytes_are_unfinished()
        {
            var info = Record("TMP_1.tallenex", 0, DateTime.Now, 1024);
            // 1024 unfinished passes; 2048, two gigabytes in state 3, makes the check refuse.
            Assert.True(s.Service.CheckBackUpTempSize(info.BackUpId));
            info.State = 3;
            info.OSSFileLength = 2048;
            LiteDbHelper.SaveBackUpInfo(info);
            Assert.False(s.Service.CheckBackUpTempSize(info.BackUpId));
            // State -3 so this record no longer counts for later tests.
            info.State = -3;
            LiteDbHelper.SaveBackUpInfo(info);
        }

        [Fact]
        public void Registration_answers_set_the_state_and_a_refusal_stops_the_run()
        {
            // No answer sets RegisterState -1; an answer with state -2 goes to both the service
            // and the stored CusInfo.
            s.RegisterAnswer = "";
            StandIns.Api("GetRegisterInfo");
            Assert.Equal(-1, s.Service.RegisterState);
            s.RegisterAnswer = "{\"state\":\"-2\",\"msg\":\"到期\"}";
            StandIns.Api("GetRegisterInfo");
            Assert.Equal(-2, s.Service.RegisterState);
            Assert.Equal(-2, LiteDbHelper.GetCusInfo().State);

            s.RegisterAnswer = StandIns.Refusal;
            Config(c => { c.R_Interval = true; c.R_Interval_Hour = 24; });
            Capacity("REF", 1, 1024);
            Assert.Equal("ok", StandIns.Api("RunBackUpTask"));
            // A refusal seen at the timer sets -3, stops the schedule and backs nothing up.
            StandIns.Call(s.Service, "BackUpTaskTimer_Elapsed", null, null);
            Assert.Equal(-3, s.Service.RegisterState);
            Assert.True(LiteDbHelper.GetNextBackUpTime().BackUpTime < DateTime.Today);
            Assert.DoesNotContain(LiteDbHelper.GetBackUpInfoList(), c => c.OSSName.StartsWith("REF_"));
        }

        [Fact]
        public void Socket_commands_update_the_schedule_start_and_stop_the_run()
        {
            // The test listens where the service will connect; the address reaches the service
            // through CusInfo below.
            var listener = new TcpListener(IPAddress.Loopback, 16481 + StandIns.Offset);
            listener.Start();
            Capacity("SOCK", 1, 1024);
            Config(c => c.R_Day = true);
            // PutBack restores the kept RegisterState afterwards.
            s.Service.RegisterState = 1;
            s.Service.CreateSocketTask();
            // the service looks for the address every five seconds
            Assert.True(StandIns.WaitFor(() =>
            {
                var cus = LiteDbHelper.GetCusInfo();
                // The address is written only once; the loop then keeps polling for the
                // connection.
                if (string.IsNullOrEmpty(cus.SocketIp))
                {
                    cus.SocketIp = "127.0.0.1";
                    cus.SocketPort = (16481 + StandIns.Offset).ToString();
                    LiteDbHelper.SaveCusInfo(cus);
                }
                return listener.Pending();
            }, 60));
            using (var socket = listener.AcceptSocket())
            {
                var received = new StringBuilder();
                Func<string, bool> saw = text =>
                {
                    StandIns.WaitFor(() =>
                    {
                        var buffer = new byte[4096];
                        while (socket.Available > 0) received.Append(Encoding.UTF8.GetString(buffer, 0, socket.Receive(buffer)));
                        return received.ToString().Contains(text);
                    }, 15);
                    return received.ToString().Contains(text);
                };
                Action<string, string> send = (category, data) => socket.Send(Encoding.UTF8.GetBytes(JsonHelper.ObjectToJson(new Dictionary<string, string> { { "Category", category }, { "Data1", data } })));
                Assert.True(saw("\"SocketConnect\""));
                System.Threading.Thread.Sleep(1000);
                // Drains whatever else came with the connect, so later checks see only the answers
                // to the commands.
                saw("");
                received.Clear();

                // p2 = 1 with p2_h 7 picks the weekly schedule at hour 7; p20 = 2 with p20_d 9
                // clears by age over 9 days; wx_state 1 turns WeChatRemind on.
                var p = new Dictionary<string, string> { { "p1", "0" }, { "p1_h", "1" }, { "p1_m", "2" }, { "p2", "1" }, { "p2_h", "7" }, { "p2_m", "45" }, { "p3", "0" }, { "p3_d", "3" }, { "p3_h", "4" }, { "p3_m", "5" }, { "p4", "0" }, { "p4_h", "6" }, { "p4_m", "7" }, { "p20", "2" }, { "p20_d", "9" }, { "wx_state", "1" } };
                // Only the third weekday is "True", as bool.ToString writes it.
                for (int i = 1; i <= 7; i++) p.Add("p2_w" + i, (i == 3).ToString());
                send("UpdateBackUpConfig", JsonHelper.ObjectToJson(p));
                // Each command is answered with the run state: "1" running, "0" stopped.
                Assert.True(saw("\"RunState\":\"1\""));
                var config = LiteDbHelper.GetBackUpConfig();
                Assert.True(config.R_Week && config.R_Week_Day3 && !config.R_Week_Day1 && !config.R_Day && config.WeChatRemind);
                Assert.Equal(7, config.R_Week_Hour);
                Assert.Equal(2, config.ClearCatetory);
                Assert.Equal(9, config.ClearDay);

                send("StopRunBackUpTask", "");
                Assert.True(saw("\"RunState\":\"0\""));
                Assert.True(LiteDbHelper.GetNextBackUpTime().BackUpTime < DateTime.Today);
                received.Clear();
                send("StartRunBackUpTask", "");
                Assert.True(saw("\"RunState\":\"1\""));
                Assert.True(LiteDbHelper.GetNextBackUpTime().BackUpTime > DateTime.Now);
                // Stopped through HTTP so the schedule does not keep running into later tests.
                StandIns.Api("StopBackUpTask");
            }
            listener.Stop();
        }
    }
}
