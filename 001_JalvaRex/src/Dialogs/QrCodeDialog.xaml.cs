/*
 * Shows a modal dialog with a QR code built from a URL, the URL as text and an optional
 * description. The QR image is generated in the constructor, and the Loaded handler copies the
 * stored values into the XAML controls. The remote overrides expose the OK button and the texts
 * shown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Effects;
using GS.Logic.OS;
using JalvaRex.DataTypes;
using JalvaRex.Helpers;
using JalvaRex.Properties;

namespace JalvaRex.Dialogs;

/// <summary>
/// Interaction logic for QrCodeDialog.xaml
/// </summary>
public partial class QrCodeDialog : BaseDialogWindow
{
    private readonly string url;
    private readonly string description;
    private readonly System.Windows.Media.DrawingImage qrImage;
    public QrCodeDialog(string url, string description)
    {
        this.url = url;
        this.description = description;
        this.qrImage = QRHelper.CreateImage(url);
        InitializeComponent();
    }

    /// <summary>
    /// Returns true only when OK was clicked. Closing any other way leaves DialogResult unset,
    /// which maps to false.
    /// </summary>
    public static bool Show(Window owner, string url, string description)
    {
        QrCodeDialog dialog = new(url, description) { Owner = owner };
        return dialog.ShowDialog() ?? false;
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        // An empty or null description collapses the text block so it takes no space.
        if (string.IsNullOrEmpty(description))
            DescriptionTextBlock.Visibility = Visibility.Collapsed;
        else
            DescriptionTextBlock.Text = description;

        QrUrlTextBlock.Text = url;
        QrImage.Source = qrImage;
    }

    private void OKButton_Click(object sender, RoutedEventArgs e)
    {
        DialogResult = true;
        Close();
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void TitlePanel_MouseDown(object sender, MouseButtonEventArgs e)
    {
        if (e.ChangedButton == MouseButton.Left)
            DragMove();
    }

    public override List<Button> GetRemoteButtons()
    {
        return new() { OKButton };
    }

    public override List<string> GetRemoteTexts()
    {
        List<string> list = new()
        {
            Properties.Resources.QrCodeDialog_Title
        };

        // Splits on either CR or LF and drops empty parts, so "a\r\nb" yields "a" and "b" after
        // the title.
        list.AddRange(DescriptionTextBlock.Text.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
        return list;
    }
}
