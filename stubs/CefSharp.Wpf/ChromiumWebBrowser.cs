// Stand-in of the CefSharp browser control (Chromium, not available here): it takes the page to
// show and the scripts to run, and renders nothing.
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public class ChromiumWebBrowser : Control
    {
        bool _isBrowserInitialized;

        public event DependencyPropertyChangedEventHandler IsBrowserInitializedChanged;

        public string Address { get; private set; }
        public List<string> Scripts { get; } = new List<string>();

        /// <summary>
        /// The browser is ready once it has a page.
        /// </summary>
        public bool IsBrowserInitialized
        {
            get => _isBrowserInitialized;
            private set
            {
                if (_isBrowserInitialized == value)
                    return;
                _isBrowserInitialized = value;
                IsBrowserInitializedChanged?.Invoke(this, new DependencyPropertyChangedEventArgs(IsEnabledProperty, !value, value));
            }
        }

        public void Load(string url)
        {
            Address = url;
            IsBrowserInitialized = true;
        }

        public void ExecuteScriptAsync(string script)
        {
            Scripts.Add(script);
        }
    }
}
