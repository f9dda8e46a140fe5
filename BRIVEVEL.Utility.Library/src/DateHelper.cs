using System;

namespace BRIVEVEL.Utility.Library
{
    public static class DateHelper
    {
        /// <summary>
        /// 时间戳 (Unix 秒)
        /// </summary>
        public static string GetTimeStamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        }
    }
}
