// Stand-in for the maker's product information library (CtxRegistryInfo): not the real one.
// Brand and Product name the user folders (…/Lorbevik/ZendaRio Imaging/…) that the web remote reads too.
using System.Reflection;

namespace CtxRegistryInfo
{
  public class CtxRegistryInfoProduct
  {
    public string Brand { get; set; }

    public string Product { get; set; }

    public string Version { get; set; }

    public string InstallBuild { get; set; }
  }

  public static class CtxRegistryInfoModule
  {
    public static CtxRegistryInfoProduct JalvaRex { get; } = new CtxRegistryInfoProduct()
    {
      Brand = "Lorbevik",
      Product = "ZendaRio Imaging",
      Version = Assembly.GetEntryAssembly()?.GetName().Version?.ToString(3) ?? "1.0.0",
      InstallBuild = Assembly.GetEntryAssembly()?.GetName().Version?.Revision.ToString() ?? "0",
    };
  }
}
