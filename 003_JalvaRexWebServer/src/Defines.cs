/*
 * Holds shared constants: AJAX timing values, the JSON content type, the page title, and two
 * folders under the user's local application data for remote data and temporary files.
 */
using System;
using System.IO;

namespace JalvaRex.WebServer
{
    public static class Defines
    {
        public const int AjaxRequestTimeout = 5000;

        public const int AjaxSleepBetweenRequests = 1000;

        public const string AjaxContentType = "application/json; charset=utf-8";

        public const string WebPageTitle = "ZendaRio Link";

        /// <summary>
        /// Program loads the hosting configuration from this folder, and Startup writes its log
        /// here.
        /// </summary>
        public static string DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Lorbevik", "ZendaRio Imaging", "Remote");

        public static string TempPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Lorbevik", "ZendaRio Imaging", "Temp");
    }
}
