/*
 * Builds an HTML page that shows a base64-encoded SVG QR code and writes it to a timestamped file
 * in the temp folder. The constructor writes the file at once, and CleanUp deletes it. Settings
 * values are read each time the page is built. When no progress dialog is shown, the page also
 * carries phone and cancel controls that post messages to a CefSharp host.
 */
using log4net;
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Dradario.Isupos.Client.Base.Modules.ExternalPayments.Swish
{
    public class TempFileHandler
    {
        public string Filename { get; private set; }

        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public TempFileHandler(string base64svg)
        {
            try
            {
                // The name is the temp path plus a timestamp down to hundredths of a second, so
                // two handlers created within the same hundredth get the same file.
                Filename = String.Format("{0}mf3-qR-{1:yyyyMMddHHmmss-ff}.html", Path.GetTempPath(), DateTime.Now);
                File.WriteAllText(Filename, fileContent(base64svg));
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, so the caller may get a handler whose
                // file was never written.
                log.Error(ex);
            }
        }

        /// <summary>
        /// File.Delete does nothing when the file is already gone; other failures are only logged.
        /// </summary>
        public void CleanUp()
        {
            try
            {
                File.Delete(Filename);
            }
            catch (Exception ex)
            {
                log.Error(ex);
            }
        }

        private string fileContent(string base64Svg)
        {
            bool embedQrCode = Settings.EmbedQrCodeInProgressDialog;
            bool showProgressDialog = Settings.ShowProgressDialog;
            int qrCodeSize = Settings.QrCodeSize;
            // Newlines become HTML line breaks so multi-line settings text shows as separate
            // lines; no other escaping is done.
            string qrCodeHeaderText = Settings.QrCodeHeaderText.Replace("\n", "<br />");
            string qrCodeFooterText = Settings.QrCodeFooterText.Replace("\n", "<br />");
            int qrCodeHeaderSize = embedQrCode ? 150 : Settings.QrCodeHeaderSize;
            int qrCodeFooterSize = embedQrCode ? 150 : Settings.QrCodeFooterSize;

            StringBuilder sb = new StringBuilder();
            sb.Append("<!DOCTYPE html><html><head>");
            sb.Append("<link rel='stylesheet' href='https://fonts.googleapis.com/icon?family=Material+Icons'>\r\n<style>\r\n" +
                "    body {font-family: 'Helvetica', 'Arial', sans-serif;} \r\n" +
                "    .container{position: absolute; top: 50%; left: 50%; -moz-transform: translateX(-50%) translateY(-50%); -webkit-transform: translateX(-50%) translateY(-50%); transform: translateX(-50%) translateY(-50%); text-align: center;}\r\n" +
                "    .cancel {position:fixed; top:0; right:0; margin-bottom: 1px; margin-right: 1px; display: flex; align-items: center; cursor: pointer;}\r\n" +
                "\t.phone {position:fixed; bottom:0; left:0; margin-bottom: 1px; margin-left: 10px; display: flex; align-items: center; cursor: pointer;} \r\n" +
                "</style>");
            sb.Append("</head><body><div class='container'>");
            // The header appears only for a standalone QR page and only when its text is not
            // blank.
            if (!embedQrCode && !String.IsNullOrWhiteSpace(qrCodeHeaderText))
            {
                sb.Append(string.Format("<p style='font-size: {0}px;'>{1}</p>",
                    qrCodeHeaderSize, qrCodeHeaderText));
            }
            // The image is square, so a QrCodeSize of 300 gives width 300 and height 300.
            sb.Append(String.Format("<img src='data:image/svg+xml;base64,{0}' width='{1}' height='{2}' border='0' alt='QR Code' />",
                base64Svg, qrCodeSize, qrCodeSize));
            if (!embedQrCode && !String.IsNullOrWhiteSpace(qrCodeFooterText))
            {
                sb.Append(string.Format("<p style='font-size: {0}px;'>{1}</p>",
                    qrCodeFooterSize, qrCodeFooterText));
            }
            sb.Append("</div>");
            // Without a progress dialog, the page supplies its own controls, which send "phone" or
            // "cancel" to the host through CefSharp.PostMessage.
            if (!showProgressDialog)
            {
                sb.Append("<div class='phone' onClick='CefSharp.PostMessage(\"phone\");'><a class='material-icons' style='font-size:80px;color:blue;'>" +
                    "contact_phone</a><a>&nbsp;&nbsp;Anv&auml;nd telefonnummer ist&auml;llet</a></div>");
                sb.Append("<div class='cancel' onClick='CefSharp.PostMessage(\"cancel\");'><a>Avbryt&nbsp;&nbsp;</a><a class='material-icons'" +
                    " style='font-size:80px;color:red;'>cancel</a></div>");
            }
            sb.Append("</body></html>");
            return sb.ToString();
        }
    }
}
