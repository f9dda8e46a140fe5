// Stand-in for the Windows service control manager (and for Debian's mono-service, which sets the
// service's base directory without its trailing separator, while the code builds every path as
// AppDomain.CurrentDomain.BaseDirectory + "name").
// Run from the output folder: MONO_IOMAP=all mono ServiceHost.exe TALLENEX.BackUpService.exe
// It loads the service exe into this AppDomain, runs its entry point (Program.Main -> ServiceBase.Run),
// takes the services through Mono's internal ServiceBase.RunService callback (as mono-service does),
// calls OnStart on each, and calls OnStop on SIGTERM or Ctrl+C.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using Mono.Unix;
using Mono.Unix.Native;

namespace ServiceHost
{
    static class Program
    {
        private static ServiceBase[] Services;

        static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.Error.WriteLine("usage: mono ServiceHost.exe Service.exe [service args]");
                return 1;
            }
            string[] serviceArgs = args.Skip(1).ToArray();
            Assembly assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, args[0]));

            // Mono's ServiceBase.Run(services) hands the services to this callback when it is set
            FieldInfo runService = typeof(ServiceBase).GetField("RunService", BindingFlags.Static | BindingFlags.NonPublic);
            MethodInfo capture = typeof(Program).GetMethod("Capture", BindingFlags.Static | BindingFlags.NonPublic);
            runService.SetValue(null, Delegate.CreateDelegate(runService.FieldType, capture));

            MethodInfo main = assembly.EntryPoint;
            main.Invoke(null, main.GetParameters().Length == 0 ? null : new object[] { serviceArgs });
            if (Services == null)
            {
                Console.Error.WriteLine("ServiceHost: " + args[0] + " did not call ServiceBase.Run");
                return 1;
            }

            MethodInfo onStart = typeof(ServiceBase).GetMethod("OnStart", BindingFlags.Instance | BindingFlags.NonPublic);
            MethodInfo onStop = typeof(ServiceBase).GetMethod("OnStop", BindingFlags.Instance | BindingFlags.NonPublic);
            string names = string.Join(", ", Services.Select(s => s.ServiceName));
            foreach (ServiceBase service in Services)
            {
                onStart.Invoke(service, new object[] { serviceArgs });
            }
            Console.WriteLine("ServiceHost: started " + names);

            UnixSignal.WaitAny(new[] { new UnixSignal(Signum.SIGTERM), new UnixSignal(Signum.SIGINT) });
            foreach (ServiceBase service in Services)
            {
                onStop.Invoke(service, null);
            }
            Console.WriteLine("ServiceHost: stopped " + names);
            // the service's timers and listeners would keep the process alive
            Environment.Exit(0);
            return 0;
        }

        private static void Capture(ServiceBase[] services)
        {
            Services = services;
        }
    }
}
