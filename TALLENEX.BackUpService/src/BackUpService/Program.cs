/*
 * Hands one WinService instance to the service control manager, which runs it until it stops.
 */
using System.ServiceProcess;

namespace TALLENEX.BackUpService
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        static void Main()
        {
            ServiceBase.Run(new ServiceBase[] { 
                new WinService() 
            });
        }
    }
}
