/*
 * Opens online help by passing a link string from the application resources to Process.Start.
 */
using JalvaRex.Properties;
using System.Windows;

namespace JalvaRex.Helpers
{
    public static class OnlineHelpHelper
    {
        public static void Show()
        {
            System.Diagnostics.Process.Start(Resources.OnlineHelpHelper_Link);
        }
    }
}
