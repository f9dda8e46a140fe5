/*
 * Keeps one running copy of the client by means of a named mutex, and starts the main window only
 * when the process has administrator rights. A second launch does not open a window of its own: it
 * asks the running copy over local HTTP to show its main form, then exits. A first launch without
 * administrator rights closes its mutex, starts itself again with the RunAs verb and exits, so
 * only the elevated copy goes on to create `Main`.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.Windows.Forms;
using System.Threading;
using TALLENEX.Logic;
namespace TALLENEX.Client
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            bool createdNew;
            // With initiallyOwned true, createdNew comes back false when another process already
            // created a mutex with this name, and that is how a second launch is detected.
            Mutex mutex = new Mutex(true, "TALLENEX.Client.exe", out createdNew);
            if (!createdNew) //检测到已有相同程序运行
            {
                //调用服务器动作控制
                string html= BRIVEVEL.Utility.Library.HttpHelper.HttpGet(CommonHelper.ClientHost + "sign=GetTime", 5000);
                // The running copy only counts as reachable if the reply starts with the current
                // year and a hyphen, such as the year followed by "-01"; an empty or foreign reply
                // falls through to the plain return.
                if (!string.IsNullOrEmpty(html)&& html.StartsWith(DateTime.Today.Year+"-"))
                {
                    // This waits up to 60000 ms for the running copy to bring up its window before
                    // this process exits.
                    BRIVEVEL.Utility.Library.HttpHelper.HttpGet(CommonHelper.ClientHost + "sign=ShowMainForm", 60000);
                    Environment.Exit(Environment.ExitCode);
                }
                // This return is reached when the running copy did not answer as expected; the
                // process ends without showing anything.
                return;
            }
            else //第一次运行本程序
            {
                WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                bool hasAdministrativeRight = principal.IsInRole(WindowsBuiltInRole.Administrator);
                if (hasAdministrativeRight)
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    // Application.Run blocks until the `Main` form closes, which is why the mutex
                    // must stay alive until this line returns.
                    Application.Run(new Main(args));
                    // keeps the mutex from being collected (and released) while the window is open
                    GC.KeepAlive(mutex);
                }
                else
                {
                    ProcessStartInfo processStartInfo = new ProcessStartInfo();
                    processStartInfo.UseShellExecute = true;
                    processStartInfo.WorkingDirectory = Environment.CurrentDirectory;
                    processStartInfo.FileName = Application.ExecutablePath;
                    processStartInfo.Verb = "RunAs";
                    // the elevated copy must find the mutex free
                    mutex.Close();
                    try
                    {
                        // With UseShellExecute and the RunAs verb, Windows asks for elevation; if
                        // it is refused, Process.Start throws and the catch ends this process
                        // quietly.
                        Process.Start(processStartInfo);
                    }
                    catch
                    {
                        return;
                    }
                    // This process exits only after the elevated copy has been started.
                    Environment.Exit(Environment.ExitCode);
                }
            }
        }
    }
}
