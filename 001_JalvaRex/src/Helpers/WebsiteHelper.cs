/*
 * Opens web pages in the browser. OpenHelp probes the vendor site with an HTTP GET. If the probe
 * succeeds, it opens the customer support link from resources; otherwise it shows that link in a
 * QR code dialog owned by the given window.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;

using CtxLog;

using JalvaRex.Dialogs;
using JalvaRex.Properties;

namespace JalvaRex.Helpers
{
	public static class WebsiteHelper
	{
		public static void OpenLocal(string url)
		{
			ProcessHelper.OpenWebsite(url);
		}

		public static async Task OpenHelp(Window owner)
		{
			string urlVendorSite = "https://www.imaging-vendor.example/";
			string urlCustomerSupport = Resources.OnlineHelpHelper_Link;

			// Internet connection available
			if (await HasConnection(urlVendorSite).ConfigureAwait(true))
			{
				ProcessHelper.OpenWebsite(urlCustomerSupport);
				return;
			}

			QrCodeDialog.Show(owner,
					  urlCustomerSupport,
					  Resources.QrCodeDialog_HelpDescriptionText
			);
		}

		private static async Task<bool> HasConnection(string url)
		{
			try
			{
				// A new client per probe; no timeout is set, so the HttpClient default applies.
				using(HttpClient client = new HttpClient())
				{
					HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(true);

					Log.WriteLine(Log.Level.Trace, $"IsSuccessStatusCode: {response.IsSuccessStatusCode}");

					if (response.IsSuccessStatusCode == false)
					{
						Log.WriteLine(Log.Level.Warning, $"StatusCode: {response.StatusCode}");
					}

					return response.IsSuccessStatusCode;
				}
			}
			catch (Exception ex)
			{
				Log.LogException(ex);
				return false;
			}
		}
	}
}
