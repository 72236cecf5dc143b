using System.Windows;
using System.Windows.Media;
using QRCoder;

namespace JalvaRex.Helpers
{
    public static class QRHelper
    {
        /// <summary>
        /// Draws the QR code of the text as a frozen DrawingImage: one unit a module, dark modules
        /// black on a white square that includes the quiet zone.
        /// </summary>
        public static DrawingImage CreateImage(string text)
        {
            using (var generator = new QRCodeGenerator())
            using (var data = generator.CreateQrCode(text, QRCodeGenerator.ECCLevel.Q))
            {
                var matrix = data.ModuleMatrix;
                var size = matrix.Count;

                // Dark modules next to each other in a row are drawn as one rectangle, and all of
                // them form one geometry, so no seams show between modules.
                var modules = new StreamGeometry();
                using (var context = modules.Open())
                {
                    for (var y = 0; y < size; y++)
                    {
                        var x = 0;
                        while (x < size)
                        {
                            if (!matrix[y][x])
                            {
                                x++;
                                continue;
                            }

                            var start = x;
                            while (x < size && matrix[y][x])
                            {
                                x++;
                            }

                            context.BeginFigure(new Point(start, y), true, true);
                            context.PolyLineTo(new[] { new Point(x, y), new Point(x, y + 1), new Point(start, y + 1) }, false, false);
                        }
                    }
                }

                var drawing = new DrawingGroup();
                drawing.Children.Add(new GeometryDrawing(Brushes.White, null, new RectangleGeometry(new Rect(0, 0, size, size))));
                drawing.Children.Add(new GeometryDrawing(Brushes.Black, null, modules));

                var image = new DrawingImage(drawing);
                image.Freeze();
                return image;
            }
        }
    }
}
