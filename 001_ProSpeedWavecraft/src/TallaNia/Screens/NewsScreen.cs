/*
 * Shows a single news feed item: its title, local date and description, followed by up to
 * MAX_ITEMS lines of extra text downloaded from the item's link. The constructor pre-creates every
 * hidden line and sets the scroll height in advance, starts an asynchronous WebClient read when a
 * link exists, and marks the item as read. When the read completes, the handler splits the body on
 * newlines, reveals the matching lines, or shows an error in the first line, and then stops the
 * loading indicator. When the scene initializes, the indicator and the lines are removed from
 * InitialProperties and horizontal scrolling is turned off.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TallaNia.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Controls;
using TallaNia.UI.Controls;
using Dalderel.XFrame.Controls.Interactive;
using Dalderel.Input;
using Pridavex.CoreSocial.API.Model;
using Dalderel.LoadingParameters;
using System.Net;
using System.IO;
using Dalderel.Core.Debug;
using Dalderel.Core;

namespace TallaNia.Screens
{
    public class NewsScreen : MenuBaseScreen
    {
        /// <summary>
        /// Fixes how many text lines are created in the constructor, which is the cap on downloaded
        /// lines that can be shown.
        /// </summary>
        public static int MAX_ITEMS = 50;

        /// <summary>
        /// Shown and running only while a linked download is pending; it is turned off when the
        /// read completes, whatever the outcome.
        /// </summary>
        private readonly LoadingIndicator _loadingIndicator;
        private readonly XFrameScrollPanel _scrollPanel;
        /// <summary>
        /// Pre-created lines that the download handler fills by index.
        /// </summary>
        private readonly List<XFrameText> _items = new List<XFrameText>();

        public NewsScreen(NewsFeedItem newsFeedItem)
            : base(newsFeedItem.Title.ToUpper(), true)
        {
            _scrollPanel = new XFrameScrollPanel();
            _scrollPanel.ScrollbarColor = ProSpeed_Wavecraft.Game.Theme.FordergroundColor * 0.65f;
            Add(_scrollPanel, new XTextureLoadingParameters("UI/scrollbar", "ui/scrollbarcorner"));

            float y = 188;
            XFrameText text = new XFrameText(newsFeedItem.Title, new Vector2(400, y));
            text.Rotation = MenuBaseScreen.Rotation;
            text.Alignment = Dalderel.XFrame.Helper.XFrameAlignment.Center;
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI/SmallFont"));
            y += 45;

            text = new XFrameText(newsFeedItem.Date.ToLocalTime().ToString(), new Vector2(400, y));
            text.Color = Color.Gray;
            text.Rotation = MenuBaseScreen.Rotation;
            text.Alignment = Dalderel.XFrame.Helper.XFrameAlignment.Center;
            _scrollPanel.Add(text);
            y += 100;

            text = new XFrameText(newsFeedItem.Description, new Vector2(75, y));
            text.Rotation = MenuBaseScreen.Rotation;
            text.Alignment =Dalderel.XFrame.Helper.XFrameAlignment.Left;
            _scrollPanel.Add(text, new XSpriteBatchTextLoadingParameters("UI/SmallFont"));
            y += 75;

            _loadingIndicator = new LoadingIndicator(new Vector2(400, y));
            // With no link, the indicator stays hidden and no download starts, so only the title,
            // date and description appear.
            _loadingIndicator.Visible = newsFeedItem.LinkURL != null;
            _loadingIndicator.Active = newsFeedItem.LinkURL != null;

            _scrollPanel.Add(_loadingIndicator);

            // The first line shares y 408 with the indicator, and each line is 35 lower, so the
            // 50th sits at 2123. The loop ends with y at 2158, and the placeholder then reaches
            // 2158 + 20 + 63 = 2241.
            for (int i = 0; i < MAX_ITEMS; i++)
            {
                XFrameText miniText = new XFrameText("", new Vector2(75, y));
                miniText.Rotation = MenuBaseScreen.Rotation;
                miniText.Visible = false;
                miniText.Alignment = Dalderel.XFrame.Helper.XFrameAlignment.Left;
                _scrollPanel.Add(miniText, new XSpriteBatchTextLoadingParameters("UI/MiniFont"));
                _items.Add(miniText);
                y += 35;
            }
            y += 20;
            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, (int)y + 63)));


            if (newsFeedItem.LinkURL != null)
            {
                WebClient downloader = new WebClient();
                downloader.OpenReadCompleted += downloader_OpenReadCompleted;
                downloader.OpenReadAsync(new Uri(newsFeedItem.LinkURL));
            }

            this.OnSceneInitialized += NewsScreen_OnSceneInitialized;


            // Marks the item read as soon as the screen is built, then refreshes the live tile.
            Game.PridavexNewsFeedController.MarkAsRead(newsFeedItem);
            Game.UpdateLiveTile();

            MenuLineItem back = new MenuLineItem(Strings.BACK, -4);
            back.Rotation = MenuBaseScreen.Rotation;
            back.OnSelected += back_OnSelected;
            Add(back, new XSpriteBatchTextLoadingParameters("UI/smallfont"));
            AddMenuLineItem(back);

        }

        private void back_OnSelected(AnimatedTextButton button)
        {
            Close();
        }

        /// <summary>
        /// Fills the pre-made lines from the downloaded body, or shows the failure message in the
        /// first line; a cancelled read without an error shows nothing extra.
        /// </summary>
        void downloader_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            if (e.Error == null && !e.Cancelled)
            {
                try
                {
                    string source = "";
                    TextReader reader = new StreamReader(e.Result);
                    source = reader.ReadToEnd();
                    reader.Dispose();

                    // An empty body still gives one element, so the first line becomes visible but
                    // blank. A body of 80 lines shows only the first 50.
                    string[] items = source.Split('\n');

                    for (int i = 0; i < Math.Min(items.Length, MAX_ITEMS); i++)
                    {
                        _items[i].Text = items[i];
                        _items[i].Visible = true;
                    }
                }
                catch (Exception exception)
                {
                    XConsole.GetConsoleInstance().WriteLine(exception.Message, Color.Red);
                    _items[0].Text = exception.Message;
                    _items[0].Visible = true;
                }
            }
            else if (e.Error != null)
            {
                XConsole.GetConsoleInstance().WriteLine(e.Error.Message, Color.Red);
                _items[0].Text = e.Error.Message;
                _items[0].Visible = true;
            }

            _loadingIndicator.Visible = false;
            _loadingIndicator.Active = false;
        }

        /// <summary>
        /// Runs at scene initialization, after every control exists, to drop the indicator and each
        /// line from InitialProperties.
        /// </summary>
        private void NewsScreen_OnSceneInitialized(XScene scene)
        {
            this._scrollPanel.ScrollHorizontal = false;
            this.InitialProperties.Remove(_loadingIndicator);
            foreach (XFrameText item in _items)
            {
                this.InitialProperties.Remove(item);
            }
        }

    }
}
