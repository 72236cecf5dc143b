using CtxLog;
using GS.GUI.Viewer;
using GS.GUI.Viewer.ExtensionMethods;

namespace JalvaRex.ExtensionMethods
{
    /// <summary>
    /// Zoom helpers for the memory viewer.
    /// </summary>
    public static class MemoryViewerExtensions
    {
        #region Methods

        /// <summary>
        ///     Zoom to the given rectangle in window coordinates and add a border around it
        /// </summary>
        /// <param name="viewer"> The MemoryViewer that will be zoomed </param>
        /// <param name="rect"> The window coordinates of the rectangle </param>
        /// <param name="margin"> The width and height of the inflation (or deflation if negative) </param>
        /// <remarks> The zoom will be applied without animation </remarks>
        public static void ZoomToRectangleWithBorder(this MemoryViewer viewer, System.Drawing.RectangleF rect, float margin = 10f)
        {
            if (viewer == null)
            {
                Log.WriteLine(Log.Level.Error, "viewer == null", nameof(ZoomToRectangleWithBorder));
                return;
            }

            // The margin is given in window pixels and is converted to image units, so the border
            // looks the same at every zoom level.
            var offset = new System.Drawing.SizeF(margin, margin).Window2ImageCoordinates(viewer.Setup.Sizes);
            // A negative margin shrinks the rectangle instead.
            var increased = rect.AddInflate(offset);
            viewer.ZoomRectangle(increased);
        }

        #endregion
    }
}
