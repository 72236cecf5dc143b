/*
 * Round-trip checks for the unit and rotation helpers. Internal lengths are in 1/1200 inch, so
 * 2400 is 2 inches and 1200 is 25.4 mm. A rotated point must land inside the turned image and map
 * back to where it started.
 */
using System.Drawing;
using JalvaRex.DataTypes;
using JalvaRex.Helpers;
using Xunit;

namespace JalvaRex.Tests
{
  public class HelperTests
  {
    [Theory]
    [InlineData(Units.inch, 2400f, 2f)]
    [InlineData(Units.mm, 1200f, 25.4f)]
    public void UnitsConvertFrom1200thInch(Units units, float internalValue, float value)
    {
      Assert.Equal(value, internalValue.ToUnits(units), 3);
      Assert.Equal(internalValue, UnitsHelper.FromUnits(value, units), 2);
      Assert.Equal(value, UnitsHelper.ChangeUnits(value, units, units), 3);
    }

    [Theory]
    [InlineData(90, false)]
    [InlineData(270, true)]
    [InlineData(180, true)]
    public void RotatedPointsStayInTheRotatedImageAndComeBack(double degrees, bool mirror)
    {
      var size = new Size(100, 50);
      // A quarter turn swaps the width and height of the 100 x 50 image, while a half turn keeps
      // them.
      var rotatedSize = degrees == 180 ? new SizeF(100, 50) : new SizeF(50, 100);
      var point = new PointF(10, 20);

      var rotated = RotationHelper.ToRotatedCoordinates(point, degrees, mirror, size);
      var back = RotationHelper.FromRotatedCoordinates(rotated, degrees, mirror, size);

      Assert.InRange(rotated.X, 0, rotatedSize.Width);
      Assert.InRange(rotated.Y, 0, rotatedSize.Height);
      Assert.Equal(point.X, back.X, 3);
      Assert.Equal(point.Y, back.Y, 3);
    }
  }
}
