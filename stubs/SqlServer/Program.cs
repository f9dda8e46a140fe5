// Stand-in for Microsoft SQL Server, which cannot run here: a TDS listener on 127.0.0.1 that
// System.Data.SqlClient talks to unchanged. It has no SQL engine: it recognises the statements
// MSSQLHelper (the service) and MSSQLHandler (BRIVEVEL.MSSQL.Library) send and answers them from a folder of databases,
// one file <name>.mdf each (size = file length); <name>.offline marks a database offline.
// Usage: mono SqlServer.exe --port 14330 --data ./sqldata --login sa:Passw0rd [--login user:pass ...]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServer
{
    /// <summary>
    /// An error the server reports with an ERROR token; Next is a further error sent after it.
    /// </summary>
    public class SqlError : Exception
    {
        public int Number;
        public byte Class;
        public SqlError Next;

        public SqlError(int number, byte cls, string message, SqlError next = null) : base(message)
        {
            Number = number;
            Class = cls;
            Next = next;
        }
    }

    /// <summary>
    /// A one-column result set (every query the callers send returns one column).
    /// </summary>
    public class Rows
    {
        public string Column;
        public bool Float;
        public List<object> Values = new List<object>();
    }

    public class Program
    {
        public static string DataDir;
        public static Dictionary<string, string> Logins = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public static readonly string Version = "Microsoft SQL Server 2019 - 15.0.4000.0 (X64) TALLENEX stand-in (stubs/SqlServer) on " + Environment.OSVersion;

        static readonly string[] SystemDbs = { "master", "model", "msdb", "tempdb" };
        static readonly List<KeyValuePair<Regex, Func<Match, Dictionary<string, string>, Rows>>> Statements = new List<KeyValuePair<Regex, Func<Match, Dictionary<string, string>, Rows>>>();

        public static void Main(string[] args)
        {
            int port = 14330;
            DataDir = "sqldata";
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
                else if (args[i] == "--data")
                {
                    DataDir = args[i + 1];
                }
                else if (args[i] == "--login" && args[i + 1].Contains(":"))
                {
                    Logins[args[i + 1].Substring(0, args[i + 1].IndexOf(':'))] = args[i + 1].Substring(args[i + 1].IndexOf(':') + 1);
                }
            }
            if (Logins.Count == 0)
            {
                Console.WriteLine("usage: mono SqlServer.exe --port 14330 --data ./sqldata --login user:password [--login ...]");
                return;
            }
            DataDir = Path.GetFullPath(DataDir);
            Directory.CreateDirectory(DataDir);
            foreach (var name in SystemDbs)
            {
                if (Find(name) == null)
                {
                    File.WriteAllBytes(Path.Combine(DataDir, name + ".mdf"), new byte[0]);
                }
            }
            AddStatements();

            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + port + ", databases in " + DataDir + ", logins: " + string.Join(",", Logins.Keys));
            int id = 0;
            while (true)
            {
                var client = listener.AcceptTcpClient();
                var session = new TdsSession(client, ++id);
                new Thread(session.Serve) { IsBackground = true }.Start();
            }
        }

        #region 数据库文件夹
        /// <summary>
        /// Database names: the .mdf files of the data folder, system databases first (as database_id orders them).
        /// </summary>
        public static List<string> Names()
        {
            return Directory.GetFiles(DataDir, "*.mdf").Select(Path.GetFileNameWithoutExtension)
                .OrderBy(n => Array.IndexOf(SystemDbs, n) < 0).ThenBy(n => n, StringComparer.OrdinalIgnoreCase).ToList();
        }

        /// <summary>
        /// The stored name of a database (names are case-insensitive), or null.
        /// </summary>
        public static string Find(string name)
        {
            return Directory.GetFiles(DataDir, "*.mdf").Select(Path.GetFileNameWithoutExtension)
                .FirstOrDefault(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
        }

        public static bool Offline(string name)
        {
            return File.Exists(Path.Combine(DataDir, name + ".offline"));
        }

        /// <summary>
        /// The file of a database that exists and is online; otherwise the server's error 911 or 942.
        /// </summary>
        static string Open(string name)
        {
            string found = Find(name);
            if (found == null)
            {
                throw new SqlError(911, 16, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
            }
            if (Offline(found))
            {
                throw new SqlError(942, 14, "Database '" + found + "' cannot be opened because it is offline.");
            }
            return Path.Combine(DataDir, found + ".mdf");
        }

        static string DbName(Match m)
        {
            return m.Groups["db"].Value.Replace("]]", "]");
        }
        #endregion

        #region 语句
        static void AddStatements()
        {
            Add("select @@version", (m, p) => One("", false, Version));
            Add("SELECT Name FROM Master..SysDatabases ORDER BY Name", (m, p) => One("Name", false, Names().OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray()));
            Add("SELECT * FROM Master..SysDatabases", (m, p) => One("name", false, Names().ToArray()));
            Add("select name from sys.databases where state_desc='ONLINE'", (m, p) => One("name", false, Names().Where(n => !Offline(n)).ToArray()));
            Add("select DATABASEPROPERTYEX({var},'status')", (m, p) =>
            {
                string value;
                if (!p.TryGetValue(m.Groups["var"].Value, out value))
                {
                    throw new SqlError(137, 15, "Must declare the scalar variable \"" + m.Groups["var"].Value + "\".");
                }
                string name = value == null ? null : Find(value);
                return One("", false, name == null ? null : Offline(name) ? "OFFLINE" : "ONLINE");
            });
            // sysfiles.size is in 8 KB pages; the data file is the .mdf, the log file is empty.
            Add("select ((select top 1 (convert(float,(select top 1 size from {db}.[dbo].[sysfiles] where groupid=1)) * (8192.0/1024.0)/1024) as size from {db}.[dbo].[sysfiles] where name not like '%_Log')+(select top 1 (convert(float,(select top 1 size from {db}.[dbo].[sysfiles] where groupid=0)) * (8192.0/1024.0)/1024) as size from {db}.[dbo].[sysfiles] where name not like '%_Log')) as size", Size);
            Add("select top 1(convert(float, (select top 1 size from {db}.[dbo].[sysfiles] where groupid = 1)) * (8192.0 / 1024.0) / 1024) as size from {db}.[dbo].[sysfiles] where name not like '%_Log'", Size);
            Add("USE master;BACKUP DATABASE {db} TO Disk={path}", Backup);
            Add("USE master;BACKUP DATABASE {db} TO Disk={path} WITH CHECKSUM", Backup);
            // 日志收缩: the databases have no log content, so it only checks the database can be opened.
            Add("USE {db} declare @DB_LOG nvarchar(300) select @DB_LOG=name from SYS.database_files where type_desc='LOG' declare @Recovery nvarchar(60) select @Recovery=convert(nvarchar(60),DATABASEPROPERTYEX(DB_NAME(),'Recovery')) USE [master] ALTER DATABASE {db} SET RECOVERY SIMPLE WITH NO_WAIT ALTER DATABASE {db} SET RECOVERY SIMPLE USE {db} DBCC SHRINKFILE (@DB_LOG , 11, TRUNCATEONLY) IF @Recovery<>'SIMPLE' BEGIN ALTER DATABASE {db} SET RECOVERY FULL WITH NO_WAIT ALTER DATABASE {db} SET RECOVERY FULL END", Shrink);
            Add("USE {db} declare @id int select @id=fileid from sysfiles as t1 where t1.name like '%_Log%' DBCC SHRINKFILE(@id)", Shrink);
        }

        static Rows Size(Match m, Dictionary<string, string> p)
        {
            long pages = (new FileInfo(Open(DbName(m))).Length + 8191) / 8192;
            return new Rows { Column = "size", Float = true, Values = { pages * (8192.0 / 1024.0) / 1024 } };
        }

        static Rows Backup(Match m, Dictionary<string, string> p)
        {
            string name = DbName(m);
            string path = m.Groups["path"].Value.Replace("''", "'").Replace('\\', '/');
            var terminating = new SqlError(3013, 16, "BACKUP DATABASE is terminating abnormally.");
            try
            {
                string file = Open(name);
                string dir = Path.GetDirectoryName(Path.GetFullPath(path));
                if (!Directory.Exists(dir))
                {
                    throw new SqlError(3201, 16, "Cannot open backup device '" + path + "'. Operating system error 3(The system cannot find the path specified.).");
                }
                File.Copy(file, path, true);
                return null;
            }
            catch (SqlError e)
            {
                throw new SqlError(e.Number, e.Class, e.Message, terminating);
            }
        }

        static Rows Shrink(Match m, Dictionary<string, string> p)
        {
            Open(DbName(m));
            return null;
        }

        static Rows One(string column, bool isFloat, params object[] values)
        {
            var rows = new Rows { Column = column, Float = isFloat };
            rows.Values.AddRange(values);
            return rows;
        }

        /// <summary>
        /// Adds a statement written as the code sends it: case and whitespace do not matter;
        /// {db} is a [name] (the same name wherever it appears), {path} a '...' string, {var} an @variable.
        /// </summary>
        static void Add(string template, Func<Match, Dictionary<string, string>, Rows> handler)
        {
            var sb = new StringBuilder(@"^\s*");
            bool word = false, first = true, db = false;
            foreach (Match t in Regex.Matches(template, @"\{\w+\}|[\w@.]+|\S"))
            {
                bool isWord = Regex.IsMatch(t.Value, @"^[\w@.]+$");
                if (!first)
                {
                    sb.Append(word && isWord ? @"\s+" : @"\s*");
                }
                if (t.Value == "{db}")
                {
                    sb.Append(db ? @"\[\k<db>\]" : @"\[(?<db>(?:[^\]]|\]\])*)\]");
                    db = true;
                }
                else if (t.Value == "{path}")
                {
                    sb.Append(@"'(?<path>(?:[^']|'')*)'");
                }
                else if (t.Value == "{var}")
                {
                    sb.Append(@"(?<var>@\w+)");
                }
                else
                {
                    sb.Append(Regex.Escape(t.Value));
                }
                word = isWord;
                first = false;
            }
            sb.Append(@"\s*;?\s*$");
            Statements.Add(new KeyValuePair<Regex, Func<Match, Dictionary<string, string>, Rows>>(new Regex(sb.ToString(), RegexOptions.IgnoreCase), handler));
        }

        /// <summary>
        /// Runs one batch or sp_executesql statement: rows for a query, null for a statement without rows.
        /// </summary>
        public static Rows Execute(string sql, Dictionary<string, string> parameters)
        {
            foreach (var statement in Statements)
            {
                Match m = statement.Key.Match(sql);
                if (m.Success)
                {
                    try
                    {
                        return statement.Value(m, parameters);
                    }
                    catch (SqlError)
                    {
                        throw;
                    }
                    catch (Exception e)
                    {
                        throw new SqlError(50000, 16, e.Message);
                    }
                }
            }
            throw new SqlError(50000, 16, "Statement not supported by the SQL Server stand-in: " + sql);
        }
        #endregion
    }
}
