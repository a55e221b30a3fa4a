using System;
using System.Windows;
using System.Windows.Navigation;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Pridavex.CoreSocial.API.Model;

namespace Pridavex.CoreSocial.API.WebBrowserExtensions
{
    /// <summary>
    /// Default <see cref='IWebBrowser'/> implementation for Windows Phone platforms.
    /// </summary>
    public sealed class WindowsWebBrowser : IWebBrowser
    {
        /// <summary>
        /// The actual web browser that is returned from the 'Object' member.
        /// </summary>
        private readonly WebBrowser _webBrowser;

        /// <summary>
        /// The URL that has been navigated to before.
        /// </summary>
        private string _requestUrl;

        /// <summary>
        /// Occurs when the web browser has finished loading a page.
        /// </summary>
        public event EventHandler<WebBrowserEventArgs> Navigated;

        /// <summary>
        /// Initializes a new instance of the <see cref="WindowsWebBrowser"/> class.
        /// </summary>
        /// <param name="webBrowserObject">The web browser object.</param>
        /// <exception cref="System.ArgumentNullException">
        /// webBrowserObject
        /// </exception>
        public WindowsWebBrowser(object webBrowserObject)
        {
            var webBrowser = webBrowserObject as WebBrowser;
            if (webBrowser == null) throw new ArgumentNullException("webBrowserObject");
            _webBrowser = webBrowser;
            _webBrowser.LoadCompleted += WebBrowserLoadCompleted;
        }

        /// <summary>
        /// Determines whether the specified web browser is valid.
        /// </summary>
        /// <param name="webBrowserObject">The web browser object.</param>
        /// <returns>
        ///    <c>true</c> if the specified web browser is valid; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsValid(object webBrowserObject)
        {
            return webBrowserObject != null && webBrowserObject is WebBrowser;
        }

        /// <summary>
        /// Called when the web browser has finished loading a page.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.Windows.Navigation.NavigationEventArgs"/> instance containing the event data.</param>
        private void WebBrowserLoadCompleted(object sender, NavigationEventArgs args)
        {
            EventHelpers.Dispatch(Navigated, this, new WebBrowserEventArgs(this, args.Uri, _requestUrl));
        }

        #region IWebBrowser Members

        /// <summary>
        /// Gets the underlying web browser object.
        /// </summary>
        /// <value>The web browser object.</value>
        public object Object
        {
            get { return _webBrowser; }
        }

        /// <summary>
        /// Navigates to the specified URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        public void NavigateTo(string url)
        {
            // in order to assure that all function calls are done on the dispatchersthread, invoking is forced
            if (Deployment.Current.Dispatcher.CheckAccess())
                NavigateTo(new Uri(url), EventArgs.Empty);
            else Deployment.Current.Dispatcher.BeginInvoke(new Action<Uri, EventArgs>(NavigateTo), new Uri(url), EventArgs.Empty);
        }

        /// <summary>
        /// Navigates to the specified URL.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <param name="args">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void NavigateTo(Uri uri, EventArgs args)
        {
            _requestUrl = uri.AbsoluteUri;
            _webBrowser.IsScriptEnabled = true;
            _webBrowser.IsEnabled = true;
            _webBrowser.Navigate(uri);
        }

        #endregion
    }
}
