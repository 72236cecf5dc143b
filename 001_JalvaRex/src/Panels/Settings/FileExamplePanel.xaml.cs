/*
 * Shows a sample of the name that the current file settings would produce, and rebuilds it on
 * every settings update.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using JalvaRex.ExtensionMethods;
using JalvaRex.Helpers;

namespace JalvaRex.Panels.Settings
{
    /// <summary>
    /// Interaction logic for FileExamplePanel.xaml
    /// </summary>
    public partial class FileExamplePanel : BaseUpdatingPanel
    {
        protected override List<BaseUpdatingPanel> UpdatingChildren { get; } = new List<BaseUpdatingPanel>();

        public FileExamplePanel()
        {
            InitializeComponent();
        }

        protected override void OnSettingsUpdated(object sender, System.EventArgs e)
        {
            // Email output gets its own example format. Every other output type uses the file
            // example, so the text always matches the chosen output.
            if (SharedState.Settings.Scan.Output == DataTypes.OutputType.Email)
            {
                ExampleTextBlock.Text = SharedState.Settings.Scan.File.GenerateEmailExample();
            }
            else
            {
                ExampleTextBlock.Text = SharedState.Settings.Scan.File.GenerateFileExample();
            }
        }
    }
}
