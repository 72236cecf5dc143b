using GS.Logic.OS;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Resources = JalvaRex.Properties.Resources;

namespace JalvaRex.Panels.Settings
{
	/// <summary>
	/// Interaction logic for BwThresholdPanel.xaml
	/// </summary>
	public partial class BwThresholdPanel : BaseUpdatingPanel
	{
		private readonly TypingAssistant typingAssistant;

		/// <summary>
		/// The child panels that receive settings updates.
		/// </summary>
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

		/// <summary>
		/// Initializes a new instance of the <see cref="BwThresholdPanel"/> class.
		/// </summary>
		public BwThresholdPanel() : base()
		{
			InitializeComponent();

			// Initialize the slider
			BwThresholdSlider.Minimum = SettingsHelper.BwThresholdMin;
			BwThresholdSlider.Maximum = SettingsHelper.BwThresholdMax;
			BwThresholdSlider.TickFrequency = 1;
			BwThresholdSlider.SmallChange = 1;
			BwThresholdSlider.LargeChange = 10;

			// Initialize the typing assistant
			typingAssistant = new TypingAssistant(BwThresholdTextBox);
			typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
		}

		/// <summary>
		/// An overridable method called when the shared settings have been updated.
		/// The settings should always be checked when this method is called even if the <paramref name="sender"/> is this control.
		/// </summary>
		/// <param name="sender">The control that initiated the update.</param>
		/// <param name="e">The event's args.</param>
		protected override void OnSettingsUpdated(object sender, EventArgs e)
		{
			// The text box shows the shared value in the UI culture; it is only rewritten when
			// different, so an unchanged refresh does not disturb the caret or restart the typing
			// timer.
			string text = SharedState.Settings.Preview.Image.BwThreshold.ToString(Culture.UICulture);
			if (BwThresholdTextBox.Text != text)
			{
				BwThresholdTextBox.Text = text;
			}

			// Comparing before assigning keeps a settings refresh from raising ValueChanged, which
			// would write the value back and send another update.
			if ((int)BwThresholdSlider.Value != SharedState.Settings.Preview.Image.BwThreshold)
			{
				BwThresholdSlider.Value = SharedState.Settings.Preview.Image.BwThreshold;
			}

			// The threshold panel is shown only for colour modes in the threshold group; the gamma
			// panel uses the opposite test, so exactly one of the two is visible.
			Visibility = SharedState.Settings.Preview.Image.ColorMode.IsBwThresholdGroup() ? Visibility.Visible : Visibility.Collapsed;

			// Changed means different from the reset value; this drives both the reset button and
			// the highlighted formatting.
			bool hasChanged = SharedState.Settings.Preview.Image.BwThreshold != SharedState.Settings.Reset.Image.BwThreshold;
			ResetButton.Visibility = hasChanged ? Visibility.Visible : Visibility.Collapsed;

			FormattingHelper.Update(BwThresholdLabel, hasChanged);
			FormattingHelper.Update(BwThresholdTextBox, hasChanged, false);
		}

		private void BwThresholdTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Rejects any keystroke that is not unsigned-integer input, so a minus sign or decimal
			// point never reaches the text box.
			e.Handled = !e.Text.IsUIntInput();
		}

		private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
		{
			// A pause in typing commits the text the same way leaving the box does, so e is passed
			// as null and must not be used there.
			BwThresholdTextBox_LostFocus(sender, null);
		}

		private void BwThresholdTextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			UpdateSharedBwThreshold(SettingsHelper.ParseBwThreshold(BwThresholdTextBox.Text));
		}

		private void BwThresholdSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			UpdateSharedBwThreshold((int)BwThresholdSlider.Value);
		}

		private void UpdateSharedBwThreshold(int threshold)
		{
			// Only a real change is stored and announced; this also ends the loop when the refresh
			// sets the slider or text to the value just stored.
			if (SharedState.Settings.Preview.Image.BwThreshold != threshold)
			{
				SharedState.Settings.Preview.Image.BwThreshold = threshold;
				SendSettingsUpdated();
			}
		}

		private void ResetButton_Click(object sender, RoutedEventArgs e)
		{
			SharedState.Settings.Preview.Image.BwThreshold = SharedState.Settings.Reset.Image.BwThreshold;
			SendSettingsUpdated();
		}

		private void SendSettingsUpdated()
		{
			// The label falls back to an empty string when the resource is missing.
			SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.BwThresholdPanel_Label ?? "", $"{SharedState.Settings.Preview.Image.BwThreshold}");
		}
	}
}
