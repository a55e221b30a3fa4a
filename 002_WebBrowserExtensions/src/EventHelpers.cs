/*
 * Holds one event invocation (handler, sender and arguments) together with an integer id, so it
 * can be raised later. The constructor sets every field through private setters, so the values
 * cannot change afterwards. Raise hands the stored handler, sender and args to
 * EventHelpers.Dispatch.
 */
using System;

internal static partial class EventHelpers
{
    private sealed class PendingEvent<TEventArgs> where TEventArgs : System.EventArgs
    {
        private int _id;
        private System.EventHandler<TEventArgs> _handler;
        private object _sender;
        private TEventArgs _args;

        /// <summary>
        /// No argument is checked here, so a null handler, sender or args is stored as given.
        /// </summary>
        public PendingEvent(int id, System.EventHandler<TEventArgs> handler, object sender, TEventArgs args)
        {
            SetId(id);
            SetHandler(handler);
            SetSender(sender);
            SetArgs(args);
        }
        public int GetId() { 
            return _id;
        }
        private void SetId(int value) { 
            _id = value;
        }
        public System.EventHandler<TEventArgs> GetHandler() { 
            return _handler;
        }
        private void SetHandler(System.EventHandler<TEventArgs> value) { 
            _handler = value;
        }
        public object GetSender() { 
            return _sender;
        }
        private void SetSender(object value) { 
            _sender = value;
        }
        public TEventArgs GetArgs() { 
            return _args;
        }
        private void SetArgs(TEventArgs value) { 
            _args = value;
        }
        /// <summary>
        /// The id is not passed to Dispatch. Only the handler, sender and args captured at
        /// construction are delivered.
        /// </summary>
        public void Raise() { 
            EventHelpers.Dispatch<TEventArgs>(GetHandler(), GetSender(), GetArgs());
        }
    }
}
