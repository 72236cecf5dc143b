/*
 * Binds the preview image's Holefill setting to a slider and a numeric text box. Slider changes,
 * text-box focus loss and the typing assistant's timeout all feed UpdateSharedHolefill, which
 * stores the value and broadcasts only if it differs. OnSettingsUpdated copies the shared value
 * back into both controls. It also hides the panel unless IsBwGroup accepts the color mode, and
 * shows the reset button and change formatting while Holefill differs from the reset settings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GS.Logic.OS;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Properties;

namespace JalvaRex.Panels.Settings
{
    public partial class HolefillPanel : BaseUpdatingPanel
    {
        #region Fields (1) 

        /// <summary>
        /// Tied to HolefillTextBox; its TextChangedTimeout event triggers the same commit as focus
        /// loss.
        /// </summary>
        private readonly TypingAssistant typingAssistant;

        #endregion Fields 

        #region Properties (1) 

        /// <summary>
        /// Holds no children, as the panel nests no other updating panels.
        /// </summary>
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        #endregion Properties 

        #region Constructors (1) 

        public HolefillPanel()
        {
            InitializeComponent();

            HolefillSlider.Minimum = SettingsHelper.HolefillMin;
            HolefillSlider.Maximum = SettingsHelper.HolefillMax;
            HolefillSlider.TickFrequency = 1d;
            HolefillSlider.SmallChange = 1d;
            // With LargeChange set to 1, clicking the track moves one step, the same as
            // SmallChange.
            HolefillSlider.LargeChange = 1d;

            typingAssistant = new TypingAssistant(HolefillTextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        #endregion Constructors 

        #region Methods (7) 

        // Protected Methods (1) 

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Comparing before assigning avoids rewriting text that already matches; "003" would
            // still be replaced by "3".
            var value = SharedState.Settings.Preview.Image.Holefill.ToString(Culture.UICulture);
            if (HolefillTextBox.Text != value)
            {
                HolefillTextBox.Text = value;
            }

            // The resulting ValueChanged echo finds the value already equal in
            // UpdateSharedHolefill and does nothing.
            if ((int)HolefillSlider.Value != SharedState.Settings.Preview.Image.Holefill)
            {
                HolefillSlider.Value = SharedState.Settings.Preview.Image.Holefill;
            }

            // The panel collapses for any color mode outside the black-and-white group.
            Visibility = SharedState.Settings.Preview.Image.ColorMode.IsBwGroup()
                ? Visibility.Visible : Visibility.Collapsed;

            // Reflects the difference from the reset settings and drives both the reset button and
            // the formatting.
            var changed = (SharedState.Settings.Preview.Image.Holefill != SharedState.Settings.Reset.Image.Holefill);

            ResetButton.Visibility = changed ? Visibility.Visible : Visibility.Collapsed;
            FormattingHelper.Update(HolefillLabel, changed);
            FormattingHelper.Update(HolefillTextBox, changed, false);
        }

        // Private Methods (6) 

        private void HolefillTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Input failing IsUIntInput is marked handled and so never enters the text box.
            e.Handled = !e.Text.IsUIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // Forwards to the focus-loss commit; the null routed arguments are never used there.
            HolefillTextBox_LostFocus(sender, null);
        }

        private void HolefillTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateSharedHolefill(SettingsHelper.ParseHolefill(HolefillTextBox.Text));
        }

        private void HolefillSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The (int) cast drops the fraction, so 4.99 becomes 4.
            UpdateSharedHolefill((int)HolefillSlider.Value);
        }

        private void UpdateSharedHolefill(int holefill)
        {
            // Equal values are ignored, stopping OnSettingsUpdated's own control updates from
            // re-broadcasting.
            if (SharedState.Settings.Preview.Image.Holefill != holefill)
            {
                SharedState.Settings.Preview.Image.Holefill = holefill;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            // Resets and broadcasts even when Holefill already equals its reset value.
            SharedState.Settings.Preview.Image.Holefill = SharedState.Settings.Reset.Image.Holefill;
            SendSettingsUpdated();
        }

        private void SendSettingsUpdated()
        {
            // Sends a CurrentImage update tagged with the Holefill label and the value as text.
            SharedState.Update.SendSettingsUpdated(DataTypes.Enums.UpdateType.CurrentImage,
                $"{Properties.Resources.HolefillPanel_Label}",
                $"{SharedState.Settings.Preview.Image.Holefill}");
        }

        #endregion Methods 
    }
}
