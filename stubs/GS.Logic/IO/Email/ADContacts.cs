// Stand-in for the maker's IO helpers (GS.Logic.IO.Email): not the real one. The people with an
// e-mail address in the directory (Active Directory) of the machine's domain; none when no
// directory answers.
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.Runtime.InteropServices;
using CtxLog;

namespace GS.Logic.IO.Email
{
  public class ADContact
  {
    public string Name { get; set; }

    public string Email { get; set; }
  }

  public static class ADContacts
  {
    public static List<ADContact> Search()
    {
      var contacts = new List<ADContact>();
      try
      {
        using (var searcher = new DirectorySearcher("(&(objectCategory=person)(mail=*))", new[] { "displayName", "cn", "mail" }))
        {
          searcher.PageSize = 500;
          using (SearchResultCollection results = searcher.FindAll())
          {
            foreach (SearchResult result in results)
            {
              string email = First(result, "mail");
              if (!string.IsNullOrEmpty(email))
              {
                contacts.Add(new ADContact { Name = First(result, "displayName") ?? First(result, "cn") ?? email, Email = email });
              }
            }
          }
        }
      }
      catch (Exception exception) when (exception is COMException || exception is PlatformNotSupportedException || exception is InvalidOperationException)
      {
        Log.WriteLine(Log.Level.Info, $"No directory contacts: {exception.Message}");
      }

      return contacts;
    }

    private static string First(SearchResult result, string property)
    {
      return result.Properties[property].Count > 0 ? result.Properties[property][0] as string : null;
    }
  }
}
