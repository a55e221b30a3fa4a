/*
 * Sets up the game host and runs its main loop at 800x480. The constructor wires settings,
 * culture, content managers and the Pridavex client, then starts an asynchronous download that
 * replaces and saves RemoteSettings when it succeeds. Initialize registers the pubCenter component
 * and calls CreateAd, which reads whatever RemoteSettings holds at that moment. Ad events flip
 * AdDuplexActive, and Update and Draw use that flag to choose which ad network to drive. Update
 * also restarts music whenever nothing is playing, and Draw overlays a spinner while the client is
 * processing.
 */
using System;
using System.Device.Location;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Xml.Serialization;
using AdDuplex.Xna;
using Microsoft.Advertising;
using Microsoft.Advertising.Mobile.Xna;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;
using ProSpeed_Wavecraft.Screens;
using ProSpeed_Wavecraft.UI.Theme;
using Pridavex.CoreSocial.API;
using Pridavex.CoreSocial.API.Model;
using Dalderel;
using Dalderel.Beta;
using Dalderel.Core;
using Dalderel.Core.Debug;

namespace ProSpeed_Wavecraft
{
    public class Game : XGame
    {
        public static bool DEV_MODE = false;

        /// <summary>
        /// Angle in radians, advanced in Draw at 3 per second while the Pridavex client is
        /// processing; it drives both the rotation and the pulsing scale of the spinner.
        /// </summary>
        private float _loadingIndicatorRotation;

        public static readonly Vector2 P1 = new Vector2(0, 35);
        public static readonly Vector2 P2 = new Vector2(800, -35);
        /// <summary>
        /// CommonContent is the base Content manager; GameContent and MenuContent are separate
        /// managers named GAME and MENU that share its root directory, so they resolve the same
        /// asset paths.
        /// </summary>
        public static XContentManager CommonContent;
        public static XContentManager GameContent;
        public static XContentManager MenuContent;
        /// <summary>
        /// Shared generator; CreateAd uses it to decide whether pubCenter ads are skipped for the
        /// session.
        /// </summary>
        public static Random Random = new Random();

        public static Theme Theme = ThemeProvider.GetTheme();

        /// <summary>
        /// Evaluated once, when the type is first initialized.
        /// </summary>
        public static bool LowMemoryDevice = Tools.IsLowMemoryDevice();
        
        private AdDuplex.Xna.AdManager _adDuplex;
        private DrawableAd _bannerAd;
        public GeoCoordinateWatcher Gcw;

        /// <summary>
        /// Read before the constructor body runs; AddInitialScreens uses it to send a first-time
        /// player to SetupScreen instead of MainScreen.
        /// </summary>
        private readonly bool _settingsExistedOnStartup = Settings.DoesFileExist();
        /// <summary>
        /// Starts from the stored copy or defaults, and is replaced if the download started in the
        /// constructor completes successfully.
        /// </summary>
        public RemoteSettings RemoteSettings = RemoteSettings.DeserializeOrSetDefaults();
        /// <summary>
        /// Holds the instance created by the most recent UpdateLiveTile call.
        /// </summary>
        private static LiveTileDataSet LiveTile;
        private readonly Settings _settings = Settings.GetSettings();
            
        /// <summary>
        /// The back buffer is fixed at 800x480 landscape, with antialiasing and colour depth taken
        /// from the stored video settings.
        /// </summary>
        public Game()
            : base(new XGameSettings
            {
                Antialiasing = Settings.GetSettings().VideoSettings.Antialiasing,
                Height = 480,
                Width = 800,
                TrueColor = Settings.GetSettings().VideoSettings.TrueColor
            })
        {               
            LiveTileDataSet.UpdateAgent();

            // The base Content manager is cast so that the GAME and MENU managers can share its
            // root directory and services.
            CommonContent = Content as XContentManager;
            GameContent = new XContentManager("GAME", Services, CommonContent.RootDirectory);
            MenuContent = new XContentManager("MENU", Services, CommonContent.RootDirectory);
            
            // The UI culture is overridden only when the player picked a non-default language, and
            // it is set before any screen is loaded.
            if (Settings.GetSettings().UISettings.Culture != Culture.DEFAULT)
            {
                Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo(UISettings.GetCulture(Settings.GetSettings().UISettings.Culture));
            }

            XAccelerometer.Initialize();

            // Later changes to video settings are applied to the running graphics device through
            // VideoSettings_OnVideoSettingsChanged.
            Settings.GetSettings().VideoSettings.OnVideoSettingsChanged += VideoSettings_OnVideoSettingsChanged;

            // Loads or creates the cached profile up front, so later GetProfile calls return the
            // same object.
            Profile.GetProfile();

            // The executing assembly's version is passed to the Pridavex client.
            AssemblyName assemblyName = new AssemblyName(Assembly.GetExecutingAssembly().FullName);
            PridavexClient = new PridavexClient(assemblyName.Version, "YOUR_PRIDAVEX_GAME_ID", "YOUR_PRIDAVEX_GAME_SECRET", "FEC");
            PridavexClient.UnexpectedExceptionUnhandled += PridavexClient_UnexpectedExceptionUnhandled;

            PridavexSessionController = PridavexClient.CreateSessionController();
            // A successful login refreshes the live tile through UpdateLiveTile.
            PridavexSessionController.SessionAuthenticated += PridavexSessionController_SessionAuthenticated;

            PridavexNewsFeedController = PridavexClient.CreateNewsFeedController();

            Window.OrientationChanged += Window_OrientationChanged;

            // The download runs asynchronously; the constructor returns without waiting, and the
            // result is handled in downloader_OpenReadCompleted.
            WebClient wc = new WebClient();
            wc.OpenReadCompleted += downloader_OpenReadCompleted;
            wc.OpenReadAsync(new Uri(Constants.REMOTE_SETTINGS_URL)); 
        }

