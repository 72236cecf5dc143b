/*
 * Extension helpers for text. They parse numbers with the UI culture and return null on failure,
 * and strip or check file name and path characters. Other helpers filter input for numeric fields,
 * build coloured runs for setting keys, map scanner names to a model by prefix and capitalise the
 * first letter.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Documents;
using GS.Logic.OS;
using JalvaRex.DataTypes;
using JalvaRex.Helpers;

namespace JalvaRex.ExtensionMethods;

public static class StringExtensions
{
    public static int? ParseInt(this string text)
    {
        // Any exception, from null, bad format or overflow, yields null instead of propagating.
        try { return int.Parse(text, Culture.UICulture); } catch { return null; }
    }

    public static float? ParseFloat(this string text)
    {
        try { return float.Parse(text, Culture.UICulture); } catch { return null; }
    }

    public static double? ParseDouble(this string text)
    {
        try { return double.Parse(text, Culture.UICulture); } catch { return null; }
    }

    public static string ParseFilename(this string? text)
    {
        if (text == null)
            return string.Empty;

        char[] invalid = Path.GetInvalidFileNameChars();
        // Removes invalid characters instead of rejecting the text, e.g. "a?b" becomes "ab".
        return string.Join("", text.Where(x => !invalid.Contains(x)));
    }

    public static string ParsePath(this string? text)
    {
        if (text == null)
            return string.Empty;

        char[] invalid = Path.GetInvalidPathChars();
        return string.Join("", text.Where(x => !invalid.Contains(x)));
    }

    public static bool IsUIntInput(this string text)
    {
        // Checks characters only; an empty string passes because All is true on an empty sequence.
        return text.All(char.IsDigit);
    }

    public static bool IsIntInput(this string text)
    {
        // A minus sign is accepted at any position, so this only filters typed characters and the
        // text still needs parsing.
        return text.All(x => char.IsDigit(x) || x == '-');
    }

    public static bool IsDecimalInput(this string text)
    {
        // Uses the first character of the current UI culture's decimal separator, e.g. ',' under
        // German formatting.
        char separator = CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalSeparator[0];
        return text.All(x => char.IsDigit(x) || x == '-' || x == separator);
    }

    public static bool IsFilenameInput(this string? text)
    {
        // Null counts as valid input.
        if (text == null) return true;
        char[] invalid = Path.GetInvalidFileNameChars();
        return (text.IndexOfAny(invalid) < 0);
    }

    public static bool IsPathInput(this string? text)
    {
        if (text == null) return true;
        char[] invalid = Path.GetInvalidPathChars();
        return (text.IndexOfAny(invalid) < 0);
    }

    public static Inline ToInline(this string text, bool changed, bool disabled = false)
    {
        // Disabled takes precedence over changed.
        if (disabled) return new Run(text) { Foreground = ResourceHelper.SettingKeyDisabledForegroundBrush };
        if (changed) return new Run(text) { Foreground = ResourceHelper.SettingKeyChangedForegroundBrush };
        return new Run(text) { Foreground = ResourceHelper.SettingKeyForegroundBrush };
    }

    public static ScannerModel ParseScannerModel(this string name)
    {
        // Prefixes are checked in order, case-insensitively, and the first match wins. Unknown or
        // null names map to Unsupported.
        if (name == null) return ScannerModel.Unsupported;
        if (name.StartsWith("SmartLF SC 25", StringComparison.OrdinalIgnoreCase)) return ScannerModel.SCExpress;
        if (name.StartsWith("SmartLF SC 36", StringComparison.OrdinalIgnoreCase)) return ScannerModel.SCExpress;
        if (name.StartsWith("SmartLF SC 42", StringComparison.OrdinalIgnoreCase)) return ScannerModel.SCExpress;

        if (name.StartsWith("SmartLF SG", StringComparison.OrdinalIgnoreCase)) return ScannerModel.SG;
        if (name.StartsWith("SmartLF SG 36", StringComparison.OrdinalIgnoreCase)) return ScannerModel.SG;
        if (name.StartsWith("SmartLF SG 44", StringComparison.OrdinalIgnoreCase)) return ScannerModel.SG;

        if (name.StartsWith("SC MFP 25", StringComparison.OrdinalIgnoreCase)) return ScannerModel.SCMfp;
        if (name.StartsWith("SC MFP 36", StringComparison.OrdinalIgnoreCase)) return ScannerModel.SCMfp;
        if (name.StartsWith("SC MFP 42", StringComparison.OrdinalIgnoreCase)) return ScannerModel.SCMfp;

        if (name.StartsWith("DEMO", StringComparison.OrdinalIgnoreCase)) return ScannerModel.Demo;

        return ScannerModel.Unsupported;
    }

    public static string ToFirstUpperCase(this string text)
    {
        if (string.IsNullOrEmpty(text)) return text;
        string lower = text.ToLower(Culture.UICulture);
        // Uppercases the whole text, then keeps only its first character ahead of the lowercased
        // rest, e.g. "hELLO" becomes "Hello".
        return text.ToUpper(Culture.UICulture).Substring(0, 1) + lower.Substring(1);
    }
}
