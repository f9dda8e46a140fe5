using System;
using System.IO;

namespace BRIVEVEL.Utility.Library
{
    /// <summary>
    /// 日志: Logs\Log{yyyyMMdd}.txt (异常日志) and Logs\RunLog{yyyyMMdd}.txt (运行日志)
    /// </summary>
    public static class Log
    {
        private static readonly object locker = new object();

        /// <summary>
        /// 写异常日志
        /// </summary>
        public static void WriteLog(string msg)
        {
            WriteLog(msg, false);
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="msg">内容</param>
        /// <param name="isRunLog">true 写运行日志(RunLog), false 写异常日志(Log)</param>
        public static void WriteLog(string msg, bool isRunLog)
        {
            try
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory + "Logs\\";
                string file = dir + (isRunLog ? "RunLog" : "Log") + DateTime.Now.ToString("yyyyMMdd") + ".txt";
                lock (locker)
                {
                    Directory.CreateDirectory(dir);
                    File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + msg + Environment.NewLine);
                }
            }
            catch
            {
            }
        }
    }
}
