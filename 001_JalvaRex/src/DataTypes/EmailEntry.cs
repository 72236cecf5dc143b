using GS.Logic.IO.Email;
using System;

namespace JalvaRex.DataTypes
{
    /// <summary>
    /// An address book entry. Two entries are equal when name and address are equal.
    /// </summary>
    [Serializable]
    public class EmailEntry : IEquatable<EmailEntry>
    {
        public string Name { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// Display text, "Name &lt;address&gt;", or the address alone when there is no name.
        /// </summary>
        public string Text => string.IsNullOrEmpty(Name) ? Email : $"{Name} <{Email}>";

        public static EmailEntry Create(ADContact contact)
        {
            return new EmailEntry { Name = contact.Name ?? "", Email = contact.Email ?? "" };
        }

        public bool Equals(EmailEntry other)
        {
            if (other is null) return false;

            return Name == other.Name && Email == other.Email;
        }

        public override bool Equals(object obj) => Equals(obj as EmailEntry);

        public override int GetHashCode() => HashCode.Combine(Name, Email);

        public static bool operator ==(EmailEntry left, EmailEntry right) => left is null ? right is null : left.Equals(right);

        public static bool operator !=(EmailEntry left, EmailEntry right) => !(left == right);
    }
}
