/*
 * Keeps a black-point text box and slider in step with the shared preview settings and writes user
 * edits back to them. Typing pauses, focus loss and slider moves all pass their value to
 * UpdateSharedBlackPoint, which stores a changed value and broadcasts a settings update.
 * OnSettingsUpdated then pushes the shared value back into both controls. It shows the panel only
 * when the black-and-white point method is Manual and the colour mode is outside the threshold
 * group, and it marks the setting when it differs from its reset value.
 */
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Properties;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GS.Logic.OS;

namespace JalvaRex.Panels.Settings
{
    /// <summary>
    /// Interaction logic for BlackPointPanel.xaml
    /// </summary>
    public partial class BlackPointPanel : BaseUpdatingPanel
    {
        // Properties
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();


        // Variables
        private readonly TypingAssistant typingAssistant;


        // Constructor
        public BlackPointPanel()
        {
            // This must run first, because the slider and text box used below are created here.
            InitializeComponent();

            // Controls
            BlackPointSlider.Minimum = SettingsHelper.BlackPointMin;
            // The slider does not snap to ticks, so a drag can give fractional values; the int
            // casts below truncate them.
            BlackPointSlider.Maximum = SettingsHelper.BlackPointMax;
            BlackPointSlider.TickFrequency = 1;
            BlackPointSlider.SmallChange = 1;
            // Arrow keys move the slider by 1, and Page Up and Page Down move it by 10.
            BlackPointSlider.LargeChange = 10;

            // Typing Assistant
            typingAssistant = new TypingAssistant(BlackPointTextBox);
            // A pause in typing is treated like leaving the box, so a typed value applies without
            // a focus change.
            typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
        }


        // Methods
        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Controls
            var blackPoint = SharedState.Settings.Preview.Image.BlackPoint.ToString(Culture.UICulture);
            // The text is written only when it differs, which avoids needless text-change events
            // while the user types.
            if (BlackPointTextBox.Text != blackPoint)
                BlackPointTextBox.Text = blackPoint;

            // The slider is compared after truncation, so a slider at 12.7 with a setting of 12 is
            // left alone. When the slider is set, ValueChanged fires, but UpdateSharedBlackPoint
            // finds no change and sends nothing.
            if ((int)BlackPointSlider.Value != SharedState.Settings.Preview.Image.BlackPoint)
                BlackPointSlider.Value = SharedState.Settings.Preview.Image.BlackPoint;

            // Visibility
            Visibility = SharedState.Settings.Preview.Image.BwPointMethod == BwPointMethod.Manual && !SharedState.Settings.Preview.Image.ColorMode.IsBwThresholdGroup() ? Visibility.Visible : Visibility.Collapsed;

            // Controls
            var update = SharedState.Settings.Preview.Image.BlackPoint != SharedState.Settings.Reset.Image.BlackPoint;
            // The reset button and highlighting appear only while the value differs from the reset
            // value.
            ResetButton.Visibility = update ? Visibility.Visible : Visibility.Collapsed;
            FormattingHelper.Update(BlackPointLabel, update);
            FormattingHelper.Update(BlackPointTextBox, update, false);
        }

        private void BlackPointTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled to true discards keystrokes that are not unsigned-integer input
            // before they reach the text.
            e.Handled = !e.Text.IsUIntInput();
        }

        private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
        {
            // Null event args are acceptable here because the focus-loss handler never reads them.
            BlackPointTextBox_LostFocus(sender, null);
        }

        private void BlackPointTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The parsed value takes the same path as a slider move.
            UpdateSharedBlackPoint(SettingsHelper.ParseBlackPoint(BlackPointTextBox.Text));
        }

        private void BlackPointSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateSharedBlackPoint((int)BlackPointSlider.Value);
        }

        private void UpdateSharedBlackPoint(int blackPoint)
        {
            // Broadcasting only on a real change ends the loop in which OnSettingsUpdated sets the
            // controls and their events call back here.
            if (SharedState.Settings.Preview.Image.BlackPoint != blackPoint)
            {
                SharedState.Settings.Preview.Image.BlackPoint = blackPoint;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            // The reset value is applied without a change check, since the button is only visible
            // while the values differ.
            SharedState.Settings.Preview.Image.BlackPoint = SharedState.Settings.Reset.Image.BlackPoint;
            SendSettingsUpdated();
        }

        private void SendSettingsUpdated()
        {
            // The update is tagged as affecting the current image. It carries the panel label, or
            // empty text if the resource is null, and the value as text, so 12 becomes "12".
            SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.BlackPointPanel_Label ?? "", string.Format("{0}", SharedState.Settings.Preview.Image.BlackPoint));
        }
    }
}
