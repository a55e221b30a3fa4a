// Plain stand-in for the Silverlight parts of System.Windows the code calls: MessageBox prints the
// message, and the dispatcher runs what it is given at once on the calling thread.
using System;
using Stubs;

namespace System.Windows
{
    public enum MessageBoxButton
    {
        OK,
    }

    public enum MessageBoxResult
    {
        OK,
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            ConsoleHost.Print("[message] " + messageBoxText);
            return MessageBoxResult.OK;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return Show(caption + ": " + messageBoxText);
        }
    }

    public class Deployment
    {
        private static readonly Deployment CurrentDeployment = new Deployment();

        private Deployment()
        {
            Dispatcher = new Threading.Dispatcher();
        }

        public static Deployment Current { get { return CurrentDeployment; } }

        public Threading.Dispatcher Dispatcher { get; private set; }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        public bool CheckAccess()
        {
            return true;
        }

        /// <summary>
        /// BeginInvoke runs the delegate at once on the calling thread here; the real dispatcher
        /// queues it for the UI thread and returns at once.
        /// </summary>
        public void BeginInvoke(Delegate method, params object[] args)
        {
            method.DynamicInvoke(args);
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs : EventArgs
    {
        public NavigationEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; private set; }
    }
}
