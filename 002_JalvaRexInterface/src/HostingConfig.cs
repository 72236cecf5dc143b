/*
 * Reads and writes hostingConfig.json in a given directory and builds the HTTP URLs to host on
 * from its semicolon-separated address list and port.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Net;
using System.IO;

namespace JalvaRex.Interface
{
  public class HostingConfig
  {
    private const string filename = "hostingConfig.json";

    public string IPList { get; set; }
    public int Port { get; set; } = 8080;

    public string Language { get; set; } = "en-US";

    public string[] WebSiteUrls()
    {
      return IPList.Split(';')
        .Select(x => x.Contains(':') ? $"http://[{x}]:{Port}" : $"http://{x}:{Port}")
        .ToArray();
    }

    private bool IsValidConfig
    {
      get
      {
        var ipValid = IPList != null && IPList
          .Split(';')
          .All(x => IPAddress.TryParse(x, out var _));
        // Accepts ports 1024 through 65534.
        var portValid = Port > 1023 && Port < 65535;
        return ipValid && portValid;
      }
    }

    public static HostingConfig Load(string path)
    {
      var configPath = Path.Combine(path, filename);
      if (!File.Exists(configPath))
      {
        // A missing file and invalid contents both yield null.
        return null;
      }

      var config = JsonSerializer.Deserialize<HostingConfig>(File.ReadAllText(configPath));
      if (config.IsValidConfig)
      {
        return config;
      }

      return null;
    }

    public void Save(string path)
    {
      var configPath = Path.Combine(path, filename);

      var json = JsonSerializer.Serialize(this);
      File.WriteAllText(configPath, json);
    }
  }
}
