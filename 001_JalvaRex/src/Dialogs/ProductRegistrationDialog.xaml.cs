/*
 * Asks for a serial number while the product is unregistered and reports whether the application
 * may go on. HandleRegistration is the entry point: it returns at once when the product is already
 * registered, and otherwise shows this dialog modally. The constructor works out the trial days
 * left from the native days-running count. OKButton_Click checks the serial, registers it and then
 * the product through native calls, and keeps the dialog open on any failure. After the dialog
 * closes, the application may continue if trial days remain or registration now succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using CtxLog;
using GS.Logic.OS;
using JalvaRex.Properties;
using JalvaRex.PInvoke.CtxSMngr;

namespace JalvaRex.Dialogs
{
	public partial class ProductRegistrationDialog
	{
		private const string productText = "SWIM";
		private const int productId = 4;

		private readonly bool freeTrial;

		private ProductRegistrationDialog()
		{
			InitializeComponent();

			SerialTextBox.Focus();

			int daysRunning = NativeMethods.DaysRunning(productText);
			// The trial is 30 days, and a negative count gives 0 days left. Example: 12 days
			// running leaves 18; 45 gives Max(0, -15) = 0.
			int daysLeft = daysRunning < 0 ? 0 : Math.Max(0, 30 - daysRunning);
			// Fixed here once; HandleRegistration reads it after the dialog has closed.
			this.freeTrial = daysLeft > 0;

			this.DaysLeftLabel.Content = string.Format(Culture.UICulture, Properties.Resources.ProductRegistrationDialog_DaysLeftLabel, daysLeft);

			if (daysLeft > 0)
			{
				// Cancel is relabelled as a postpone action only while trial days remain.
				this.CancelButton.Content = Properties.Resources.Button_Postpone;
			}
		}

		public static bool HandleRegistration()
		{
			if (IsRegistered())
			{
				return true;
			}

			var dialog = new ProductRegistrationDialog
			{
				Owner = Application.Current.MainWindow
			};
			
			dialog.ShowDialog();

			// Registration is checked again because the OK path may have registered during the
			// dialog.
			return dialog.freeTrial || IsRegistered();
		}

		private static bool IsRegistered()
		{
			return NativeMethods.IsRegistered(productText);
		}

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
			string serial = this.SerialTextBox.Text;

			bool valid = NativeMethods.IsSerialValid(this, productId, serial);

			// An invalid serial shows a message and leaves the dialog open for another try.
			if (!valid)
			{
				StyledMessageBox.Show(this, Properties.Resources.ProductRegistrationDialog_InvalidSerial);
				return;
			}

			if (!this.RegisterSerial(serial))
			{
				StyledMessageBox.Show(this, Properties.Resources.ProductRegistrationDialog_ErrorWritingSerial);
				return;
			}

			this.Close();
		}

		/// <summary>
		/// The product is registered only after the serial step succeeds, and the first failing
		/// step returns false.
		/// </summary>
		private bool RegisterSerial(string serial)
		{
			bool registerSerialResult = NativeMethods.RegisterSerial(this, productId, serial);
			if (!registerSerialResult)
			{
				return false;
			}
			
			bool registerProductResult = NativeMethods.RegisterProduct(this, productId, productText);
			if (!registerProductResult)
			{
				return false;
			}

			return true;
		}

		private void CloseButton_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		#endregion

		#region BaseDialogWindow

		/// <summary>
		/// Only the Cancel button is exposed in the remote button list.
		/// </summary>
		public override List<System.Windows.Controls.Button> GetRemoteButtons()
		{
			return new List<System.Windows.Controls.Button>
			{
				this.CancelButton
			};
		}

		public override List<string> GetRemoteTexts()
		{
			return new List<string>
			{
				Properties.Resources.ProductRegistrationDialog_Title,
				(string) this.DaysLeftLabel.Content
			};
		}

		#endregion
	}
}
