using System;

namespace TALLENEX.Logic
{
    /// <summary>
    /// 上传备份信息到 服务端
    /// </summary>
    public class ServerBackUpInfo
    {
        /// <summary>
        /// Backup record sent to the central server; DbNames joins several database names with
        /// commas.
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 前台数据库编号
        /// </summary>
        public string ZYBSN { get; set; }
        /// <summary>
        /// 对应配置文件 配置编号
        /// </summary>
        public Guid BackUpId { get; set; }
        /// <summary>
        /// 备份规则
        /// </summary>
        public string BackUpRule { get; set; }
        /// <summary>
        /// 前台备份时间
        /// </summary>
        public DateTime ClientBackUpTime { get; set; }
        /// <summary>
        /// 备份数据库版本
        /// </summary>
        public string SqlVsersion { get; set; }
        /// <summary>
        /// 前台版本号
        /// </summary>
        public string TALLENEXVersion { get; set; }
        /// <summary>
        /// 备份数据库账套名(可能为多个,逗号隔开)
        /// </summary>
        public string DbNames { get; set; }
    }
}
