/*
 * Controls the preview image's palette size through a slider and a numeric text box sharing
 * SharedState.Settings.Preview.Image.PaletteSize. Every edit path (slider, text-box focus loss,
 * typing-assistant timeout) calls UpdateSharedPaletteSize, which writes and broadcasts only
 * genuine changes. OnSettingsUpdated mirrors the shared value into both controls. It also shows
 * the panel only for the ColorIndexed color mode, and exposes the reset button while the size
 * differs from the reset settings.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GS.Logic.OS;
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Properties;

namespace JalvaRex.Panels.Settings
{
    public partial class PaletteSizePanel : BaseUpdatingPanel
    {
        #region Fields (1) 

        /// <summary>
        /// Monitors PaletteSizeTextBox; its TextChangedTimeout commits text as if focus were lost.
        /// </summary>
        private readonly TypingAssistant typingAssistant;

        #endregion Fields 

        #region Properties (1) 

        /// <summary>
        /// This panel has no child updating panels, so the list is never filled.
        /// </summary>
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        #endregion Properties 

        #region Constructors (1) 

        public PaletteSizePanel()
        {
            InitializeComponent();

            // The limits come from SettingsHelper, and out-of-range values are coerced by the
            // slider. Track clicks and PageUp/PageDown jump ten entries, and arrow keys jump one.
            PaletteSizeSlider.Minimum = SettingsHelper.PaletteSizeMin;
            PaletteSizeSlider.Maximum = SettingsHelper.PaletteSizeMax;
            PaletteSizeSlider.TickFrequency = 1d;
            PaletteSizeSlider.SmallChange = 1d;
            PaletteSizeSlider.LargeChange = 10d;

            typingAssistant = new TypingAssistant(PaletteSizeTextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        #endregion Constructors 

        #region Methods (7) 

        // Protected Methods (1) 

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Formatted with the UI culture and assigned only on a difference, so "016" is
            // rewritten to "16" while a matching "16" is left alone.
            var value = SharedState.Settings.Preview.Image.PaletteSize.ToString(Culture.UICulture);
            if (PaletteSizeTextBox.Text != value)
            {
                PaletteSizeTextBox.Text = value;
            }

            // The slider's ValueChanged echo returns the same number to UpdateSharedPaletteSize,
            // which skips it, so no second update is sent.
            if ((int)PaletteSizeSlider.Value != SharedState.Settings.Preview.Image.PaletteSize)
            {
                PaletteSizeSlider.Value = SharedState.Settings.Preview.Image.PaletteSize;
            }

            // Shown solely in ColorIndexed mode.
            Visibility = SharedState.Settings.Preview.Image.ColorMode == ColorMode.ColorIndexed
                ? Visibility.Visible : Visibility.Collapsed;

            // True while PaletteSize is not at its reset value; it governs the reset button and
            // the formatting of the label and text box.
            var changed = (SharedState.Settings.Preview.Image.PaletteSize != SharedState.Settings.Reset.Image.PaletteSize);

            ResetButton.Visibility = changed ? Visibility.Visible : Visibility.Collapsed;
            FormattingHelper.Update(PaletteSizeLabel, changed);
            FormattingHelper.Update(PaletteSizeTextBox, changed, false);
        }

        // Private Methods (6) 

        private void PaletteSizeTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Non-accepted characters are swallowed by setting Handled when IsUIntInput is false.
            e.Handled = !e.Text.IsUIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // The null event argument is safe because the lost-focus handler ignores it.
            PaletteSizeTextBox_LostFocus(sender, null);
        }

        private void PaletteSizeTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateSharedPaletteSize(SettingsHelper.ParsePaletteSize(PaletteSizeTextBox.Text));
        }

        private void PaletteSizeSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates, e.g. 63.7 becomes 63.
            UpdateSharedPaletteSize((int)PaletteSizeSlider.Value);
        }

        private void UpdateSharedPaletteSize(int paletteSize)
        {
            // Unchanged sizes are dropped here, keeping control resyncs from re-broadcasting.
            if (SharedState.Settings.Preview.Image.PaletteSize != paletteSize)
            {
                SharedState.Settings.Preview.Image.PaletteSize = paletteSize;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            // Always broadcasts after restoring the reset size, whether or not it changed.
            SharedState.Settings.Preview.Image.PaletteSize = SharedState.Settings.Reset.Image.PaletteSize;
            SendSettingsUpdated();
        }

        private void SendSettingsUpdated()
        {
            // Announces a CurrentImage update labelled PaletteSizePanel_Label with the size as
            // text.
            SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, $"{Properties.Resources.PaletteSizePanel_Label}",
                $"{SharedState.Settings.Preview.Image.PaletteSize}");
        }

        #endregion Methods 
    }
}
