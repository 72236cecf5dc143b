/*
 * Tests the hosting settings round trip: each test gets a fresh temporary folder, which Dispose
 * deletes with its contents, and Save writes into it before Load reads it back. Load is expected
 * to give null when there is no file or when the saved values are invalid.
 */
using System;
using System.IO;
using JalvaRex.Interface;
using Xunit;

namespace JalvaRex.Interface.Tests
{
  public class HostingConfigTests : IDisposable
  {
    private readonly string folder = Directory.CreateTempSubdirectory("hostingConfig").FullName;

    public void Dispose() => Directory.Delete(folder, true);

    [Fact]
    public void MissingFileGivesNull()
    {
      Assert.Null(HostingConfig.Load(folder));
    }

    /// <summary>
    /// The cases expect port 1024 to be accepted and 1023 and 65535 to be rejected, and a single
    /// unparsable entry or a null list to reject the whole config.
    /// </summary>
    [Theory]
    [InlineData("127.0.0.1", 1024, true)]
    [InlineData("127.0.0.1", 1023, false)]
    [InlineData("127.0.0.1", 65535, false)]
    [InlineData("127.0.0.1;not-an-ip", 8080, false)]
    [InlineData(null, 8080, false)]
    public void SavedConfigLoadsOnlyWhenValid(string ipList, int port, bool valid)
    {
      new HostingConfig { IPList = ipList, Port = port }.Save(folder);

      var loaded = HostingConfig.Load(folder);

      Assert.Equal(valid, loaded != null);
      if (valid)
      {
        Assert.Equal(ipList, loaded.IPList);
        Assert.Equal(port, loaded.Port);
      }
    }

    [Fact]
    public void WebSiteUrlsHasOneUrlPerAddress()
    {
      // The semicolon-separated list is expected to give one http URL per address, each with the
      // same port.
      var config = new HostingConfig { IPList = "127.0.0.1;192.0.2.7", Port = 5000 };

      Assert.Equal(new[] { "http://127.0.0.1:5000", "http://192.0.2.7:5000" }, config.WebSiteUrls());
    }
  }
}
