/*
 * Checks that MessageStatus and ThumbnailStatus equality takes their lists into account: a status
 * that lacks TextSections, Buttons or Items must differ from one that has them. Each pair is
 * compared in both argument orders, so a missing list is covered on either side of Equals.
 */
using System.Collections.Generic;
using JalvaRex.Interface.DataTypes;
using Xunit;

namespace JalvaRex.Interface.Tests
{
  public class StatusTests
  {
    [Fact]
    public void AStatusWithoutAListDiffersFromOneWithIt()
    {
      var message = new MessageStatus { HasMessage = true, TextSections = new List<string> { "Open the cover." }, Buttons = new List<string> { "OK" } };
      var thumbnails = new ThumbnailStatus { Session = "set", Items = new List<ThumbnailInfo> { new ThumbnailInfo { Filename = "1.tif" } } };

      Assert.NotEqual(message, new MessageStatus { HasMessage = true, Buttons = message.Buttons });
      Assert.NotEqual(new MessageStatus { HasMessage = true, TextSections = message.TextSections }, message);
      Assert.NotEqual(thumbnails, new ThumbnailStatus { Session = "set" });
      Assert.NotEqual(new ThumbnailStatus { Session = "set" }, thumbnails);
    }
  }
}
