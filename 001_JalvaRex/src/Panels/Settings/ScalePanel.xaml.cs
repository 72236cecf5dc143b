using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using JalvaRex.DataTypes;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Properties;


namespace JalvaRex.Panels.Settings
{
	/// <summary>
	/// Interaction logic for ScalePanel.xaml
	/// </summary>
	public partial class ScalePanel : BaseUpdatingPanel
	{
		protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

		public ScalePanel()
		{
			InitializeComponent();

			// EntryCollectionHelper has no scale list, so the entries are built here, sorted by
			// enum value like the other enum lists. The collection is assigned before
			// DataContext, so the binding reads it filled.
			ScaleEntries = new ObservableCollection<ValueTextEntry<ScaleType>>(
				Enum.GetValues(typeof(ScaleType)).Cast<ScaleType>().OrderBy(x => (int)x).Select(x => new ValueTextEntry<ScaleType>()
				{
					Value = x,
					Text = x.Text()
				})
			);

			DataContext = this;
		}

		protected override void OnSettingsUpdated(object sender, EventArgs e)
		{
			// Writing SelectedValue only when it differs keeps the selection handler from
			// re-entering and announcing an unchanged value.
			if (!SharedState.Settings.Preview.Image.Scale.Equals(ScaleComboBox.SelectedValue))
				ScaleComboBox.SelectedValue = SharedState.Settings.Preview.Image.Scale;

			// Changed means different from the reset value; it drives the Reset button and the
			// highlight.
			bool changed = SharedState.Settings.Preview.Image.Scale != SharedState.Settings.Reset.Image.Scale;

			ResetButton.Visibility = changed ? Visibility.Visible : Visibility.Collapsed;

			FormattingHelper.Update(ScaleLabel, changed);
			FormattingHelper.Update(ScaleComboBox, changed);
		}

		public ObservableCollection<ValueTextEntry<ScaleType>> ScaleEntries { get; }

		private void ScaleComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!SharedState.Settings.Preview.Image.Scale.Equals(ScaleComboBox.SelectedValue))
			{
				SharedState.Settings.Preview.Image.Scale = (ScaleType)ScaleComboBox.SelectedValue;

				SendSettingsUpdated();
			}
		}

		private void ResetButton_Click(object sender, RoutedEventArgs e)
		{
			SharedState.Settings.Preview.Image.Scale = SharedState.Settings.Reset.Image.Scale;

			SendSettingsUpdated();
		}

		/// <summary>
		/// Announced as a current-image update so the preview is redrawn, with the label and the
		/// scale type's display text.
		/// </summary>
		private void SendSettingsUpdated()
		{
			SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.ScalePanel_Label, SharedState.Settings.Preview.Image.Scale.Text());
		}
	}
}
