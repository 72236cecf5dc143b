/*
 * Holds the recipient, subject and message of an outgoing e-mail, and can copy and compare them.
 */
using JalvaRex.Properties;
using System;

namespace JalvaRex.Settings
{
	public class EmailSettings : ICloneable
	{
		public string ToAddress { get; set; }

		public string ToName { get; set; }

		public string Subject { get; set; }

		public string Message { get; set; }

		/// <summary>
		/// Subject and message start from localized resource texts, while both address fields start
		/// empty.
		/// </summary>
		public static EmailSettings Default => new EmailSettings
		{
			ToAddress = "",
			ToName = "",
			Subject = Resources.EmailSubjectPanel_DefaultText,
			Message = Resources.EmailMessagePanel_DefaultText
		};

		public object Clone()
		{
			return new EmailSettings
			{
				ToAddress = ToAddress,
				ToName = ToName,
				Subject = Subject,
				Message = Message
			};
		}

		public bool EqualsPresetParameters(EmailSettings other)
		{
			if (other is null) return false;

			// Every field takes part, and C# string inequality is ordinal, so a null address and
			// an empty address count as different.
			if (ToAddress != other.ToAddress) return false;
			if (ToName != other.ToName) return false;
			if (Subject != other.Subject) return false;
			if (Message != other.Message) return false;

			return true;
		}
	}
}