        private void downloader_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            // On a network error or cancellation nothing happens, and the current RemoteSettings
            // stays in use.
            if (e.Error == null && !e.Cancelled) 
            {
                try
                {
                    var serializer = new XmlSerializer(typeof(RemoteSettings));
                    using (var stream = e.Result)
                    {
                        RemoteSettings = (RemoteSettings) serializer.Deserialize(stream);
                    }
                    // Saving the downloaded copy lets the next launch start from it; ads created
                    // earlier in this session keep the values they already read.
                    RemoteSettings.Serialize();
                }
                catch (Exception ex)
                {
                    // A malformed response is only logged in red to the console; RemoteSettings
                    // keeps its previous value.
                    XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
                }
            }
        }

        private void Window_OrientationChanged(object sender, EventArgs e)
        {
            
        }

        private void PridavexSessionController_SessionAuthenticated(object sender, SessionEventArgs e)
        {
            UpdateLiveTile();
        }

        public static PridavexClient PridavexClient
        {
            get;
            private set;
        }

        public static ISessionController PridavexSessionController
        {
            get;
            private set;
        }

        public static INewsFeedController PridavexNewsFeedController
        {
            get;
            private set;
        }

        public Texture2D LoadingIndicatorTexture { get; set; }

        void PridavexClient_UnexpectedExceptionUnhandled(object sender, UnexpectedExceptionEventArgs e)
        {
            
        }

        private void VideoSettings_OnVideoSettingsChanged(VideoSettings videoSettings)
        {
            Graphics.PreferMultiSampling = videoSettings.Antialiasing;
            // TrueColor selects the 32-bit Color format, otherwise the 16-bit Bgr565 format;
            // ApplyChanges below makes the device pick up both values.
            Graphics.PreferredBackBufferFormat = videoSettings.TrueColor ? SurfaceFormat.Color : SurfaceFormat.Bgr565;
            Graphics.ApplyChanges();
        }
        
        protected override void LoadContent()
        {
            base.LoadContent();
            LoadingIndicatorTexture = Content.Load<Texture2D>("UI//loading");

            // Create a new AdDuplex AdManager.
            _adDuplex = new AdDuplex.Xna.AdManager(this, Constants.ADDUPLEX_APPLICATION_ID);
            // The AdDuplex manager is created here but is only updated and drawn while
            // AdDuplexActive is true.
            _adDuplex.LoadContent();

            // The playlist is shuffled once per launch before the first PlayMusic call.
            Constants.SongList.Shuffle();
            PlayMusic();
        }

        public void PlayMusic()
        {
            // Music starts only if the media player is not held by the user's own music, the
            // volume is above zero and nothing is already playing.
            if (MediaPlayer.GameHasControl && Settings.GetSettings().AudioSettings.MusicVolume > 0f && MediaPlayer.State != MediaState.Playing)
            {
                // The index is advanced before loading and wraps at the end. With three songs and
                // the index starting at 0, the order is 1, 2, 0, 1 and so on.
                SongListIndex++;
                if (SongListIndex >= Constants.SongList.Count) { SongListIndex = 0; }

                Song = Content.Load<Song>(Constants.SongList[SongListIndex]);

                MediaPlayer.Volume = Settings.GetSettings().AudioSettings.MusicVolume;
                MediaPlayer.Play(Song);
            }
        }

