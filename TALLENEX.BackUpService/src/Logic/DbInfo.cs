using System;

namespace TALLENEX.Logic
{
    /// <summary>
    /// 数据库的信息
    /// </summary>
    public class DbInfo
    {
        /// <summary>
        /// 数据库id
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 数据库实例名称
        /// </summary>
        public string ExampleName { get; set; }
        /// <summary>
        /// 数据库名称
        /// </summary>
        public string DbName { get; set; }
        /// <summary>
        /// 显示用的名称
        /// </summary>
        public string ShowName
        {
            // Built on each read and never stored. For example, ExampleName "SQL01" with DbName
            // "Sales" gives "[SQL01]Sales". A null part is joined as empty text.
            get
            {
                return "[" + ExampleName + "]"
                       + DbName;
            }
        }

    }
}
