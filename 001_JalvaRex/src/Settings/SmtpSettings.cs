/*
 * Holds the outgoing SMTP server settings and keeps the password in the serialized data only in
 * encrypted form.
 */
using JalvaRex.Helpers;
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace JalvaRex.Settings
{
	public class SmtpSettings : ICloneable
	{
		public string FromAddress { get; set; } = "";

		public string FromName { get; set; } = "";

		public string Server { get; set; } = "";

		public int Port { get; set; } = SettingsHelper.SmtpPortDefault;

		public bool UseSsl { get; set; } = true;

		public string User { get; set; } = "";

		/// <summary>
		/// Excluded from XML, so only EncryptedPassword is saved. Each read decrypts and each write
		/// encrypts through SimpleEncryption with LocalMachine scope.
		/// </summary>
		[XmlIgnore]
		public string Password
		{
			get
			{
				// An empty stored value returns an empty password without attempting to decrypt.
				if (string.IsNullOrEmpty(EncryptedPassword)) return "";
				return GS.Logic.OS.SimpleEncryption.DecryptText(EncryptedPassword, DataProtectionScope.LocalMachine);
			}
			set
			{
				EncryptedPassword = GS.Logic.OS.SimpleEncryption.EncryptText(value, DataProtectionScope.LocalMachine);
			}
		}

		public string EncryptedPassword { get; set; } = "";

		private int sizeLimit;

		/// <summary>
		/// Clamped on both set and get, so an unset field (0) is also reported through
		/// ClampSmtpSizeLimit.
		/// </summary>
		public int SizeLimit
		{
			get
			{
				return SettingsHelper.ClampSmtpSizeLimit(sizeLimit);
			}
			set
			{
				sizeLimit = SettingsHelper.ClampSmtpSizeLimit(value);
			}
		}

		/// <summary>
		/// A sender address and a server are enough to count as set up; user, password and port are
		/// not checked.
		/// </summary>
		public bool HasSetup()
		{
			return !string.IsNullOrEmpty(FromAddress)
				&& !string.IsNullOrEmpty(Server);
		}

		public static SmtpSettings Default => new SmtpSettings
		{
			FromAddress = "",
			FromName = "",
			Server = "",
			Port = SettingsHelper.SmtpPortDefault,
			UseSsl = true,
			User = "",
			Password = "",
			SizeLimit = SettingsHelper.SmtpSizeLimitDefault
		};

		public object Clone()
		{
			// The password is copied through the Password property, so it is decrypted here and
			// encrypted again for the copy, rather than the stored text being copied.
			return new SmtpSettings
			{
				FromAddress = FromAddress,
				FromName = FromName,
				Server = Server,
				Port = Port,
				UseSsl = UseSsl,
				User = User,
				Password = Password,  
				SizeLimit = SizeLimit
			};
		}
	}
}
