using System;
using System.Globalization;
using System.IO;
using System.Threading;

using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;

using JalvaRex.Interface;

namespace JalvaRex.WebServer
{
    public static class Program
    {
        private static Mutex runningMutex;

        /// <summary> Contains server security settings </summary>
        /// <seealso cref="HostingConfig"/>
        public static HostingConfig Config { get; private set; }

        /// <summary> Starts web server </summary>
        public static void Main(string[] args)
        {
            // A second process exits here before touching the config or binding the URLs, so only
            // one server listens at a time.
            if (!StartRunningMutex())
            {
                Console.WriteLine("ScannerWebServer instance already running!");
                return;
            }

            // Load returns null when the configuration cannot be used; the server then exits
            // without starting.
            Config = HostingConfig.Load(Defines.DataPath);
            if (Config == null)
            {
                Console.WriteLine("Invalid configuration");
                return;
            }

            // Sets the UI culture of the startup thread only, from the configured language name;
            // an unknown name makes CultureInfo throw.
            SelectLanguage();

            string[] urls = Config.WebSiteUrls();
            BuildWebHost(args, urls).Run();
        }

        /// <summary>
        /// Creates the named mutex and returns true only when this call created it, so false means
        /// another instance holds the name.
        /// </summary>
        private static bool StartRunningMutex()
        {
            bool isnew;
            if (!OperatingSystem.IsWindows())
            {
                // Access control lists exist only on Windows; elsewhere the plain named mutex holds the name.
                runningMutex = new System.Threading.Mutex(false, "JalvaRex.WebServer", out isnew);
                return isnew;
            }

            var mutexsecurity = new System.Security.AccessControl.MutexSecurity();
            // The rule allows every access to Everyone, so a second instance can open the existing
            // mutex, which then reports it as not new.
            var mrule = new System.Security.AccessControl.MutexAccessRule(new System.Security.Principal.SecurityIdentifier(System.Security.Principal.WellKnownSidType.WorldSid, null), System.Security.AccessControl.MutexRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);

            mutexsecurity.AddAccessRule(mrule);
            // The mutex is kept in a static field so it lives as long as the process and the name
            // stays taken.
            runningMutex = System.Threading.MutexAcl.Create(false, "JalvaRex.WebServer", out isnew, mutexsecurity);

            return isnew;
        }

        private static void SelectLanguage()
        {
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Config.Language);
        }

        public static IWebHost BuildWebHost(string[] args, string[] urls) =>
            WebHost.CreateDefaultBuilder(args)
                   .UseKestrel()
                   .UseContentRoot(Directory.GetCurrentDirectory())
                   .UseStartup<Startup>()
                   .UseUrls(urls)
                   .Build();
    }
}
