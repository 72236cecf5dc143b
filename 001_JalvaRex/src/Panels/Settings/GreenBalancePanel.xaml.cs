/*
 * Keeps the preview image's green balance in step between a slider, a text box and the shared
 * settings. Dragging the slider, leaving the text box or letting the typing assistant time out
 * each ends in UpdateSharedGreen. It stores the new value and sends a CurrentImage update only
 * when the value differs from the stored one. OnSettingsUpdated copies the stored value back into
 * both controls and shows the reset button and highlighting while the value differs from its reset
 * value.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GS.Logic.OS;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Properties;


namespace JalvaRex.Panels.Settings
{
	/// <summary>
	/// Interaction logic for GreenBalancePanel.xaml
	/// </summary>
	public partial class GreenBalancePanel
	{
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

		public GreenBalancePanel()
		{
			InitializeComponent();

			// Limits come from the shared balance range. Clicks and arrow keys move by one, and
			// page steps move by ten.
			GreenBalanceSlider.Minimum = SettingsHelper.BalanceMin;
			GreenBalanceSlider.Maximum = SettingsHelper.BalanceMax;

			GreenBalanceSlider.TickFrequency = 1;
			GreenBalanceSlider.SmallChange = 1;
			GreenBalanceSlider.LargeChange = 10;

			typingAssistant = new TypingAssistant(GreenBalanceTextBox);

			typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
		}


		protected override void OnSettingsUpdated(object sender, EventArgs e)
		{
			// Only change if new values
			string text = SharedState.Settings.Preview.Image.Green.ToString(Culture.UICulture);

			if (GreenBalanceTextBox.Text != text)
				GreenBalanceTextBox.Text = text;

			// The slider value is truncated before the comparison. A position such as 40.6 already
			// matches a stored 40, so it is left where the user put it.
			if ((int)GreenBalanceSlider.Value != SharedState.Settings.Preview.Image.Green)
				GreenBalanceSlider.Value = SharedState.Settings.Preview.Image.Green;

			bool changed = SharedState.Settings.Preview.Image.Green != SharedState.Settings.Reset.Image.Green;
			ResetButton.Visibility = changed ? Visibility.Visible : Visibility.Collapsed;

			FormattingHelper.Update(GreenBalanceLabel, changed);
			FormattingHelper.Update(GreenBalanceTextBox, changed);
		}


		private void GreenBalanceTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			e.Handled = !e.Text.IsIntInput();
		}

		private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
		{
			// Null is passed as the event arguments because the focus-loss handler ignores them.
			// This lets a pause in typing commit the text just as leaving the box does.
			GreenBalanceTextBox_LostFocus(sender, null);
		}

		private void GreenBalanceTextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			int green = SettingsHelper.ParseBalance(GreenBalanceTextBox.Text);

			UpdateSharedGreen(green);
		}

		private void GreenBalanceSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			UpdateSharedGreen((int)GreenBalanceSlider.Value);
		}

		private void UpdateSharedGreen(int green)
		{
			// Without this guard, writing the slider in OnSettingsUpdated would raise ValueChanged
			// and send the same value out again.
			if (SharedState.Settings.Preview.Image.Green != green)
			{
				SharedState.Settings.Preview.Image.Green = green;

				SendSettingsUpdated();
			}
		}

		private void ResetButton_Click(object sender, RoutedEventArgs e)
		{
			SharedState.Settings.Preview.Image.Green = SharedState.Settings.Reset.Image.Green;

			SendSettingsUpdated();
		}

		private void SendSettingsUpdated()
		{
			SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.GreenBalancePanel_Label, $"{SharedState.Settings.Preview.Image.Green}");
		}

		private readonly TypingAssistant typingAssistant;
	}
}
