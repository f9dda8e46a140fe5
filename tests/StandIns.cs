extern alias service;
extern alias client;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using service::TALLENEX.BackUpService;
using service::TALLENEX.Logic;
using Xunit;

namespace TALLENEX.Tests
{
    /// <summary>
    /// What the tests run against: the SQL Server stand-in with three databases (one offline), a
    /// process named TALLENEX.Client (so the service does not launch the client through Windows),
    /// a cloud answer the test sets, and one initialised WinService on its HTTP API.
    /// </summary>
    public class StandIns : IDisposable
    {
        /// <summary>Shifts every port, so that two checkouts can run their tests at once.</summary>
        public static readonly int Offset = int.Parse(Environment.GetEnvironmentVariable("TALLENEX_TEST_PORTS") ?? "0");
        public static readonly int SqlPort = 14339 + Offset;
        public static readonly string ServiceHost = "http://127.0.0.1:" + (16431 + Offset) + "/Api/?";
        public static readonly string ClientHost = "http://127.0.0.1:" + (16434 + Offset) + "/Api/?";
        public static readonly string CloudHost = "http://127.0.0.1:" + (16480 + Offset) + "/ServiceApi/";
        public static readonly string Base = ProgramBase();
        public static readonly string Work = Path.Combine(Base, "work") + "/";

        private readonly List<Process> processes = new List<Process>();
        private readonly HttpListener cloud = new HttpListener();
        public readonly List<string> CloudCalls = new List<string>();

        /// <summary>GetZYBSN's refusal, as stubs/CloudServer gives it: the device is not registered.</summary>
        public const string Refusal = "{\"state\":\"-3\",\"msg\":\"设备未注册\",\"data\":\"\"}";

        /// <summary>What the cloud answers to GetZYBSN; empty means no answer. Put back after each test.</summary>
        public string RegisterAnswer = Refusal;
        public WinService Service;
        private client::TALLENEX.Client.Main main;
        private CusInfo keptCus;
        private int keptService, keptClient;

        /// <summary>
        /// The tray client as Program starts it from the service (fromservice), on its own UI
        /// thread; started by the first test that needs it.
        /// </summary>
        public client::TALLENEX.Client.Main Client
        {
            get
            {
                lock (processes)
                {
                    if (main == null)
                    {
                        var loaded = new ManualResetEvent(false);
                        var ui = new Thread(() =>
                        {
                            main = new client::TALLENEX.Client.Main(new[] { "fromservice" });
                            main.Load += (a, b) => loaded.Set();
                            System.Windows.Forms.Application.Run(main);
                        });
                        ui.SetApartmentState(ApartmentState.STA);
                        ui.IsBackground = true;
                        ui.Start();
                        loaded.WaitOne(60000);
                        WaitFor(() => main.InvokeRequired, 30);
                        // lets the start's own registration check (the refusal) finish
                        WaitFor(() => main.RegisterState != 0, 30);
                        Thread.Sleep(1000);
                    }
                    return main;
                }
            }
        }

        /// <summary>Runs on the client's UI thread.</summary>
        public T OnClient<T>(Func<T> work)
        {
            return (T)Client.Invoke(work);
        }

        public StandIns()
        {
            if (Directory.Exists(Work)) Directory.Delete(Work, true);
            Directory.CreateDirectory(Work + "sqldata");
            Directory.CreateDirectory(Base + "oss-bucket/zybback");
            File.Delete(Base + "TALLENEX.Extensi.dll");
            File.Delete(Base + "TALLENEX.Extensi-log.dll");
            File.WriteAllBytes(Work + "sqldata/Sales.mdf", Encoding.ASCII.GetBytes("sales data"));
            File.WriteAllBytes(Work + "sqldata/Stock.mdf", Encoding.ASCII.GetBytes("stock data"));
            File.WriteAllText(Work + "sqldata/Old.mdf", "old");
            File.WriteAllText(Work + "sqldata/Old.offline", "");
            File.Copy("/bin/sleep", Work + "TALLENEX.Client");
            Start(Work + "TALLENEX.Client", "600");
            // the server works in its own folder, as SQL Server does
            Start("mono", Base + "SqlServer.exe --port " + SqlPort + " --data " + Work + "sqldata --login sa:Passw0rd", Work + "sqldata");
            WaitForPort(SqlPort);

            cloud.Prefixes.Add(CloudHost);
            cloud.Start();
            new Thread(ServeCloud) { IsBackground = true }.Start();
            File.WriteAllText(Base + "TALLENEXConfig.JSON", "{\"ServiceHost\":\"" + ServiceHost +
                "\",\"ClientHost\":\"" + ClientHost + "\",\"ServerApiHost\":\"" + CloudHost + "\"}");

            LiteDbHelper.SaveSqlConnConfig(new SqlConnConfig
            {
                id = Guid.NewGuid(), ExampleName = "LOCAL", DataSource = ".", Port = "," + SqlPort,
                VerifyType = 2, UserId = "sa", Password = "Passw0rd", State = true
            });
            Service = new WinService();
            Service.Init();
            // the start reports the storage line to the cloud and then saves the settings it read: let it finish first
            WaitFor(() => LiteDbHelper.GetBackUpConfig().IsBucketInfoToServer, 30);
        }

