using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Dalderel.Core;
using Dalderel.ScreenManagement;
using Dalderel.XFrame.Core;
using Dalderel.XFrame.Container;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Xunit;

namespace Wavecraft.Tests
{
    /// <summary>
    /// Runs the one game of the test run on a thread of its own (as the program runs it), frame by
    /// frame, with its isolated storage in a fresh folder. Touches reach it through the touch panel.
    /// </summary>
    public sealed class GameHost
    {
        private static readonly Lazy<GameHost> Lazy = new Lazy<GameHost>(() => new GameHost());
        private static readonly MethodInfo AddTouchEvent = typeof(TouchPanel).GetMethod(
            "AddEvent", BindingFlags.NonPublic | BindingFlags.Static, null,
            new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2), typeof(bool) }, null);

        private readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();

        /// <summary>The game, which runs the tests' work at the end of each of its updates.</summary>
        private class HostedGame : ProSpeed_Wavecraft.Game
        {
            public GameHost Host;

            public GameTime LastTime = new GameTime();

            protected override void Update(GameTime gameTime)
            {
                LastTime = new GameTime(gameTime.TotalGameTime, gameTime.ElapsedGameTime);
                base.Update(gameTime);
                Action action;
                while (Host._work.TryTake(out action))
                    action();
            }
        }

        [ModuleInitializer]
        internal static void UseFreshStorage()
        {
            var folder = Path.Combine(Path.GetTempPath(), "wavecraft-tests-" + Environment.ProcessId);
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
        }

        private GameHost()
        {
            var thread = new Thread(() =>
            {
                var game = new HostedGame { Host = this };
                Game = game;
                TouchPanel.EnableMouseTouchPoint = true;
                TouchPanel.EnableMouseGestures = true;
                game.Run();
            }) { IsBackground = true };
            thread.Start();
            WaitFor(() => Game.GetScreens().Length > 0 && !(Game.GetScreens().Last() is XLoadingScreen));
            FirstScreen = Do(() => Game.GetScreens().Last().GetType());
        }

        public static GameHost Instance { get { return Lazy.Value; } }

        public ProSpeed_Wavecraft.Game Game { get; private set; }

        /// <summary>The screen the game opened with.</summary>
        public Type FirstScreen { get; private set; }

        public XGameScreen TopScreen { get { return Do(() => Game.GetScreens().Last()); } }

        public T Do<T>(Func<T> function)
        {
            T result = default(T);
            Exception failure = null;
            using (var done = new ManualResetEventSlim())
            {
                _work.Add(() =>
                {
                    try { result = function(); }
                    catch (Exception e) { failure = e; }
                    done.Set();
                });
                if (!done.Wait(TimeSpan.FromMinutes(1)))
                    throw new TimeoutException("the game did not answer");
            }
            if (failure != null)
                throw new InvalidOperationException("the game failed: " + failure, failure);
            return result;
        }

        public void Do(Action action)
        {
            Do(() => { action(); return 0; });
        }

        /// <summary>Lets the game play the given number of frames.</summary>
        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Do(() => { });
        }

        private TimeSpan GameTimeNow
        {
            get { return Do(() => ((HostedGame)Game).LastTime.TotalGameTime); }
        }

        /// <summary>Lets the game play on for the given game time (its frames are not of fixed length).</summary>
        public void Wait(double seconds)
        {
            var end = GameTimeNow + TimeSpan.FromSeconds(seconds);
            while (GameTimeNow < end)
                Frames(1);
        }

        /// <summary>Runs frames until the condition holds; fails after the given game time.</summary>
        public void WaitFor(Func<bool> condition, double seconds = 20)
        {
            var end = GameTimeNow + TimeSpan.FromSeconds(seconds);
            while (!Do(condition))
            {
                if (GameTimeNow > end)
                    Assert.Fail("the game did not reach the expected state; its screens: " +
                                Do(() => string.Join(", ", Game.GetScreens().Select(screen => screen.GetType().Name + " " + screen.ScreenState)) +
                                        "; its texts: " + string.Join(" | ", VisibleTexts().Select(text => text.Text))));
                Frames(1);
            }
        }

        public T WaitForScreen<T>() where T : XGameScreen
        {
            WaitFor(() => Game.GetScreens().Last() is T && Game.GetScreens().Last().ScreenState == XScreenState.Enabled);
            // Lets the screen's controls finish appearing, as a player's eye would.
            Wait(0.75);
            return (T)TopScreen;
        }

        /// <summary>
        /// Answers the first-run setup (the first screen of a fresh start) with the HIGH preset,
        /// once, and notes what it led to.
        /// </summary>
        public void CompleteSetup()
        {
            if (SetupResult != null)
                return;
            WaitForScreen<ProSpeed_Wavecraft.Screens.SetupScreen>();
            TapText("HIGH");
            WaitForScreen<ProSpeed_Wavecraft.Screens.MainScreen>();
            SetupResult = Do(() => TallaNia.Settings.DoesFileExist() + " " + TallaNia.Settings.GetSettings().VideoSettings.TextureQuality);
        }

        /// <summary>Whether the settings were saved after the setup, and the texture quality it chose.</summary>
        public string SetupResult { get; private set; }

        /// <summary>Goes back to a new main screen, as QUIT does.</summary>
        public ProSpeed_Wavecraft.Screens.MainScreen Home()
        {
            CompleteSetup();
            Do(() => ProSpeed_Wavecraft.Screens.LoadingScreen.Load(Game, true, new InstanceParameters { Type = typeof(ProSpeed_Wavecraft.Screens.MainScreen) }));
            return WaitForScreen<ProSpeed_Wavecraft.Screens.MainScreen>();
        }

        /// <summary>Presses the phone's Back button for the top screen, as the game reads it.</summary>
        public void Back(double secondsAfter = 1)
        {
            Do(() =>
            {
                Game.Input.LastGamePadState = new Microsoft.Xna.Framework.Input.GamePadState();
                Game.Input.CurrentGamePadState = new Microsoft.Xna.Framework.Input.GamePadState(Vector2.Zero, Vector2.Zero, 0f, 0f, Microsoft.Xna.Framework.Input.Buttons.Back);
                Game.GetScreens().Last().HandleInput(Game.Input);
            });
            Wait(secondsAfter);
        }

        /// <summary>Taps the middle of a control of the top screen.</summary>
        public void TapControl(IXFrameControl control, double secondsAfter = 1)
        {
            Tap(CenterOf(control), secondsAfter);
        }

        /// <summary>The middle of a control on the screen, where a finger touches it.</summary>
        public Vector2 CenterOf(IXFrameControl control)
        {
            return Do(() => new Vector2(control.BoundingBox.Center.X, control.BoundingBox.Center.Y));
        }

        /// <summary>The visible text controls of the top screen.</summary>
        public List<XFrameText> Texts()
        {
            return Do(() => VisibleTexts());
        }

        /// <summary>Runs frames until the top screen shows a text that fits.</summary>
        public void WaitForText(Func<string, bool> fits)
        {
            WaitFor(() => VisibleTexts().Any(t => fits(t.Text)));
        }

        private List<XFrameText> VisibleTexts()
        {
            return Controls(Game.GetScreens().Last()).OfType<XFrameText>().Where(c => c.Visible).ToList();
        }

        /// <summary>Drags a finger across the screen, as a swipe between pages.</summary>
        public void Swipe(Vector2 from, Vector2 to, double secondsAfter = 1.5)
        {
            Touch(TouchLocationState.Pressed, from);
            Wait(0.03);
            for (int i = 1; i <= 8; i++)
            {
                Touch(TouchLocationState.Moved, Vector2.Lerp(from, to, i / 8f));
                Wait(0.03);
            }
            Touch(TouchLocationState.Released, to);
            Wait(secondsAfter);
        }

        /// <summary>Puts a finger down on the screen, lifts it and lets the game play on.</summary>
        public void Tap(Vector2 position, double secondsAfter = 1)
        {
            Touch(TouchLocationState.Pressed, position);
            Wait(0.05);
            Touch(TouchLocationState.Released, position);
            Wait(secondsAfter);
        }

        /// <summary>Moves a finger; a second finger at once takes another id.</summary>
        public void Touch(TouchLocationState state, Vector2 position, int finger = 7)
        {
            Do(() => AddTouchEvent.Invoke(null, new object[] { finger, state, position, false }));
        }

        /// <summary>Taps the middle of the visible control of the top screen that shows the text.</summary>
        public void TapText(string text, double secondsAfter = 1)
        {
            WaitForText(shown => shown == text);
            TapControl(Texts().First(c => c.Text == text), secondsAfter);
        }

        /// <summary>Every screen control and container, inside containers too.</summary>
        public static IEnumerable<object> Controls(XGameScreen screen)
        {
            var scene = screen as XScene;
            if (scene == null)
                return Enumerable.Empty<object>();
            return scene.GetAllDrawables().SelectMany(Expand).ToList();
        }

        private static IEnumerable<object> Expand(object control)
        {
            yield return control;
            for (var type = control.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField("XFrameControls", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (field == null)
                    continue;
                foreach (object child in ((IEnumerable)field.GetValue(control)).Cast<object>().SelectMany(Expand))
                    yield return child;
                yield break;
            }
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection
    {
    }
}
