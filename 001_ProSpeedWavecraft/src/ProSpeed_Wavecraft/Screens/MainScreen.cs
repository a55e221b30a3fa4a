/*
 * Builds and runs the game's main menu: a three-page swipeable panel (settings is page 0, extras
 * is page 1, play is page 2) and three line-item labels that jump between pages and highlight the
 * current one. Most items open another screen through XLoadingScreen.Load, while three extras
 * tiles and the rate tile open phone marketplace tasks instead. The constructor subscribes to the
 * shared online session, session controller and news feed events, and Unload removes those same
 * three handlers. Each time the screen is enabled or uncovered it starts authentication and news
 * loading when they are not already running and refreshes the credits and XP text. Once a user is
 * signed in, it shows the login name and downloads the avatar image into a texture.
 */
using System;
using System.Net;
using System.Xml.Serialization;
using Microsoft.Phone.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Pridavex.CoreSocial.API;
using Pridavex.CoreSocial.API.Model;
using ProSpeed_Wavecraft;
using ProSpeed_Wavecraft.Elements;
using ProSpeed_Wavecraft.Screens;
using ProSpeed_Wavecraft.Screens.test;
using ProSpeed_Wavecraft.UI.Controls;
using ProSpeed_Wavecraft.UI.Theme;
using Dalderel.Core;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.Input;
using Dalderel.LoadingParameters;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Container;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Helper;

namespace ProSpeed_Wavecraft.Screens
{
    /// <summary>
    /// Main menu screen. The page order of _tabbedPanel is fixed by the order of the Add calls in
    /// the constructor, and main_OnTapped, extras_OnTapped, settings_OnTapped, HandleInput and
    /// Tracker_OnFlipEnded all hard-code those page numbers (0, 1 and 2).
    /// </summary>
    public class MainScreen : MenuBaseScreen
    {
        readonly MenuItem _audio;
        readonly MenuTextureItem _avatar;
        /// <summary>
        /// Frame drawn over the avatar. It uses the same position as _avatar, is slightly larger
        /// (91 versus 80), takes no input and has DrawOderIndex 1, so taps reach the avatar
        /// underneath.
        /// </summary>
        readonly MenuTextureItem _avatarFrame;
        readonly MenuItem _common;
        readonly MenuLineItem _extras;
        readonly MenuItem _leaderboard;
        /// <summary>
        /// Only assigned when Game.DEV_MODE is set; otherwise it stays null.
        /// </summary>
        readonly MenuItem developer;
        readonly MenuLineItem _main;
        /// <summary>
        /// Icon that stays hidden and inactive until the first news feed result arrives; see
        /// PridavexNewsFeedController_NewsLoaded.
        /// </summary>
        readonly MenuTextureItem _messages;
        readonly MenuItem _play;
        readonly AnimatedTextButton _player;
        readonly MenuLineItem _settings;
        readonly XFrameTabbedPanel _tabbedPanel;
        readonly MenuItem _video;
        readonly DoubleText _xpcredits;

        /// <summary>
        /// Current avatar download, if any. StartDownloadingAvatar replaces it and cancels the
        /// previous one while it is still busy, so at most one download is running.
        /// </summary>
        WebClient _avatarDownloader;

