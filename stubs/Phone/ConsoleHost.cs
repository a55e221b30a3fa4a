// Plain stand-in for the phone's system dialogs: what the phone showed on its screen is written to
// the console, and the answer is one line read from standard input (end of input cancels).
using System;

namespace Stubs
{
    internal static class ConsoleHost
    {
        private static readonly object ConsoleLock = new object();

        /// <summary>
        /// Prints the prompt and returns the line typed, or null at the end of the input.
        /// </summary>
        internal static string Ask(string prompt)
        {
            lock (ConsoleLock)
            {
                Console.WriteLine(prompt);
                return Console.In.ReadLine();
            }
        }

        internal static void Print(string text)
        {
            lock (ConsoleLock)
                Console.WriteLine(text);
        }
    }
}
