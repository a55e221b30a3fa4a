// Plain stand-in for the phone's launchers and choosers (Microsoft.Phone.Tasks): a launcher prints
// what the phone would have opened; a photo chooser asks on the console for an image path and
// completes with that file, or cancelled on an empty line or the end of input.
using System;
using System.IO;
using System.Threading.Tasks;
using Stubs;

namespace Microsoft.Phone.Tasks
{
    public enum TaskResult
    {
        None,
        OK,
        Cancel,
    }

    public class PhotoResult : EventArgs
    {
        public TaskResult TaskResult { get; internal set; }
        public Stream ChosenPhoto { get; internal set; }
    }

    public class WebBrowserTask
    {
        public Uri Uri { get; set; }

        public void Show()
        {
            ConsoleHost.Print("[web browser] " + Uri);
        }
    }

    public class MarketplaceDetailTask
    {
        public string ContentIdentifier { get; set; }

        public void Show()
        {
            ConsoleHost.Print("[marketplace] details of " + ContentIdentifier);
        }
    }

    public class MarketplaceReviewTask
    {
        public void Show()
        {
            ConsoleHost.Print("[marketplace] review of this game");
        }
    }

    public class EmailComposeTask
    {
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }

        public void Show()
        {
            ConsoleHost.Print("[e-mail] to " + To + ": " + Subject + Environment.NewLine + Body);
        }
    }

    public class PhotoChooserTask
    {
        public event EventHandler<PhotoResult> Completed;

        public void Show()
        {
            Task.Run(() =>
            {
                var path = ConsoleHost.Ask("[" + GetType().Name + "] path of the picture (empty to cancel):");
                var result = new PhotoResult { TaskResult = TaskResult.Cancel };
                if (!string.IsNullOrWhiteSpace(path) && File.Exists(path.Trim()))
                {
                    result.TaskResult = TaskResult.OK;
                    result.ChosenPhoto = File.OpenRead(path.Trim());
                }
                PhoneHost.Answer(() => { if (Completed != null) Completed(this, result); });
            });
        }
    }

    /// <summary>
    /// The handset's camera is not here: it takes the picture from a file, like the photo chooser.
    /// </summary>
    public class CameraCaptureTask : PhotoChooserTask
    {
    }
}
