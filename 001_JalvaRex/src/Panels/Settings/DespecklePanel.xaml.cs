/*
 * Exposes the preview image's Despeckle setting as a slider plus a digits-only text box. Both
 * controls, and the typing assistant's timeout, route their value into UpdateSharedDespeckle. That
 * method changes SharedState and sends a CurrentImage update only when the number is new.
 * OnSettingsUpdated refreshes both controls from the shared value. It also shows the panel only
 * when the color mode belongs to the black-and-white group, and highlights the setting and offers
 * a reset while the value differs from the reset settings.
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
    public partial class DespecklePanel : BaseUpdatingPanel
    {
        #region Fields (1) 

        /// <summary>
        /// Attached to DespeckleTextBox; its TextChangedTimeout commits typed text without a focus
        /// change.
        /// </summary>
        private readonly TypingAssistant typingAssistant;

        #endregion Fields 

        #region Properties (1) 

        /// <summary>
        /// Left empty because this panel contains no child updating panels.
        /// </summary>
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        #endregion Properties 

        #region Constructors (1) 

        public DespecklePanel()
        {
            InitializeComponent();

            DespeckleSlider.Minimum = SettingsHelper.DespeckleMin;
            DespeckleSlider.Maximum = SettingsHelper.DespeckleMax;
            DespeckleSlider.TickFrequency = 1d;
            DespeckleSlider.SmallChange = 1d;
            // LargeChange equals SmallChange here, so a track click moves the slider just one
            // step, like an arrow key.
            DespeckleSlider.LargeChange = 1d;

            typingAssistant = new TypingAssistant(DespeckleTextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        #endregion Constructors 

        #region Methods (7) 

        // Protected Methods (1) 

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // An assignment happens only on a mismatch, so text like "05" is normalised to "5",
            // while a matching entry stays untouched.
            var value = SharedState.Settings.Preview.Image.Despeckle.ToString(Culture.UICulture);
            if (DespeckleTextBox.Text != value)
            {
                DespeckleTextBox.Text = value;
            }

            // Any ValueChanged this assignment raises reaches UpdateSharedDespeckle with an equal
            // value and sends nothing further.
            if ((int)DespeckleSlider.Value != SharedState.Settings.Preview.Image.Despeckle)
            {
                DespeckleSlider.Value = SharedState.Settings.Preview.Image.Despeckle;
            }

            // Visible only when IsBwGroup returns true for the current color mode.
            Visibility = SharedState.Settings.Preview.Image.ColorMode.IsBwGroup()
                ? Visibility.Visible : Visibility.Collapsed;

            // Measured against the reset settings, not the last value, so it stays true until the
            // value returns to its reset value.
            var changed = (SharedState.Settings.Preview.Image.Despeckle != SharedState.Settings.Reset.Image.Despeckle);

            ResetButton.Visibility = changed ? Visibility.Visible : Visibility.Collapsed;
            FormattingHelper.Update(DespeckleLabel, changed);
            FormattingHelper.Update(DespeckleTextBox, changed, false);
        }

        // Private Methods (6) 

        private void DespeckleTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Rejects the input by marking it handled when IsUIntInput fails.
            e.Handled = !e.Text.IsUIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // The lost-focus handler does not read its routed arguments, so passing null is fine.
            DespeckleTextBox_LostFocus(sender, null);
        }

        private void DespeckleTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateSharedDespeckle(SettingsHelper.ParseDespeckle(DespeckleTextBox.Text));
        }

        private void DespeckleSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Truncates the slider's double, e.g. 3.6 becomes 3.
            UpdateSharedDespeckle((int)DespeckleSlider.Value);
        }

        private void UpdateSharedDespeckle(int despeckle)
        {
            // Skipping equal values prevents repeat broadcasts from the control resync in
            // OnSettingsUpdated.
            if (SharedState.Settings.Preview.Image.Despeckle != despeckle)
            {
                SharedState.Settings.Preview.Image.Despeckle = despeckle;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            // Restores the reset value and broadcasts unconditionally.
            SharedState.Settings.Preview.Image.Despeckle = SharedState.Settings.Reset.Image.Despeckle;
            SendSettingsUpdated();
        }

        private void SendSettingsUpdated()
        {
            // Publishes a CurrentImage update with the despeckle label and value as text.
            SharedState.Update.SendSettingsUpdated(DataTypes.Enums.UpdateType.CurrentImage,
                $"{Properties.Resources.DespecklePanel_Label}",
                $"{SharedState.Settings.Preview.Image.Despeckle}");
        }

        #endregion Methods 
    }
}
