/*
 * The other half of EventHelpers: raises an event with its sender and arguments when it has
 * handlers.
 */
using System;

internal static partial class EventHelpers
{
    public static void Dispatch<TEventArgs>(EventHandler<TEventArgs> handler, object sender, TEventArgs args) where TEventArgs : EventArgs
    {
        if (handler != null)
            handler(sender, args);
    }
}
