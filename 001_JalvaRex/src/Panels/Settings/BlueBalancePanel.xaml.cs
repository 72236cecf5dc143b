/*
 * Keeps the preview image's blue balance in step between a slider, a text box and the shared
 * settings. Slider moves, focus loss from the text box and the typing assistant's timeout all go
 * through UpdateSharedBlue. That method writes SharedState.Settings.Preview.Image.Blue and sends a
 * CurrentImage update only when the value really changes. OnSettingsUpdated works the other way:
 * it copies the shared value back into both controls, shows the reset button when the value
 * differs from the reset value, and highlights the label and box to match.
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
	/// Interaction logic for BlueBalancePanel.xaml
	/// </summary>
	public partial class BlueBalancePanel
	{
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

		public BlueBalancePanel()
		{
			InitializeComponent();

			// The range comes from the shared balance limits. Ticks and arrow-key steps are one
			// unit, and page steps are ten units.
			BlueBalanceSlider.Minimum = SettingsHelper.BalanceMin;
			BlueBalanceSlider.Maximum = SettingsHelper.BalanceMax;

			BlueBalanceSlider.TickFrequency = 1;
			BlueBalanceSlider.SmallChange = 1;
			BlueBalanceSlider.LargeChange = 10;

			typingAssistant = new TypingAssistant(BlueBalanceTextBox);

			typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
		}

		protected override void OnSettingsUpdated(object sender, EventArgs e)
		{
			// Only change if new values
			string text = SharedState.Settings.Preview.Image.Blue.ToString(Culture.UICulture);

			if (BlueBalanceTextBox.Text != text)
				BlueBalanceTextBox.Text = text;

			// The comparison uses the truncated slider value, so a fractional drag position is
			// kept. At 12.7 the stored value is already 12, so the slider is not snapped back to
			// 12.
			if ((int)BlueBalanceSlider.Value != SharedState.Settings.Preview.Image.Blue)
				BlueBalanceSlider.Value = SharedState.Settings.Preview.Image.Blue;

			bool changed = SharedState.Settings.Preview.Image.Blue != SharedState.Settings.Reset.Image.Blue;

			ResetButton.Visibility = changed ? Visibility.Visible : Visibility.Collapsed;

			FormattingHelper.Update(BlueBalanceLabel, changed);
			FormattingHelper.Update(BlueBalanceTextBox, changed);
		}


		private void BlueBalanceTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			e.Handled = !e.Text.IsIntInput();
		}

		private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
		{
			// The event arguments are null here. The focus-loss handler never reads them, so the
			// timeout reuses it to commit typed text without waiting for the box to lose focus.
			BlueBalanceTextBox_LostFocus(sender, null);
		}

		private void BlueBalanceTextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			int blue = SettingsHelper.ParseBalance(BlueBalanceTextBox.Text);

			UpdateSharedBlue(blue);
		}

		private void BlueBalanceSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			UpdateSharedBlue((int)BlueBalanceSlider.Value);
		}

		private void UpdateSharedBlue(int blue)
		{
			// Skipping equal values stops the echo from OnSettingsUpdated. Setting the slider
			// there raises ValueChanged, which arrives here with the value already stored and so
			// sends nothing.
			if (SharedState.Settings.Preview.Image.Blue != blue)
			{
				SharedState.Settings.Preview.Image.Blue = blue;

				SendSettingsUpdated();
			}
		}

		private void ResetButton_Click(object sender, RoutedEventArgs e)
		{
			SharedState.Settings.Preview.Image.Blue = SharedState.Settings.Reset.Image.Blue;

			SendSettingsUpdated();
		}

		private void SendSettingsUpdated()
		{
			SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.BlueBalancePanel_Label, $"{SharedState.Settings.Preview.Image.Blue}");
		}

		private readonly TypingAssistant typingAssistant;
	}
}
