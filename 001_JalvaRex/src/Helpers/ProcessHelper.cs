using System.Diagnostics;

namespace JalvaRex.Helpers
{
    public static class ProcessHelper
    {
        /// <summary>
        /// Opens the address with the user's default browser; shell execute must be asked for,
        /// since .NET no longer uses it by default.
        /// </summary>
        public static void OpenWebsite(string url)
        {
            using (Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }))
            {
            }
        }
    }
}
