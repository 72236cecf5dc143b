using JalvaRex.Helpers;
using System;
using System.Collections.Generic;

namespace JalvaRex.DataTypes
{
    /// <summary>
    /// The address book as it is kept in its XML file.
    /// </summary>
    [Serializable]
    public class EmailEntries
    {
        public List<EmailEntry> Items { get; set; } = new List<EmailEntry>();

        public void Serialize(string path)
        {
            SerializationHelper.Serialize(this, path);
        }

        /// <summary>
        /// An unreadable file gives an empty address book.
        /// </summary>
        public static EmailEntries Deserialize(string path)
        {
            return SerializationHelper.DeserializeClass<EmailEntries>(path) ?? new EmailEntries();
        }
    }
}
