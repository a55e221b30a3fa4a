/*
 * Shows a scrollable list of help lines fetched as plain text over HTTP. The constructor lays out
 * a loading indicator and a fixed pool of MAX_ITEMS hidden text lines in a scroll panel, then
 * starts an asynchronous WebClient download. When the download completes, its handler splits the
 * text at newlines, fills and reveals the pool lines in order, and hides the indicator. On any
 * failure, ShowError puts the message into the first line instead. The back item closes the
 * screen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ProSpeed_Wavecraft.UI.Controls;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;

namespace ProSpeed_Wavecraft.Screens
{
    public class RedeemCodeHelpScreen : MenuBaseScreen
    {
        private readonly LoadingIndicator _loadingIndicator;
        private readonly XFrameScrollPanel _scrollPanel;
        /// <summary>
        /// Read once when the constructor builds the pool, and again to cap how many downloaded
        /// lines are shown; lines past this count are dropped.
        /// </summary>
        public static int MAX_ITEMS = 50;
        private readonly List<XFrameText> _items = new List<XFrameText>();

        public RedeemCodeHelpScreen()
            : base(Strings.REDEEM_CODES, true)
        {
            _scrollPanel = new XFrameScrollPanel
            {
                ScrollbarColor = Theme.FordergroundColor * 0.65f
            };
            Add(_scrollPanel, new XTextureLoadingParameters("UI//scrollbar", "ui//scrollbarcorner"));


            var scrollPanelPosition = (float) 188;

            //Loading
            _loadingIndicator = new LoadingIndicator(new Vector2(400, scrollPanelPosition))
            {
                Visible = true,
                Active = true
            };

            _scrollPanel.Add(_loadingIndicator);

            //items
            for (int i = 0; i < MAX_ITEMS; i++)
            {
                var item = new XFrameText(string.Empty, new Vector2(75, scrollPanelPosition))
                {
                    Rotation = Rotation,
                    Visible = false,
                    Alignment = XFrameAlignment.Left
                };
                
                _scrollPanel.Add(item, new XSpriteBatchTextLoadingParameters("UI//MiniFont"));

                _items.Add(item);

                scrollPanelPosition += 35;
            }

            scrollPanelPosition += 20;

            // A zero-width placeholder whose height gives the panel its scroll extent: after the
            // loop the position is 188 + 50 × 35 = 1938, plus 20 is 1958, so the height is 2021.
            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, (int) scrollPanelPosition + 63)));

            var client = new WebClient ();
            client.OpenReadCompleted += downloader_OpenReadCompleted;
            // Returns at once; the handler runs when the read finishes, fails or is cancelled, and
            // it is the only place the lines are filled.
            client.OpenReadAsync(new Uri("http://downloads.example/PSW/psw_redeem_help.txt"));

            OnSceneInitialized += RedeemCodeHelp_OnSceneInitialized;

            //Back
            var back = new MenuLineItem(Strings.BACK, -4) {Rotation = Rotation};
            back.OnSelected += back_OnSelected;
            Add(back, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(back);
        }

        private void back_OnSelected(AnimatedTextButton button)
        {
            Close();
        }

        private void RedeemCodeHelp_OnSceneInitialized(XScene scene)
        {
            _scrollPanel.ScrollHorizontal = false;


            // Takes the loading indicator and every pool line out of InitialProperties; these are
            // the controls whose Visible and Text the download handler changes later.
            InitialProperties.Remove(_loadingIndicator);

            foreach (var item in _items)
            {
                InitialProperties.Remove(item);
            }
        }

        private void downloader_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            // A cancelled read has no Error, so it falls to the else branch and shows an empty
            // message.
            if (!e.Cancelled && e.Error == null)
            {
                try
                {
                    var dataString = "";

                    using (TextReader reader = new StreamReader(e.Result))
                    {
                        dataString = reader.ReadToEnd();
                    }

                    // Each piece becomes one line: with 3 pieces only _items[0] to _items[2] are
                    // filled and the other 47 stay hidden.
                    var split = dataString.Split('\n');
                            
                    for (int x = 0; x < Math.Min(split.Length, MAX_ITEMS); x++)
                    {
                        _items[x].Text = split[x];
                        _items[x].Visible = true;
                    }

                    _loadingIndicator.Visible = false;
                    _loadingIndicator.Active = false;
                }
                catch (Exception ex)
                {
                    // A failure while reading or filling is written to the console in red and also
                    // shown on screen.
                    XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
                    ShowError(ex.Message);
                }
            }
            else
            {
                ShowError(e.Error != null ? e.Error.Message : string.Empty);
            }

            ((WebClient) sender).Dispose();
        }

        /// <summary>
        /// Reports a failure in the first pool line and stops the indicator; the rest of the pool
        /// stays as it was.
        /// </summary>
        private void ShowError(string message)
        {
            _items[0].Text = message;
            _items[0].Visible = true;
            _loadingIndicator.Visible = false;
            _loadingIndicator.Active = false;
        }
    }
}