        public static int SongListIndex { get; set; }

        public static Song Song { get; private set; }

        protected override void Draw(GameTime gameTime)
        {
            // Screens are drawn first, so the ad banner and the spinner end up on top of them.
            base.Draw(gameTime);

            // draw AdDuplex banner
            if (AdDuplexActive)
            {
                // The AdDuplex banner takes the pubCenter banner's top-left corner, so
                // SetAdPosition moves both.
                this._adDuplex.Draw(SpriteBatch, new Vector2(_bannerAd.DisplayRectangle.X, _bannerAd.DisplayRectangle.Y));
            }
            else if (_bannerAd.Visible)
            {
                // The pubCenter banner is drawn only after AdRefreshed has made it visible.
                AdGameComponent.Current.Draw(gameTime);
            }

            if (PridavexClient.IsProcessing)
            {
                SpriteBatch.Begin();
                _loadingIndicatorRotation += (float)gameTime.ElapsedGameTime.TotalSeconds * 3;

                // The outer sprite turns with the angle and scales by 1 + 0.15·cos, between 0.85
                // and 1.15, around the pivot (32, 32).
                SpriteBatch.Draw(LoadingIndicatorTexture, new Vector2(40, 40), new Rectangle?(LoadingIndicatorTexture.Bounds),
                    Color.White, _loadingIndicatorRotation, new Vector2(32),
                    (float)Math.Cos(_loadingIndicatorRotation) * 0.15f + 1.0f,
                    SpriteEffects.None, 0.0f);
                // The inner sprite turns the other way 1.25 times as fast and scales by 0.5 +
                // 0.1·sin, between 0.4 and 0.6.
                SpriteBatch.Draw(LoadingIndicatorTexture, new Vector2(40, 40), new Rectangle?(LoadingIndicatorTexture.Bounds),
                    Color.White, (MathHelper.TwoPi - _loadingIndicatorRotation) * 1.25f, new Vector2(32),
                    (float)Math.Sin(_loadingIndicatorRotation * 1.25f) * 0.1f + 0.5f,
                    SpriteEffects.None, 0.0f);

                SpriteBatch.End();
            }

        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            
            // Only the active network gets updated: AdDuplex after a pubCenter error, pubCenter
            // otherwise.
            if (AdDuplexActive) 
            {
                _adDuplex.Update(gameTime);    
            }
            else
            {
                AdGameComponent.Current.Update(gameTime);
            }
            
            // Checked every frame, so when a song ends the next one in the shuffled list starts.
            if (_settings.AudioSettings.MusicVolume > 0f && MediaPlayer.State != MediaState.Playing)
            {
                PlayMusic();
            }
        }

        public override void AddInitialScreens()
        {
            if (!_settingsExistedOnStartup) LoadingScreen.Load(this, true, new InstanceParameters { Type = typeof(SetupScreen) });
            else LoadingScreen.Load(this, true, new InstanceParameters { Type = typeof(MainScreen) });
        }
        
        /// <summary>
        /// The pubCenter component is added before base.Initialize so that the base call
        /// initializes it, and CreateAd needs AdGameComponent.Current to exist.
        /// </summary>
        protected override void Initialize()
        {
            // Initialize pubCenter
            AdGameComponent.Initialize(this, Constants.PUBCENTER_APPLICATION_ID);
            this.Components.Add(AdGameComponent.Current);

            // Create and configure the ad:
            this.CreateAd();

            base.Initialize();
        }

