/*
 * Shows a styled message box with a chosen set of buttons and records which answer closed it. The
 * constructor fills in the text and the title, using the product name when the caption is null or
 * empty. It then shows or collapses the OK, Cancel, Yes and No buttons and sets which of them
 * answers Enter and Escape. The button set is kept in a field so that the title-bar close button
 * and the remote button list follow the same layout. Every click handler sets Result before
 * closing, so callers read Result once the window has closed. Unknown button sets are logged and
 * handled as OK.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CtxLog;
using JalvaRex.Helpers;

namespace JalvaRex.Dialogs
{
	public partial class MessageBoxDialog
	{
		/// <summary>
		/// Read again by CloseButton_Click and GetRemoteButtons so they follow the layout chosen in
		/// the constructor.
		/// </summary>
		private readonly MessageBoxButton button;

		public MessageBoxDialog(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult, MessageBoxOptions options)
		{
			this.InitializeComponent();

			this.MessageTextBlock.Text = messageBoxText;
			this.TitleLabel.Content = string.IsNullOrEmpty(caption) ? PathHelper.Product : caption;
			this.button = button;

			switch (button)
			{
				case MessageBoxButton.OK:
					this.OKButton.IsDefault = true;
					this.CancelButton.IsCancel = true;
					this.CancelButton.Visibility = this.YesButton.Visibility = this.NoButton.Visibility = Visibility.Collapsed;
					break;

				case MessageBoxButton.OKCancel:
					this.OKButton.IsDefault = true;
					this.CancelButton.IsCancel = true;
					this.YesButton.Visibility = this.NoButton.Visibility = Visibility.Collapsed;
					break;

				case MessageBoxButton.YesNoCancel:
					this.YesButton.IsDefault = true;
					this.CancelButton.IsCancel = true;
					this.OKButton.Visibility = Visibility.Collapsed;
					break;

				case MessageBoxButton.YesNo:
					this.YesButton.IsDefault = true;
					this.NoButton.IsCancel = true;
					this.OKButton.Visibility = this.CancelButton.Visibility = Visibility.Collapsed;
					break;

				default:
					Log.WriteLine(Log.Level.Error, $"Unknown buttons: {button}");
					// After logging, an unknown value gets the OK-only layout.
					goto case MessageBoxButton.OK;
			}
		}

		/// <summary>
		/// Holds the default MessageBoxResult.None until a handler sets it; read it after the
		/// window closes.
		/// </summary>
		public MessageBoxResult Result { get; private set; }

		#region Events

		private void TitlePanel_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left)
			{
				this.DragMove();
			}
		}

		private void OKButton_Click(object sender, RoutedEventArgs e)
		{
			this.Result = MessageBoxResult.OK;
			this.Close();
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			this.Result = MessageBoxResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// The title-bar close button gives the answer that means "dismissed": OK when OK is the
		/// only choice, Cancel when a Cancel button exists, and No for YesNo.
		/// </summary>
		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			switch (button)
			{
				case MessageBoxButton.OK:
					this.Result = MessageBoxResult.OK;
					break;

				case MessageBoxButton.OKCancel:
				case MessageBoxButton.YesNoCancel:
					this.Result = MessageBoxResult.Cancel;
					break;

				case MessageBoxButton.YesNo:
					this.Result = MessageBoxResult.No;
					break;

				default:
					Log.WriteLine(Log.Level.Error, $"Unknown buttons: {button}");
					this.Result = MessageBoxResult.Cancel;
					break;
			}
			this.Close();
		}

		private void NoButton_Click(object sender, RoutedEventArgs e)
		{
			this.Result = MessageBoxResult.No;
			this.Close();
		}

		private void YesButton_Click(object sender, RoutedEventArgs e)
		{
			this.Result = MessageBoxResult.Yes;
			this.Close();
		}

		#endregion

		#region BaseDialogWindow

		/// <summary>
		/// Returns the buttons that the constructor's switch leaves visible for this layout; an
		/// unknown set falls back to the OK list.
		/// </summary>
		public override List<Button> GetRemoteButtons()
		{
			switch (button)
			{
				case MessageBoxButton.OK:
					return new List<Button>
					{
						this.OKButton
					};

				case MessageBoxButton.OKCancel:
					return new List<Button>
					{
						this.OKButton,
						this.CancelButton,
					};

				case MessageBoxButton.YesNoCancel:
					return new List<Button>
					{
						this.YesButton,
						this.NoButton,
						this.CancelButton,
					};

				case MessageBoxButton.YesNo:
					return new List<Button>
					{
						this.YesButton,
						this.NoButton,
					};

				default:
					Log.WriteLine(Log.Level.Error, $"Unknown buttons: {button}");
					goto case MessageBoxButton.OK;
			}
		}

		public override List<string> GetRemoteTexts()
		{
			var list = new List<string>
			{
				(string) this.TitleLabel.Content,
			};

			// The title comes first, then the message split on both CR and LF with empty pieces
			// dropped, so "A\r\n\r\nB" adds just "A" and "B" and blank lines are lost.
			list.AddRange(this.MessageTextBlock.Text.Split("\r\n".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));

			return list;
		}

		#endregion
	}
}
