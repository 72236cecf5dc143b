/*
 * Binds the preview smoothen radius to a slider, a text box and the shared settings in both
 * directions. Slider moves, typing timeouts and focus loss all end in UpdateSharedSmoothenRadius,
 * which stores the value and broadcasts only when it changes. OnSettingsUpdated mirrors the shared
 * value back into the controls and reveals the reset button and modified styling when it differs
 * from the reset radius.
 */
using System;
using System.Collections.Generic;
using JalvaRex.Controls;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Properties;
using System.Windows.Controls;
using System.Windows.Input;
using GS.Logic.OS;

namespace JalvaRex.Panels.Settings
{
    public partial class SmoothenRadiusPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();
        private readonly TypingAssistant typingAssistant;

        public SmoothenRadiusPanel()
        {
            InitializeComponent();

            // Small and large steps are both 1, so paging moves the radius by a single unit.
            SmoothenRadiusSlider.Minimum = SettingsHelper.SmoothenRadiusMin;
            SmoothenRadiusSlider.Maximum = SettingsHelper.SmoothenRadiusMax;
            SmoothenRadiusSlider.TickFrequency = 1;
            SmoothenRadiusSlider.SmallChange = 1;
            SmoothenRadiusSlider.LargeChange = 1;

            // The assistant's timeout lets typed text take effect while the box keeps focus.
            typingAssistant = new TypingAssistant(SmoothenRadiusTextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            var radius = SharedState.Settings.Preview.Image.SmoothenRadius.ToString(Culture.UICulture);

            // Skipping equal values matters: writing the slider fires ValueChanged, and the
            // resulting UpdateSharedSmoothenRadius call sees no change and stays quiet.
            if (SmoothenRadiusTextBox.Text != radius)
            {
                SmoothenRadiusTextBox.Text = radius;
            }

            // A slider at 2.9 casts to 2 for this comparison.
            if (!Equals((int)SmoothenRadiusSlider.Value, SharedState.Settings.Preview.Image.SmoothenRadius))
            {
                SmoothenRadiusSlider.Value = SharedState.Settings.Preview.Image.SmoothenRadius;
            }

            // The comparison with the reset radius decides the button visibility and highlight.
            var modified = SharedState.Settings.Preview.Image.SmoothenRadius != SharedState.Settings.Reset.Image.SmoothenRadius;

            ResetButton.Visibility = modified ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            SmoothenRadiusLabel.Update(modified);
            SmoothenRadiusTextBox.Update(modified, false);
        }

        private void SmoothenRadiusTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Input that IsUIntInput rejects is marked handled and never inserted.
            e.Handled = !e.Text.IsUIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // Routed to the focus-loss handler, which ignores its event args.
            SmoothenRadiusTextBox_LostFocus(sender, null);
        }

        private void SmoothenRadiusTextBox_LostFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            UpdateSharedSmoothenRadius(SettingsHelper.ParseSmoothenRadius(SmoothenRadiusTextBox.Text));
        }

        private void SmoothenRadiusSlider_ValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateSharedSmoothenRadius((int)SmoothenRadiusSlider.Value);
        }

        private void UpdateSharedSmoothenRadius(int radius)
        {
            // Without this check the refresh cycle would send a duplicate update.
            if (!Equals(SharedState.Settings.Preview.Image.SmoothenRadius, radius))
            {
                SharedState.Settings.Preview.Image.SmoothenRadius = radius;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Broadcasts on every click.
            SharedState.Settings.Preview.Image.SmoothenRadius = SharedState.Settings.Reset.Image.SmoothenRadius;
            SendSettingsUpdated();
        }

        private void SendSettingsUpdated()
        {
            // The label joins two resource strings with " : "; the radius goes out as text.
            SharedState.Update.SendSettingsUpdated(
                UpdateType.CurrentImage,
                Properties.Resources.ImageEnhanceGroupPanel_SmoothenLabel + " : " + Properties.Resources.SmoothenRadiusPanel_Label,
                $"{SharedState.Settings.Preview.Image.SmoothenRadius}");
        }
    }
}
