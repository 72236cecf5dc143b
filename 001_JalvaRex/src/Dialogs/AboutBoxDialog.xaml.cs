using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CtxRegistryInfo;
using JalvaRex.Properties;
using JalvaRex.State;

namespace JalvaRex.Dialogs
{
    public partial class AboutBoxDialog : BaseDialogWindow
    {
        private readonly SharedState sharedState;

        public AboutBoxDialog( SharedState sharedState )
        {
            InitializeComponent();
            // Must be set before GetSummary, which reads the scanner firmware version through it.
            this.sharedState = sharedState;
            SummaryTextBlock.Text = GetSummary();
        }

        private string GetSummary()
        {
            StringBuilder sb = new StringBuilder();

            CtxRegistryInfoProduct product = CtxRegistryInfoModule.JalvaRex;

            sb.AppendLine( Properties.Resources.AboutBoxDialog_SoftwareVersion + ": " +
                product.Version + " build " + product.InstallBuild );

            sb.AppendLine( Properties.Resources.AboutBoxDialog_FirmwareVersion + ": " +
                sharedState.ScannerInterface.FirmwareVersion );

            return sb.ToString();
        }

        // Capture the cursor when they are over our title and a left mouse is pressed, then allow them to drag
        // the window around. Basically simulates a title bar a la MS Windows.
        private void TitlePanel_MouseDown( object sender, MouseButtonEventArgs e )
        {
            // DragMove throws unless the left button is down, so other buttons must not reach it.
            if ( e.ChangedButton == MouseButton.Left )
                DragMove();
        }

        // Courtesy switch to always provide an OK button on a dialog box even if the only action
        // allowed is to close the dialog box.
        private void OKButton_Click( object sender, RoutedEventArgs e )
        {
            Close();
        }

        // Courtesy to the user to give them a Close button
        private void CloseButton_Click( object sender, RoutedEventArgs e )
        {
            Close();
        }

        // These methods identify what on this dialog box is readable by the remoting controls,
        // readers, and navigation aids.
        public override List< Button > GetRemoteButtons()
        {
            // Only the OK button is reported; the title bar's Close button is not listed, so
            // remote tools see a single way to dismiss.
            return new List< Button > { OKButton };
        }

        // These methods identify what on this dialog box is readable by the remoting controls,
        // readers, and navigation aids.
        public override List< string > GetRemoteTexts()
        {
            List< string > remoteTexts = new List< string > { Properties.Resources.AboutBoxDialog_Title };
            // AppendLine ends each line with Environment.NewLine, so splitting on both '\r' and
            // '\n' with empty entries removed turns the summary into one string per version line;
            // with no line breaks the whole text stays a single entry.
            remoteTexts.AddRange( SummaryTextBlock.Text.Split( "\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries ) );
            return remoteTexts;
        }
    }
}