        public MainScreen() : base("PROSPEED:WAVECRAFT",true)
        {
            // initialPosition and xEnd define a slanted line from (0,275) to (800,205). Items are
            // placed by Lerp along it plus a vertical offset. For example, the avatar at t=0.08
            // with offset 85 lands at (64, 354.4).
            Vector2 initialPosition = new Vector2(0f, 275f);
            Vector2 xEnd = new Vector2(800f, 205f);

            // These three handlers are attached to long-lived objects on Game. Unload detaches
            // exactly these three; without that they would keep firing into this screen after it
            // is gone.
            Game.PridavexSessionController.RequestFailed += PridavexSessionController_RequestFailed;
            Game.PridavexClient.Session.Authenticated += Session_Authenticated;
            Game.PridavexNewsFeedController.NewsLoaded += PridavexNewsFeedController_NewsLoaded;

            //Preload all boats
            foreach (var boat in Constants.GetAllBoats())
            {
                // Queues the model of every boat and only the currently selected skin
                // (SkinNames[SkinIndex]) for loading along with the screen, so the other skins are
                // not preloaded here.
                AddPreLoadingParameters(new PreLoadLoadingParameters(boat.ModelName));
                AddPreLoadingParameters(new PreLoadLoadingParameters(boat.SkinNames[boat.SkinIndex]));
            }

            //////////////////////////////////////////////////////////////////////////
            //Tabbed panel
            _tabbedPanel = new XFrameTabbedPanel(2);
            {
                //Play tab
                var play = new RotatedTab(800, 480);
                _play = new MenuItem(Strings.PLAY, new Vector2(400f, 180), 1.0f) {Rotation = Rotation, SFX = MenuSound02, Blink = true};
                _play.OnSelected += play_OnSelected;
                play.Add(_play, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

                _leaderboard = new MenuItem(Strings.LEADERBOARDS, new Vector2(400f, 260), -2.0f) {Rotation = Rotation};
                _leaderboard.OnSelected += leaderboard_OnSelected;
                play.Add(_leaderboard, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

                if (Game.DEV_MODE)
                {
                    developer = new MenuItem("DEVMODE", new Vector2(400f, 340), 3.0f) { Rotation = Rotation };
                    developer.OnSelected += developer_OnSelected;
                    play.Add(developer, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
                }

                _avatar = new MenuTextureItem(Vector2.Lerp(initialPosition + new Vector2(0, 85), xEnd + new Vector2(0, 85), 0.08f), new Vector2(80), new Vector2(-100, 5) * 3) { Rotation = Rotation, SFX = MenuSound02};
                _avatar.OnSelected += _avatar_OnSelected;
                play.Add(_avatar, new XTextureLoadingParameters("UI//Profile"));

                _avatarFrame = new MenuTextureItem(Vector2.Lerp(initialPosition + new Vector2(0, 85), xEnd + new Vector2(0, 85), 0.08f), 91f * Vector2.One, new Vector2(-100, 5) * 3) { Rotation = Rotation, InputActive = false, DrawOderIndex = 1};
                play.Add(_avatarFrame, new XTextureLoadingParameters("UI//ProfileFrame"));

                // Placed near the far end of the line (t=0.92): the base points (0,375) and
                // (800,305) give (736, 310.6).
                _messages = new MenuTextureItem(Vector2.Lerp(initialPosition + new Vector2(0, 100), xEnd + new Vector2(0, 100), 0.92f), new Vector2(-100, 5) * -3) { Rotation = Rotation, Visible = false, InputActive = false, SFX = MenuSound02 };
                _messages.OnSelected += _messages_OnSelected;
                play.Add(_messages, new XTextureLoadingParameters("UI//message"));

                // Initial state mirrors the session. When already authenticated, the login is
                // shown and tappable; otherwise the text is empty and the button is hidden and
                // inactive until Session_Authenticated or the enabling handler shows it.
                _player = new AnimatedTextButton(Game.PridavexClient.Session.IsAuthenticated ? Game.PridavexClient.Session.User.Login : "", Vector2.Lerp(initialPosition + new Vector2(0, 115), xEnd + new Vector2(0, 115), 0.15f), 2f) { Alignment = XFrameAlignment.Left, SelectionAnimationStyle = AnimationStyle.FlyAwaySelect, AppereanceAnimationStyle = AnimationStyle.SlideIn, DisappereanceAnimationStyle = AnimationStyle.SlideOut, Color = Color.Black, DefaultColor = Color.Black, Rotation = Rotation, PixelPerfect = true, Visible = Game.PridavexClient.Session.IsAuthenticated, InputActive = Game.PridavexClient.Session.IsAuthenticated };
                _player.OnSelected += _player_OnSelected;
                play.Add(_player);

                // Shows the saved profile's credits and XP, for example "250 $" and "1200 XP".
                // MainScreen_OnScreenStartedEnabling rewrites both texts each time the screen
                // comes back, so values changed on other screens appear.
                _xpcredits = new DoubleText(Profile.GetProfile().Credits + " $", Profile.GetProfile().XP + " XP", Vector2.Lerp(initialPosition + new Vector2(0, 80), xEnd + new Vector2(0, 80), 0.15f), 4f) { Rotation = Rotation, Alignment = XFrameAlignment.Left, Color = Color.Black, DefaultColor = Color.Black };
                _xpcredits.OnSelected += xpcredits_OnSelected;
                play.Add(_xpcredits);

                //Settings Tab
                var settings = new RotatedTab(800, 480);
                _common = new MenuItem(Strings.COMMON, new Vector2(400f, 198), -2.0f) {Rotation = Rotation};
                _common.OnSelected += common_OnSelected;
                settings.Add(_common, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

                _audio = new MenuItem(Strings.AUDIO, new Vector2(400f, 260), 3.0f) {Rotation = Rotation};
                _audio.OnSelected += audio_OnSelected;
                settings.Add(_audio, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

                _video = new MenuItem(Strings.VIDEO, new Vector2(400f, 322), -4.0f) {Rotation = Rotation};
                _video.OnSelected += video_OnSelected;
                settings.Add(_video, new XSpriteBatchTextLoadingParameters("UI//smallfont"));

                //Extras Tab
                var extras = new RotatedTab(800, 480);
                {
                    // Extras tiles form two rows of five. Column k (1 to 5) sits at Lerp(t=k/6),
                    // that is x = 800k/6 and y = 275 - 70k/6. The top row is shifted by (-5,-60)
                    // and the bottom row by (+5,+60), so the first tile is at about (128.3,
                    // 203.3). Index tells tile_OnSelected what to do, independent of the variable
                    // name.
                    var store = new MenuTextureItem(Vector2.Lerp(initialPosition, xEnd, 1/6f) + new Vector2(-5, -60), new Vector2(120), new Vector2(0, -100)) {Rotation = Rotation, Index = 0, SFX = MenuSound02};
                    store.OnSelected += tile_OnSelected;
                    extras.Add(store, new XTextureLoadingParameters("UI//store"));

                    var stats = new MenuTextureItem(Vector2.Lerp(initialPosition, xEnd, 2/6f) + new Vector2(-5, -60), new Vector2(120), new Vector2(0, -200)) {Rotation = Rotation, Index = 1, SFX = MenuSound02};
                    stats.OnSelected += tile_OnSelected;
                    extras.Add(stats, new XTextureLoadingParameters("UI//statistics"));

                    var rateAndReview = new MenuTextureItem(Vector2.Lerp(initialPosition, xEnd, 3/6f) + new Vector2(-5, -60), new Vector2(120), new Vector2(0, -300)) {Rotation = Rotation, Index = 2, SFX = MenuSound02};
                    rateAndReview.OnSelected += tile_OnSelected;
                    extras.Add(rateAndReview, new XTextureLoadingParameters("UI//spacetube"));

                    var spaceACubeFree = new MenuTextureItem(Vector2.Lerp(initialPosition, xEnd, 4/6f) + new Vector2(-5, -60), new Vector2(120), new Vector2(0, -400)) {Rotation = Rotation, Index = 3, SFX = MenuSound02};
                    spaceACubeFree.OnSelected += tile_OnSelected;
                    extras.Add(spaceACubeFree, new XTextureLoadingParameters("UI//spacecube"));

                    var lightsAndShadows = new MenuTextureItem(Vector2.Lerp(initialPosition, xEnd, 5 / 6f) + new Vector2(-5, -60), new Vector2(120), new Vector2(0, -500)) { Rotation = Rotation, Index = 4, SFX = MenuSound02 };
                    lightsAndShadows.OnSelected += tile_OnSelected;
                    extras.Add(lightsAndShadows, new XTextureLoadingParameters("UI//lightandshadows"));

                    var messages = new MenuTextureItem(Vector2.Lerp(initialPosition, xEnd, 1/6f) + new Vector2(+5, +60), new Vector2(120), new Vector2(0, 100)) {Rotation = Rotation, Index = 5, SFX = MenuSound02};
                    messages.OnSelected += tile_OnSelected;
                    extras.Add(messages, new XTextureLoadingParameters("UI//messages"));

                    var help = new MenuTextureItem(Vector2.Lerp(initialPosition, xEnd, 2/6f) + new Vector2(+5, +60), new Vector2(120), new Vector2(0, 200)) {Rotation = Rotation, Index = 6, SFX = MenuSound02};
                    help.OnSelected += tile_OnSelected;
                    extras.Add(help, new XTextureLoadingParameters("UI//help"));

                    var unlockSpace = new MenuTextureItem(Vector2.Lerp(initialPosition, xEnd, 3/6f) + new Vector2(+5, +60), new Vector2(120), new Vector2(0, 300)) {Rotation = Rotation, Index = 7, SFX = MenuSound02};
                    unlockSpace.OnSelected += tile_OnSelected;
                    extras.Add(unlockSpace, new XTextureLoadingParameters("UI//rate"));

                    var unlockAndRate = new MenuTextureItem(Vector2.Lerp(initialPosition, xEnd, 4/6f) + new Vector2(+5, +60), new Vector2(120), new Vector2(0, 400)) {Rotation = Rotation, Index = 8, SFX = MenuSound02};
                    unlockAndRate.OnSelected += tile_OnSelected;
                    extras.Add(unlockAndRate, new XTextureLoadingParameters("UI//unlock"));

                    var credits = new MenuTextureItem(Vector2.Lerp(initialPosition, xEnd, 5/6f) + new Vector2(+5, +60), new Vector2(120), new Vector2(0, 500)) {Rotation = Rotation, Index = 9, SFX = MenuSound02};
                    credits.OnSelected += tile_OnSelected;
                    extras.Add(credits, new XTextureLoadingParameters("UI//credits"));
                }

                // The order of these calls fixes the page numbers used everywhere else: settings
                // is page 0, extras is page 1 and play is page 2.
                _tabbedPanel.Add(settings);
                _tabbedPanel.Add(extras);
                _tabbedPanel.Add(play);
                Add(_tabbedPanel);

                //////////////////////////////////////////////////////////////////////////
                //Line items
                _extras = new MenuLineItem(Strings.EXTRAS, -3.0f) {Rotation = Rotation, Color = Color.FromNonPremultiplied(255, 255, 255, 128), DrawOderIndex = 1000};
                _extras.OnTapped += extras_OnTapped;
                Add(_extras, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
                AddMenuLineItem(_extras);

                _settings = new MenuLineItem(Strings.SETTINGS, -2.0f) {Rotation = Rotation, Color = Color.FromNonPremultiplied(255, 255, 255, 128), DrawOderIndex = 1000};
                _settings.OnTapped += settings_OnTapped;
                Add(_settings, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
                AddMenuLineItem(_settings);

                // Main starts with the grey "current page" colour that Tracker_OnFlipEnded also
                // uses, while the other two start at half-transparent white.
                _main = new MenuLineItem(Strings.MAIN, -1.0f) {Rotation = Rotation, Color = Color.FromNonPremultiplied(255, 255, 255, 128), DrawOderIndex = 1000, DefaultColor = Color.FromNonPremultiplied(128, 128, 128, 201)};
                _main.OnTapped += main_OnTapped;
                Add(_main, new XSpriteBatchTextLoadingParameters("UI//smallfont"));
                AddMenuLineItem(_main);

                // FlipStarted dims all three labels, and FlipEnded marks the label of the page
                // that was reached. This keeps the highlight correct for swipes as well as taps.
                _tabbedPanel.Tracker.OnFlipEnded += Tracker_OnFlipEnded;
                _tabbedPanel.Tracker.OnFlipStarted += Tracker_OnFlipStarted;

                // Uncovering (returning from a screen on top) and enabling run the same refresh
                // logic; see MainScreen_OnScreenStartedUncovering.
                OnScreenStartedUncovering += MainScreen_OnScreenStartedUncovering;
                OnScreenStartedEnabling += MainScreen_OnScreenStartedEnabling;
                OnSceneInitialized += MainScreen_OnSceneInitialized;
            }
        }

        private void developer_OnSelected(AnimatedTextButton button)
        {
            Game.AddScreen(new Devscreen());
        }

        /// <summary>
        /// Jumps to the play page (index 2) and highlights the main label, dimming the other two.
        /// </summary>
        void main_OnTapped(IXFrameInteractiveControl sender)
        {
            _tabbedPanel.Tracker.FlipToPage(2);
            _main.DefaultColor = Game.Theme.HighlightColor;
            _settings.DefaultColor = Color.White * 0.5f;
            _extras.DefaultColor = Color.White * 0.5f;
        }

        /// <summary>
        /// Jumps to the extras page (index 1) and highlights its label.
        /// </summary>
        void extras_OnTapped(IXFrameInteractiveControl sender)
        {
            _tabbedPanel.Tracker.FlipToPage(1);
            _main.DefaultColor = Color.White * 0.5f;
            _settings.DefaultColor = Color.White * 0.5f;
            _extras.DefaultColor = Game.Theme.HighlightColor;
        }

        /// <summary>
        /// Jumps to the settings page (index 0) and highlights its label.
        /// </summary>
        void settings_OnTapped(IXFrameInteractiveControl sender)
        {
            _tabbedPanel.Tracker.FlipToPage(0);
            _main.DefaultColor = Color.White * 0.5f;
            _settings.DefaultColor = Game.Theme.HighlightColor;
            _extras.DefaultColor = Color.White * 0.5f;
        }

        /// <summary>
        /// Tapping the credits/XP text opens the store, the same target as the store tile.
        /// </summary>
        void xpcredits_OnSelected(AnimatedTextButton button)
        {
            XLoadingScreen.Load(Game, false, new InstanceParameters { Type = typeof(StoreScreen), Parameters = new object[0] });
        }

        void _player_OnSelected(AnimatedTextButton button)
        {
            // Passes the session's current user as the PlayerScreen constructor argument. The
            // button is only input-active after a user is available, and RequestFailed switches
            // input off again.
            XLoadingScreen.Load(Game, false, new InstanceParameters { Type = typeof(PlayerScreen), Parameters = new object[] { Game.PridavexClient.Session.User } });
        }

        void video_OnSelected(AnimatedTextButton button)
        {
            XLoadingScreen.Load(Game, false, new InstanceParameters { Type = typeof(VideoSettingsScreen), Parameters = new object[0] });
        }

        void audio_OnSelected(AnimatedTextButton button)
        {
            XLoadingScreen.Load(Game, false, new InstanceParameters { Type = typeof(AudioSettingsScreen), Parameters = new object[0] });
        }

        void common_OnSelected(AnimatedTextButton button)
        {
            XLoadingScreen.Load(Game, false, new InstanceParameters { Type = typeof(CommonScreen), Parameters = new object[0] });
        }

        void leaderboard_OnSelected(AnimatedTextButton button)
        {
            XLoadingScreen.Load(Game, false, new InstanceParameters { Type = typeof(LeaderboardOptionsScreen), Parameters = new object[0] });
        }

        void play_OnSelected(AnimatedTextButton button)
        {
            XLoadingScreen.Load(Game, false, new InstanceParameters { Type = typeof(TrackScreen), Parameters = new object[0] });
        }

        void _promotion_OnButtonTaped(IXFrameInteractiveControl sender)
        {
            // Opens a fixed web page in the phone's browser through WebBrowserTask.
            var webTask = new WebBrowserTask { Uri = new Uri(@"http://survey.example/psw_survey.php") };
            webTask.Show();
        }

        /// <summary>
        /// Runs each time the scene is initialized. It creates a score whose time is 2*60*60*1000 =
        /// 7,200,000 ms with value 0 and submits it through a new score controller.
        /// </summary>
        void MainScreen_OnSceneInitialized(XScene scene)
        {
            var scoreController = Game.PridavexClient.CreateScoreController();
            var score = scoreController.CreateScore(TimeSpan.FromMilliseconds(2 * 60 * 60 * 1000), 0); // 2 hours
            scoreController.Submit(score);
        }

        public override void Unload()
        {
            // Detaches the same three handlers attached in the constructor before the base unload
            // runs.
            Game.PridavexSessionController.RequestFailed -= PridavexSessionController_RequestFailed;
            Game.PridavexClient.Session.Authenticated -= Session_Authenticated;
            Game.PridavexNewsFeedController.NewsLoaded -= PridavexNewsFeedController_NewsLoaded;

            base.Unload();
        }

        /// <summary>
        /// Refreshes online and profile state. When signed out, it requests authentication only if
        /// no request is already in progress, which avoids duplicate requests when the screen is
        /// enabled repeatedly. The player label stays hidden until Session_Authenticated or
        /// RequestFailed fires. When already signed in, it shows the login and restarts the avatar
        /// download at once.
        /// </summary>
        void MainScreen_OnScreenStartedEnabling(XGameScreen screen)
        {
            if (!Game.PridavexClient.Session.IsAuthenticated)
            {
                if (!Game.PridavexSessionController.IsProcessing)
                {
                    Game.PridavexSessionController.Authenticate();
                }
                _player.Visible = false;
            }
            else
            {
                _player.Text = Game.PridavexClient.Session.User.Login;
                _player.Visible = true;
                _player.InputActive = true;
                _player.StartAppearAnimation();
                StartDownloadingAvatar();
            }

            // The news feed is reloaded on every enable or uncover unless a load is still running;
            // its result arrives in PridavexNewsFeedController_NewsLoaded.
            if (!Game.PridavexNewsFeedController.IsProcessing)
            {
                Game.PridavexNewsFeedController.LoadNews();
            }

            // Profile.GetProfile() is read again here so that credits and XP spent or earned on
            // other screens are shown.
            _xpcredits.Text1 = Profile.GetProfile().Credits + " $";
            _xpcredits.Text2 = Profile.GetProfile().XP + " XP";
        }

        /// <summary>
        /// Returning from a covering screen repeats the full enabling logic, including the
        /// authentication check, the news reload and the credits/XP refresh.
        /// </summary>
        void MainScreen_OnScreenStartedUncovering(XGameScreen screen)
        {
            MainScreen_OnScreenStartedEnabling(screen);
        }

        void _avatar_OnSelected(AnimatedTextureButton button)
        {
            XLoadingScreen.Load(Game, false, new InstanceParameters { Type = typeof(PlayerScreen), Parameters = new object[] { Game.PridavexClient.Session.User } });
        }

        void _messages_OnSelected(AnimatedTextureButton button)
        {
            XLoadingScreen.Load(Game, false, new InstanceParameters { Type = typeof(MessagesScreen), Parameters = new object[0] });
        }

        /// <summary>
        /// Counts unread items. For example, three items with one unread give news = 1. The
        /// messages icon is then shown and activated on any successful load, and it blinks only
        /// when at least one item is unread.
        /// </summary>
        void PridavexNewsFeedController_NewsLoaded(object sender, RequestControllerEventArgs<INewsFeedController> e)
        {
            int news = 0;
            foreach (var newsitem in e.Controller.NewsItems)
            {
                if (!newsitem.IsRead)
                {
                    news++;
                }
            }
            _messages.Visible = true;
            _messages.InputActive = true;
            _messages.StartAppearAnimation();
            _messages.Blink = news > 0;
        }

        void devtools_OnSelected(AnimatedTextButton button)
        {
        }

        /// <summary>
        /// Called when authentication succeeds. It shows the signed-in login as a tappable label
        /// and starts fetching the avatar, matching the authenticated branch of the enabling
        /// handler.
        /// </summary>
        void Session_Authenticated(object sender, SessionEventArgs e)
        {
            _player.Text = Game.PridavexClient.Session.User.Login;
            _player.Visible = true;
            _player.InputActive = true;
            _player.StartAppearAnimation();
            StartDownloadingAvatar();
        }

        /// <summary>
        /// A download still in progress is cancelled first. Its completion handler then sees
        /// Cancelled set and ignores the result, so an older image cannot overwrite a newer one.
        /// When the user has no valid image, no new download starts and the avatar keeps its
        /// current texture.
        /// </summary>
        void StartDownloadingAvatar()
        {
            if (_avatarDownloader != null && _avatarDownloader.IsBusy)
            {
                _avatarDownloader.CancelAsync();
            }
            if (Game.PridavexClient.Session.User.HasValidImage)
            {
                _avatarDownloader = new WebClient();
                _avatarDownloader.OpenReadCompleted += _avatarDownloader_OpenReadCompleted;
                _avatarDownloader.OpenReadAsync(new Uri(Game.PridavexClient.Session.User.ImageURL));
            }
        }

        /// <summary>
        /// Only successful, uncancelled downloads are used. The stream is decoded to a texture at
        /// the avatar's own size (X by Y). Any decoding exception is written in red to the debug
        /// console and the old texture is kept. The response stream is disposed in every case where
        /// it was read.
        /// </summary>
        void _avatarDownloader_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            if (e.Error == null && !e.Cancelled)
            {
                try
                {
                    var tex = Texture2D.FromStream(Game.GraphicsDevice, e.Result, (int)_avatar.Size.X, (int)_avatar.Size.Y, false);
                    if (tex != null)
                    {
                        _avatar.Texture = tex;
                    }
                }
                catch (Exception exception)
                {
                    XConsole.GetConsoleInstance().WriteLine(exception.Message, Color.Red);
                }
                finally
                {
                    e.Result.Dispose();
                }
            }
        }

        /// <summary>
        /// A failed session request shows "[error]" in place of the login, but keeps the label
        /// non-interactive so PlayerScreen cannot be opened without a user.
        /// </summary>
        void PridavexSessionController_RequestFailed(object sender, RequestControllerEventArgs<IRequestController> e)
        {
            _player.Text = "[error]";
            _player.Visible = true;
            _player.InputActive = false;
            _player.StartAppearAnimation();
        }

        /// <summary>
        /// Dispatches on the tile's Index (0 to 9) set in the constructor. Indexes 2, 3 and 4 open
        /// marketplace detail pages by content identifier, 7 opens the marketplace review page, and
        /// the others load in-game screens. Any other index does nothing.
        /// </summary>
        void tile_OnSelected(AnimatedTextureButton button)
        {
            switch (button.Index)
            {
                case 0: //Store
                    XLoadingScreen.Load(Game, false, new InstanceParameters() { Type = typeof(StoreScreen), Parameters = new object[0] });
                    break;
                case 1: //Statistics
                    XLoadingScreen.Load(Game, false, new InstanceParameters() { Type = typeof(StatisticsScreen), Parameters = new object[0] });
                    break;
                case 2: //Spacetube
                    MarketplaceDetailTask marketplaceDetailTaskFree = new MarketplaceDetailTask();
                    marketplaceDetailTaskFree.ContentIdentifier = Constants.SpaceTubeFreeMarketplaceID;
                    marketplaceDetailTaskFree.Show();
                    break;
                case 3: //SpaceCube
                    MarketplaceDetailTask marketplaceDetailSpaceCube = new MarketplaceDetailTask();
                    marketplaceDetailSpaceCube.ContentIdentifier = Constants.SpaceCubeFreeMarketplaceID;
                    marketplaceDetailSpaceCube.Show();
                    break;
                case 4: //Lights and shadows
                    MarketplaceDetailTask marketplaceDetailLightsAndShadows = new MarketplaceDetailTask();
                    marketplaceDetailLightsAndShadows.ContentIdentifier = Constants.LightsAndShadowsMarketplaceID;
                    marketplaceDetailLightsAndShadows.Show();
                    break;
                case 5: //messages
                    XLoadingScreen.Load(Game, false, new InstanceParameters() { Type = typeof(MessagesScreen), Parameters = new object[0] });
                    break;
                case 6: //Help
                    // HelpScreen receives this screen's Content as its constructor argument.
                    XLoadingScreen.Load(Game, false, new InstanceParameters() { Type = typeof(HelpScreen), Parameters = new object[] { Content } });
                    break;
                case 7: //Rate & Review
                    var review = new MarketplaceReviewTask();
                    review.Show();
                    break;
                case 8: //Unlock Space Screen
                    XLoadingScreen.Load(Game, false, new InstanceParameters() { Type = typeof(UnlockScreen), Parameters = new object[0] });
                    break;
                case 9: //Credits
                    // CreditScreen receives the Game instance as its constructor argument.
                    XLoadingScreen.Load(Game, false, new InstanceParameters() { Type = typeof(CreditScreen), Parameters = new object[] { Game } });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Back on the settings or extras page flips to the play page (index 2) and the input is
        /// not passed on. Only on the play page does Back reach the base screen's handling.
        /// </summary>
        public override void HandleInput(XInputState input)
        {
            if (input.IsNewButtonPress(Buttons.Back) && _tabbedPanel.Tracker.CurrentPage != 2)
            {
                //Scroll to main page
                _tabbedPanel.Tracker.FlipToPage(2);
            }
            else
            {
                base.HandleInput(input);
            }
        }

        /// <summary>
        /// Dims all three labels to half-intensity white at the start of any page flip, whether it
        /// began with a tap or a swipe.
        /// </summary>
        void Tracker_OnFlipStarted(PageFlipTracker tracker)
        {
            _main.DefaultColor = Color.White * 0.5f;
            _settings.DefaultColor = Color.White * 0.5f;
            _extras.DefaultColor = Color.White * 0.5f;
        }

        /// <summary>
        /// Marks the label of the page reached with the grey colour (128,128,128 at alpha 201).
        /// Page 2 is main, 0 is settings and 1 is extras, matching the Add order of the tabs.
        /// </summary>
        void Tracker_OnFlipEnded(PageFlipTracker tracker)
        {
            switch (tracker.CurrentPage)
            {
                case 2:
                    _main.DefaultColor = Color.FromNonPremultiplied(128, 128, 128, 201);
                    break;
                case 0:
                    _settings.DefaultColor = Color.FromNonPremultiplied(128, 128, 128, 201);
                    break;
                case 1:
                    _extras.DefaultColor = Color.FromNonPremultiplied(128, 128, 128, 201);
                    break;
                default:
                    break;
            }
        }
    }
}
