/*
 * Lets the user edit the 2006 adaptive black-and-white level of the preview image with a slider
 * and a numeric text box, both writing to SharedState.Settings.Preview.Image. A slider move, the
 * text box losing focus, and the typing assistant's timeout all end in
 * UpdateSharedBwAdaptiveLevel2006, which stores and broadcasts the value only when it actually
 * changes. OnSettingsUpdated works in the other direction: it pushes the shared value back into
 * both controls, so each control follows edits made in the other. It also collapses the panel
 * outside the BwAdaptive2006 color mode and shows the reset button only while the level differs
 * from the reset settings.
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
    public partial class BwAdaptive2006Panel : BaseUpdatingPanel
    {
        #region Fields (1) 

        /// <summary>
        /// Bound to the level text box. Its TextChangedTimeout event commits typed text through the
        /// same path as losing focus.
        /// </summary>
        private readonly TypingAssistant typingAssistant;

        #endregion Fields 

        #region Properties (1) 

        /// <summary>
        /// The panel registers no child panels, so this list stays empty.
        /// </summary>
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        #endregion Properties 

        #region Constructors (1) 

        public BwAdaptive2006Panel()
        {
            InitializeComponent();

            // The limits come from SettingsHelper, and WPF coerces any Value outside them. A track
            // click or PageUp/PageDown moves ten steps, and an arrow key moves one.
            BwAdaptive2006Slider.Minimum = SettingsHelper.BwAdaptiveLevel2006Min;
            BwAdaptive2006Slider.Maximum = SettingsHelper.BwAdaptiveLevel2006Max;
            BwAdaptive2006Slider.TickFrequency = 1d;
            BwAdaptive2006Slider.SmallChange = 1d;
            BwAdaptive2006Slider.LargeChange = 10d;

            typingAssistant = new TypingAssistant(BwAdaptive2006TextBox);
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }

        #endregion Constructors 

        #region Methods (7) 

        // Protected Methods (1) 

        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // The text is rewritten only on a difference, so an entry that already matches is left
            // alone. An entry such as "042" still differs from "42" and is replaced with the
            // formatted value.
            var value = SharedState.Settings.Preview.Image.BwAdaptiveLevel2006.ToString(Culture.UICulture);
            if (BwAdaptive2006TextBox.Text != value)
            {
                BwAdaptive2006TextBox.Text = value;
            }

            // Setting Value raises ValueChanged. That handler passes the same number to
            // UpdateSharedBwAdaptiveLevel2006, which then sends nothing, so this sync does not
            // loop back.
            if ((int)BwAdaptive2006Slider.Value != SharedState.Settings.Preview.Image.BwAdaptiveLevel2006)
            {
                BwAdaptive2006Slider.Value = SharedState.Settings.Preview.Image.BwAdaptiveLevel2006;
            }

            Visibility = SharedState.Settings.Preview.Image.ColorMode == ColorMode.BwAdaptive2006
                ? Visibility.Visible : Visibility.Collapsed;

            // Compares against the reset settings rather than the previous preview value, so the
            // highlight and the reset button persist until the level returns to its reset value.
            var changed = (SharedState.Settings.Preview.Image.BwAdaptiveLevel2006 != SharedState.Settings.Reset.Image.BwAdaptiveLevel2006);

            ResetButton.Visibility = changed ? Visibility.Visible : Visibility.Collapsed;
            FormattingHelper.Update(BwAdaptive2006Label, changed);
            FormattingHelper.Update(BwAdaptive2006TextBox, changed, false);
        }

        // Private Methods (6) 

        private void BwAdaptive2006TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Marking the event handled keeps the characters out of the text box whenever
            // IsUIntInput rejects them.
            e.Handled = !e.Text.IsUIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // Null is passed for the routed arguments because the lost-focus handler never reads
            // them.
            BwAdaptive2006TextBox_LostFocus(sender, null);
        }

        private void BwAdaptive2006TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdateSharedBwAdaptiveLevel2006(SettingsHelper.ParseBwAdaptiveLevel2006(BwAdaptive2006TextBox.Text));
        }

        private void BwAdaptive2006Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates the slider's double, so 37.8 becomes 37.
            UpdateSharedBwAdaptiveLevel2006((int)BwAdaptive2006Slider.Value);
        }

        private void UpdateSharedBwAdaptiveLevel2006(int threshold)
        {
            // This equality guard is what turns echoes from OnSettingsUpdated into no-ops.
            if (SharedState.Settings.Preview.Image.BwAdaptiveLevel2006 != threshold)
            {
                SharedState.Settings.Preview.Image.BwAdaptiveLevel2006 = threshold;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            // Unlike UpdateSharedBwAdaptiveLevel2006, this sends an update even when the level
            // already equals the reset value.
            SharedState.Settings.Preview.Image.BwAdaptiveLevel2006 = SharedState.Settings.Reset.Image.BwAdaptiveLevel2006;
            SendSettingsUpdated();
        }

        private void SendSettingsUpdated()
        {
            // Reports a CurrentImage update carrying the panel's resource label and the new level
            // as text.
            SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, $"{Properties.Resources.BwAdaptive2006Panel_Label}",
                $"{SharedState.Settings.Preview.Image.BwAdaptiveLevel2006}");
        }

        #endregion Methods 
    }
}
