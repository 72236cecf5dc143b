// Stand-in for the maker's OS helpers (GS.Logic.OS): not the real one. Text encrypted with the
// Windows data protection API (ProtectedData), stored as Base64.
using System;
using System.Security.Cryptography;
using System.Text;

namespace GS.Logic.OS
{
  public static class SimpleEncryption
  {
    public static string EncryptText(string text, DataProtectionScope scope)
    {
      byte[] data = Encoding.UTF8.GetBytes(text ?? "");
      return Convert.ToBase64String(ProtectedData.Protect(data, null, scope));
    }

    public static string DecryptText(string text, DataProtectionScope scope)
    {
      byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(text), null, scope);
      return Encoding.UTF8.GetString(data);
    }
  }
}
