/*
 * Keeps per-user page state in the ASP.NET Core session. Load reads each value and supplies a
 * default for it. Save writes the values back under the same keys. Callers load at the start of a
 * request, change properties, then save before it ends.
 */
using Microsoft.AspNetCore.Http;
using JalvaRex.Interface.DataTypes;
using JalvaRex.Interface.Helpers;
using JalvaRex.WebServer.ExtensionMethods;

namespace JalvaRex.WebServer
{
    public class SessionData
    {
        public enum SettingDropDownType
        {
            None,
            Preset,
            Scanner,
            Output
        }

        public enum MessageType
        {
            None,
            External,
            DeleteRescan,
            Rescan,
            UnsupportedMultipage,
            DeleteSet,
        }

        public MessageStatus InternalMessage { get; set; }

        public MessageType CurrentMessageType { get; set; }

        public SettingDropDownType SettingDropDown { get; set; }

        public int ReverseImageIndex { get; set; }

        public int GetIndex(int count)
        {
            return GetReverseIndex(ReverseImageIndex, count);
        }

        /// <summary>
        /// Turns a reverse-ordered position into a forward one, and falls back to 0 when the index
        /// is not inside 1..count-1. Example: index 2 with count 5 gives 3, while index 5 with
        /// count 5 gives 0.
        /// </summary>
        public static int GetReverseIndex(int index, int count)
        {
            return index > 0 && index < count ? checked(count - index) : 0;
        }

        public static SessionData Load(ISession session)
        {
            // Each key here must match the one used in Save, or a saved value comes back as its
            // default.
            return new()
            {
                SettingDropDown = session.Get("SettingDropDown", SettingDropDownType.None),

                ReverseImageIndex = session.Get("ReverseImageIndex", 0),

                InternalMessage = session.Get("InternalMessage", new MessageStatus() { HasMessage = false }),

                CurrentMessageType = session.Get("CurrentMessageType", MessageType.None),
            };
        }

        public void Save(ISession session)
        {
            session.Set("SettingDropDown", SettingDropDown);

            session.Set("ReverseImageIndex", ReverseImageIndex);

            session.Set("InternalMessage", InternalMessage);

            session.Set("CurrentMessageType", CurrentMessageType);
        }
    }
}
