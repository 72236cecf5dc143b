using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using CtxLog;
using GS.GUI.Viewer;
using GS.GUI.Viewer.Helpers;
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.State;

namespace JalvaRex.Viewer
{
    /// <summary>
    /// Shows the engine's memory image as the Preview image settings give it in the main viewer and
    /// the navigator. The main viewer follows the zoom events of the navigator panel and its scroll
    /// bars, and holds the crop and align tools; the navigator always shows the whole image. Every
    /// member runs on the GUI thread.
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
        /// <summary>
        /// The options of the preview shown, so an update that leaves them as they are does not
        /// render the image again.
        /// </summary>
        private string shownOptions;
        /// <summary>
        /// Counts the renders; only the latest is shown.
        /// </summary>
        private int renders;

        public ViewerWrapper(ViewerWrapperOptions options)
        {
            this.options = options;

            options.SharedState.Events.ZoomChanged += OnZoomChanged;
            options.SharedState.Events.ZoomRequested += OnZoomRequested;
            options.SharedState.Update.SettingsUpdated += OnSettingsUpdated;
            options.ViewerActionPanel.CropCheckBox.Checked += OnToolChanged;
            options.ViewerActionPanel.CropCheckBox.Unchecked += OnToolChanged;
            options.ViewerActionPanel.AlignCheckBox.Checked += OnToolChanged;
            options.ViewerActionPanel.AlignCheckBox.Unchecked += OnToolChanged;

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
        public async void OnTaskInitialized()
        {
            taskInitialized = true;
            imageChanged = true;
            await ShowPreview().ConfigureAwait(true);
        }

        /// <summary>
        /// Importing: a scan or an opened file will replace the image. Exporting: the image is
        /// written or printed and stays as it is. Idle: a replaced image is shown and fitted into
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
                        await ShowPreview().ConfigureAwait(true);
                    }
                    break;

                case StateType.Empty:
                    shownOptions = null;
                    renders++;
                    ShowImage(null, true);
                    break;

                default:
                    Log.WriteLine(Log.Level.Error, $"Unknown state: {state}");
                    break;
            }
        }

        public bool HasActiveTool()
        {
            return MainViewer.ToolMode.IsEnabledOrActive();
        }

        /// <summary>
        /// Switches the active tool off. Applying sets the crop from the frame drawn, or the
        /// alignment from the line drawn, and records it in the history.
        /// </summary>
        public void StopActiveTool(bool apply)
        {
            Log.WriteLine(Log.Level.Info, $"Stop active tool, apply: {apply}");
            var drawing = MainViewer.Drawing;
            var state = options.SharedState;
            var image = state.Settings.Preview.Image;
            if (apply && drawing.HasValue)
            {
                var (start, end) = drawing.Value;
                if (MainViewer.ToolMode == ToolModeType.CropManipulation)
                {
                    var frame = RectangleF.FromLTRB(Math.Min(start.X, end.X), Math.Min(start.Y, end.Y), Math.Max(start.X, end.X), Math.Max(start.Y, end.Y));
                    if (image.CropToFrame(frame, state.GetDataSize()))
                        state.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.ViewerWrapper_Cropping ?? "", $"{image.Crop.Width:F0} x {image.Crop.Height:F0}");
                }
                else
                {
                    image.AlignToLine(start, end);
                    state.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.ViewerWrapper_Alignment ?? "", $"{image.Alignment:F1}°");
                }
            }

            options.ViewerActionPanel.CropCheckBox.IsChecked = false;
            options.ViewerActionPanel.AlignCheckBox.IsChecked = false;
        }

        /// <summary>
        /// Crop draws a frame, Align a line; the crop tool shows the image without its crop.
        /// </summary>
        private async void OnToolChanged(object sender, RoutedEventArgs e)
        {
            var panel = options.ViewerActionPanel;
            MainViewer.ToolMode = panel.CropCheckBox.IsChecked == true ? ToolModeType.CropManipulation
                : panel.AlignCheckBox.IsChecked == true ? ToolModeType.Select : ToolModeType.Layout;
            if (taskInitialized)
            {
                await ShowPreview().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// An edit, Undo, Redo or Reset changes the Preview settings; only an idle image is shown
        /// anew.
        /// </summary>
        private async void OnSettingsUpdated(object sender, EventArgs e)
        {
            if (taskInitialized && options.SharedState.ActionState == ActionState.Idle)
            {
                await ShowPreview().ConfigureAwait(true);
            }
        }

        /// <summary>
        /// Renders the memory image through the engine with the options of a memory transfer, off
        /// the GUI thread; the bitmap is frozen, so the GUI thread can show it. A new image, or one
        /// of another size, is fitted into the window.
        /// </summary>
        private async Task ShowPreview()
        {
            var state = options.SharedState;
            var previewOptions = await new TransferHandler().GetPreviewOptions(state, MainViewer.ToolMode != ToolModeType.CropManipulation).ConfigureAwait(true);
            var shown = previewOptions.Serialize();
            if (!imageChanged && shown == shownOptions)
                return;

            var fit = imageChanged;
            imageChanged = false;
            shownOptions = shown;
            var render = ++renders;
            var image = await Task.Run(() => state.Task?.GetMemoryImage(previewOptions)).ConfigureAwait(true);
            if (render == renders)
            {
                ShowImage(image, fit || MainViewer.Source == null || image == null || image.Width != MainViewer.Source.Width || image.Height != MainViewer.Source.Height);
            }
        }

        private void ShowImage(ImageSource image, bool fit)
        {
            MainViewer.Source = image;
            options.NavigatorViewer.Source = image;

            if (fit)
            {
                FitImage();
            }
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
            MainViewer.ZoomToRectangleWithBorder(new RectangleF(PointF.Empty, size));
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
