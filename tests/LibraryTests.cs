using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using BRIVEVEL.MSSQL.Library;
using BRIVEVEL.Utility.WinForm.Library;
using Xunit;

namespace TALLENEX.Tests
{
    /// <summary>The helper libraries where the programs lean on them.</summary>
    [Collection("stand-ins")]
    public class LibraryTests
    {
        [Fact]
        public void A_closed_data_reader_gives_its_connection_back()
        {
            // With Offset 0 the port is 14339, which SqlConnections below counts connections to.
            string conn = "Data Source=.," + StandIns.SqlPort + ";User Id=sa;PassWord=Passw0rd;";
            int before = StandIns.SqlConnections();
            for (int i = 0; i < 5; i++)
            {
                using (var reader = MSSQLHandler.GetDataReader("select @@version", conn))
                {
                    Assert.True(reader.Read());
                }
                using (var reader = MSSQLHandler.GetDataReader("select DATABASEPROPERTYEX(@dbname,'status')", new List<System.Data.SqlClient.SqlParameter> { new System.Data.SqlClient.SqlParameter("@dbname", "Sales") }, conn))
                {
                    Assert.True(reader.Read());
                }
            }
            // One extra connection is allowed for the one the pool keeps open; ten readers that
            // each kept theirs would leave ten.
            Assert.InRange(StandIns.SqlConnections() - before, 0, 1);
        }

        [Fact]
        public void RunCmd_returns_the_output_of_a_command_that_writes_much_to_standard_error()
        {
            // cmd.exe here is the machine's shell, which reads the commands from its input as cmd.exe does
            string dir = StandIns.Work + "shell/";
            Directory.CreateDirectory(dir);
            File.Copy("/bin/sh", dir + "cmd.exe");
            string path = Environment.GetEnvironmentVariable("PATH");
            // The folder goes first so that RunCmd's cmd.exe resolves to the copied shell; the
            // finally restores PATH for later tests.
            Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
            try
            {
                // 200000 bytes go to standard error, more than a pipe buffer holds; if that stream
                // went unread the child would block and the 30-second wait would fail.
                var run = Task.Run(() => WinServiceApiHelper.RunCmd(new List<string> { "head -c 200000 /dev/zero | tr '\\0' x >&2", "echo done" }));
                Assert.True(run.Wait(30000));
                // Only the echo's line is expected: the error stream's text is not part of the
                // result.
                Assert.Equal("done\n", run.Result);
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
            }
        }
    }
}
