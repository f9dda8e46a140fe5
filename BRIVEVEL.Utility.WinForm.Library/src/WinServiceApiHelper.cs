using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Principal;
using System.Management;
using Microsoft.Win32;
using BRIVEVEL.Utility;

namespace BRIVEVEL.Utility.WinForm.Library
{
    public class WinServiceApiHelper
    {
        public static IntPtr WTS_CURRENT_SERVER_HANDLE = IntPtr.Zero;
        public const int GENERIC_ALL_ACCESS = 0x10000000;

        /// <summary>
        ///     显示一条消息
        /// </summary>
        /// <param name="message">消息体</param>
        /// <param name="title">标题</param>
        public static void ShowMessageBox(string message, string title)
        {
            int response = 0;
            // The message goes only to the console session, not to remote desktop sessions. The
            // last argument, false, makes the call return without waiting for the user's answer.
            WinApi.WTSSendMessage(WTS_CURRENT_SERVER_HANDLE, WinApi.WTSGetActiveConsoleSessionId(), title, title.Length,
                message, message.Length, 0, 0, out response, false);
        }

        /// <summary>
        ///     创建进程
        /// </summary>
        /// <param name="command">exe路径和命令行参数</param>
        /// <param name="path">exe路径</param>
        public static void CreateProcess(string command,string path = "C:\\windows\\system32\\cmd.exe")
        {
            // This token is replaced by WTSQueryUserToken below. Only the token of the active
            // console session's user is used.
            var hToken = WindowsIdentity.GetCurrent().Token;
            IntPtr hUserTokenDup = IntPtr.Zero;

            var pi = new WinApi.PROCESS_INFORMATION();
            var saProcess = new WinApi.SECURITY_ATTRIBUTES();
            saProcess.Length = Marshal.SizeOf(saProcess);

            //表示进程启动时的外观（状态）。 此STARTUPINFO结构用于CreateProcessAsUser
            var si = new WinApi.STARTUPINFO();
            si.cb = Marshal.SizeOf(si);

            // WTSQueryUserToken only succeeds when the caller runs as LocalSystem, as a service
            // normally does. It gets the token of the user at the physical console, so the process
            // starts on that user's desktop instead of session 0.
            bool hasUserToken = WinApi.WTSQueryUserToken(WinApi.WTSGetActiveConsoleSessionId(),out hToken);
            // CreateProcessAsUser needs a primary token, so the session token is duplicated as
            // TokenPrimary with full access.
            WinApi.DuplicateTokenEx(hToken, GENERIC_ALL_ACCESS, ref saProcess, (int)WinApi.SECURITY_IMPERSONATION_LEVEL.SecurityIdentification, (int)WinApi.TOKEN_TYPE.TokenPrimary, ref hUserTokenDup);
            IntPtr pEnv = IntPtr.Zero;

            WinApi.CreateEnvironmentBlock(out pEnv, hUserTokenDup, false);

            //Do actual process creation.
            if (!WinApi.CreateProcessAsUser(hUserTokenDup,
             path,
             command,
             ref saProcess,
             ref saProcess,
              false,
             0x400,//CREATE_UNICODE_ENVIRONMENT: pEnv is the console user's environment
             pEnv,
             null,
             ref si,
             ref pi))
            {
                var err = Marshal.GetLastWin32Error();
                string errorMsg = String.Format("CreateProcessAsUser Error: {0}", err);
            }

            // Closing these handles does not stop the new process. It only releases this caller's
            // references to it.
            if (pi.hProcess != IntPtr.Zero)
            {
                WinApi.CloseHandle(pi.hProcess);
            }
            if (pi.hThread != IntPtr.Zero)
            {
                WinApi.CloseHandle(pi.hThread);
            }
            // hToken from WTSQueryUserToken is a separate handle from this duplicate.
            if (hUserTokenDup != IntPtr.Zero)
            {
                WinApi.CloseHandle(hUserTokenDup);
            }
            if (hasUserToken)
            {
                WinApi.CloseHandle(hToken);
            }
            if (pEnv != IntPtr.Zero)
            {
                WinApi.DestroyEnvironmentBlock(pEnv);
            }
        }

