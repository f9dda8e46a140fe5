/*
 * Uses SqlClient against SQL Server instances to list user databases, back them up to disk, read
 * size, status and version, shrink transaction logs, and find installed instances. Most methods
 * get their connection from GetConn, which loads a stored SqlConnConfig by instance name through
 * LiteDbHelper and builds either a Windows or a SQL-login connection string. Each method opens and
 * closes the connection around each command. Failures come back as return values such as false, 0,
 * "", "fail" or status text, but exceptions thrown by GetConn itself reach callers that call it
 * before their try block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using BRIVEVEL.Utility.Library;
using System.Data.SqlClient;
using System.Data.Sql;
using System.ServiceProcess;
using System.Net;
using System.IO;

namespace TALLENEX.Logic
{
    public class MSSQLHelper
    {

        /// <summary>
        /// 测试字符串是否能连接数据库
        /// </summary>
        /// <param name="datasource">连接字符串</param>
        /// <returns></returns>
        public static bool TestConnstring(string datasource)
        {
            try
            {
                // The argument only fills the Data Source part, and the login is always Windows
                // integrated security. The 5-second connect timeout makes an unreachable server
                // return false quickly, and any exception, including a malformed name, also yields
                // false.
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder();
                builder.ConnectTimeout = 5;
                builder.DataSource = datasource;
                builder.IntegratedSecurity = true;
                SqlConnection conn = new SqlConnection(builder.ConnectionString);//创建数据库连接对象
                conn.Open();//打开数据库
                conn.Close();//关闭数据库
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 根据实例名称获取数据库连接
        /// </summary>
        /// <param name="example_name">实例名称（为空时取第一个启用的配置）</param>
        /// <returns></returns>
        private static SqlConnection GetConn(string example_name = "")
        {
            // With an empty name, the first entry of GetSqlConnConfigList(true) is used instead.
            // If no config is found, config is null and the VerifyType check below throws.
            // GetSqlServerVersion wraps this call in its own try, while the other callers call it
            // before their try blocks, so that exception reaches their callers.
            SqlConnConfig config = LiteDbHelper.GetSqlConnConfig(example_name);
            if (string.IsNullOrEmpty(example_name))
            {
                config = LiteDbHelper.GetSqlConnConfigList(true).FirstOrDefault();
            }
            else
            {
                config = LiteDbHelper.GetSqlConnConfig(example_name);
            }
            string connstr;
            if (config.VerifyType == 1)//windows身份验证
            {
                // Port is appended to DataSource with no separator, so any comma must already be
                // in the stored Port value. IntegratedSecurity is inserted verbatim as a keyword
                // pair, giving for example "Data Source=.\SQLEXPRESS;Integrated Security=True;".
                connstr = "Data Source=" + config.DataSource + config.Port + ";" + config.IntegratedSecurity + ";";
            }
            else
            {
                // The password is wrapped in single quotes with each embedded quote doubled, so a
                // value containing ';' stays one value; for example a'b becomes 'a''b'. A null
                // password becomes an empty one. User Id is inserted unquoted.
                connstr = "Data Source=" + config.DataSource + config.Port + ";User Id=" + config.UserId + ";PassWord='" + (config.Password ?? "").Replace("'", "''") + "';";
            }
            return new SqlConnection(connstr);
        }

        /// <summary>
        /// 获取 所有用户数据库名称（排除系统库）
        /// </summary>
        /// <param name="example_name">实例名称</param>
        /// <returns></returns>
        public static List<string> GetMSDBList(string example_name = "")
        {
            List<string> result = new List<string>();
            string sql = "SELECT Name FROM Master..SysDatabases ORDER BY Name";
            SqlConnection conn = GetConn(example_name);
            SqlCommand cmd = new SqlCommand(sql, conn);
            try
            {
                conn.Open();
                IDataReader reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    string name = reader["name"].ToString();
                    // Names are compared exactly and case-sensitively. The ReportServer$ prefix
                    // covers report databases that belong to named instances.
                    if (name != "master" && name != "Northwind" && name != "model" && name != "tempdb" && name != "msdb" && name != "pubs"
                        && name != "ReportServerTempDB" && name != "ReportServer" && !name.StartsWith("ReportServer$"))
                    {
                        result.Add(name);
                    }
                }
                reader.Close();
                conn.Close();
            }
            catch (SqlException)
            {
                if (conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// 执行备份操作
        /// </summary>
        /// <param name="basepath">备份文件到</param>
        /// <param name="dbname">数据库名称</param>
        /// <param name="backupname">备份文件名称</param>
        /// <param name="example_name">数据库实例</param>
        /// <returns></returns>
        public static string BackUpDB(string basepath, string dbname, string backupname, string example_name)
        {
            if (!Directory.Exists(basepath))
            {
                Directory.CreateDirectory(basepath);
            }
            DirectoryInfo info_dir = new DirectoryInfo(basepath);
            // Resetting the directory attributes to Normal clears flags such as ReadOnly or Hidden
            // on the target folder before SQL Server writes into it.
            info_dir.Attributes = FileAttributes.Normal;
            SqlConnection conn = GetConn(example_name);
            try
            {
                string version = "";
                string version_sql = "select @@version";
                conn.Open();
                SqlCommand cmd_version = new SqlCommand(version_sql, conn);
                cmd_version.CommandTimeout = 0;
                object result_v = cmd_version.ExecuteScalar();
                if (result_v != null)
                {
                    version = result_v.ToString().Replace(" ", "");
                    // Spaces are stripped before the first 22 characters are taken. For example,
                    // "Microsoft SQL Server 2000 - 8.00…" becomes "MicrosoftSQLServer2000", which
                    // the "2000" check below detects. A result shorter than 22 characters makes
                    // Substring throw, and the catch then reports a failure.
                    version = version.Substring(0, 22);//数据库 版本 前几位
                }
                conn.Close();
                string sql;
                // The name is placed in brackets with any ']' doubled, and the path in a string
                // literal with any quote doubled. The path is basepath + backupname with nothing
                // in between, so basepath needs its trailing separator, for example "D:\Bak\" +
                // "db1.bak".
                string safe_dbname = dbname.Replace("]", "]]");
                string safe_disk = (basepath + backupname).Replace("'", "''");
                // SQL Server 2000 does not accept the WITH CHECKSUM option, so that version gets
                // the plain BACKUP statement.
                if (version.Contains("2000"))//2000版本
                {
                    sql = "USE master;BACKUP DATABASE [" + safe_dbname + "] TO Disk='" + safe_disk + "'";
                }
                else
                {
                    sql = "USE master;BACKUP DATABASE [" + safe_dbname + "] TO Disk='" + safe_disk + "' WITH CHECKSUM;";
                }
                conn.Open();
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.CommandTimeout = 0;//不限时间
                cmd.ExecuteNonQuery();//执行SQL语句  
                conn.Close();
                // Callers compare the result as a string: "ok" on success, or one of the fixed
                // status texts returned by the catch.
                return "ok";
            }
            catch (Exception e)
            {
                Log.WriteLog("第一次备份数据库失败:DataBase Name:" + dbname + ",错误信息:" + e.Message);
                conn.Close();//关闭数据库
                // Spaces are removed from the message and from dbname before matching, so the
                // localized server text matches regardless of spacing. The branches are tried in
                // order and the first match wins. A server that reports errors in another language
                // always falls through to "备份失败".
                string log_message = e.Message.Replace(" ", "");
                if (log_message.Contains("上发生不可恢复的I/O错误") && e.Message.Contains("磁盘空间不足"))
                {
                    return "主机空间不足";
                }
                else if (log_message.Contains("数据库'" + dbname.Replace(" ", "") + "'离线") || log_message.Contains("数据库'" + dbname.Replace(" ", "") + "'脱机"))
                {
                    return "账套脱机";
                }
                else if (log_message.Contains("数据库'" + dbname.Replace(" ", "") + "'不存在") || log_message.Contains("没有找到具有该名称的条目"))
                {
                    return "账套不存在";
                }
                else if (e.Message.Contains("文件不可访问"))
                {
                    return "账套状态异常";
                }
                else
                {
                    return "备份失败";
                }
            }
        }

        /// <summary>
        /// 获取数据库单个大小
        /// </summary>
        /// <param name="db_name"></param>
        /// <param name="example_name">实例名称</param>
        /// <returns></returns>
        public static double GetDBSize(string db_name, string example_name)
        {
            SqlConnection conn = GetConn(example_name);
            try
            {
                string safe_name = db_name.Replace("]", "]]");
                string sql = "select ((select top 1 (convert(float,(select top 1 size from " + "[" + safe_name + "].[dbo].[sysfiles] where groupid=1)) * (8192.0/1024.0)/1024) as size from " + "[" + safe_name + "].[dbo].[sysfiles] where name not like '%_Log')+(select top 1 (convert(float,(select top 1 size from " + "[" + safe_name + "].[dbo].[sysfiles] where groupid=0)) * (8192.0/1024.0)/1024) as size from " + "[" + safe_name + "].[dbo].[sysfiles] where name not like '%_Log')"
                           + ") as size";
                SqlCommand cmd = new SqlCommand(sql, conn);
                conn.Open();
                double size = Convert.ToDouble(cmd.ExecuteScalar());
                conn.Close();
                return size;
            }
            catch (Exception e)
            {
                if (conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
                // Zero is returned for any failure, so callers cannot tell an error from an empty
                // result.
                return 0;
            }
        }
        /// <summary>
        /// 获取数据库状态
        /// </summary>
        /// <param name="db_name"></param>
        /// <param name="example_name">实例名称</param>
        /// <returns></returns>
        public static string GetDbStatus(string db_name, string example_name)
        {
            SqlConnection conn = GetConn(example_name);
            try
            {
                // The name is sent as a parameter rather than concatenated. The result is the
                // property's text, such as ONLINE or OFFLINE, and "fail" covers both an unknown
                // database and any error.
                string sql = "select DATABASEPROPERTYEX(@dbname,'status')";
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@dbname", db_name ?? "");
                conn.Open();
                object result = cmd.ExecuteScalar();
                conn.Close();
                // A NULL from SQL (no such database) comes back as DBNull rather than null.
                if (result != null && result != DBNull.Value)
                {
                    return result.ToString();
                }
                return "fail";
            }
            catch (Exception e)
            {
                if (conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
                return "fail";
            }
        }
        /// <summary>
        /// 获取sqlserver版本
        /// </summary>
        /// <returns></returns>
        public static string GetSqlServerVersion(string example_name = "")
        {
            try
            {
                SqlConnection conn = GetConn(example_name);
                try
                {
                    string version = "";
                    string version_sql = "select @@version";
                    conn.Open();
                    SqlCommand cmd_version = new SqlCommand(version_sql, conn);
                    cmd_version.CommandTimeout = 0;
                    object result_v = cmd_version.ExecuteScalar();
                    if (result_v != null)
                    {
                        version = result_v.ToString().Replace(" ", "");
                        // This is the same 22-character prefix as in BackUpDB, for example
                        // "MicrosoftSQLServer2019". Any failure, including one thrown by GetConn
                        // and caught by the outer try, yields "".
                        version = version.Substring(0, 22);//数据库 版本 前几位
                    }
                    conn.Close();
                    return version;
                }
                catch (Exception)
                {
                    if (conn.State != ConnectionState.Closed)
                    {
                        conn.Close();
                    }
                    return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
        /// <summary>
        /// 获取 所有数据库实例
        /// </summary>
        /// <returns></returns>
        public static List<string> GetDBServices()
        {
            List<string> result = new List<string>();
            try
            {
                string hostname = Dns.GetHostName();
               
                ServiceController[] services = ServiceController.GetServices();
                foreach (ServiceController sc in services)
                {
                    // The default instance's service is listed by its own name. For a named
                    // instance only the part after '$' is kept, so "MSSQL$SQLEXPRESS" gives
                    // "SQLEXPRESS". The catch returns whatever was collected before the error.
                    if (sc.ServiceName.ToLower() == "mssqlserver")
                    {
                        result.Add(sc.ServiceName);
                    }
                    else
                    {
                        if (sc.ServiceName.ToLower().IndexOf("mssql$") != -1)
                        {
                            result.Add(sc.ServiceName.Substring(sc.ServiceName.IndexOf("$") + 1));
                        }
                    }
                }
                return result;
            }
            catch (Exception)
            {
                return result;
            }
        }
        public static DataTable GetSqlServerExample()
        {
            // Returns the enumerator's DataTable of SQL Server instances it finds on the network,
            // rather than names from local services as GetDBServices does.
            return SqlDataSourceEnumerator.Instance.GetDataSources();
        }

        /// <summary>
        /// 收缩 事务日志文件
        /// </summary>
        /// <param name="dbname"></param>
        /// <param name="example_name"></param>
        /// <returns></returns>
        public static string ShrinkageDataBase(string dbname, string example_name)
        {
            SqlConnection conn = GetConn(example_name);
            try
            {
                string version = "";
                string version_sql = "select @@version";
                conn.Open();
                SqlCommand cmd_version = new SqlCommand(version_sql, conn);
                cmd_version.CommandTimeout = 0;
                object result_v = cmd_version.ExecuteScalar();
                if (result_v != null)
                {
                    version = result_v.ToString().Replace(" ", "");
                    version = version.Substring(0, 22);//数据库 版本 前几位
                }
                conn.Close();
                string sql;
                if (version.Contains("2000"))
                {
                    // "@p1" is a text placeholder, not a SQL parameter. It is replaced below by
                    // the bracket-quoted name, and every occurrence is replaced, so a new variable
                    // whose name starts with @p1, such as @p10, would be rewritten too. This
                    // branch shrinks the file whose name contains "_Log" with no target size.
                    sql = "USE  @p1\r\n" +
                        "declare  @id int \r\n" +
                        "select  @id=fileid from sysfiles as t1 where t1.name like '%_Log%'\r\n" +
                        "DBCC SHRINKFILE(@id)";
                    sql = sql.Replace("@p1", "[" + dbname.Replace("]", "]]") + "]");
                }
                else
                {
                    // Switching to SIMPLE recovery lets the log be truncated before the shrink,
                    // and a database that was not in SIMPLE recovery is then returned to FULL.
                    // The shrink target is 11 MB.
                    sql = "USE  @p1\r\n" +
                        "declare  @DB_LOG nvarchar(300)   \r\n" +
                        "select @DB_LOG=name from SYS.database_files where type_desc='LOG'  \r\n" +
                        "declare @Recovery nvarchar(60) \r\n" +
                        "select @Recovery=convert(nvarchar(60),DATABASEPROPERTYEX(DB_NAME(),'Recovery')) \r\n" +
                        "USE [master] \r\n" +
                        "ALTER DATABASE @p1 SET RECOVERY SIMPLE WITH NO_WAIT \r\n" +
                        "ALTER DATABASE @p1 SET RECOVERY SIMPLE \r\n" +
                        "USE @p1 \r\n" +
                        "DBCC SHRINKFILE (@DB_LOG , 11, TRUNCATEONLY) \r\n" +
                        "IF @Recovery<>'SIMPLE' BEGIN \r\n" +
                        "ALTER DATABASE @p1 SET RECOVERY FULL WITH NO_WAIT \r\n" +
                        "ALTER DATABASE @p1 SET RECOVERY FULL END";
                    sql = sql.Replace("@p1", "[" + dbname.Replace("]", "]]") + "]");
                }
                conn.Open();
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.CommandTimeout = 0;
                cmd.ExecuteScalar();
                conn.Close();
                // Unlike BackUpDB, a failure here returns the raw exception message rather than a
                // fixed status code.
                return "ok";
            }
            catch (Exception e)
            {
                if (conn.State != ConnectionState.Closed)
                {
                    conn.Close();
                }
                return e.Message;
            }
        }
    }
}
