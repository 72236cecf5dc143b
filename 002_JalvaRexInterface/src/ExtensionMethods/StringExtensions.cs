/*
 * Strips each '&' not followed by another '&': "&File" gives "File", and "A&&B" gives "A&B".
 */
using System;
using System.Text.RegularExpressions;

namespace JalvaRex.Interface.ExtensionMethods
{
  public static class StringExtensions
  {
    public static string RemoveMnemonic(this string input)
    {
      if (input == null)
      {
        return null;
      }

      return Regex.Replace(input, @"&(?!&)", "");
    }
  }
}
