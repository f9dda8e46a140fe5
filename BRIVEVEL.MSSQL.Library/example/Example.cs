using System;
using BRIVEVEL.MSSQL.Library;

namespace BRIVEVEL.MSSQL.Library.Example
{
    /// <summary>
    /// MSSQLHandler 示例: mono MSSQLHandler.Example.exe "Data Source=.,14330;User Id=sa;PassWord=Passw0rd;" Sales
    /// </summary>
    class Example
    {
        static void Main(string[] args)
        {
            string conn = args[0];
            Console.WriteLine("TestConn: " + MSSQLHandler.TestConn(conn));
            // Appending a second PassWord key overrides the first, because SqlClient keeps the
            // last value of a repeated key. This relies on args[0] ending with a semicolon.
            Console.WriteLine("TestConn (wrong password): " + MSSQLHandler.TestConn(conn + "PassWord=wrong;"));
            Console.WriteLine("GetMSDBList: " + string.Join(",", MSSQLHandler.GetMSDBList(conn)));
            Console.WriteLine("GetScalar: " + MSSQLHandler.GetScalar("select @@version", conn));
            Console.WriteLine("GetDBSize(" + args[1] + "): " + MSSQLHandler.GetDBSize(args[1], conn) + " MB");
        }
    }
}
