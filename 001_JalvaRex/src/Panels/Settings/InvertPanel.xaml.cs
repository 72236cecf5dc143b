/*
 * Binds an invert check box to the shared preview setting. Ticking or unticking it stores the new
 * value and broadcasts an update. Each settings update sets the box back from shared state and
 * shows a reset button and highlighting while the value differs from its reset value.
 */
using System;
using System.Collections.Generic;
using JalvaRex.DataTypes.Enums;
using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;
using JalvaRex.Properties;
using GS.Logic.OS;
using System.Windows;

namespace JalvaRex.Panels.Settings
{
    /// <summary>
    /// Interaction logic for InvertPanel.xaml
    /// </summary>
    public partial class InvertPanel : BaseUpdatingPanel
    {
        // Properties
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();


        // Constructor
        public InvertPanel()
        {
            InitializeComponent();
        }


        // Methods
        protected override void OnSettingsUpdated(object sender, EventArgs e)
        {
            // Controls
            if (InvertCheckBox.IsChecked != SharedState.Settings.Preview.Image.Invert)
                InvertCheckBox.IsChecked = SharedState.Settings.Preview.Image.Invert;

            // The reset button and highlighting show only while the setting differs from its reset
            // value.
            var update = SharedState.Settings.Preview.Image.Invert != SharedState.Settings.Reset.Image.Invert;
            ResetButton.Visibility = update ? Visibility.Visible : Visibility.Collapsed;
            FormattingHelper.Update(InvertLabel, update);
            FormattingHelper.Update(InvertCheckBox, update);
        }

        private void InvertCheckBox_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // IsChecked.Value requires the box to hold true or false rather than null. The
            // comparison keeps the IsChecked write in OnSettingsUpdated from triggering a second
            // broadcast.
            if (SharedState.Settings.Preview.Image.Invert != InvertCheckBox.IsChecked.Value)
            {
                SharedState.Settings.Preview.Image.Invert = InvertCheckBox.IsChecked.Value;
                SendSettingsUpdated();
            }
        }

        private void ResetButton_Click(object sender, RoutedEventArgs e)
        {
            // The reset value is restored and broadcast whether or not it changed anything.
            SharedState.Settings.Preview.Image.Invert = SharedState.Settings.Reset.Image.Invert;
            SendSettingsUpdated();
        }

        private void SendSettingsUpdated()
        {
            // The value is sent as on/off text, with empty text used when that text is null.
            SharedState.Update.SendSettingsUpdated(UpdateType.CurrentImage, Properties.Resources.InvertPanel_Label ?? "", SharedState.Settings.Preview.Image.Invert.OnOffText() ?? "");
        }
    }
}
