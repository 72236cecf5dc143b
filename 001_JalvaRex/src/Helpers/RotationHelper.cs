using System;
using System.Drawing;

namespace JalvaRex.Helpers
{
    /// <summary>
    /// Maps points and rectangles between original image coordinates and coordinates on the rotated
    /// (and optionally mirrored) image. Rotation is done around the origin and then translated so
    /// the result lands at positive coordinates.
    /// </summary>
    public static class RotationHelper
    {
        /// <summary>
        /// Recalculate center with a different rotation, based on absolute image coordinates
        /// </summary>
        /// <param name="currentCenter">Absolute center point</param>
        /// <param name="oldAngleDegrees">The old angle the center is calculated with</param>
        /// <param name="newAngleDegrees">The new angle</param>
        /// <param name="mirror">Whether to mirror the image</param>
        /// <param name="imageSize">The original image size</param>
        /// <returns>The new center on the new rotated image</returns>
        public static PointF RecalculateCenter(PointF currentCenter, double oldAngleDegrees, double newAngleDegrees, bool mirror, Size imageSize)
        {
            // The point goes back to original coordinates first, so the old angle and the new
            // angle are never combined directly.
            return ToRotatedCoordinates(FromRotatedCoordinates(currentCenter, oldAngleDegrees, mirror, imageSize), newAngleDegrees, mirror, imageSize);
        }
        
        /// <summary>
        /// Converts a point from the rotated, absolute coordinates to the original coordinate system
        /// </summary>
        /// <param name="rotatedPoint">The location on the rotated image</param>
        /// <param name="angleDegrees">The rotation that is applied to the image</param>
        /// <param name="mirror">Whether or not the image is mirrored</param>
        /// <param name="imageSize">The size of the absolute image</param>
        /// <returns>The point located on the original image</returns>
        public static PointF FromRotatedCoordinates(PointF rotatedPoint, double angleDegrees, bool mirror, Size imageSize)
        {
            angleDegrees = NormalizeDegrees(angleDegrees);
            double angleRadians = Degree2Radian(angleDegrees);
            SizeF translation = GetTranslation(imageSize, angleRadians);
            // This undoes ToRotatedCoordinates in reverse order: first remove the translation,
            // then rotate back, then mirror.
            PointF result = RotatePoint(new PointF(rotatedPoint.X - translation.Width, rotatedPoint.Y - translation.Height), -angleRadians);
            if (mirror)
            {
                // The mirror is applied last here because ToRotatedCoordinates applies it first.
                result.X = imageSize.Width - result.X;
            }
            return result;
        }

        /// <summary>
        /// Transform a point so that it is located on the rotated (and mirrored) absolute image
        /// </summary>
        /// <param name="point">The point to transform</param>
        /// <param name="angleDegrees">The rotation that needs to be applied to the image.</param>
        /// <param name="mirror">Whether or not the image is mirrored.</param>
        /// <param name="imageSize">The size of the absolute image without any transformations</param>
        /// <returns>The input point transformed into the destination rotated image.</returns>
        public static PointF ToRotatedCoordinates(PointF point, double angleDegrees, bool mirror, Size imageSize)
        {
            angleDegrees = NormalizeDegrees(angleDegrees);
            double angleRadians = Degree2Radian(angleDegrees);
            if (mirror)
            {
                // The mirror is applied before the rotation, so a point is flipped across the
                // original image width. For example, with width 100, X=30 becomes 70.
                point.X = imageSize.Width - point.X;
            }
            PointF result = RotatePoint(point, angleRadians);
            SizeF translation = GetTranslation(imageSize, angleRadians);
            return new PointF(result.X + translation.Width, result.Y + translation.Height);
        }

        /// <summary>
        /// Converts the input rectangle to the rotated, absolute coordinates
        /// </summary>
        /// <param name="rect">The rectangle in original absolute image coordinates</param>
        /// <param name="rotationDegrees">The rotation that is applied to the image</param>
        /// <param name="mirror">Whether the image is mirrored</param>
        /// <param name="imageSize">The size of the absolute image</param>
        /// <returns>The rectangle in rotated absolute coordinates</returns>
        public static RectangleF ToRotatedCoordinates(RectangleF rect, double rotationDegrees, bool mirror, Size imageSize)
        {
            // The center is mirrored as it is, whatever the width, so FromRotatedCoordinates undoes it.
            PointF center = new PointF(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2);
            center = ToRotatedCoordinates(center, rotationDegrees, mirror, imageSize);
            // Only the size of a rectangle rotated by about ±90 degrees is swapped. At other
            // angles the original size is kept, and the result is not a bounding box.
            SizeF rotatedSize = RotateDiameterIfNeeded(rect.Size, rotationDegrees);
            return CreateRectangleF(center, rotatedSize);
        }

        /// <summary>
        /// Converts the rectangle from rotated, absolute coordinates to the original coordinates.
        /// </summary>
        /// <param name="rect">The input rectangle in rotated coordinates</param>
        /// <param name="rotationDegrees">The rotation in degrees</param>
        /// <param name="useMirroring">Whether the image is mirrored</param>
        /// <param name="imageSize">The size of the absolute image</param>
        /// <returns>The rectangle with coordinates in the original.</returns>
        public static RectangleF FromRotatedCoordinates(RectangleF rect, double rotationDegrees, bool useMirroring, Size imageSize)
        {
            PointF center = FromRotatedCoordinates(new PointF(rect.Left + rect.Width / 2, rect.Top + rect.Height / 2), rotationDegrees, useMirroring, imageSize);
            SizeF rotatedSize = RotateDiameterIfNeeded(rect.Size, rotationDegrees);
            return CreateRectangleF(center, rotatedSize);
        }