        private void Current_Log(string message)
        {
            try
            {
                // Any exception thrown while showing the message box is swallowed.
                MessageBox.Show(message);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sets the position of the ad display rectangle in landscape orientation
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetAdPosition(int x, int y)
        {
            // The size stays at 480x80 to match CreateAd; only the corner moves.
            _bannerAd.DisplayRectangle = new Rectangle(x, y, 480, 80);
        }

        public DrawableAd BannerAd
        {
            get
            {
                return this._bannerAd;
            }
        }

        /// <summary>
        /// Set true by BannerAdErrorOccurred and false by CreateAd and BannerAdAdRefreshed.
        /// </summary>
        public bool AdDuplexActive { get; set; }

        /// <summary>
        /// The sample is configured to have adds always enabled. 
        /// This method can be used to decide if the game is an ad supported version or not 
        /// </summary>
        public static bool IsAdSupportedVersion
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Creates a new DrawableAd and adds it to the AdGameComponent components collection, so that it is updated automatically thanks to the component. 
        /// </summary>
        public void CreateAd()
        {
            // Each new ad starts on pubCenter until an error switches to AdDuplex.
            AdDuplexActive = false;

            // The size of the ad.
            int width = 480;
            // The banner is 480x80. When CreateAd runs again, x keeps the previous banner's X;
            // otherwise the banner is centred, so on an 800-wide viewport x is (800 - 480) / 2 =
            // 160. y is always the top edge.
            int height = 80;

            // The position of the ad.
            int x = _bannerAd != null ? _bannerAd.DisplayRectangle.X : (GraphicsDevice.Viewport.Bounds.Width - width) / 2;
            int y = 0;

            // Create an instance of DrawableAd.
            _bannerAd = AdGameComponent.Current.CreateAd(Constants.PUBCENTER_AD_UNIT_ID, new Rectangle(x, y, width, height), true);
            _bannerAd.Keywords = RemoteSettings.AdKeywords;
            // Hidden until the first AdRefreshed event, so nothing is drawn before an ad arrives.
            _bannerAd.Visible = false;

            // Subscribe to ad events.
            _bannerAd.ErrorOccurred += this.BannerAdErrorOccurred;
            _bannerAd.AdRefreshed += this.BannerAdAdRefreshed;

            _bannerAd.BorderEnabled = false;
            _bannerAd.BorderColor = Color.White;
            _bannerAd.DropShadowEnabled = false;

            // The component stays disabled, and makes no requests, until location handling or the
            // branch below enables it.
            AdGameComponent.Current.Enabled = false;

            // set AdGameComponent's country code and postal code from server
            if (RemoteSettings.SetCountryCode)
            {
                AdGameComponent.Current.CountryOrRegion = RemoteSettings.CountryCode;
            }
            if (RemoteSettings.SetPostalCode)
            {
                AdGameComponent.Current.PostalCode = RemoteSettings.PostalCode;
            }

            // If InverseP is above zero, one session in InverseP returns here and leaves pubCenter
            // disabled. For example, with 4, Random.Next(4) yields 0 to 3, so the chance is 1/4. A
            // value of zero or less skips this check.
            if (RemoteSettings.InverseP > 0 && Random.Next(RemoteSettings.InverseP) == 0)
            {
                return;
            }

            // use GeoPosition to decide which campaigns will be displayed
            if (RemoteSettings.UseLocationForAds)
            {
                // The component is enabled later by GcwPositionChanged or gcw_StatusChanged. If
                // starting the watcher throws, the error is logged and pubCenter stays disabled.
                try
                {
                    Gcw = new GeoCoordinateWatcher();
                    Gcw.PositionChanged += GcwPositionChanged;
                    Gcw.StatusChanged += gcw_StatusChanged;
                    Gcw.Start();
                }
                catch (Exception ex)
                {
                    XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
                }
            }
            else
            {
                AdGameComponent.Current.Enabled = true;
            }
        }


        /// <summary>
        /// Occurs when the ad was refreshed.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void BannerAdAdRefreshed(object sender, EventArgs e)
        {
            // A successful refresh switches drawing back to pubCenter, even after an earlier
            // error.
            AdDuplexActive = false;
            _bannerAd.Visible = true;
        }

        /// <summary>
        /// Handles error events of the ad.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void BannerAdErrorOccurred(object sender, AdErrorEventArgs e)
        {
            // From the next frame, Update and Draw route to AdDuplex.
            AdDuplexActive = true;

            _bannerAd.Visible = false;
        }

        private void GcwPositionChanged(object sender, GeoPositionChangedEventArgs<GeoCoordinate> e)
        {
            // The watcher stops after the first fix, so ads use one position per session, and
            // pubCenter is enabled once that position is set.
            Gcw.Stop();
            _bannerAd.LocationLatitude = e.Position.Location.Latitude;
            _bannerAd.LocationLongitude = e.Position.Location.Longitude;
            AdGameComponent.Current.Enabled = true;
        }

        void gcw_StatusChanged(object sender, GeoPositionStatusChangedEventArgs e)
        {
            // Disabled also enables ads, so a device without location services still gets them,
            // only without coordinates.
            if (e.Status == GeoPositionStatus.Disabled || e.Status == GeoPositionStatus.Ready)
            {
                AdGameComponent.Current.Enabled = true;
            }
        }

        public static void UpdateLiveTile()
        {
            // Each call makes a fresh instance with no counts and starts its own loads.
            LiveTile = new LiveTileDataSet();
            LiveTile.Update();
        }
    }
}
