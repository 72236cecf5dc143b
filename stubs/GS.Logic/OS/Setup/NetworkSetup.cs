// Stand-in for the maker's OS helpers (GS.Logic.OS.Setup): not the real one. The machine's network
// adapters, read from the framework's network interfaces.
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace GS.Logic.OS.Setup
{
  public class NetworkAdapter
  {
    /// <summary>
    /// Up and holding an IPv4 address.
    /// </summary>
    public bool IPEnabled { get; set; }

    /// <summary>
    /// The first IPv4 address, or "" when there is none.
    /// </summary>
    public string IPAddress { get; set; }
  }

  public static class NetworkSetup
  {
    /// <summary>
    /// Every adapter but the loopback.
    /// </summary>
    public static List<NetworkAdapter> GetAdapters()
    {
      return NetworkInterface.GetAllNetworkInterfaces()
        .Where(x => x.NetworkInterfaceType != NetworkInterfaceType.Loopback)
        .Select(x =>
        {
          string address = x.GetIPProperties().UnicastAddresses
            .Select(y => y.Address)
            .Where(y => y.AddressFamily == AddressFamily.InterNetwork)
            .Select(y => y.ToString())
            .FirstOrDefault();
          return new NetworkAdapter { IPEnabled = x.OperationalStatus == OperationalStatus.Up && address != null, IPAddress = address ?? "" };
        })
        .ToList();
    }
  }
}
