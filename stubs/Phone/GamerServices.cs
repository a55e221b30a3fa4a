// Plain stand-in for Microsoft.Xna.Framework.GamerServices (the phone's Guide, absent from MonoGame):
// message boxes and the keyboard input dialog are written to the console and answered on standard
// input. The game runs as the trial (unpaid) version.
using System;
using System.Threading.Tasks;
using Stubs;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        None,
        Error,
    }

    public static class Guide
    {
        public static bool IsTrialMode { get { return true; } }

        public static bool IsScreenSaverEnabled { get; set; }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, string[] buttons,
                                                       int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            return BeginShowMessageBox(title, text, buttons, focusButton, icon, callback, state);
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, string[] buttons, int focusButton,
                                                       MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            var prompt = "[" + title + "] " + text;
            for (int i = 0; i < buttons.Length; i++)
                prompt += Environment.NewLine + "  " + i + ": " + buttons[i];
            return Complete(Task.Run<object>(() =>
            {
                int button;
                var line = ConsoleHost.Ask(prompt);
                return line != null && int.TryParse(line.Trim(), out button) && button >= 0 && button < buttons.Length ? (object)button : null;
            }), callback, state);
        }

        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description,
                                                          string defaultText, AsyncCallback callback, object state)
        {
            var prompt = "[" + title + "] " + description + (string.IsNullOrEmpty(defaultText) ? "" : " (" + defaultText + ")");
            return Complete(Task.Run<object>(() => ConsoleHost.Ask(prompt)), callback, state);
        }

        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return (string)((Task<object>)result).Result;
        }

        /// <summary>
        /// The dialog's result carries the caller's state and completes, then calls back on the
        /// game's thread, once the console has answered.
        /// </summary>
        private static IAsyncResult Complete(Task<object> question, AsyncCallback callback, object state)
        {
            var result = new TaskCompletionSource<object>(state);
            question.ContinueWith(answer => PhoneHost.Answer(() =>
            {
                result.SetResult(answer.Result);
                if (callback != null) callback(result.Task);
            }));
            return result.Task;
        }
    }
}
