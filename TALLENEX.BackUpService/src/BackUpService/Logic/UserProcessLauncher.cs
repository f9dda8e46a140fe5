/*
 * Starts a command line as a new process under the service's own process token, moved into the
 * active console session so it can use the interactive desktop. Start opens the current token,
 * duplicates it as a primary token, sets its session to the console session, builds an environment
 * block from it and passes both to CreateProcessAsUser. Each failure reads the Win32 error first,
 * closes the handles opened so far and throws it as a Win32Exception. On success the child's
 * handles are closed at once, so the caller neither holds nor waits for the new process.
 */
using System;
using System.Runtime.InteropServices;

namespace TALLENEX.BackUpService.Logic
{
    public class UserProcessLauncher
    {
        /// <summary>
        /// SetLastError = true on these imports lets Start read the failing call's error through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool SetTokenInformation(IntPtr TokenHandle, int TokenInformationClass, out IntPtr TokenInformation, int TokenInformationLength);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool OpenProcessToken(IntPtr ProcessHandle, int DesiredAccess, out IntPtr TokenHandle);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr WTSGetActiveConsoleSessionId();

        [DllImport("Userenv.dll", SetLastError = true)]
        public static extern bool DestroyEnvironmentBlock(
            IntPtr lpEnvironment);

        [DllImport("Userenv.dll", SetLastError = true)]
        public static extern bool CreateEnvironmentBlock(
            out IntPtr lpEnvironment,
            IntPtr hToken,
            int bInherit);

        [DllImport("advapi32.dll", SetLastError = true)]
        public static extern bool DuplicateTokenEx(
            IntPtr hExistingToken,
            int dwDesiredAccess,
            ref SECURITY_ATTRIBUTES lpThreadAttributes,
            int ImpersonationLevel,
            int dwTokenType,
            out IntPtr phNewToken);

        /// <summary>
        /// With CharSet.Ansi the command line and the STARTUPINFO strings, lpDesktop included, are
        /// marshaled as ANSI text.
        /// </summary>
        [DllImport("advapi32.dll", EntryPoint = "CreateProcessAsUser", SetLastError = true, CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern bool CreateProcessAsUser(
            IntPtr hToken,
            string lpApplicationName,
            string lpCommandLine,
            ref SECURITY_ATTRIBUTES lpProcessAttributes,
            ref SECURITY_ATTRIBUTES lpThreadAttributes,
            bool bInheritHandle,
            uint dwCreationFlags,
            IntPtr lpEnvironment,
            string lpCurrentDirectory,
            ref STARTUPINFO lpStartupInfo,
            out PROCESS_INFORMATION lpProcessInformation);

        [DllImport("kernel32.dll", EntryPoint = "CloseHandle", SetLastError = true, CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// A C# struct is laid out sequentially by default, so the field order must match the
        /// native STARTUPINFO.
        /// </summary>
        public struct STARTUPINFO
        {
            public int cb;
            public string lpReserved;
            public string lpDesktop;
            public string lpTitle;
            public uint dwX;
            public uint dwY;
            public uint dwXSize;
            public uint dwYSize;
            public uint dwXCountChars;
            public uint dwYCountChars;
            public uint dwFillAttribute;
            public uint dwFlags;
            public short wShowWindow;
            public short cbReserved2;
            public IntPtr lpReserved2;
            public IntPtr hStdInput;
            public IntPtr hStdOutput;
            public IntPtr hStdError;
        }

        public struct PROCESS_INFORMATION
        {
            public IntPtr hProcess;
            public IntPtr hThread;
            public int dwProcessID;
            public int dwThreadID;
        }

        /// <summary>
        /// Start reuses one inheritable instance for the duplicated token and for both the process
        /// and thread of the child.
        /// </summary>
        public struct SECURITY_ATTRIBUTES
        {
            public int Length;
            public IntPtr lpSecurityDescriptor;
            public bool bInheritHandle;
        }

        /// <summary>
        /// commandLine is passed with no separate application name, so its first token selects the
        /// executable; showWindow false asks the child to start hidden.
        /// </summary>
        public static void Start(string commandLine, bool showWindow)
        {
            IntPtr tokenHandle;
            if (!OpenProcessToken(GetCurrentProcess(), 0x10000000, out tokenHandle))
            {
                throw new System.ComponentModel.Win32Exception(Marshal.GetLastWin32Error());
            }

            IntPtr duplicateTokenHandle;

            SECURITY_ATTRIBUTES securityAttributes = new SECURITY_ATTRIBUTES();
            securityAttributes.bInheritHandle = true;
            securityAttributes.Length = Marshal.SizeOf(securityAttributes);

            // Impersonation level 1 with token type 1 yields a primary token, the kind
            // CreateProcessAsUser requires.
            if (!DuplicateTokenEx(tokenHandle, 0x10000000, ref securityAttributes, 1, 1, out duplicateTokenHandle))
            {
                int lastError = Marshal.GetLastWin32Error();
                CloseHandle(tokenHandle);
                throw new System.ComponentModel.Win32Exception(lastError);
            }

            STARTUPINFO startupInfo = new STARTUPINFO();
            startupInfo.cb = Marshal.SizeOf(startupInfo);
            // Names the interactive window station and its default desktop, so the child's windows
            // can appear on the console screen.
            startupInfo.lpDesktop = "WinSta0\\Default";

            // 不显示窗口
            if (!showWindow) {
                // Flag 1 makes wShowWindow 0 take effect and hide the first window; when
                // showWindow is true both stay 0 and the child uses its default.
                startupInfo.dwFlags = 1;
                startupInfo.wShowWindow = 0;
            }

            IntPtr environment;

            IntPtr session = WTSGetActiveConsoleSessionId();

            // Class 12 sets the token's session id, 4 bytes wide, which places the child in the
            // console session instead of the service's.
            if (!SetTokenInformation(duplicateTokenHandle, 12, out session, 4))
            {
                int lastError = Marshal.GetLastWin32Error();
                CloseHandle(tokenHandle);
                CloseHandle(duplicateTokenHandle);
                throw new System.ComponentModel.Win32Exception(lastError);
            }

            // bInherit 0 builds the block from the token's user settings without copying the
            // service's environment.
            if (!CreateEnvironmentBlock(out environment, duplicateTokenHandle, 0))
            {
                int lastError = Marshal.GetLastWin32Error();
                CloseHandle(tokenHandle);
                CloseHandle(duplicateTokenHandle);
                throw new System.ComponentModel.Win32Exception(lastError);
            }

            PROCESS_INFORMATION processInformation;

            // Flags 1072 include the Unicode-environment bit, matching the Unicode block from
            // CreateEnvironmentBlock; a null directory makes the child inherit the service's.
            if (!CreateProcessAsUser(
                duplicateTokenHandle,
                null,
                commandLine, 
                ref securityAttributes,
                ref securityAttributes,
                true,
                1072,
                environment,
                null,
                ref startupInfo,
                out processInformation))
            {
                int lastError = Marshal.GetLastWin32Error();
                DestroyEnvironmentBlock(environment);
                CloseHandle(tokenHandle);
                CloseHandle(duplicateTokenHandle);
                throw new System.ComponentModel.Win32Exception(lastError);
            }
            CloseHandle(processInformation.hProcess);
            CloseHandle(processInformation.hThread);
            if (environment != IntPtr.Zero)
            {
                DestroyEnvironmentBlock(environment);
            }
            CloseHandle(tokenHandle);
            CloseHandle(duplicateTokenHandle);
        }
    }
}
