/*
 * Shows and steers the document zoom through a slider that stores the base-10 logarithm of the
 * zoom percentage. Every slider change, whether from dragging, the step buttons, the 100% button
 * or the Zoom setter, passes through ZoomSlider_ValueChanged, which raises the zoom-changed event
 * as a fraction and updates the percentage label. Fit in window bypasses the slider and only
 * raises a zoom request.
 */
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace JalvaRex.Panels
{
    /// <summary>
    /// Interaction logic for NavigatorPanel.xaml
    /// </summary>
    public partial class NavigatorPanel : BaseUpdatingPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public NavigatorPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The zoom controls are enabled exactly when GetDataSize is nonempty.
        /// </summary>
        protected override void OnSettingsUpdated(object sender, EventArgs e) => IsEnabled = !SharedState.GetDataSize().IsEmpty;

        /**********************************************************************
        \brief  This guy isn't actually used via .Data.

        \return
        **********************************************************************/
        public float Zoom
        {
            get
            {
                // A slider value of 2.0 gives 10^2/100 = 1.0, and 2.3 gives about 199.5/100 ≈
                // 1.995.
                return (float)(Math.Pow(10, ZoomSlider.Value) / 100.0);
            }
            set
            {
                // The slider can be null before InitializeComponent has built it; the value is
                // then dropped.
                if (ZoomSlider == null)
                    return;

                // Inverse of the getter: 0.5 becomes log10(50) ≈ 1.699.
                ZoomSlider.Value = Math.Log10(value * 100);
            }
        }


        /// <summary>
        /// log10(100) = 2, which is 100%.
        /// </summary>
        private void HundredPercentButton_Click(object sender, RoutedEventArgs e) => ZoomSlider.Value = Math.Log10(100);
        private void FitInWindowButton_Click(object sender, RoutedEventArgs e) => SharedState.Events.SendZoomRequested(sender, ZoomType.Selection);
        private void ZoomSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var zoom = Math.Pow(10, e.NewValue);
            SharedState.Events.SendZoomChanged(sender, (float)zoom / 100.0f);

            // The label may not exist yet while the XAML is loading; the zoom event above is still
            // raised.
            if (ZoomLabel == null)
                return;

            ZoomLabel.Content = string.Format("{0:f1}%", zoom);
        }
        private void ZoomOut_Click(object sender, RoutedEventArgs e)
        {
            // One step is 0.1 on the log scale, a factor of 10^0.1 ≈ 1.26, so a slider value of
            // 2.0 (100%) drops to 1.9, about 79.4%. At the minimum the clamp returns the current
            // value and nothing is assigned.
            var zoom = (ZoomSlider.Value - 0.1).Clamp(ZoomSlider.Minimum, ZoomSlider.Maximum);
            if (ZoomSlider.Value != zoom)
                ZoomSlider.Value = zoom;
        }
        private void ZoomIn_Click(object sender, RoutedEventArgs e)
        {
            var zoom = (ZoomSlider.Value + 0.1).Clamp(ZoomSlider.Minimum, ZoomSlider.Maximum);
            if (ZoomSlider.Value != zoom)
                ZoomSlider.Value = zoom;
        }
    }
}
