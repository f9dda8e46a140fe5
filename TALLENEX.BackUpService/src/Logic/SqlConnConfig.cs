using System;
using LiteDB;
namespace TALLENEX.Logic
{
    /// <summary>
    /// Connection settings for one SQL Server instance; MSSQLHelper reads them through
    /// LiteDbHelper, looked up by instance name.
    /// </summary>
    public class SqlConnConfig
    {
        public Guid id { get; set; }
        /// <summary>
        /// 验证类型，1=windows身份验证  2=sql身份验证
        /// </summary>
        public int VerifyType { get; set; }
        public string ExampleName { get; set; }
        public string DataSource { get; set; }//主机地址
        /// <summary>
        /// Appended directly after DataSource with nothing in between, so any separator such as a
        /// comma must be part of this value.
        /// </summary>
        public string Port { get; set; }//端口 0=默认
        public string UserId { get; set; }//账号
        public string Password { get; set; }//账号密码
        public string DataBase { get; set; }
        /// <summary>
        /// 如为 Win系统 默认值就是： Integrated Security=True
        /// </summary>
        public string IntegratedSecurity { get; set; }
        public bool State { get; set; }

    }
}
