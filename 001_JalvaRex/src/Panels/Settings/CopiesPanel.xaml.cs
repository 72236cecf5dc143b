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
	/// Interaction logic for CopiesPanel.xaml
	/// </summary>
	public partial class CopiesPanel : BaseUpdatingPanel
	{
		private readonly TypingAssistant typingAssistant;

		/// <summary>
		/// The child panels that receive settings updates.
		/// </summary>
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

		/// <summary>
		/// Initializes a new instance of the <see cref="CopiesPanel"/> class.
		/// </summary>
		public CopiesPanel() : base()
		{
			InitializeComponent();

			// Initialize the slider
			CopiesSlider.Minimum = SettingsHelper.CopiesMin;
			CopiesSlider.Maximum = SettingsHelper.CopiesMax;
			CopiesSlider.TickFrequency = 1;
			CopiesSlider.SmallChange = 1;
			CopiesSlider.LargeChange = 10;

			// Initialize the typing assistant
			typingAssistant = new TypingAssistant(CopiesTextBox);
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
			string text = SharedState.Settings.Scan.Printer.Copies.ToString(Culture.UICulture);
			if (CopiesTextBox.Text != text)
			{
				CopiesTextBox.Text = text;
			}

			// The slider is only moved when its integer value differs, so a refresh does not fire
			// ValueChanged and send a second update.
			if ((int)CopiesSlider.Value != SharedState.Settings.Scan.Printer.Copies)
			{
				CopiesSlider.Value = SharedState.Settings.Scan.Printer.Copies;
			}

			// Copies has no reset value, so the box is always formatted as unchanged.
			FormattingHelper.Update(CopiesTextBox, false, false);
		}

		private void CopiesTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			e.Handled = !e.Text.IsUIntInput();
		}

		private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
		{
			// A typing pause commits like losing focus; e is passed as null.
			CopiesTextBox_LostFocus(sender, null);
		}

		private void CopiesTextBox_LostFocus(object sender, RoutedEventArgs e)
		{
			// The parsed copy count is passed on as returned; the shared value is only written
			// when it differs.
			UpdateSharedCopies(SettingsHelper.ParseCopies(CopiesTextBox.Text));
		}

		private void CopiesSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			UpdateSharedCopies((int)CopiesSlider.Value);
		}

		private void UpdateSharedCopies(int copies)
		{
			// Skipping equal values stops the refresh and slider handlers from announcing the same
			// count repeatedly.
			if (SharedState.Settings.Scan.Printer.Copies != copies)
			{
				SharedState.Settings.Scan.Printer.Copies = copies;
				SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.CopiesPanel_Label ?? "", $"{copies}");
			}
		}
	}
}
