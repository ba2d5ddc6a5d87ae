// Stands in for CefSharp.WinForms' ChromiumWebBrowser (the embedded Chromium browser; not served
// on NuGet here and native-only). It loads the page at the URL (http, https or file) and keeps its
// source, showing the address as text instead of rendering the page.
using System;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control
    {
        private Task<string> source = Task.FromResult("");

        public string Address { get; private set; }

        public ChromiumWebBrowser(string address)
        {
            LoadUrl(address);
        }

        /// <summary>Starts loading the page; GetSourceAsync waits for it.</summary>
        public void LoadUrl(string url)
        {
            Address = url;
            Text = url;
            Invalidate();
            if (string.IsNullOrWhiteSpace(url))
            {
                source = Task.FromResult("");
                return;
            }
            source = Task.Run(() =>
            {
                try
                {
                    using (var client = new WebClient())
                        return client.DownloadString(url);
                }
                catch (Exception)
                {
                    return "";
                }
            });
        }

        /// <summary>The source of the page last loaded.</summary>
        public Task<string> GetSourceAsync() => source;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            TextRenderer.DrawText(e.Graphics, Text, Font, ClientRectangle, ForeColor, TextFormatFlags.WordBreak);
        }
    }
}

namespace CefSharp
{
    /// <summary>The browser namespace the callers import; nothing in it is called.</summary>
    public static class Cef
    {
    }
}
