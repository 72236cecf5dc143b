using CtxLog;

namespace JalvaRex
{
    /// <summary>
    /// The startup check for a newer version of the program.
    /// </summary>
    public class AutoUpdate
    {
        /// <summary>
        /// There is no update service to ask, so the check finds no update and shows nothing.
        /// </summary>
        public void CheckForUpdate()
        {
            Log.WriteLine(Log.Level.Info, "No update service: no update found");
        }
    }
}
