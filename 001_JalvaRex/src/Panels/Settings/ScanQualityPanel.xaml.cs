/*
 * Keeps the scan quality in step between a slider, a text box and the shared scan settings. Slider
 * moves and committed text, whether from focus loss or the typing assistant's timeout, both reach
 * UpdateSharedQuality. It stores the value and sends a ScanSetup update only when the value
 * changes. OnSettingsUpdated hides the panel for the demo scanner and copies the stored quality
 * back into both controls.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GS.Logic.OS;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Properties;


namespace JalvaRex.Panels.Settings
{
	/// <summary>
	/// Interaction logic for ScanQualityPanel.xaml
	/// </summary>
	public partial class ScanQualityPanel
	{
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

		public ScanQualityPanel()
		{
			InitializeComponent();

			QualitySlider.Minimum = SettingsHelper.ScanQualityMin;
			QualitySlider.Maximum = SettingsHelper.ScanQualityMax;

			QualitySlider.TickFrequency = 1;
			QualitySlider.SmallChange = 1;
			// Page steps equal arrow steps, so every slider move changes quality by one.
			QualitySlider.LargeChange = 1;

			typingAssistant = new TypingAssistant(QualityTextBox);

			typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
		}


		protected override void OnSettingsUpdated(object sender, EventArgs e)
		{
			// Only show if it is not our demo scanner
			Visibility = SharedState.ScannerInterface.IsDemoScanner ? Visibility.Collapsed : Visibility.Visible;

			// The panel is hidden rather than skipped for the demo scanner. Its controls still
			// follow the shared quality, so they are current whenever the panel is shown.
			if (QualityTextBox.Text != SharedState.Settings.Scan.Scan.Quality.ToString(Culture.UICulture))
				QualityTextBox.Text = SharedState.Settings.Scan.Scan.Quality.ToString(Culture.UICulture);

			// The slider value is truncated before the comparison, so a fractional position that
			// rounds down to the stored quality is left untouched.
			if ((int)QualitySlider.Value != SharedState.Settings.Scan.Scan.Quality)
				QualitySlider.Value = SharedState.Settings.Scan.Scan.Quality;

			FormattingHelper.Update(QualityTextBox);
		}

		private void QualityTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			e.Handled = !e.Text.IsUIntInput();
		}

		private void QualitySlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			UpdateSharedQuality((int)QualitySlider.Value);
		}

		private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
		{
			QualityTextBox_LostFocus(sender, null);
		}

		private void QualityTextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			// Typed text is parsed by the shared quality parser and then goes through the same
			// guarded update the slider uses.
			UpdateSharedQuality(SettingsHelper.ParseScanQuality(QualityTextBox.Text));
		}

		private void UpdateSharedQuality(int quality)
		{
			if (SharedState.Settings.Scan.Scan.Quality != quality)
			{
				SharedState.Settings.Scan.Scan.Quality = quality;

				SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.ScanQualityPanel_Label, SharedState.Settings.Scan.Scan.Quality.ToString(Culture.UICulture));
			}
		}

		private readonly TypingAssistant typingAssistant;
	}
}
