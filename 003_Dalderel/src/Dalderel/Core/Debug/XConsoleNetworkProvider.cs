/*
 * Hooks the debug console's line event and makes a call to a remote WCF service over basic HTTP
 * for each new line. The line's contents are not passed; Add always receives the same two numbers.
 * The client is created once; if creation fails, the error is printed and no calls are made.
 */
using System;
using System.ServiceModel;

namespace Dalderel.Core.Debug
{
    public class XConsoleNetworkProvider
    {
        internal XConsoleNetworkProvider(XGame game)
        {
            // Subscribing before the client exists means the error line written in the catch below
            // reaches the handler while Client is still null, so that line is skipped.
            XConsole.GetConsoleInstance().OnLineAvailable += XConsoleNetworkProvider_OnLineAvailable;
            Game = game;
            try
            {
                Client = new XRemoteContractClient(new BasicHttpBinding(), new EndpointAddress(@"http://console-host.example:8001/DalderelRemoteConsole"));
            }
            catch (Exception ex)
            {
                XConsole.GetConsoleInstance().WriteLine("XConsoleNetworkProvider: " + ex.Message, Microsoft.Xna.Framework.Color.Red);
            }
        }

        public XRemoteContractClient Client { get; private set; }
        public XGame Game { get; private set; }

        void XConsoleNetworkProvider_OnLineAvailable(XConsoleLine line)
        {
            if(Client != null)
            {
                try
                {
                    Client.Add(1234, 6543);
                }
                catch (Exception)
                {
                    // Writing to the console here would raise this handler again, so the error is dropped.
                }
            }
        }
    }
}
