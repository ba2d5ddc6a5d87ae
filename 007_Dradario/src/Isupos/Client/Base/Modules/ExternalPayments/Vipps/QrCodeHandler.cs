/*
 * Builds QR-code HTML pages from the QR settings and writes each one to a timestamped file in the
 * temp folder. Every written path goes into a static queue under a lock. CleanUp, called when the
 * progress dialog closes, empties the queue and deletes the files, logging failures without
 * stopping.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using log4net;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Vipps
{
	public class QrCodeHandler
	{
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
		private static readonly Queue<string> files = new Queue<string>();

		private static readonly object DavyJonesLocker = new object();

		/// <summary>
		/// Dequeues one path at a time under the lock so deletion itself runs unlocked; files
		/// queued during the loop are also removed.
		/// </summary>
		internal static void CleanUp()
		{
			var filePath = DequeueFile();

			while (filePath != null)
			{
				try
				{
					File.Delete(filePath);
				}
				catch (Exception ex)
				{
					Log.Error(ex);
				}
				filePath = DequeueFile();
			}
		}

		private static string DequeueFile()
		{
			lock (DavyJonesLocker)
			{
				return files.Count > 0 ? files.Dequeue() : null;
			}
		}

		/// <summary>
		/// Returns the path even when the write fails, but only successfully written files are
		/// queued. It returns an empty string if the path itself can't be built.
		/// </summary>
		internal static string GetQrCodeHtml(string qrCodeUrl)
		{
			var filePath = "";
			try
			{
				// The timestamp has hundredth-second resolution, so two calls within the same
				// hundredth write the same file and queue its path twice.
				filePath = $"{Path.GetTempPath()}mf3-qV-{DateTime.Now:yyyyMMddHHmmss-ff}.html";
				File.WriteAllText(filePath, Html(qrCodeUrl));
				lock (DavyJonesLocker)
				{
					files.Enqueue(filePath);
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}

			return filePath;
		}

		/// <summary>
		/// Settings newlines become &lt;br /&gt; tags. Header and footer paragraphs are added only
		/// when non-blank, and the image is square: for example, size 200 gives width and height
		/// 200.
		/// </summary>
		private static string Html(string qrCodeUrl)
		{
			var size = Settings.QrCodeSize;
			var headerText = Settings.QrCodeHeaderText.Replace("\n", "<br />");
			var footerText = Settings.QrCodeFooterText.Replace("\n", "<br />");
			var headerSize = Settings.QrCodeHeaderSize;
			var footerSize = Settings.QrCodeFooterSize;

			var b = new StringBuilder();
			b.Append("<!DOCTYPE html><html><head>");
			b.Append(@"<link rel='stylesheet' href='https://fonts.googleapis.com/icon?family=Material+Icons'>
<style>
    body {font-family: 'Helvetica', 'Arial', sans-serif;} 
    .container{position: absolute; top: 50%; left: 50%; -moz-transform: translateX(-50%) translateY(-50%); -webkit-transform: translateX(-50%) translateY(-50%); transform: translateX(-50%) translateY(-50%); text-align: center;}
    .cancel {position:fixed; top:0; right:0; margin-bottom: 1px; margin-right: 1px; display: flex; align-items: center; cursor: pointer;}
	.phone {position:fixed; bottom:0; left:0; margin-bottom: 1px; margin-left: 10px; display: flex; align-items: center; cursor: pointer;} 
</style>");
			b.Append("</head><body><div class='container'>");

			if (!string.IsNullOrWhiteSpace(headerText))
			{
				b.Append($"<p style='font-size: {headerSize}px;'>{headerText}</p>");
			}
			b.Append($"<img src='{qrCodeUrl}' width='{size}' height='{size}' border='0' alt='QR Code' />");
			if (!string.IsNullOrWhiteSpace(footerText))
			{
				b.Append($"<p style='font-size: {footerSize}px;'>{footerText}</p>");
			}
			b.Append("</div>");

			// Without the progress dialog, the page itself offers phone and cancel links that post
			// "phone" or "cancel" to the hosting CefSharp browser.
			if (!Settings.ShowProgressDialog)
			{
				b.Append("<div class='phone' onClick='CefSharp.PostMessage(\"phone\");'><a class='material-icons' style='font-size:80px;color:blue;'>contact_phone</a><a>&nbsp;&nbsp;Bruk telefonnumre i stedet</a></div>");
				b.Append("<div class='cancel' onClick='CefSharp.PostMessage(\"cancel\");'><a>Avbryt&nbsp;&nbsp;</a><a class='material-icons' style='font-size:80px;color:red;'>cancel</a></div>");
			}

			b.Append("</body></html>");
			return b.ToString();
		}
	}
}
