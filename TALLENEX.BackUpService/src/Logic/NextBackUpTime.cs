/*
 * Stores, for the backup task identified by BackUpId, the date and time of its next scheduled run.
 */
using System;
using LiteDB;
namespace TALLENEX.Logic
{
    /// <summary>
    /// 每条Task 下次备份时间
    /// </summary>
    public class NextBackUpTime
    {
        public Guid id { get; set; }
        public Guid BackUpId { get; set; }
        public DateTime BackUpTime { get; set; }
    }
}
