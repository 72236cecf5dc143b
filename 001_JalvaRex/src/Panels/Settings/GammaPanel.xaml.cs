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
	/// Interaction logic for GammaPanel.xaml
	/// </summary>
	public partial class GammaPanel : BaseUpdatingPanel
	{
		private readonly TypingAssistant typingAssistant;

		/// <summary>
		/// The child panels that receive settings updates.
		/// </summary>
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

		/// <summary>
		/// Initializes a new instance of the <see cref="GammaPanel"/> class.
		/// </summary>
		public GammaPanel() : base()
		{
			InitializeComponent();

			// Initialize the slider
			GammaSlider.Minimum = SettingsHelper.GammaMin;
			GammaSlider.Maximum = SettingsHelper.GammaMax;
			GammaSlider.TickFrequency = .1;
			GammaSlider.SmallChange = .1;
			GammaSlider.LargeChange = 1;

			// Initialize the typing assistant
			typingAssistant = new TypingAssistant(GammaTextBox);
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
			// Gamma is shown with one decimal place, so 1.25 appears as 1.3 while the stored value
			// keeps 1.25.
			string text = SharedState.Settings.Preview.Image.Gamma.ToString("F1", Culture.UICulture);
			if (GammaTextBox.Text != text)
			{
				GammaTextBox.Text = text;
			}

			if (GammaSlider.Value != SharedState.Settings.Preview.Image.Gamma)
			{
				GammaSlider.Value = SharedState.Settings.Preview.Image.Gamma;
			}

			// Gamma is hidden for colour modes in the threshold group, the reverse of the
			// threshold panel.
			Visibility = SharedState.Settings.Preview.Image.ColorMode.IsBwThresholdGroup() ? Visibility.Collapsed : Visibility.Visible;

			bool hasChanged = SharedState.Settings.Preview.Image.Gamma != SharedState.Settings.Reset.Image.Gamma;
			ResetButton.Visibility = hasChanged ? Visibility.Visible : Visibility.Collapsed;
			FormattingHelper.Update(GammaLabel, hasChanged);
			FormattingHelper.Update(GammaTextBox, hasChanged, false);
		}

		private void GammaTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Allows decimal input, unlike the integer-only threshold and copies boxes.
			e.Handled = !e.Text.IsDecimalInput();
		}

		private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
		{
			// Typing pauses commit like losing focus; e is passed as null.
			GammaTextBox_LostFocus(sender, null);
		}

		private void GammaTextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			UpdateSharedGamma(SettingsHelper.ParseGamma(GammaTextBox.Text));
		}

		private void GammaSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			UpdateSharedGamma(GammaSlider.Value);
		}

		private void UpdateSharedGamma(double gamma)
		{
			// Exact double comparison; any slider movement, even by a fraction, counts as a change
			// and is announced.
			if (SharedState.Settings.Preview.Image.Gamma != gamma)
			{
				SharedState.Settings.Preview.Image.Gamma = gamma;
				SendSettingsUpdated();
			}
		}

		private void ResetButton_Click(object sender, RoutedEventArgs e)
		{
			SharedState.Settings.Preview.Image.Gamma = SharedState.Settings.Reset.Image.Gamma;
			SendSettingsUpdated();
		}

		private void SendSettingsUpdated()
		{
			SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.GammaPanel_Label ?? "", $"{SharedState.Settings.Preview.Image.Gamma}");
		}
	}
}