        /// <summary>
        /// Maps any angle into [-180, 180], e.g. 270 -&gt; -90 and -450 -&gt; -90. GetTranslation
        /// depends on this range to pick its quadrant.
        /// </summary>
        private static double NormalizeDegrees(double angle)
        {
            while (angle > 180)
            {
                angle -= 360;
            }
            while (angle < -180)
            {
                angle += 360;
            }

            return angle;
        }

        /// <summary>
        /// Converts an angle in degrees to radians
        /// </summary>
        /// <param name="angle">The angle in degrees</param>
        /// <returns>The angle in radians</returns>
        private static double Degree2Radian(double angle)
        {
            return System.Math.PI * angle / 180;
        }

        /// <summary>
        /// Rotates a point around 0,0
        /// </summary>
        /// <param name="point">The point</param>
        /// <param name="angleRadians">The rotation in radians</param>
        /// <returns>The rotated point</returns>
        private static PointF RotatePoint(PointF point, double angleRadians)
        {
            return new PointF((float)(point.X * Math.Cos(angleRadians) - point.Y * Math.Sin(angleRadians)),
                              (float)(point.X * Math.Sin(angleRadians) + point.Y * Math.Cos(angleRadians)));
        }

        /// <summary>
        /// Gets the translation required to shift a rotated image so the center lies within the original image size 
        /// (not always the case while performing a rotation around 0,0 instead of at the center)
        /// </summary>
        /// <param name="imageSize">The size of the image</param>
        /// <param name="angleRadians">The rotation of the image</param>
        /// <returns>The amount of translation</returns>
        private static SizeF GetTranslation(Size imageSize, double angleRadians)
        {
            // The translation shifts the rotated image's bounding box back to the origin.
            SizeF result = SizeF.Empty;

            if (angleRadians < -Math.PI / 2)
            {
                // For example, at -180 degrees with a 100x50 image, the translation is (100, 50),
                // so the corner that was rotated to (-100, -50) moves back to (0, 0).
                result.Width = (float)(imageSize.Width * Math.Cos(Math.PI - Math.Abs(angleRadians)));
                result.Height = (float)(imageSize.Width * Math.Sin(Math.PI - Math.Abs(angleRadians)) + imageSize.Height * Math.Cos(Math.PI - Math.Abs(angleRadians)));
            }
            else if (angleRadians > +Math.PI / 2)
            {
                result.Width = (float)(imageSize.Width * Math.Cos(Math.PI - Math.Abs(angleRadians)) + imageSize.Height * Math.Sin(Math.PI - Math.Abs(angleRadians)));
                result.Height = (float)(imageSize.Height * Math.Cos(Math.PI - Math.Abs(angleRadians)));
            }
            else if (angleRadians < 0)
            {
                // For -90 degrees with a 100x50 image, the height is 100, which shifts the rotated
                // points that lie at Y in [-100, 0] to [0, 100].
                result.Height = (float)(-imageSize.Width * Math.Sin(angleRadians));
            }
            else
            {
                // For +90 degrees with a 100x50 image, the width is 50, which shifts the rotated
                // points that lie at X in [-50, 0] to [0, 50].
                result.Width = (float)(imageSize.Height * Math.Sin(angleRadians));
            }

            return result;
        }

        /// <summary>
        /// If the rotation is 90 or -90 degrees, swap the height and width, else do nothing.
        /// </summary>
        /// <param name="diameter">The diameter of the rectangle or image</param>
        /// <param name="rotationDegrees">The rotation in degrees</param>
        /// <returns>The possibly swapped size</returns>
        private static SizeF RotateDiameterIfNeeded(SizeF diameter, double rotationDegrees)
        {
            if (Has90DegreeRotation(rotationDegrees))
            {
                float temp = diameter.Width;
                diameter.Width = diameter.Height;
                diameter.Height = temp;
            }

            return diameter;
        }

        /// <summary>
        /// Create a rectangle from a center and a size
        /// </summary>
        /// <param name="center">The center of the rectangle</param>
        /// <param name="diameter">The size of the rectangle</param>
        /// <returns>The resulted rectangle</returns>
        private static RectangleF CreateRectangleF(PointF center, SizeF diameter)
        {
            return new RectangleF(center.X - diameter.Width / 2,
                                  center.Y - diameter.Height / 2,
                                  diameter.Width,
                                  diameter.Height);
        }

        /// <summary>
        /// Whether or not the rotation is about 90 degrees.
        /// </summary>
        /// <param name="rotationDegrees">The rotation in degrees</param>
        /// <returns>Whether the rotation is about 90 or -90 degrees</returns>
        private static bool Has90DegreeRotation(double rotationDegrees)
        {
            rotationDegrees = NormalizeDegrees(rotationDegrees);
            rotationDegrees = Math.Abs(rotationDegrees);
            // A 0.1 degree tolerance absorbs floating-point error, so 89.95 counts as 90, while 45
            // does not swap.
            return Math.Abs(90 - rotationDegrees) < 0.1;
        }
    }
}
