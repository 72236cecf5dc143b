/*
 * Controls a separate web server process. Start finds its executable under the remote server path
 * and launches it hidden. Stop kills it by process name, and Warmup polls a URI in the background
 * until the server answers.
 */
using CtxLog;
using JalvaRex.Helpers;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
namespace JalvaRex.Remote
{
    public class RemoteWebServer
    {
        private const string processName = "JalvaRex.WebServer";

        public void Start()
        {
            // Searches the whole directory tree and takes the first match, or null when there is
            // none.
            var serverpath = Directory.EnumerateFiles(PathHelper.GetRemoteServerPath(), "JalvaRex.WebServer.exe", SearchOption.AllDirectories).FirstOrDefault();

            var startinfo = new ProcessStartInfo
            {
                FileName = serverpath,
                WorkingDirectory = Path.GetDirectoryName(serverpath),
                CreateNoWindow = true,
                UseShellExecute = false
            };
            // Disposing only releases the Process handle; the launched server keeps running.
            Process.Start(startinfo)?.Dispose();
        }

        public void Stop()
        {
            // Matches every running process with this name, including any that Start did not
            // launch.
            foreach (var process in Process.GetProcessesByName(processName))
            {
                try
                {
                    process.Kill();
                }
                catch (Exception ex)
                {
                    // A failed Kill, for example on a process that has already exited, is logged,
                    // and the loop moves on to the next process.
                    Log.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Returns at once; the background task retries once per second until the server gives a
        /// successful response, so the first real request does not wait for startup.
        /// </summary>
        public static void Warmup(Uri uri)
        {
            Task.Run(async () =>
            {
                // There is no retry limit: if the server never answers, the task keeps looping.
                while (true)
                {
                    try
                    {
                        (await (WebRequest.Create(uri) as HttpWebRequest).GetResponseAsync().ConfigureAwait(true)).Dispose();
                    }
                    catch
                    {
                        // HttpWebRequest throws on error status codes, so any non-success response
                        // also counts as not ready.
                        Thread.Sleep(TimeSpan.FromSeconds(1));
                        continue;
                    }
                    break;
                }
            });
        }
    }
}
