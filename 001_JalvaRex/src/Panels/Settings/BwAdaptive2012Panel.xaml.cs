/*
 * Edits the 2012 adaptive black-and-white level of the preview image through a slider and a text
 * box, both bound to SharedState.Settings.Preview.Image.BwAdaptiveLevel2012. User input from
 * either control, or from the typing assistant's timeout, passes through
 * UpdateSharedBwAdaptiveLevel2012. That method writes the level and sends a CurrentImage update
 * only when the value differs. Each settings update then runs OnSettingsUpdated, which copies the
 * shared level into whichever control is out of date. It also shows the panel only in the
 * BwAdaptive2012 color mode and reveals the reset button while the level differs from the reset
 * settings.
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
    public partial class BwAdaptive2012Panel : BaseUpdatingPanel
    {
        #region Fields (1) 

        /// <summary>
        /// Watches BwAdaptive2012TextBox; its TextChangedTimeout handler commits text the same way
        /// a focus loss does.
        /// </summary>
        private readonly TypingAssistant typingAssistant;

        #endregion Fields 

        #region Properties (1) 

        /// <summary>
        /// No nested updating panels belong to this panel.
        /// </summary>
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        #endregion Properties 

        #region Constructors (1) 

        public BwAdaptive2012Panel()
        {
            InitializeComponent();

            // Setting the range after InitializeComponent is required because the slider only
            // exists from then on. Arrow keys step by one, and track clicks and PageUp/PageDown
            // step by ten.
            BwAdaptive2012Slider.Minimum = SettingsHelper.BwAdaptiveLevel2012Min;
            BwAdaptive2012Slider.Maximum = SettingsHelper.BwAdaptiveLevel2012Max;
            BwAdaptive2012Slider.TickFrequency = 1d;
            BwAdaptive2012Slider.SmallChange = 1d;
            BwAdaptive2012Slider.LargeChange = 10d;

            typingAssistant = new TypingAssistant(BwAdaptive2012TextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        #endregion Constructors 

        #region Methods (7) 

        // Protected Methods (1) 

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Formatted with Culture.UICulture. The text box is written only when its content
            // differs, so a box already showing "128" is not reassigned.
            var value = SharedState.Settings.Preview.Image.BwAdaptiveLevel2012.ToString(Culture.UICulture);
            if (BwAdaptive2012TextBox.Text != value)
            {
                BwAdaptive2012TextBox.Text = value;
            }

            // The slider double is truncated for comparison. The echo through ValueChanged is
            // ignored by UpdateSharedBwAdaptiveLevel2012 because the value is already equal.
            if ((int)BwAdaptive2012Slider.Value != SharedState.Settings.Preview.Image.BwAdaptiveLevel2012)
            {
                BwAdaptive2012Slider.Value = SharedState.Settings.Preview.Image.BwAdaptiveLevel2012;
            }

            // Collapsed for every color mode except BwAdaptive2012.
            Visibility = SharedState.Settings.Preview.Image.ColorMode == ColorMode.BwAdaptive2012
                ? Visibility.Visible : Visibility.Collapsed;

            // True while the preview level differs from the reset level. The flag drives the reset
            // button's visibility and the formatting applied to the label and text box.
            var changed = (SharedState.Settings.Preview.Image.BwAdaptiveLevel2012 != SharedState.Settings.Reset.Image.BwAdaptiveLevel2012);

            ResetButton.Visibility = changed ? Visibility.Visible : Visibility.Collapsed;
            FormattingHelper.Update(BwAdaptive2012Label, changed);
            FormattingHelper.Update(BwAdaptive2012TextBox, changed, false);
        }

        // Private Methods (6) 

        private void BwAdaptive2012TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled discards the composed text when IsUIntInput returns false, so
            // rejected characters never appear in the box.
            e.Handled = !e.Text.IsUIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // Reuses the focus-loss commit; the null argument is harmless because that handler
            // ignores its event arguments.
            BwAdaptive2012TextBox_LostFocus(sender, null);
        }

        private void BwAdaptive2012TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateSharedBwAdaptiveLevel2012(SettingsHelper.ParseBwAdaptiveLevel2012(BwAdaptive2012TextBox.Text));
        }

        private void BwAdaptive2012Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The slider's double is truncated toward zero before it is stored, e.g. 12.9 is
            // stored as 12.
            UpdateSharedBwAdaptiveLevel2012((int)BwAdaptive2012Slider.Value);
        }

        private void UpdateSharedBwAdaptiveLevel2012(int threshold)
        {
            // An unchanged value returns without broadcasting, which keeps the slider and text-box
            // echoes from OnSettingsUpdated quiet.
            if (SharedState.Settings.Preview.Image.BwAdaptiveLevel2012 != threshold)
            {
                SharedState.Settings.Preview.Image.BwAdaptiveLevel2012 = threshold;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            // Copies the reset value and always broadcasts, even if nothing changed.
            SharedState.Settings.Preview.Image.BwAdaptiveLevel2012 = SharedState.Settings.Reset.Image.BwAdaptiveLevel2012;
            SendSettingsUpdated();
        }

        private void SendSettingsUpdated()
        {
            // Notifies a CurrentImage update labelled with BwAdaptive2012Panel_Label and the
            // level's text.
            SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, $"{Properties.Resources.BwAdaptive2012Panel_Label}",
                $"{SharedState.Settings.Preview.Image.BwAdaptiveLevel2012}");
        }

        #endregion Methods 
    }
}
