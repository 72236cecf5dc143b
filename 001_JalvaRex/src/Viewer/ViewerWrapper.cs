using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using CtxLog;
using GS.GUI.Viewer;
using JalvaRex.State;

namespace JalvaRex.Viewer
{
    /// <summary>
    /// Shows the engine's memory image in the main viewer and the navigator. The main viewer follows
    /// the zoom events of the navigator panel and its scroll bars; the navigator always shows the
    /// whole image. Every member runs on the GUI thread.
    /// </summary>
    public class ViewerWrapper
    {
        public enum StateType
        {
            Importing,
            Exporting,
            Idle,
            Empty
        }

        private readonly ViewerWrapperOptions options;
        private bool taskInitialized;
        /// <summary>
        /// Set while an import may replace the memory image, so the next Idle loads it again.
        /// </summary>
        private bool imageChanged;
        /// <summary>
        /// A fit asked for before the main viewer had a size; it runs once the viewer is laid out.
        /// </summary>
        private bool fitPending;
        /// <summary>
        /// Set while the wrapper itself changes the zoom slider or the scroll bars, so their events
        /// are not taken as the user's.
        /// </summary>
        private bool updatingControls;

        public ViewerWrapper(ViewerWrapperOptions options)
        {
            this.options = options;

            options.SharedState.Events.ZoomChanged += OnZoomChanged;
            options.SharedState.Events.ZoomRequested += OnZoomRequested;

            options.HorizontalScrollBar.ValueChanged += OnScrollBarValueChanged;
            options.VerticalScrollBar.ValueChanged += OnScrollBarValueChanged;
            options.MainViewer.SizeChanged += OnMainViewerSizeChanged;
            options.NavigatorViewer.SizeChanged += (sender, e) => FitNavigator();

            UpdateScrollBars();
        }

        private MemoryViewer MainViewer => options.MainViewer;

        /// <summary>
        /// The engine can be asked for its image from now on; whatever it holds is shown.
        /// </summary>
        public void OnTaskInitialized()
        {
            taskInitialized = true;
            imageChanged = true;
            ShowImage(GetMemoryImage());
        }

        /// <summary>
        /// Importing: a scan or an opened file will replace the image. Exporting: the image is
        /// written or printed and stays as it is. Idle: a replaced image is loaded and fitted into
        /// the window. Empty: the memory was cleared, so nothing is shown.
        /// </summary>
        public async Task ChangeState(StateType state)
        {
            switch (state)
            {
                case StateType.Importing:
                    imageChanged = true;
                    break;

                case StateType.Exporting:
                    break;

                case StateType.Idle:
                    if (imageChanged && taskInitialized)
                    {
                        // The bitmap is built off the GUI thread; it is frozen, so the GUI thread
                        // can show it.
                        var image = await Task.Run(GetMemoryImage).ConfigureAwait(true);
                        ShowImage(image);
                    }
                    break;

                case StateType.Empty:
                    ShowImage(null);
                    break;

                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown state: {state}");
                    break;
            }
        }

        /// <summary>
        /// The crop and align tools of the viewer action panel are the viewer's tools.
        /// </summary>
        public bool HasActiveTool()
        {
            return options.ViewerActionPanel.CropCheckBox.IsChecked == true || options.ViewerActionPanel.AlignCheckBox.IsChecked == true;
        }

        /// <summary>
        /// Switches the active tool off. The viewer offers no crop frame or alignment line to draw,
        /// so applying leaves the image settings as they are, the same as discarding.
        /// </summary>
        public void StopActiveTool(bool apply)
        {
            Log.WriteLine(Log.Level.Info, $"Stop active tool, apply: {apply}");
            options.ViewerActionPanel.CropCheckBox.IsChecked = false;
            options.ViewerActionPanel.AlignCheckBox.IsChecked = false;
        }

        private ImageSource GetMemoryImage()
        {
            return options.SharedState.Task?.GetMemoryImage();
        }

        private void ShowImage(ImageSource image)
        {
            imageChanged = false;
            MainViewer.Source = image;
            options.NavigatorViewer.Source = image;

            FitImage();
            FitNavigator();
        }

        private SizeF ImageSize => MainViewer.Setup.Sizes.Image;

        #region Zoom

