/*
 * Keeps an editable list of e-mail entries in memory, mirrored to AddressList.xml under the e-mail
 * path. The constructor loads that file, or writes the empty list when the file is missing. Add
 * and Remove rewrite the whole file after each change, and Get returns a new list sorted by name
 * and then by address.
 */
using JalvaRex.DataTypes;
using JalvaRex.Helpers;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JalvaRex.State
{
    public class EmailAddressList
    {
        private readonly EmailEntries custom = new EmailEntries();

        public EmailAddressList()
        {
            XmlPath = Path.Combine(PathHelper.GetEmailXmlPath(), "AddressList.xml");

            custom = ReadCustom();
        }

        public List<EmailEntry> Get()
        {
            var list = custom.Items
                .OrderBy(x => x.Name)
                .ThenBy(x => x.Email);

            return list.ToList();
        }

        public void Add(EmailEntry entry)
        {
            // Removing an equal entry first, by the entry type's equality, leaves one copy of it
            // at the end of the list.
            custom.Items.Remove(entry);
            custom.Items.Add(entry);

            custom.Serialize(XmlPath);
        }

        public void Remove(List<EmailEntry> entries)
        {
            if (entries == null) return;

            foreach (var entry in entries)
            {
                custom.Items.RemoveAll(x => x == entry);
            }

            custom.Serialize(XmlPath);
        }

        public string XmlPath { get; set; }

        private EmailEntries ReadCustom()
        {
            if (File.Exists(XmlPath))
            {
                return EmailEntries.Deserialize(XmlPath);
            }

            custom.Serialize(XmlPath);

            return custom;
        }
    }
}