        /// <summary>
        ///     获取本机IP地址
        /// </summary>
        /// <returns></returns>
        public static string GetIPv4Address()
        {
            try
            {
                string temp = "";
                ManagementClass MC = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection MOC = MC.GetInstances();
                foreach (ManagementObject MO in MOC)
                {
                    // Only the first IP-enabled adapter is used, and only the first entry of its
                    // address array. With no such adapter the result is "", and on any WMI error
                    // it is "unknow".
                    if ((bool)MO["IPEnabled"])
                    {
                        temp = ((System.Array)MO.Properties["IpAddress"].Value).GetValue(0).ToString();
                        break;
                    }
                }
                MOC.Dispose();
                MC.Dispose();
                return temp;
            }
            catch
            {
                return "unknow";
            }
        }

        /// <summary>
        ///     获取本机mac地址
        /// </summary>
        /// <returns></returns>
        public static string GetMacAddress()
        {
            try
            {
                string temp = "";
                ManagementClass MC = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection MOC = MC.GetInstances();
                foreach (ManagementObject MO in MOC)
                {
                    if ((bool)MO["IPEnabled"])
                    {
                        try
                        {
                            // A null MacAddress throws here. The inner catch keeps the loop going
                            // on to the next adapter.
                            temp = MO["MacAddress"].ToString();
                            if (!string.IsNullOrEmpty(temp))
                            {
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                }
                MOC.Dispose();
                MC.Dispose();
                return temp;
            }
            catch
            {
                return "unknow";
            }
        }

        /// <summary>
        ///     获取本机MAC地址(多个是逗号隔开)
        /// </summary>
        /// <returns></returns>
        public static string GetMacAddress2()
        {
            try
            {
                ManagementClass MC = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection MOC = MC.GetInstances();
                List<string> macList = new List<string>();
                foreach (ManagementObject MO in MOC)
                {
                    try
                    {
                        // Every adapter is included, not only IP-enabled ones. Convert.ToString
                        // turns a null MAC into "", which is then skipped. With no MACs the result
                        // is an empty string.
                        var mac = Convert.ToString(MO["MacAddress"]);
                        if (!string.IsNullOrEmpty(mac))
                        {
                            macList.Add(mac);
                        }
                    }
                    catch
                    {
                    }
                }
                MOC.Dispose();
                MC.Dispose();
                return string.Join(",", macList.ToArray());
            }
            catch
            {
                return "unknow";
            }
        }

        /// <summary>
        ///     获取本机MAC地址(多个的列表)
        /// </summary>
        /// <returns></returns>
        public static List<String> GetMacAddress3()
        {
            try
            {
                ManagementClass MC = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection MOC = MC.GetInstances();
                List<string> macList = new List<string>();
                foreach (ManagementObject MO in MOC)
                {
                    try
                    {
                        // This is the same filtering as GetMacAddress2, but the result is a list.
                        // On failure the list is empty instead of "unknow".
                        var mac = Convert.ToString(MO["MacAddress"]);
                        if (!string.IsNullOrEmpty(mac))
                        {
                            macList.Add(mac);
                        }
                    }
                    catch
                    {
                    }
                }
                MOC.Dispose();
                MC.Dispose();
                return macList;
            }
            catch
            {
                return new List<string>();
            }
        }

        /// <summary>
        ///     获取当前电脑“我的文档”物理位置
        /// </summary>
        /// <returns></returns>
        public static string GetMyDocumentsPath()
        {
            try
            {
                //因为 Environment.SpecialFolder.Personal 只有XP有效果，其他Win7、Win8都返回C:\Windows\System32要处理。
                string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                //其他异常检查、兼容。
                if (string.IsNullOrEmpty(path) || path.ToLower().StartsWith(@"c:\windows\system32"))//为空的时候，
                {
                    string sid = "";
                    WindowsIdentity wid = WindowsIdentity.GetCurrent();
                    if (wid != null)
                    {
                        sid = wid.User.Value;
                    }
                    path =
                        Registry.GetValue(
                            @"HKEY_USERS\<SID>\Software\Microsoft\Windows\CurrentVersion\Explorer\User Shell Folders".Replace(
                                "<SID>", sid), "Personal", null) as string;
                    // If the registry value is missing, path is null, ToLower throws, and the
                    // method returns "".
                    if (path.ToLower().StartsWith(@"c:\windows\system32"))//WIN7下用户非默认账号时返回为空
                    {
                        {
                            // The folder layout is chosen by which profile root exists, using the
                            // account name as returned by WindowsIdentity.Name.
                            if (Directory.Exists(@"C:\Documents and Settings"))
                            {
                                path = @"C:\Documents and Settings\" + wid.Name.Substring(wid.Name.LastIndexOf('\\') + 1) + @"\My Documents";
                            }
                            else
                            {
                                path = @"C:\Users\" + wid.Name.Substring(wid.Name.LastIndexOf('\\') + 1) + @"\Documents";
                            }
                        }
                    }
                }
                return path;
            }
            catch (Exception ex)
            {
                return "";
            }
        }

        /// <summary>
        ///     获取磁盘的硬件序列号
        /// </summary>
        /// <param name="diskName"></param>
        /// <returns></returns>
        public static string GetDiskSN(string diskName)
        {
            string diskSN = "";
            // Accepts "c", "C" or "c:" and turns each into "C:" to match the quoted DeviceID.
            diskName = diskName.ToUpper();
            if (!diskName.EndsWith(":"))
                diskName += ":";
            ManagementObjectSearcher partitionsearcher =
        new ManagementObjectSearcher("SELECT * FROM Win32_LogicalDiskToPartition");


            foreach (ManagementObject a in partitionsearcher.Get())
            {
                // Both properties are WMI object paths, e.g. Win32_LogicalDisk.DeviceID="C:". Only
                // the quoted part is compared, so diskName must be normalised to the "C:" form
                // first.
                string deviceID = getValueInQuotes(a["Dependent"].ToString());
                string antecedent = getValueInQuotes(a["Antecedent"].ToString());
                string diskindex = antecedent.Split(',')[0].Remove(0, 6).Trim();
                if (deviceID == diskName)
                {
                    ManagementObjectSearcher diskdrivesearcher =
                        new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive WHERE Index = " + diskindex);
                    foreach (ManagementObject b in diskdrivesearcher.Get())
                    {
                        // Only the disk drive holding the partition ("Disk #1" gives Index 1) is
                        // read here. The search stops after it.
                        diskSN = parseSerialFromDeviceID(b["PNPDeviceID"].ToString());
                        break;
                    }
                    diskdrivesearcher.Dispose();
                    break;
                }
            }
            partitionsearcher.Dispose();
            return diskSN;
        }

        /// <summary>
        /// Returns the text between the first two double quotes, e.g. a="Disk #0" gives Disk #0. If
        /// the input has fewer than two quotes, the Substring call throws.
        /// </summary>
        private static string getValueInQuotes(string inValue)
        {
            int indexOfQuote = inValue.IndexOf("\"");
            int indexOfNextQuote = inValue.IndexOf("\"", indexOfQuote + 1);
            return inValue.Substring(indexOfQuote + 1, indexOfNextQuote - indexOfQuote - 1);
        }

        /// <summary>
        /// Takes the last backslash segment of the PNP device id and returns its second '&amp;'
        /// field, or the first field when there is no '&amp;'. For example, X\Y\4&amp;AB12&amp;0
        /// gives AB12, and X\Y\AB12 gives AB12.
        /// </summary>
        private static String parseSerialFromDeviceID(String deviceId)
        {
            String[] segments = deviceId.Split('\\');
            String[] fields = segments[segments.Length - 1].Split('&');
            String serial;
            try
            {
                serial = fields[1];
            }
            catch
            {
                serial = fields[0];
            }
            return serial;
        }

        /// <summary>
        ///     Ping命令检测网络是否畅通
        /// </summary>
        /// <param name="strNetAdd">网址</param>
        /// <returns>true/false</returns>
        private static bool PingNetAddress(string strNetAdd)
        {
            bool bFlag;
            Ping pingSender = new Ping();
            try
            {
                // The timeout is 5000 ms. Any status other than Success, including TimedOut, and
                // any exception all give false.
                var reply = pingSender.Send(strNetAdd, 5000);
                if (reply.Status == IPStatus.TimedOut)
                {
                    bFlag = false;
                }
                if (reply.Status == IPStatus.Success)
                {
                    bFlag = true;
                }
                else
                {
                    bFlag = false;
                }
            }
            catch (Exception e)
            {
                bFlag = false;
            }
            pingSender.Dispose();
            return bFlag;
        }

        public static List<string> GetMoveDiskList()
        {
            List<string> moveDiskList = new List<string>();
            ManagementClass diskClass = new ManagementClass("Win32_DiskDrive");
            ManagementObjectCollection disks = diskClass.GetInstances();

            foreach (ManagementObject disk in disks)
            {
                try
                {
                    // Only disks whose MediaType is exactly "External hard disk media" are listed.
                    // A disk whose properties throw is skipped silently.
                    if (disk.Properties["MediaType"].Value == null || disk.Properties["MediaType"].Value.ToString() != "External hard disk media")
                        continue;
                    foreach (ManagementObject partition in disk.GetRelated("Win32_DiskPartition"))
                    {
                        foreach (ManagementObject logical in partition.GetRelated("Win32_LogicalDisk"))
                        {
                            // Follows the disk to its partitions and then to their logical disks,
                            // adding drive names such as "E:". A disk with several partitions adds
                            // several entries.
                            moveDiskList.Add(logical.Properties["Name"].Value.ToString());
                        }
                    }
                }
                catch
                {

                }
            }
            return moveDiskList;
        }
        public static void SetSystemTime(SystemTime time)
        {
            //设置系统时间
            WinApi.SetLocalTime(time);
        }

        public static void OpenFolderSelectedFile(string filePath)
        {
            // The path is quoted so paths with spaces still select the right file.
            Process.Start("Explorer.exe", "/select,\"" + filePath + "\"");
        }

        /// <summary>
        /// 打开文件夹
        /// </summary>
        /// <param name="dirPath">文件夹路径</param>
        public static void OpenFolder(string dirPath)
        {
            Process.Start("Explorer.exe", "\"" + dirPath + "\"");
        }

        /// <summary>
        /// 获取主板序列号
        /// </summary>
        /// <returns></returns>
        public static string GetBiosSerialNumber()
        {
            try
            {
                string serialNumber = string.Empty;
                // This reads the baseboard serial. When it is empty or WMI fails, a fixed constant
                // is returned so callers always get a non-empty string.
                var searcher = new ManagementObjectSearcher("select * from Win32_baseboard");
                foreach (ManagementObject mo in searcher.Get())
                {
                    serialNumber = mo["SerialNumber"].ToString();
                    break;
                }
                if (String.IsNullOrEmpty(serialNumber))
                {
                    return "C6950169-414A-4E89-BD97-E0B7286E8102";
                }
                return serialNumber;
            }
            catch
            {
                return "C6950169-414A-4E89-BD97-E0B7286E8102";
            }
        }

        /// <summary>
        /// 获取cpu序列号
        /// </summary>
        /// <returns></returns>
        public static string GetCPUSerialNumber()
        {
            try
            {
                string CpuID = "";

                ManagementClass MC = new ManagementClass("Win32_Processor");

                ManagementObjectCollection MOC = MC.GetInstances();

                foreach (ManagementObject MO in MOC)
                {
                    // Returns the first non-empty ProcessorId. A null value throws, which leads to
                    // the fixed fallback.
                    CpuID = MO.Properties["ProcessorId"].Value.ToString();
                    if (!string.IsNullOrEmpty(CpuID))
                    {
                        return CpuID;
                    }
                }
                return "E70EB917-EE24-4745-A8F4-9ED0DC6DB89D";
            }
            catch (Exception ex)
            {
                return "E70EB917-EE24-4745-A8F4-9ED0DC6DB89D";
            }
        }

        /// <summary>
        ///     获取机器guid
        /// </summary>
        /// <returns></returns>
        public static string GetMachineGuid()
        {
            try
            {
                var localKey = Registry.LocalMachine;
                var rk = GetRegistryKey(@"SOFTWARE\Microsoft\Cryptography");
                // MachineGuid is read through the 64-bit view on 64-bit Windows. A 32-bit process
                // would otherwise be redirected to WOW6432Node, where this value is not stored.
                var guid = GetRegistryValue(@"SOFTWARE\Microsoft\Cryptography", "MachineGuid").ToString();
                return guid;
            }
            catch (Exception ex)
            {
                // A fixed value is returned when the key or value cannot be read, for example when
                // write access to HKLM is denied.
                return "00000000-0000-0000-1123-000000000012";
            }
        }

        /// <summary>
        ///     获取注册表键
        /// </summary>
        /// <param name="keyPath"></param>
        /// <returns></returns>
        public static RegistryKey GetRegistryKey(string keyPath)
        {
            // The view is chosen from the OS bitness, not the process bitness, so 32-bit callers
            // see the same keys as 64-bit ones.
            var rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32);
            if (!string.IsNullOrEmpty(keyPath))
                return rk.OpenSubKey(keyPath, true);
            return rk;
        }

        /// <summary>
        ///     创建注册表key
        /// </summary>
        /// <param name="keyPath"></param>
        /// <returns></returns>
        public static string CreateRegistryKey(string keyPath)
        {
            try
            {
                if (string.IsNullOrEmpty(keyPath))
                {
                    return "目标key为空";
                }
                var rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32);
                // The key is created only when it cannot be opened. Returns "ok" on success, and
                // the exception message when access is denied.
                if (rk.OpenSubKey(keyPath, true) == null)
                {
                    rk.CreateSubKey(keyPath);
                }
                return "ok";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        /// <summary>
        ///     获取注册表值
        /// </summary>
        /// <param name="keyPath">完整的key</param>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static object GetRegistryValue(string keyPath, string keyName)
        {
            var rkKey = GetRegistryKey(keyPath);
            // This throws NullReferenceException when the key does not exist. The result is null
            // when the value name is absent.
            return rkKey.GetValue(keyName);
        }

        /// <summary>
        ///     执行cmd命令列表
        /// </summary>
        /// <param name="commands"></param>
        /// <param name="showwindow">是否显示窗口执行,false的话不显示</param>
        /// <returns></returns>
        public static string RunCmd(List<string> commands, bool showwindow = false)
        {
            try
            {
                Process myProcess = new Process();
                myProcess.StartInfo.FileName = "cmd.exe";
                myProcess.StartInfo.UseShellExecute = false;
                myProcess.StartInfo.RedirectStandardInput = true;
                myProcess.StartInfo.RedirectStandardOutput = true;
                myProcess.StartInfo.RedirectStandardError = true;
                myProcess.StartInfo.CreateNoWindow = !showwindow;
                myProcess.Start();
                // Standard error is drained in the background; a full error pipe would block cmd.exe.
                myProcess.BeginErrorReadLine();
                foreach (var item in commands)
                {
                    myProcess.StandardInput.WriteLine(item);
                }
                // The trailing "exit" ends cmd.exe so that ReadToEnd below can reach end of
                // stream. Without it the read would block forever.
                myProcess.StandardInput.WriteLine("exit");
                myProcess.StandardInput.AutoFlush = true;
                // Output is read before WaitForExit. Waiting first could deadlock once the output
                // pipe buffer fills.
                string standardOutput = myProcess.StandardOutput.ReadToEnd();
                myProcess.WaitForExit();
                myProcess.Close();
                return standardOutput;
            }
            catch (Exception ex)
            {
                // Failures are reported in the return value with a "fail:" prefix rather than
                // thrown.
                return "fail:" + ex.Message;
            }
        }
    }

    public struct USBControllerDevice
    {
        public string Antecedent;
        public string Dependent;
    }
}
