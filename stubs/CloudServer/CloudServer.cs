// Stand-in for the product's cloud back end (CommonHelper.ServerApiHost, ".../ServiceApi/<Method>",
// and the socket command port the service connects to), on 127.0.0.1.
//   mono CloudServer.exe --http 6480 --socket 6481 --record cloud-record.txt
// Licence: GetZYBSN and RegisterTALLENEX always refuse, SendShortMessage sends nothing.
// Reports (SaveBackUpInfo, UpdateServerBackUpState, UpdateServerBackUpDbResult, UpdateOSSBucketInfo) and
// the service's socket messages are appended to the record file, one line each:
//   yyyy-MM-dd HH:mm:ss<TAB>Method<TAB>url-encoded form fields      (socket: Method "socket", then the JSON)
// A line on standard input sends a command over the socket: "StartRunBackUpTask", "StopRunBackUpTask"
// or "UpdateBackUpConfig {json of p1..p20_d, wx_state}" (sent as {"Category":..,"Data1":..}).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Script.Serialization;

namespace CloudServer
{
    static class Program
    {
        private static string RecordFile = "cloud-record.txt";
        private static readonly object RecordLock = new object();
        private static readonly List<TcpClient> Clients = new List<TcpClient>();
        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer();

        static void Main(string[] args)
        {
            int httpPort = 6480, socketPort = 6481;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--http": httpPort = Convert.ToInt32(args[i + 1]); break;
                    case "--socket": socketPort = Convert.ToInt32(args[i + 1]); break;
                    case "--record": RecordFile = args[i + 1]; break;
                }
            }

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + httpPort + "/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(a => Answer(context));
                }
            }) { IsBackground = true }.Start();

            TcpListener tcp = new TcpListener(IPAddress.Loopback, socketPort);
            tcp.Start();
            new Thread(() =>
            {
                while (true)
                {
                    TcpClient client = tcp.AcceptTcpClient();
                    lock (Clients)
                    {
                        Clients.Add(client);
                    }
                    Console.WriteLine("socket: connected " + client.Client.RemoteEndPoint);
                    new Thread(() => Receive(client)) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();

            Console.WriteLine("CloudServer: http://127.0.0.1:" + httpPort + "/ServiceApi/, socket 127.0.0.1:" + socketPort + ", record " + Path.GetFullPath(RecordFile));
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length > 0)
                {
                    SendCommand(line.Trim());
                }
            }
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// 回答 ServiceApi 的一个调用 (POST 表单字段或 GET 查询串)
        /// </summary>
        private static void Answer(HttpListenerContext context)
        {
            string method = context.Request.Url.AbsolutePath.TrimEnd('/');
            method = method.Substring(method.LastIndexOf('/') + 1);
            NameValueCollection fields = new NameValueCollection(context.Request.QueryString);
            using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                fields.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
            }
            string form = string.Join("&", fields.AllKeys.Where(k => k != null).Select(k => k + "=" + HttpUtility.UrlEncode(fields[k])));

            string answer;
            int status = 200;
            switch (method)
            {
                case "GetZYBSN":
                    // -3: 未注册 (WinService / Main.GetRegisterInfo set RegisterState = -3)
                    answer = Json.Serialize(new Dictionary<string, string> { { "state", "-3" }, { "msg", "设备未注册:本地云端替身不提供注册" }, { "data", "" } });
                    break;
                case "RegisterTALLENEX":
                    // -1: RegisterForm shows msg and saves nothing
                    answer = Json.Serialize(new Dictionary<string, string> { { "state", "-1" }, { "msg", "注册失败:本地云端替身不提供注册" }, { "data", "" } });
                    break;
                case "SendShortMessage":
                    // any text other than "10086", "-2" or "code_xxxx" is shown to the user as it is
                    answer = "短信未发送:本地云端替身不发送短信";
                    break;
                case "GetSoftVersionNumber":
                    // the client updates only when data > its VersionNumber: answer its own number
                    int version;
                    int.TryParse(fields["VersionNumber"], out version);
                    answer = Json.Serialize(new Dictionary<string, object> { { "state", 1 }, { "msg", "TALLENEX" }, { "data", version } });
                    break;
                case "SaveBackUpInfo":
                case "UpdateServerBackUpState":
                case "UpdateServerBackUpDbResult":
                    Record(method, form);
                    answer = Json.Serialize(new Dictionary<string, string> { { "state", "1" }, { "msg", "ok" } });
                    break;
                case "UpdateOSSBucketInfo":
                    Record(method, form);
                    answer = "ok";
                    break;
                default:
                    status = 404;
                    answer = "unknown method " + method;
                    break;
            }
            Console.WriteLine("http: " + context.Request.HttpMethod + " " + method + " " + form + " -> " + answer);

            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = answer.StartsWith("{") ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// 接收服务发来的消息 (每次发送一个 JSON, 无分隔)
        /// </summary>
        private static void Receive(TcpClient client)
        {
            byte[] buffer = new byte[1024 * 100];
            try
            {
                NetworkStream stream = client.GetStream();
                int length;
                while ((length = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    Record("socket", Encoding.UTF8.GetString(buffer, 0, length));
                }
            }
            catch (IOException)
            {
            }
            lock (Clients)
            {
                Clients.Remove(client);
            }
            Console.WriteLine("socket: closed");
            client.Close();
        }

        /// <summary>
        /// 向已连接的服务发送命令 (WinService 读取 Category 和 Data1)
        /// </summary>
        private static void SendCommand(string line)
        {
            int space = line.IndexOf(' ');
            string category = space < 0 ? line : line.Substring(0, space);
            string data1 = space < 0 ? "" : line.Substring(space + 1).Trim();
            if (category != "StartRunBackUpTask" && category != "StopRunBackUpTask" && category != "UpdateBackUpConfig")
            {
                Console.WriteLine("commands: StartRunBackUpTask | StopRunBackUpTask | UpdateBackUpConfig {json}");
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(Json.Serialize(new Dictionary<string, string> { { "Category", category }, { "Data1", data1 } }));
            lock (Clients)
            {
                foreach (TcpClient client in Clients)
                {
                    client.GetStream().Write(bytes, 0, bytes.Length);
                }
                Console.WriteLine("socket: sent " + category + " to " + Clients.Count + " connection(s)");
            }
        }

        private static void Record(string method, string text)
        {
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + method + "\t" + text.Replace("\r", " ").Replace("\n", " ");
            lock (RecordLock)
            {
                File.AppendAllText(RecordFile, line + Environment.NewLine);
            }
            Console.WriteLine("record: " + line);
        }
    }
}
