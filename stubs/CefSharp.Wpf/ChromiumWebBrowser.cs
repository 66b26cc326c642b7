// Stand-in for CefSharp.Wpf (a browser engine, not rebuilt here): ChromiumWebBrowser with Address,
// hosting WPF's own WebBrowser on that address.
using System;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : ContentControl
    {
        private readonly WebBrowser browser = new WebBrowser();

        public ChromiumWebBrowser() => Content = browser;

        public string Address
        {
            get => browser.Source?.ToString();
            set => browser.Source = new Uri(value);
        }
    }
}
