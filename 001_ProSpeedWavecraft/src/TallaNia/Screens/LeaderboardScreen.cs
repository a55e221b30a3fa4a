/*
 * Shows one page of online leaderboard scores and lets the player page forward, page back, or jump
 * to the page around their own entry. Construct creates a scores controller and requests the first
 * page right away. It also builds a fixed pool of hidden rows inside a scroll panel, plus Back,
 * Next, Previous and You buttons. Tapping a paging button dims the others; selecting it hides the
 * rows, shows the loading indicator and asks the controller for another range. The controller's
 * ScoresLoaded event refills the rows and re-enables the buttons. RequestFailed, or a result with
 * no scores, shows a message box whose closing also closes the screen.
 */
#region Using Guidelines

using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Dalderel;
using Dalderel.Core;
using Dalderel.Core.Interfaces;
using Dalderel.LoadingParameters;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Controls;
using TallaNia.UI.Controls;
using Pridavex.CoreSocial.API.Model;
using Pridavex.CoreSocial.API;

#endregion

namespace TallaNia.Screens
{
    public class LeaderboardScreen : MenuBaseScreen
    {
        #region Constants

        /// <summary>
        /// Page size. It is both the number of scores requested per load and the number of rows
        /// created up front, so any scores in a result past this count get no row.
        /// </summary>
        public const int ITEMS_PER_PAGE = 20;

        #endregion

        #region Fields

        /// <summary>
        /// The three scopes are read only when customSearchList is true. The parameterless and
        /// mode-only constructors leave them unset, and loads then use the controller's
        /// GlobalSearchList instead.
        /// </summary>
        readonly ScoreSearchListCountryScope _countryScope;
        readonly ScoreSearchListSocialScope _socialScope;
        readonly ScoreSearchListTimeScope _timeScope;
        readonly bool customSearchList;

        /// <summary>
        /// Fixed pool of ITEMS_PER_PAGE rows that is reused for every page; rows are refilled in
        /// place, never added or removed after Construct.
        /// </summary>
        readonly List<ListItem> _listItems = new List<ListItem>();
        /// <summary>
        /// -1 marks "no mode". Any negative value selects the LoadScores overloads without a mode
        /// argument; zero or more is passed to the controller as the extra argument.
        /// </summary>
        readonly int _mode = -1;

        IScoresController _controller;
        LoadingIndicator _loadingIndicator;
        XFrameScrollPanel _scrollPanel;

        MenuLineItem back;
        MenuLineItem next;
        MenuLineItem previous;
        MenuLineItem you;

        #endregion

        #region Constructor

        public LeaderboardScreen(ScoreSearchListCountryScope countryScope, ScoreSearchListTimeScope timeScope, ScoreSearchListSocialScope socialScope)
            : base(Strings.LEADERBOARDS, true)
        {
            _countryScope = countryScope;
            _timeScope = timeScope;
            _socialScope = socialScope;
            customSearchList = true;
            Construct();
        }

        public LeaderboardScreen() : base(Strings.LEADERBOARDS, true)
        {
            Construct();
        }

        public LeaderboardScreen(ScoreSearchListCountryScope countryScope, ScoreSearchListTimeScope timeScope, ScoreSearchListSocialScope socialScope, int mode)
            : base(Strings.LEADERBOARDS, true)
        {
            _countryScope = countryScope;
            _timeScope = timeScope;
            _socialScope = socialScope;
            _mode = mode;
            customSearchList = true;
            Construct();
        }

        public LeaderboardScreen(int mode)
            : base(Strings.LEADERBOARDS, true)
        {
            _mode = mode;
            Construct();
        }

