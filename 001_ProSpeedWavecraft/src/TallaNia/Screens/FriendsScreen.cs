/*
 * Shows one user's friends as a paged list of up to 20 rows, fetched through a user controller
 * from the social service. The constructor builds 20 hidden rows inside a scroll panel, plus Back,
 * Next and Previous menu lines; the first load starts when the scene is initialized. Each load
 * returns the whole friend array, and _controller_FriendsLoaded fills the rows from _startIndex
 * onward and enables Next and Previous by bounds. Next and Previous shift _startIndex by 20, hide
 * the rows, show the spinner and reload. A failed request or an empty list shows a message box
 * whose closing closes the screen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using TallaNia.UI.Controls;
using Pridavex.CoreSocial.API;
using Pridavex.CoreSocial.API.Model;
using Dalderel;
using Dalderel.Core;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Controls;
using Dalderel.XFrame.Core;

namespace TallaNia.Screens
{
    public class FriendsScreen : MenuBaseScreen
    {
        #region Constants and Fields

        /// <summary>
        /// Page size, and also the number of row controls built once in the constructor; every page
        /// reuses these same rows.
        /// </summary>
        public const int ITEMS_PER_PAGE = 20;
        private readonly IUserController _controller;
        private readonly List<ListItem> _listItems = new List<ListItem>();
        private readonly LoadingIndicator _loadingIndicator;
        private readonly XFrameScrollPanel _scrollPanel;
        private readonly MenuLineItem back;
        private readonly MenuLineItem next;
        private readonly MenuLineItem previous;
        /// <summary>
        /// Offset into the controller's full Friends array of the entry shown in the first row; it
        /// stays a multiple of 20 and never drops below 0.
        /// </summary>
        private int _startIndex;
        private User _user;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Title is the FRIENDS_OF string, a space, then the user's login in upper case passed
        /// through Tools.GetDrawableString with the default font.
        /// </summary>
        public FriendsScreen(User user) : base(Strings.FRIENDS_OF + " " +
                                               Tools.GetDrawableString(user.Login.ToUpper(),
                                                                       XGame.DefaultFont), true)
        {
            _user = user;
            Vector2 arrangeStart = new Vector2(0, 35);
            Vector2 arrangeEnd = new Vector2(800, -35);

            MenuTextureItem sclLogoItem = new MenuTextureItem(new Vector2(760, 30), new Vector2(0, 0))
            {
                InputActive = false,
                DrawOderIndex = 300
            };
            Add(sclLogoItem, new XTextureLoadingParameters("UI//pridavex_mini"));

            // The handlers are attached before any load starts, so the first FriendsLoaded or
            // RequestFailed event is received; Unload detaches them.
            _controller = ProSpeed_Wavecraft.Game.PridavexClient.CreateUserController();
            _controller.RequestFailed += _controller_RequestFailed;
            _controller.FriendsLoaded += _controller_FriendsLoaded;

            _scrollPanel = new XFrameScrollPanel
            {
                ScrollbarColor = Theme.FordergroundColor*0.65f
            };
            _scrollPanel.InputActive = false;
            Add(_scrollPanel, new XTextureLoadingParameters("UI//scrollbar", "ui//scrollbarcorner"));

            float vertPos = 153;
            _loadingIndicator = new LoadingIndicator(new Vector2(400, 240));
            Add(_loadingIndicator);

            // Lerp of (0,35) and (800,-35) at 0.5 is (400,0), so row i sits at (400, 153 + 50*i),
            // with alternating colours striping the list. Every row starts hidden and inert until
            // data fills it.
            for (int i = 0; i < ITEMS_PER_PAGE; i++)
            {
                var item = new ListItem(new Vector2(0, vertPos) + Vector2.Lerp(arrangeStart, arrangeEnd, 0.5f),
                                        new Vector2(820, 50), 85, 50, 50, _scrollPanel)
                {
                    Rotation = Rotation,
                    Tag = null,
                    DefaultColor = i%2 == 0 ? Theme.ListItemColor1 : Theme.ListItemColor2,
                    Visible = false,
                    InputActive = false
                };
                item.OnSelected += item_OnSelected;
                _scrollPanel.Add(item, new ListItemLoadingParameters("ui//listitem", "ui//minifont", "", "", ""));
                _listItems.Add(item);
                vertPos += 50;
            }

            // After 20 rows vertPos is 153 + 1000 = 1153; adding 20 gives 1173, so the placeholder
            // below is 1173 + 63 = 1236 tall and sets the panel's scrollable height past the last
            // row.
            vertPos += 20;

            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400, 0, 0, (int) vertPos + 63)));

            back = new MenuLineItem(Strings.BACK, -3) {Rotation = Rotation};
            back.OnSelected += back_OnSelected;
            Add(back, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(back);

            // Next and Previous start hidden, disabled and at half brightness;
            // _controller_FriendsLoaded decides whether they become active.
            next = new MenuLineItem(Strings.NEXT, -2)
            {
                Rotation = Rotation,
                DefaultColor = back.Color*0.5f,
                InputActive = false,
                Visible = false
            };
            next.OnSelected += next_OnSelected;
            next.OnTapped += next_OnTapped;
            Add(next, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(next);

            previous = new MenuLineItem(Strings.PREVIOUS, -1)
            {
                Rotation = Rotation,
                DefaultColor = back.DefaultColor*0.5f,
                InputActive = false,
                Visible = false
            };
            previous.OnSelected += previous_OnSelected;
            previous.OnTapped += previous_OnTapped;
            Add(previous, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(previous);

            OnSceneInitialized += FriendsScreen_OnSceneInitialized;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Tapping Previous dims and disables Next at once, before the selection handler runs, so
        /// Next cannot also be triggered while this page change is pending.
        /// </summary>
        private void previous_OnTapped(IXFrameInteractiveControl sender)
        {
            next.DefaultColor = back.DefaultColor*0.5f;
            next.InputActive = false;
        }

        /// <summary>
        /// Moves one page back: hides Next and every row, shows the spinner, then reloads the full
        /// list; _controller_FriendsLoaded takes the page slice again using the new _startIndex.
        /// </summary>
        private void previous_OnSelected(AnimatedTextButton button)
        {
            next.StartDisappearAnimation();

            foreach (var item in _listItems)
            {
                item.InputActive = false;
                item.StartDisappearAnimation();
            }

            _loadingIndicator.Visible = true;
            _loadingIndicator.Active = true;

            // Clamped at zero: 20 becomes 0, and 0 stays 0.
            _startIndex = Math.Max(0, _startIndex - ITEMS_PER_PAGE);

            _controller.LoadFriends();
        }

        private void next_OnTapped(IXFrameInteractiveControl sender)
        {
            previous.DefaultColor = back.DefaultColor*0.5f;
            previous.InputActive = false;
        }

        /// <summary>
        /// Moves one page forward in the same way; Next was only active when _startIndex + 20 lay
        /// inside the list that was loaded.
        /// </summary>
        private void next_OnSelected(AnimatedTextButton button)
        {
            previous.StartDisappearAnimation();

            foreach (var item in _listItems)
            {
                item.InputActive = false;
                item.StartDisappearAnimation();
            }

            _loadingIndicator.Visible = true;
            _loadingIndicator.Active = true;
            _startIndex += ITEMS_PER_PAGE;
            _controller.LoadFriends();
        }

        private void back_OnSelected(AnimatedTextButton button)
        {
            Close();
        }

        /// <summary>
        /// Detaches the controller events so responses arriving after unload no longer run this
        /// screen's handlers.
        /// </summary>
        public override void Unload()
        {
            if (_controller != null)
            {
                _controller.RequestFailed -= _controller_RequestFailed;
                _controller.FriendsLoaded -= _controller_FriendsLoaded;
            }

            base.Unload();
        }

        /// <summary>
        /// Opens a PlayerScreen through the loading screen, passing the User that
        /// _controller_FriendsLoaded stored in the row's Tag.
        /// </summary>
        private void item_OnSelected(AnimatedTextureButton item)
        {
            XLoadingScreen.Load(Game, false, new[] {new InstanceParameters() {Type = typeof (PlayerScreen), Parameters = new object[] { (item as ListItem).Tag as User }}});
        }

        /// <summary>
        /// Drops the rows, spinner, Next and Previous from the base screen's InitialProperties,
        /// since this class sets their visibility and input itself, then starts the first load.
        /// </summary>
        private void FriendsScreen_OnSceneInitialized(XScene scene)
        {
            _scrollPanel.ScrollHorizontal = false;

            foreach (var item in _listItems)
                if (InitialProperties.ContainsKey(item))
                    InitialProperties.Remove(item);

            if (InitialProperties.ContainsKey(_loadingIndicator))
                InitialProperties.Remove(_loadingIndicator);

            if (InitialProperties.ContainsKey(next))
                InitialProperties.Remove(next);

            if (InitialProperties.ContainsKey(previous))
                InitialProperties.Remove(previous);

            _controller.LoadFriends();
        }

        /// <summary>
        /// Fills the current page from the full Friends array. With 45 friends and _startIndex 20,
        /// Next is active because 40 &lt; 45 and Previous because 20 &gt; 0, and rows 0..19 show
        /// #21 to #40. On the following page (_startIndex 40), Next is off because 60 &lt; 45
        /// fails, and only rows 0..4 are filled, with #41 to #45.
        /// </summary>
        private void _controller_FriendsLoaded(object sender, RequestControllerEventArgs<IUserController> e)
        {
            _scrollPanel.InputActive = true;
            _scrollPanel.ScrollOffset = Vector2.Zero;

            _loadingIndicator.Visible = false;
            _loadingIndicator.Active = false;

            next.Visible = true;
            next.InputActive = _startIndex + ITEMS_PER_PAGE < e.Controller.Friends.Length;
            next.DefaultColor = next.InputActive ? back.Color : back.Color*0.5f;

            previous.Visible = true;
            previous.InputActive = _startIndex > 0;
            previous.DefaultColor = previous.InputActive ? back.Color : back.Color*0.5f;

            next.StartAppearAnimation();
            previous.StartAppearAnimation();

            for (int i = 0; i < _listItems.Count; i++)
            {
                // Rows past the end of the array are skipped, so they are not re-shown or
                // re-enabled.
                if (i + _startIndex < _controller.Friends.Length)
                {
                    var friend = _controller.Friends[i + _startIndex];
                    _listItems[i].LeftText = "#" + (i + _startIndex + 1) + "      " +
                                             Tools.GetDrawableString(friend.Login, _listItems[i].Font);
                    // A null LastActivity is shown as a dash.
                    _listItems[i].RightText = friend.LastActivity == null ? "-" : friend.LastActivity.TimeAgo;
                    Texture2D tex = null;
                    // When no flag asset matches the nationality, Content.Load throws; the row
                    // then gets the transparent texture instead of aborting the page fill.
                    try
                    {
                        tex = Content.Load<Texture2D>("UI//Flags//" + friend.Nationality);
                    }
                    catch (Exception)
                    {
                        tex = Game.TransparentTexture;
                    }
                    _listItems[i].IconTexture = tex;
                    _listItems[i].Tag = (friend);
                    _listItems[i].TextColor = Color.White;
                    _listItems[i].Visible = true;
                    _listItems[i].InputActive = true;
                    _listItems[i].StartAppearAnimation();
                }
            }

            // An empty list shows a message box, and its callback ErrorMessageCloses closes the
            // screen.
            if (_controller.Friends.Length == 0)
            {
                Guide.BeginShowMessageBox(PlayerIndex.One, "No entries",
                                          "Sorry, there are currently no entries here, please try again later!",
                                          new[] {"ok"}, 0, MessageBoxIcon.None, ErrorMessageCloses, null);
            }
        }

        /// <summary>
        /// Any failed request shows an error box, and ErrorMessageCloses closes the screen once the
        /// box is dismissed.
        /// </summary>
        private void _controller_RequestFailed(object sender, RequestControllerEventArgs<IRequestController> e)
        {
            Guide.BeginShowMessageBox(PlayerIndex.One, "Ooops!",
                                      "Sorry, there was an unexpected error while contacting the server. Please try again later!",
                                      new[] {"ok"}, 0, MessageBoxIcon.Error, ErrorMessageCloses, null);

        }

        private void ErrorMessageCloses(IAsyncResult result)
        {
            Close();
        }

        #endregion
    }
}