        /// <summary>
        /// The code builds its paths as BaseDirectory + "name", as a program's base directory ends
        /// with a separator; the test runner's domain leaves it off, so it is put back here.
        /// </summary>
        private static string ProgramBase()
        {
            var setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
            setup.ApplicationBase = setup.ApplicationBase.TrimEnd('/') + "/";
            return AppDomain.CurrentDomain.BaseDirectory;
        }

        private void Start(string file, string args, string folder = "")
        {
            processes.Add(Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = folder }));
        }

        private static void WaitForPort(int port)
        {
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (var c = new TcpClient("127.0.0.1", port)) return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        private void ServeCloud()
        {
            while (cloud.IsListening)
            {
                try
                {
                    var ctx = cloud.GetContext();
                    string method = ctx.Request.Url.Segments[ctx.Request.Url.Segments.Length - 1];
                    lock (CloudCalls) CloudCalls.Add(method);
                    string answer = method == "GetZYBSN" ? RegisterAnswer : method == "RegisterTALLENEX" ? "{\"state\":\"-1\",\"msg\":\"refused\"}" : method == "UpdateOSSBucketInfo" ? "ok" : method == "SendShortMessage" ? "短信未发送:本地云端替身不发送短信" : "{\"state\":\"1\"}";
                    byte[] body = Encoding.UTF8.GetBytes(answer);
                    ctx.Response.OutputStream.Write(body, 0, body.Length);
                    ctx.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Takes what a test may change of the registration: both programs' RegisterState and the
        /// stored CusInfo. Each test class calls it in its constructor and PutBack in Dispose.
        /// </summary>
        public void Keep()
        {
            keptCus = LiteDbHelper.GetCusInfo();
            keptService = Service.RegisterState;
            keptClient = main == null ? -3 : main.RegisterState;
        }

        /// <summary>Puts back the refusal and what Keep took, so that no later test starts registered.</summary>
        public void PutBack()
        {
            RegisterAnswer = Refusal;
            // lets an upload and the cloud size count it queues save their figures first
            WaitFor(() => Service.OSSPutTaskState == 0 && Service.ZipTaskState == 0, 60);
            Thread.Sleep(500);
            LiteDbHelper.SaveCusInfo(keptCus);
            Service.RegisterState = keptService;
            if (main != null) main.RegisterState = keptClient;
        }

        public static string Api(string sign)
        {
            return Get(ServiceHost + "sign=" + sign);
        }

        /// <summary>A GET as the programs' HttpHelper sends it, or (header false) as a page in a browser can.</summary>
        public static string Get(string url, bool header = true)
        {
            using (var web = new WebClient())
            {
                if (header) web.Headers["X-Requested-With"] = "HttpHelper";
                return web.DownloadString(url);
            }
        }

        /// <summary>Connections open from this machine to the SQL Server stand-in.</summary>
        public static int SqlConnections()
        {
            string port = ":" + SqlPort.ToString("X4");
            return File.ReadAllLines("/proc/net/tcp").Skip(1).Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .Count(f => f[2].EndsWith(port) && f[3] == "01");
        }

        public static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).Invoke(target, args);
        }

        public static bool WaitFor(Func<bool> done, int seconds)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                if (DateTime.Now > end) return false;
                Thread.Sleep(250);
            }
            return true;
        }

        public void Dispose()
        {
            // ends the client's message loop before the runner exits
            if (main != null) main.Invoke(new Action(System.Windows.Forms.Application.ExitThread));
            cloud.Close();
            foreach (var p in processes)
            {
                try { p.Kill(); } catch (Exception) { }
            }
        }
    }

    [CollectionDefinition("stand-ins")]
    public class StandInsCollection : ICollectionFixture<StandIns>
    {
    }
}
