/*
 * Holds the selected preset, scanner and output, the lists to choose them from, and lists of
 * setting labels and values, with value equality over all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalvaRex.Interface.DataTypes
{
  public class SettingsStatus : IEquatable<SettingsStatus>
  {
    public string Preset { get; set; }

    public string Scanner { get; set; }

    public string Output { get; set; }

    public List<string> PresetList { get; set; }

    public List<string> ScannerList { get; set; }

    public List<string> OutputList { get; set; }

    public List<string> SettingLabels { get; set; }

    public List<string> SettingValues { get; set; }

    public bool Equals(SettingsStatus other) =>
      other != null &&
      Preset == other.Preset &&
      Scanner == other.Scanner &&
      Output == other.Output &&
      ListEquals(PresetList, other.PresetList) &&
      ListEquals(ScannerList, other.ScannerList) &&
      ListEquals(OutputList, other.OutputList) &&
      ListEquals(SettingLabels, other.SettingLabels) &&
      ListEquals(SettingValues, other.SettingValues);

    /// <summary>
    /// Lists match only when both are null or both hold equal strings in the same order; null and
    /// an empty list do not match.
    /// </summary>
    private static bool ListEquals(List<string> first, List<string> second) =>
      first == null && second == null || first != null && second != null && first.SequenceEqual(second);
  }
}