        private void OnZoomChanged(object sender, ZoomChangeEventArgs e)
        {
            if (updatingControls || e.Zoom <= 0)
                return;

            // The point in the middle of the window stays where it is.
            var sizes = MainViewer.Setup.Sizes;
            var center = new PointF(sizes.Offset.X + sizes.Window.Width / 2 / sizes.Zoom, sizes.Offset.Y + sizes.Window.Height / 2 / sizes.Zoom);
            MainViewer.Zoom = e.Zoom;
            MainViewer.Offset = new PointF(center.X - sizes.Window.Width / 2 / e.Zoom, center.Y - sizes.Window.Height / 2 / e.Zoom);

            UpdateScrollBars();
        }

        /// <summary>
        /// The viewer has no selection of its own, so both requests fit the whole image.
        /// </summary>
        private void OnZoomRequested(object sender, ZoomRequestedEventArgs e)
        {
            FitImage();
        }

        private void FitImage()
        {
            var size = ImageSize;
            if (size.IsEmpty)
            {
                fitPending = false;
                UpdateScrollBars();
                return;
            }

            if (MainViewer.ActualWidth <= 0 || MainViewer.ActualHeight <= 0)
            {
                fitPending = true;
                return;
            }

            fitPending = false;
            MainViewer.ZoomRectangle(new RectangleF(PointF.Empty, size));
            UpdateScrollBars();

            // The slider shows the fitted zoom; its own change event is ignored meanwhile.
            updatingControls = true;
            try
            {
                options.NavigatorPanel.Zoom = MainViewer.Zoom;
            }
            finally
            {
                updatingControls = false;
            }
        }

        private void FitNavigator()
        {
            var navigator = options.NavigatorViewer;
            var size = navigator.Setup.Sizes.Image;
            if (!size.IsEmpty)
            {
                navigator.ZoomRectangle(new RectangleF(PointF.Empty, size));
            }
        }

        private void OnMainViewerSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (fitPending)
            {
                FitImage();
                return;
            }

            UpdateScrollBars();
        }

        #endregion

        #region Scroll bars

        /// <summary>
        /// Keeps the offset inside the image (an image smaller than the window is centred) and sets
        /// the scroll bars to the part of the image in view.
        /// </summary>
        private void UpdateScrollBars()
        {
            var sizes = MainViewer.Setup.Sizes;
            var view = sizes.Zoom > 0 ? new SizeF(sizes.Window.Width / sizes.Zoom, sizes.Window.Height / sizes.Zoom) : SizeF.Empty;

            var x = ClampOffset(sizes.Offset.X, sizes.Image.Width, view.Width);
            var y = ClampOffset(sizes.Offset.Y, sizes.Image.Height, view.Height);
            if (x != sizes.Offset.X || y != sizes.Offset.Y)
            {
                MainViewer.Offset = new PointF(x, y);
            }

            updatingControls = true;
            try
            {
                UpdateScrollBar(options.HorizontalScrollBar, sizes.Image.Width, view.Width, x);
                UpdateScrollBar(options.VerticalScrollBar, sizes.Image.Height, view.Height, y);
            }
            finally
            {
                updatingControls = false;
            }
        }

        private static float ClampOffset(float offset, float image, float view)
        {
            if (view >= image)
            {
                return (image - view) / 2;
            }

            return Math.Clamp(offset, 0, image - view);
        }

        private static void UpdateScrollBar(ScrollBar scrollBar, float image, float view, float offset)
        {
            var scrollable = image > view && view > 0;
            scrollBar.IsEnabled = scrollable;
            scrollBar.Minimum = 0;
            scrollBar.Maximum = scrollable ? image - view : 0;
            scrollBar.ViewportSize = view;
            scrollBar.LargeChange = view;
            scrollBar.SmallChange = view / 10;
            scrollBar.Value = scrollable ? offset : 0;
        }

        private void OnScrollBarValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (updatingControls)
                return;

            // An axis without scrolling keeps its offset, which centres the image on it.
            var offset = MainViewer.Offset;
            MainViewer.Offset = new PointF(
                options.HorizontalScrollBar.IsEnabled ? (float)options.HorizontalScrollBar.Value : offset.X,
                options.VerticalScrollBar.IsEnabled ? (float)options.VerticalScrollBar.Value : offset.Y);
        }

        #endregion
    }
}
