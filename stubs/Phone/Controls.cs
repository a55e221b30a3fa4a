// Plain stand-in for Microsoft.Phone.Controls: the page a Silverlight host derives from, and a
// WebBrowser control that renders nothing: Navigate completes at once and raises LoadCompleted.
using System;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage
    {
    }

    public class WebBrowser
    {
        public event EventHandler<NavigationEventArgs> LoadCompleted;

        public bool IsScriptEnabled { get; set; }
        public bool IsEnabled { get; set; }

        public void Navigate(Uri uri)
        {
            if (LoadCompleted != null) LoadCompleted(this, new NavigationEventArgs(uri));
        }
    }
}
