using System;
using BRIVEVEL.Utility.WinForm.Library;

namespace BRIVEVEL.Utility.WinForm.Library.Example
{
    /// <summary>
    /// WinServiceApiHelper 示例: mono WinServiceApiHelper.Example.exe
    /// </summary>
    class Example
    {
        static void Main(string[] args)
        {
            Console.WriteLine("CreateRegistryKey: " + WinServiceApiHelper.CreateRegistryKey(@"SOFTWARE\BRIVEVEL\Example"));
            WinServiceApiHelper.GetRegistryKey(@"SOFTWARE\BRIVEVEL\Example").SetValue("Started", DateTime.Now.ToString("s"));
            Console.WriteLine("GetRegistryValue: " + WinServiceApiHelper.GetRegistryValue(@"SOFTWARE\BRIVEVEL\Example", "Started"));
            Console.WriteLine("GetMacAddress: " + WinServiceApiHelper.GetMacAddress());
            Console.WriteLine("GetMoveDiskList: " + string.Join(",", WinServiceApiHelper.GetMoveDiskList()));
            Console.WriteLine("GetMachineGuid: " + WinServiceApiHelper.GetMachineGuid());
        }
    }
}
