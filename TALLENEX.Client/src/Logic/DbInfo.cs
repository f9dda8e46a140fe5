using System;

namespace TALLENEX.Logic
{
    /// <summary>
    /// DB信息
    /// </summary>
    public class DbInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        public Guid id { get; set; }
        /// <summary>
        /// 实例名
        /// </summary>
        public string ExampleName { get; set; }

        /// <summary>
        /// 库名
        /// </summary>
        public string DbName { get; set; }


        /// <summary>
        /// 显示的名字
        /// </summary>
        public string ShowName => "[" + ExampleName + "]" + DbName;
    }
}
