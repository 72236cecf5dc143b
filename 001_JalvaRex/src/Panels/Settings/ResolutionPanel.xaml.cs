/*
 * Lets the user pick or type the scan resolution and stores it in the shared scan settings. The
 * combo box lists a fixed set of resolutions bound through the panel as its own data context.
 * Picks go through SelectionChanged. Typed values go through focus loss or the typing assistant's
 * timeout. Both paths end in UpdateResolution, which writes the value and sends a ScanSetup update
 * only when it changes. OnSettingsUpdated shows the stored resolution as the combo box text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GS.Logic.OS;
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Properties;


namespace JalvaRex.Panels.Settings
{
	/// <summary>
	/// Interaction logic for ResolutionPanel.xaml
	/// </summary>
	public partial class ResolutionPanel
	{
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

		public ObservableCollection<ValueTextEntry<int>> ResolutionEntries { get; } = new ObservableCollection<ValueTextEntry<int>>();

		public ResolutionPanel()
		{
			InitializeComponent();

			DataContext = this;

			// The resolutions field initializer has already run before the constructor body, so
			// the fixed list is ready here.
			UpdateResolutionEntries();

			typingAssistant = new TypingAssistant(ResolutionComboBox);

			typingAssistant.TextChangedTimeout += TypingAssistant_TextChangedTimeout;
		}


		/// <summary>
		/// Update
		/// </summary>
		protected override void OnSettingsUpdated(object sender, EventArgs e)
		{
			string text = SharedState.Settings.Scan.Scan.Resolution.ToString(Culture.UICulture);

			// Only change if new values
			if (ResolutionComboBox.Text != text)
				ResolutionComboBox.Text = text;

			// Update formatting
			FormattingHelper.Update(ResolutionComboBox);
		}

		private void UpdateResolutionEntries()
		{
			var entries = new List<ValueTextEntry<int>>();

			foreach (int res in resolutions)
				entries.Add(new ValueTextEntry<int>{ Value = res, Text = $"{res}" });

			ResolutionEntries.SetRange(entries);
		}

		private void ResolutionComboBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			e.Handled = !e.Text.IsUIntInput();
		}

		private void ResolutionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Typed text that matches no item leaves SelectedIndex at -1, so only real picks are
			// cast and applied. Typed values are committed through the timeout or focus-loss path
			// instead.
			if (ResolutionComboBox.SelectedIndex >= 0)
				UpdateResolution((int)ResolutionComboBox.SelectedValue);
		}

		private void TypingAssistant_TextChangedTimeout(object sender, EventArgs e)
		{
			ResolutionComboBox_LostFocus(sender, null);
		}

		private void ResolutionComboBox_LostFocus(object sender, RoutedEventArgs e)
		{
			var resolution = SettingsHelper.ParseResolution(ResolutionComboBox.Text);

			UpdateResolution(resolution);
		}

		private void UpdateResolution(int dpi)
		{
			if (SharedState.Settings.Scan.Scan.Resolution != dpi)
			{
				SharedState.Settings.Scan.Scan.Resolution = dpi;

				// Resolution is a scan setting, so this sends ScanSetup rather than CurrentImage.
				SharedState.Update.SendSettingsUpdated(UpdateType.ScanSetup, Properties.Resources.ResolutionPanel_Label, SharedState.Settings.Scan.Scan.Resolution.ToString(Culture.UICulture));
			}
		}

		private readonly List<int> resolutions = SettingsHelper.ResolutionFixedList;
		private readonly TypingAssistant typingAssistant;
	}
}