        /// <summary>
        /// Shared by all four constructors and called last in each, because it reads
        /// customSearchList and _mode to choose which list and LoadScores overload to use for the
        /// first request.
        /// </summary>
        void Construct()
        {
            // The midpoint of start and end is (400, 0), so every row is placed at x = 400 with
            // only its y taken from posy.
            Vector2 start = new Vector2(000, 35);
            Vector2 end = new Vector2(800, -35);

            var pridavexImage = new MenuTextureItem(new Vector2(760, 30), new Vector2(0, 0)) { InputActive = false, DrawOderIndex = 300 };
            Add(pridavexImage, new XTextureLoadingParameters("UI//pridavex_mini"));

            // Handlers are attached before the first LoadScores call so the result or failure of
            // that request reaches this screen; Unload detaches them again.
            _controller = Game.PridavexClient.CreateScoresController();
            _controller.RequestFailed += controller_RequestFailed;
            _controller.ScoresLoaded += controller_ScoresLoaded;
            
            ScoreSearchList list;
            if (customSearchList)
            {
                list = _controller.CreateScoreSearchList(_timeScope, _countryScope, _socialScope);
            }
            else
            {
                list = _controller.GlobalSearchList;
            }
            
            if (_mode < 0)
            {
                // The first request always covers Range(0, ITEMS_PER_PAGE), the top 20 entries of
                // the chosen list.
                _controller.LoadScores(list, new Range(0, ITEMS_PER_PAGE));
            }
            else
            {
                _controller.LoadScores(list, new Range(0, ITEMS_PER_PAGE), _mode);
            }

            _scrollPanel = new XFrameScrollPanel { ScrollbarColor = Game.Theme.FordergroundColor * 0.65f };
            _scrollPanel.InputActive = false;
            Add(_scrollPanel, new XTextureLoadingParameters("UI//scrollbar", "ui//scrollbarcorner"));

            // Rows start at y = 153 and step by 50, so the 20 rows sit at 153, 203, and so on up
            // to 1103.
            float posy = 153;

            _loadingIndicator = new LoadingIndicator(new Vector2(400, 240));
            Add(_loadingIndicator);

            for (int i = 0; i < ITEMS_PER_PAGE; i++)
            {
                // Rows start invisible and without input and get no Tag; controller_ScoresLoaded
                // fills, shows and enables them once scores arrive.
                var item = new ListItem(new Vector2(0, posy) + Vector2.Lerp(start, end, 0.5f),
                    new Vector2(820, 50), 85, 50, 50,
                    _scrollPanel) { Rotation = Rotation, Tag = null, DefaultColor = i % 2 == 0 ? Game.Theme.ListItemColor1 : Game.Theme.ListItemColor2, Visible = false, InputActive = false};
                item.OnSelected += item_OnSelected;
                _scrollPanel.Add(item, new ListItemLoadingParameters("ui//listitem", "ui//minifont", "", "", ""));
                _listItems.Add(item);
                posy += 50;
            }
            
            posy += 20;

            // After the loop posy is 153 + 20 * 50 = 1153; the extra 20 makes it 1173, and the
            // placeholder is 1173 + 63 = 1236 high, which sets the scrollable height of the panel.
            _scrollPanel.Add(new XFramePlaceHolder(new Rectangle(400,0,0,(int)posy+63)));

            back = new MenuLineItem(Strings.BACK, -4) {Rotation = Rotation};
            back.OnSelected += back_OnSelected;
            Add(back, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(back);

            // Next, Previous and You start hidden, without input and at half brightness; they
            // become usable only after the first ScoresLoaded.
            next = new MenuLineItem(Strings.NEXT, -3) {Rotation = Rotation, DefaultColor = back.Color * 0.5f, InputActive = false, Visible = false};
            next.OnSelected += next_OnSelected;
            next.OnTapped += next_OnTapped;
            Add(next, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(next);

            previous = new MenuLineItem(Strings.PREVIOUS, -2) {Rotation = Rotation, DefaultColor = back.DefaultColor * 0.5f, InputActive = false, Visible = false};
            previous.OnSelected += previous_OnSelected;
            previous.OnTapped += previous_OnTapped;
            Add(previous, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(previous);

            you = new MenuLineItem(Strings.YOU, -1) {Rotation = Rotation, DefaultColor = back.DefaultColor * 0.5f, InputActive = false, Visible = false};
            you.OnSelected += you_OnSelected;
            you.OnTapped += you_OnTapped;
            Add(you, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
            AddMenuLineItem(you);

            // Handled after the scene is initialized so the rows, indicator and paging buttons can
            // be removed from InitialProperties.
            OnSceneInitialized += LeaderboardScreen_OnSceneInitialized;
        }

        /// <summary>
        /// Runs on tap, before the selection animation finishes. It dims and disables Next and
        /// Previous so a second paging request cannot start while this one is pending.
        /// </summary>
        void you_OnTapped(IXFrameInteractiveControl sender)
        {
            next.DefaultColor = back.DefaultColor * 0.5f;
            next.InputActive = false;
            previous.DefaultColor = back.DefaultColor * 0.5f;
            previous.InputActive = false;
        }

        /// <summary>
        /// Hides the other paging buttons and all rows, and blocks row input, while the page around
        /// the signed-in user is loaded. The search list is rebuilt with the same scopes as in
        /// Construct, so this page comes from the same leaderboard as the first.
        /// </summary>
        void you_OnSelected(AnimatedTextButton button)
        {
            next.StartDisappearAnimation();
            previous.StartDisappearAnimation();
            foreach (var listItem in _listItems)
            {
                listItem.InputActive = false;
                listItem.StartDisappearAnimation();
            }
            
            _loadingIndicator.Visible = true;
            _loadingIndicator.Active = true;

            ScoreSearchList list;
            if (customSearchList)
            {
                list = _controller.CreateScoreSearchList(_timeScope, _countryScope, _socialScope);
            }
            else
            {
                list = _controller.GlobalSearchList;
            }
            
            if (_mode < 0)
            {
                // This overload passes the session user and the page size instead of a Range;
                // ScoresLoaded treats its result the same way as any other page.
                _controller.LoadScores(list, Game.PridavexClient.Session.User, ITEMS_PER_PAGE);
            }
            else
            {
                _controller.LoadScores(list, Game.PridavexClient.Session.User, ITEMS_PER_PAGE, _mode);
            }

        }

        /// <summary>
        /// Same locking as you_OnTapped, applied to Next and You.
        /// </summary>
        void previous_OnTapped(IXFrameInteractiveControl sender)
        {
            next.DefaultColor = back.DefaultColor * 0.5f;
            next.InputActive = false;
            you.DefaultColor = back.DefaultColor * 0.5f;
            you.InputActive = false;
        }

        void previous_OnSelected(AnimatedTextButton button)
        {
            next.StartDisappearAnimation();
            you.StartDisappearAnimation();
            foreach (var listItem in _listItems)
            {
                listItem.InputActive = false;
                listItem.StartDisappearAnimation();
            }

            _loadingIndicator.Visible = true;
            _loadingIndicator.Active = true;
            
            // A new request is sent only when the controller reports an earlier range.
            if (_controller.HasPreviousRange)
            {
                _controller.LoadPreviousRange();
            }
        }

        /// <summary>
        /// Same locking as you_OnTapped, applied to Previous and You.
        /// </summary>
        void next_OnTapped(IXFrameInteractiveControl sender)
        {
            previous.DefaultColor = back.DefaultColor * 0.5f;
            previous.InputActive = false;
            you.DefaultColor = back.DefaultColor * 0.5f;
            you.InputActive = false;
        }
        
        void next_OnSelected(AnimatedTextButton button)
        {
            previous.StartDisappearAnimation();
            you.StartDisappearAnimation();
            foreach (var listItem in _listItems)
            {
                listItem.InputActive = false;
                listItem.StartDisappearAnimation();
            }

            _loadingIndicator.Visible = true;
            _loadingIndicator.Active = true;

            // A new request is sent only when the controller reports a following range.
            if (_controller.HasNextRange)
            {
                _controller.LoadNextRange();
            }
        }

        void back_OnSelected(AnimatedTextButton button)
        {
            Close();
        }

        #endregion

        #region Scene Management

        /// <summary>
        /// Detaching from the controller means its later responses no longer invoke this screen's
        /// handlers after it has been unloaded.
        /// </summary>
        public override void Unload()
        {
            if (_controller != null)
            {
                _controller.RequestFailed -= controller_RequestFailed;
                _controller.ScoresLoaded -= controller_ScoresLoaded;
            }

            base.Unload();
        }

        /// <summary>
        /// Tag holds the User that controller_ScoresLoaded stored for this row. The player screen
        /// is opened through the loading screen with that user as its only parameter.
        /// </summary>
        void item_OnSelected(AnimatedTextureButton item)
        {
            XLoadingScreen.Load(Game, false, new InstanceParameters{Type = typeof(PlayerScreen), Parameters = new object[]{(item as ListItem).Tag as User}});
        }


        /// <summary>
        /// The rows, the loading indicator and the paging buttons are taken out of the base
        /// screen's InitialProperties. Their visibility, input and colour are then driven only by
        /// the load handlers in this class.
        /// </summary>
        void LeaderboardScreen_OnSceneInitialized(XScene scene)
        {
            _scrollPanel.ScrollHorizontal = false;

            foreach (var listItem in _listItems)
            {
                if (InitialProperties.ContainsKey(listItem))
                {
                    InitialProperties.Remove(listItem);
                }
            }

            if (InitialProperties.ContainsKey(_loadingIndicator))
            {
                InitialProperties.Remove(_loadingIndicator);
            }

            if (InitialProperties.ContainsKey(next))
            {
                InitialProperties.Remove(next);
            }

            if (InitialProperties.ContainsKey(previous))
            {
                InitialProperties.Remove(previous);
            }

            if (InitialProperties.ContainsKey(you))
            {
                InitialProperties.Remove(you);
            }
        }

        #endregion

        #region Events

        void controller_ScoresLoaded(object sender, RequestControllerEventArgs<IScoresController> e)
        {
            // The scroll offset goes back to zero so each new page is shown from its top row.
            _scrollPanel.InputActive = true;
            _scrollPanel.ScrollOffset = Vector2.Zero;

            _loadingIndicator.Visible = false;
            _loadingIndicator.Active = false;

            // You is always enabled after a load. Next and Previous are enabled only when the
            // controller reports a range in that direction; otherwise they are shown at half
            // brightness and take no input.
            you.Visible = true;
            you.InputActive = true;
            you.DefaultColor = back.Color;

            next.Visible = true;
            next.InputActive = _controller.HasNextRange;
            next.DefaultColor = _controller.HasNextRange ? back.Color : back.Color * 0.5f;
            
            previous.Visible = true;
            previous.InputActive = _controller.HasPreviousRange;
            previous.DefaultColor = _controller.HasPreviousRange ? back.Color : back.Color * 0.5f;
            
            next.StartAppearAnimation();
            previous.StartAppearAnimation();
            you.StartAppearAnimation();

            // Scores are written into rows by index. When a result holds more scores than there
            // are rows, the extra scores are skipped by the i < _listItems.Count check.
            for (int i = 0; i < _controller.Scores.Length; i++)
            {
                var score = _controller.Scores[i];
                if (i < _listItems.Count)
                {
                    // The left text is the rank followed by the login as returned by
                    // Tools.GetDrawableString for the row's font. The right text is the result as
                    // a TimeSpan formatted with Constants.TimeFormatter.
                    _listItems[i].LeftText = "#" + score.Rank + "      " + Tools.GetDrawableString(score.User.Login, _listItems[i].Font);
                    _listItems[i].RightText = score.ResultAsTimeSpan.ToString(Constants.TimeFormatter);

                    Texture2D flag = null;
                    try
                    {
                        // Flag textures are looked up by the user's Nationality value. Any
                        // exception during the load, such as a missing asset, falls back to
                        // Game.TransparentTexture, so the row is shown with no visible flag
                        // instead of failing.
                        flag = Content.Load<Texture2D>("UI//Flags//" + score.User.Nationality);
                    }
                    catch (Exception)
                    {
                        flag = Game.TransparentTexture;
                    }
                    _listItems[i].IconTexture = flag;
                    _listItems[i].Tag = score.User;
                    _listItems[i].TextColor = score.User.OwnsCurrentSession ? Color.LimeGreen : Color.White;
                    _listItems[i].DefaultColor = i % 2 == 0 ? Game.Theme.ListItemColor1 : Game.Theme.ListItemColor2;
                    // The alternating colour is set first and then replaced when the row belongs
                    // to the signed-in user. That user's row gets lime green text on a 75 percent
                    // lime background.
                    _listItems[i].DefaultColor = score.User.OwnsCurrentSession ? Color.LimeGreen * 0.75f : _listItems[i].DefaultColor;
                    _listItems[i].Visible = true;
                    _listItems[i].InputActive = true;
                    _listItems[i].StartAppearAnimation();
                }
            }

            // An empty result shows a message box; ErrorMessageCloses then closes the whole
            // screen.
            if (_controller.Scores.Length == 0)
            {
                Guide.BeginShowMessageBox(PlayerIndex.One, "No entries", "Sorry, there are currently no entries here, please try again later!", new[] { "ok" }, 0, MessageBoxIcon.None, ErrorMessageCloses, null);
            }
        }

        void controller_RequestFailed(object sender, RequestControllerEventArgs<IRequestController> e)
        {
            // Any failed request is reported the same way and likewise ends by closing the screen
            // through ErrorMessageCloses.
            Guide.BeginShowMessageBox(PlayerIndex.One, "Ooops!", "Sorry, there was an unexpected error while contacting the server. Please try again later!", new[] { "ok" }, 0, MessageBoxIcon.Error, ErrorMessageCloses, null);
        }

        /// <summary>
        /// Message box callback shared by the empty-result and error boxes; the result is ignored
        /// and the screen always closes.
        /// </summary>
        void ErrorMessageCloses(IAsyncResult result)
        {
            Close();
        }

        #endregion 
    }
}
