/*
 * Run state of one backup task: a Guid id, a flag that is set while the task executes, and the
 * list of DbInfo entries it works on.
 */
using System;
using System.Collections.Generic;
using LiteDB;
namespace TALLENEX.Logic
{
    /// <summary>
    /// 备份任务执行状态
    /// </summary>
   public class BackUpTaskRunState
    {
        public Guid id { get; set; }
        /// <summary>
        /// 任务执行中？
        /// </summary>
        public bool State { get; set; }
       
        public List<DbInfo>DbStr { get; set; }
    }
}
