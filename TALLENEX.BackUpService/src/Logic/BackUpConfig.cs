using System;

namespace TALLENEX.Logic
{
   /// <summary>
   /// Backup schedule, retention, local path and OSS target settings; each schedule kind has its
   /// own enable flag plus hour and minute.
   /// </summary>
   public class BackUpConfig
    {
        public Guid id { get; set; }
        /// <summary>
        /// 是否开启 按天备份（每天）
        /// </summary>
        public bool R_Day { get; set; }
        /// <summary>
        /// 按天备份-小时
        /// </summary>
        public int R_Day_Hour { get; set; }
        /// <summary>
        /// 按天备份-分钟
        /// </summary>
        public int R_Day_Minute { get; set; }

        /// <summary>
        /// 是否开启 按周备份（每周）
        /// </summary>
        public bool R_Week { get; set; }
        /// <summary>
        /// 周一
        /// </summary>
        public bool R_Week_Day1 { get; set; }
        /// <summary>
        /// 周二
        /// </summary>
        public bool R_Week_Day2 { get; set; }
        /// <summary>
        /// 周三
        /// </summary>
        public bool R_Week_Day3 { get; set; }
        /// <summary>
        /// 周四
        /// </summary>
        public bool R_Week_Day4 { get; set; }
        /// <summary>
        /// 周五
        /// </summary>
        public bool R_Week_Day5 { get; set; }
        /// <summary>
        /// 周六
        /// </summary>
        public bool R_Week_Day6 { get; set; }
        /// <summary>
        /// 周日
        /// </summary>
        public bool R_Week_Day7 { get; set; }
        /// <summary>
        /// 按周备份-小时
        /// </summary>
        public int R_Week_Hour { get; set; }
        /// <summary>
        /// 按周备份-分钟
        /// </summary>
        public int R_Week_Minute { get; set; }
        /// <summary>
        /// 是否开启 按月备份（每月）
        /// </summary>
        public bool R_Month { get; set; }
        /// <summary>
        /// 按月备份-天
        /// </summary>
        public int R_Month_Day { get; set; }
        /// <summary>
        /// 按月备份-小时
        /// </summary>
        public int R_Month_Hour { get; set; }
        /// <summary>
        /// 按月备份-分钟
        /// </summary>
        public int R_Month_Minute { get; set; }
        /// <summary>
        /// 是否开启 周期备份
        /// </summary>
        public bool R_Interval { get; set; }
        /// <summary>
        /// 周期备份-小时
        /// </summary>
        public int R_Interval_Hour { get; set; }
        /// <summary>
        /// 周期备份-分钟
        /// </summary>
        public int R_Interval_Minute { get; set; }
        /// <summary>
        /// 自动删除多少天以前的备份记录
        /// </summary>
        public int ClearCatetory { get; set; }
        /// <summary>
        /// 自动删除多少天以前的备份记录，默认7天
        /// </summary>
        public int ClearDay { get; set; }
        /// <summary>
        /// 微信提醒
        /// </summary>
        public bool WeChatRemind { get; set; }
        /// <summary>
        /// 开启自动备份
        /// </summary>
        public bool IsAutoRunBackUpTask { get; set; }
        /// <summary>
        /// 是否压缩备份文件
        /// </summary>
        public bool IsCompressBackUpFile { get; set; }
        /// <summary>
        /// 备份保存地址
        /// </summary>
        public string BackUpPath { get; set; }
        /// <summary>
        /// OSS-节点域名
        /// </summary>
        public string EndPointHost { get; set; }
        /// <summary>
        /// OSS-bucketName域名
        /// </summary>
        public string BucketName { get; set; }
          /// <summary>
        /// 备份数据库信息到主服务器端
        /// </summary>
        public bool IsBucketInfoToServer { get; set; }
    }
}
