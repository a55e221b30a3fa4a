/*
 * Runs a stack of XGameScreen objects on top of the XNA game loop. The constructor applies
 * XGameSettings to the graphics device, and LoadContent builds shared drawing resources before
 * loading any screens already queued. Each frame polls input once, hands it to the top screen,
 * updates screens from the top down and draws them from the bottom up. Screens added before
 * Initialize are only stored until LoadContent; after that AddScreen loads and transitions them at
 * once. CanAddSolidScreen keeps popups and solid screens apart, and the Cover, Disable and Enable
 * helpers move the rest of the stack through transitions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using Dalderel.Core.Debug;
using Dalderel.Core.Interfaces;
using Dalderel.Entities.ScreenSpace;
using Dalderel.Input;
using Dalderel.ScreenManagement;

namespace Dalderel.Core
{

    #region XGame

    public abstract class XGame : Game, IXGame
    {

        #region Fields

        /// <summary>
        /// Polled once at the start of every Update and then passed to the top screen; replacing it
        /// through the setter changes the state used from the next frame on.
        /// </summary>
        private XInputState _input = new XInputState();

        /// <summary>
        /// Set in Initialize only after base.Initialize has run, which in XNA includes LoadContent.
        /// Until then AddScreen and RemoveScreen only change the list and skip Load and Unload.
        /// </summary>
        private bool _isInitialized;

        /// <summary>
        /// Screen stack ordered bottom to top: the last entry is the top screen, which receives
        /// input and is drawn last.
        /// </summary>
        private readonly List<XGameScreen> _screens = new List<XGameScreen>();

        private readonly GraphicsDeviceManager _graphics;
        private SpriteBatch _spriteBatch;
        private SpriteFont _font;
        private Texture2D _blankTexture;
        private Texture2D _transparentTexture;

        private bool _exitIfLastScreenIsGone = true;
        /// <summary>
        /// Copied from XGameSettings.EnableCapturing; when false, LoadContent creates no
        /// _backBuffer texture.
        /// </summary>
        private readonly bool _createBackBuffer = true;
        /// <summary>
        /// Back-buffer-sized Color texture that CaptureScreenshot fills before encoding; null
        /// unless capturing was enabled.
        /// </summary>
        private Texture2D _backBuffer;

        #endregion

        #region Properties

        public XInputState Input
        {
            get { return _input; }
            set { _input = value; }
        }

        public GraphicsDeviceManager Graphics
        {
            get { return _graphics; }
        }
        public SpriteBatch SpriteBatch
        {
            get { return _spriteBatch; }
            set { _spriteBatch = value; }
        }
        /// <summary>
        /// The setter also publishes the font through the static DefaultFont. LoadContent writes
        /// _font directly, so DefaultFont changes only through this setter.
        /// </summary>
        public SpriteFont Font
        {
            get { return _font; }
            set
            {
                _font = value;
                DefaultFont = value;
            }
        }

        public static SpriteFont DefaultFont { get; private set; }

        public Texture2D BlankTexture
        {
            get { return _blankTexture; }
            set { _blankTexture = value; }
        }
        public Texture2D TransparentTexture
        {
            get { return _transparentTexture; }
            set { _transparentTexture = value; }
        }

        /// <summary>
        /// Returns a copy, so callers cannot add or remove entries in the stack through the result.
        /// </summary>
        public XGameScreen[] GetScreens()
        {
            return _screens.ToArray();
        }

        /// <summary>
        /// Formats the version of the assembly containing this code, which need not be the game's
        /// own assembly, as Major.Minor.Build.Revision, for example 1.2.0.0.
        /// </summary>
        public string GetVersion()
        {
            var name = new AssemblyName(Assembly.GetExecutingAssembly().FullName);
            return name.Version.Major + "." +
                name.Version.Minor + "." +
                name.Version.Build + "." +
                name.Version.Revision;
        }

        public bool ExitIfLastScreenIsGone
        {
            get { return _exitIfLastScreenIsGone; }
            set { _exitIfLastScreenIsGone = value; }
        }

        public bool IsInTrialMode { get; private set; }

        #endregion

        #region Abstract Methods

        public abstract void AddInitialScreens();

        #endregion

        #region XGame Members

        /// <summary>
        /// Only records preferences on the GraphicsDeviceManager, which take effect when XNA
        /// creates the device. TrueColor picks 32-bit Color over 16-bit Bgr565. Vsync and the fixed
        /// time step are turned off, so frames are not throttled to a set rate, and the game sleeps
        /// one second between frames while inactive.
        /// </summary>
        public XGame(XGameSettings settings)
        {
            _createBackBuffer = settings.EnableCapturing;

            IsInTrialMode = Guide.IsTrialMode;
            _graphics = new GraphicsDeviceManager(this);
            Content = new XContentManager("DEFAULT", Services, "Content");

            Guide.IsScreenSaverEnabled = false;

            Graphics.IsFullScreen = true;
            Graphics.PreferMultiSampling = settings.Antialiasing;
            Graphics.PreferredBackBufferHeight = settings.Height;
            Graphics.PreferredBackBufferWidth = settings.Width;
            Graphics.PreferredBackBufferFormat = settings.TrueColor
                                                     ? SurfaceFormat.Color
                                                     : SurfaceFormat.Bgr565;
            Graphics.SynchronizeWithVerticalRetrace = false;

            XConsole.GetConsoleInstance().WriteLine(
                "TrueColor: " + (Graphics.PreferredBackBufferFormat == SurfaceFormat.Color ? "yes" : "no"),
                Color.Yellow);
            XConsole.GetConsoleInstance().WriteLine(
                "Antialiasing: " + (Graphics.PreferMultiSampling ? "yes" : "no"),
                Color.Yellow);

            IsFixedTimeStep = false;
            InactiveSleepTime = TimeSpan.FromSeconds(1);

            // Starts with no gestures. AddScreen ORs in each new screen's gestures, and
            // RemoveScreen resets them to the new top screen's.
            TouchPanel.EnabledGestures = GestureType.None;
        }

        protected override void Initialize()
        {
            XConsole.GetConsoleInstance().WriteLine("initializing XGame...", Color.White);

            base.Initialize();

            _isInitialized = true;

            // Runs after _isInitialized is true, so each initial screen is loaded and enabled
            // inside AddScreen rather than later.
            AddInitialScreens();
        }

        protected override void LoadContent()
        {
            XConsole.GetConsoleInstance().WriteLine("load XGame content...", Color.White);

            base.LoadContent();

            // Shared resources are created before screens are loaded so that they already exist
            // when each screen's Load runs.
            _spriteBatch = new SpriteBatch(GraphicsDevice);
            _font = Content.Load<SpriteFont>("WelmeVia\\menufont");
            // A 1x1 white pixel that can be stretched and tinted to draw solid rectangles, as
            // XDimmer does.
            _blankTexture = new Texture2D(GraphicsDevice, 1, 1);
            _blankTexture.SetData(new[] { Color.White });

            _transparentTexture = new Texture2D(GraphicsDevice, 1, 1);
            _transparentTexture.SetData(new[] { Color.Transparent });

            // Loads screens added before initialization, for which AddScreen skipped Load.
            foreach (var screen in _screens)
                screen.Load();

            if (_createBackBuffer)
            {
                _backBuffer = new Texture2D(GraphicsDevice,
                    GraphicsDevice.PresentationParameters.BackBufferWidth,
                    GraphicsDevice.PresentationParameters.BackBufferHeight,
                    false,
                    SurfaceFormat.Color);
            }

            // Enables screens from the top down through the first non-popup, inclusive. For [A
            // solid, B solid, C popup], C and B are enabled and A is left as it is.
            for (int index = _screens.Count - 1; index >= 0; index--)
            {
                _screens[index].Enable();

                if (!_screens[index].IsPopup)
                    break;
            }
        }

        protected override void UnloadContent()
        {
            XConsole.GetConsoleInstance().WriteLine("unload XGame content...", Color.White);

            foreach (var screen in _screens)
                screen.Unload();

            base.UnloadContent();
        }

        protected override void Update(GameTime gameTime)
        {
            // Input is refreshed before anything reads it, so every screen sees the same state
            // this frame.
            Input.Update();

            // Only the top screen gets input, and only once it is fully Enabled, so a screen still
            // transitioning in gets none.
            if (_screens.Count > 0 && _screens[_screens.Count - 1].ScreenState == XScreenState.Enabled)
                _screens[_screens.Count - 1].HandleInput(Input);

            // Updates from the top down and stops at the first Disabled screen, which is not
            // updated itself. Screens in other states, such as Covered or Closing, are still
            // updated.
            for (int index = _screens.Count - 1; index >= 0; index--)
            {
                if (_screens[index].ScreenState == XScreenState.Disabled)
                    break;

                _screens[index].Update(gameTime);
            }
        }

        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            // Draws bottom to top so higher screens paint over lower ones. Disabled and Closing
            // screens are skipped, while Covered screens still draw beneath a popup.
            for (int index = 0; index < _screens.Count; index++)
            {
                if (_screens[index].ScreenState == XScreenState.Disabled ||
                    _screens[index].ScreenState == XScreenState.Closing)
                    continue;

                _screens[index].Draw(gameTime);
            }
        }

        /// <summary>
        /// True when the stack is empty or the top screen is solid; a popup on top blocks new solid
        /// screens.
        /// </summary>
        public bool CanAddSolidScreen()
        {
            if (_screens.Count == 0)
                return true;

            return !_screens[_screens.Count - 1].IsPopup;
        }

        /// <summary>
        /// Add a new screen to the game
        /// </summary>
        /// <param name="screen">Screen to add</param>
        public void AddScreen(XGameScreen screen)
        {
            AddScreen(screen, false);
        }

        /// <summary>
        /// add a new screen to the game
        /// </summary>
        /// <param name="screen">screen to add</param>
        /// <param name="ignoreDelayedTransitioning">true to ignore the DelayedTransitioning property of given XGameScreen</param>
        public void AddScreen(XGameScreen screen, bool ignoreDelayedTransitioning)
        {
            //we want just one popup or one solid screen, so return if we want to add
            //a new solid screen but the last screen was a popup.
            if (!screen.IsPopup && !CanAddSolidScreen() && !(screen is XLoadingScreen))
            {
                // Reached only for a solid screen that is not an XLoadingScreen while a popup is
                // on top; loading screens skip this check.
                XConsole.GetConsoleInstance().WriteLine("cannot add solid screen right now!", Color.Red);
                return;
            }

            XConsole.GetConsoleInstance().WriteLine("adding new screen...", Color.White);

            // Assigned before any Load or Enable call below.
            screen.Game = this;

            if (_isInitialized)
            {
                //if we want to add the first screen we don't have to take care about transitioning
                //so we load the screen and enable it.
                if (_screens.Count == 0)
                {
                    screen.Load();
                    screen.Enable();
                }
                else
                {
                    //if we want to add a new screen which has the property DelayedTransitioning
                    //set to true we cover or disable the current screens and enable the new
                    //screen after the top screen's transition off time.
                    if (screen.DelayedTransitioning && !ignoreDelayedTransitioning)
                    {
                        // A popup covers the screens below it, while a solid screen disables them.
                        // Both helpers walk the whole stack, not just the top.
                        if (screen.IsPopup)
                            CoverScreens();
                        else
                            DisableScreens();

                        // The new screen is not in _screens yet, so the last entry is still the
                        // previous top screen, whose TransitionOffTime sets the delay.
                        screen.EnableDelayed(_screens[_screens.Count - 1].TransitionOffTime);
                    }
                    else
                    {
                        screen.Load();
                        screen.Enable();
                    }
                }
            }

            // Added even before initialization; LoadContent later loads these screens and enables
            // the top ones.
            _screens.Add(screen);
            // ORs the flags, so gestures accumulate across pushes until RemoveScreen resets them.
            TouchPanel.EnabledGestures |= screen.EnabledGestures;
        }

        internal void RemoveScreen(XGameScreen screen)
        {
            XConsole.GetConsoleInstance().WriteLine("remove screen...", Color.White);

            // Unloads only after initialization, matching AddScreen, which skips Load before then.
            if (_isInitialized)
                screen.Unload();

            _screens.Remove(screen);

            // Replaces the accumulated flags with the new top screen's own gestures.
            if (_screens.Count > 0)
                TouchPanel.EnabledGestures = _screens[_screens.Count - 1].EnabledGestures;

            if (_screens.Count == 0)
            {
                // Removing the last screen ends the game unless ExitIfLastScreenIsGone has been
                // cleared.
                if (ExitIfLastScreenIsGone)
                    Exit();
            }
        }

        /// <summary>
        /// Walks every screen, not only the top one, and calls Cover on those that are Enabled,
        /// Enabling or Uncovering. Screens that are already covered, covering, disabling, disabled
        /// or closing are left alone.
        /// </summary>
        internal void CoverScreens()
        {
            for (int index = _screens.Count - 1; index >= 0; index--)
            {
                switch (_screens[index].ScreenState)
                {
                    case XScreenState.Disabled:
                        continue;
                    case XScreenState.Closing:
                        continue;
                    case XScreenState.Enabled:
                        _screens[index].Cover();
                        continue;
                    case XScreenState.Enabling:
                        _screens[index].Cover();
                        continue;
                    case XScreenState.Uncovering:
                        _screens[index].Cover();
                        continue;
                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// Same walk as CoverScreens but calls Disable; AddScreen uses it when a delayed solid
        /// screen is pushed.
        /// </summary>
        internal void DisableScreens()
        {
            for (int index = _screens.Count - 1; index >= 0; index--)
            {
                switch (_screens[index].ScreenState)
                {
                    case XScreenState.Disabled:
                        continue;
                    case XScreenState.Closing:
                        continue;
                    case XScreenState.Enabled:
                        _screens[index].Disable();
                        continue;
                    case XScreenState.Enabling:
                        _screens[index].Disable();
                        continue;
                    case XScreenState.Uncovering:
                        _screens[index].Disable();
                        continue;
                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// Acts on at most one screen. It skips Closing screens from the top down and handles the
        /// first other one: a Covered or Covering screen is uncovered, a Disabled or Disabling
        /// screen is enabled, and an Enabled, Enabling or Uncovering screen is left alone. For [A
        /// covered, B closing], B is skipped and A is uncovered.
        /// </summary>
        internal void EnableScreens()
        {
            if (_screens.Count > 0)
            {
                for (int index = _screens.Count - 1; index >= 0; index--)
                {
                    switch (_screens[index].ScreenState)
                    {
                        case XScreenState.Closing:
                            continue;
                        case XScreenState.Covered:
                            _screens[index].Uncover();
                            return;
                        case XScreenState.Covering:
                            _screens[index].Uncover();
                            return;
                        case XScreenState.Disabled:
                            // The flag is set before Enable so it is already in place when that
                            // screen's Enable runs.
                            _screens[index].DoNotChangeOtherScreens = true;
                            _screens[index].Enable();
                            return;
                        case XScreenState.Disabling:
                            _screens[index].DoNotChangeOtherScreens = true;
                            _screens[index].Enable();
                            return;
                        case XScreenState.Enabled:
                            return;
                        case XScreenState.Enabling:
                            return;
                        case XScreenState.Uncovering:
                            return;
                        default:
                            continue;
                    }
                }
            }
        }

        /// <summary>
        /// Requires capturing to have been enabled in the settings. Otherwise _backBuffer is null,
        /// SetData throws, and only the message is logged.
        /// </summary>
        public void CaptureScreenshot(string name)
        {
            try
            {
                var colors = new Color[GraphicsDevice.PresentationParameters.BackBufferWidth * GraphicsDevice.PresentationParameters.BackBufferHeight];
                // GetBackBufferData needs elements that match the back buffer format. A 16-bit
                // Bgr565 buffer is therefore read as packed values and expanded to Color one pixel
                // at a time.
                if (GraphicsDevice.PresentationParameters.BackBufferFormat == SurfaceFormat.Bgr565)
                {
                    var packed = new Bgr565[colors.Length];
                    GraphicsDevice.GetBackBufferData(packed);
                    for (int i = 0; i < packed.Length; i++)
                        colors[i] = new Color(packed[i].ToVector3());
                }
                else
                    GraphicsDevice.GetBackBufferData(colors);
                _backBuffer.SetData(colors);

                var stream = new MemoryStream();
                // Encodes at the texture's full size. The stream is rewound before saving because
                // writing leaves its position at the end.
                _backBuffer.SaveAsJpeg(stream, _backBuffer.Width, _backBuffer.Height);

                var library = new MediaLibrary();
                stream.Position = 0;
                library.SavePicture(name, stream);
                stream.Close();
            }
            catch (Exception ex)
            {
                // Any failure in reading, encoding or saving is only logged in red and is not
                // rethrown.
                XConsole.GetConsoleInstance().WriteLine(ex.Message, Color.Red);
            }
        }

        #endregion

    }

    #endregion
}
