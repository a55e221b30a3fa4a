/*
 * Covers the developer-only screens, in-race tuning and the work the game starts in the
 * background. Developer mode is switched on with an unlock code unless the build already has it.
 * The Console's output is captured to see what the game writes, and its input is fed to answer the
 * game's prompts. Races are started directly through LoadingScreen.Load on the game thread,
 * skipping the menus.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using ProSpeed_Wavecraft;
using ProSpeed_Wavecraft.Elements.AI.Learn;
using ProSpeed_Wavecraft.Screens;
using ProSpeed_Wavecraft.Screens.test;
using TallaNia;
using TallaNia.Screens;
using TallaNia.Screens.test;
using Xunit;

namespace Wavecraft.Tests
{
    /// <summary>The jobs behind developer mode, and the game's background work.</summary>
    [Collection("game")]
    public class DeveloperJobTests
    {
        private readonly GameHost _host = GameHost.Instance;

        /// <summary>
        /// Uses the unlock code only when DEV_MODE is off. Later taps on DEVMODE and DEV MODE rely
        /// on either path.
        /// </summary>
        private void DeveloperMode()
        {
            if (!ProSpeed_Wavecraft.Game.DEV_MODE)
                Store.GetStore().UseUnlockCode("DEVMODEONE");
        }

        [Fact]
        public void DeveloperMenuSendsAndClearsTheLearnedDataSetAndOpensTheWaterTest()
        {
            DeveloperMode();
            // Loads the data set, or its defaults, before the menu sends it.
            LearnPatternSet.DeserializeOrSetDefaults();
            var console = new StringWriter();
            // Everything the game writes to the Console now goes to this writer, so the send can
            // be checked as text.
            Console.SetOut(console);
            _host.Home();
            _host.TapText("DEVMODE");
            _host.WaitForScreen<Devscreen>();
            _host.TapText("send AI learned dataset");
            Assert.Contains("[e-mail] to contact@studio.example: PSW AI Neuro Data Set", console.ToString());

            // A new main screen is opened and the developer screen reopened before the next entry.
            _host.Home();
            _host.TapText("DEVMODE");
            _host.WaitForScreen<Devscreen>();
            _host.TapText("clear AI learned dataset");
            // After clearing, AI.xml must be gone from the game's folder in isolated storage.
            using (var storage = System.IO.IsolatedStorage.IsolatedStorageFile.GetUserStoreForApplication())
                Assert.False(storage.FileExists(Constants.DirectoryName + "\\AI.xml"));

            _host.TapText("Dynamic Water Test");
            // Back from the water test must return to the developer screen.
            _host.WaitForScreen<DynamicWaterTest>();
            _host.Back();
            _host.WaitForScreen<Devscreen>();
        }

        [Fact]
        public void InRaceTuningTakesAValueTypedOnTheConsole()
        {
            DeveloperMode();
            _host.Home();
            _host.Do(() => Settings.GetSettings().VideoSettings.SetLowDefaults());
            var track = Constants.GetAllTracks()[0];
            // The track is loaded in CLASSIC mode with boat index 0. Load runs inside Do, so the
            // screen change happens on the game thread.
            track.GameMode = GameMode.CLASSIC;
            _host.Do(() => LoadingScreen.Load(_host.Game, true, new Dalderel.Core.InstanceParameters { Type = typeof(GameScene), Parameters = new object[] { track, Constants.GetAllBoats()[0] } }));
            var scene = _host.WaitForScreen<GameScene>();
            // Back during the race opens the pause screen, which has the DEV MODE entry.
            _host.Back();
            _host.WaitForScreen<PauseScreen>();
            _host.TapText("DEV MODE");
            _host.WaitForScreen<IngameSettings>();

            // The input must be in place before the tap. The label contains the current mass, and
            // the test waits until the typed 123 becomes the boat's mass.
            Console.SetIn(new StringReader("123\n"));
            _host.TapText("BOAT WEIGHT: " + _host.Do(() => scene.Boat.Mass));
            _host.WaitFor(() => scene.Boat.Mass == 123f);
        }

        [Fact]
        public void BackgroundWorkSurvivesAnUnreachableSettingsServerAndPlaysMusic()
        {
            _host.Home();
            // One second of game time gives the background work a chance to run before its results
            // are checked.
            _host.Wait(1);
            Assert.NotNull(_host.Do(() => _host.Game.RemoteSettings));
            Assert.NotNull(_host.Do(() => ProSpeed_Wavecraft.Game.Song));
            Assert.NotNull(Microsoft.Advertising.Mobile.Xna.AdGameComponent.Current);
            Assert.True(_host.Do(() => ProSpeed_Wavecraft.Game.PridavexClient.Session.IsAuthenticated));
        }

        [Fact]
        public void LearningRaceRecordsItsTimeAndStartsTheNextSimulation()
        {
            DeveloperMode();
            _host.Home();
            _host.Do(() => Settings.GetSettings().VideoSettings.SetLowDefaults());
            // Counts the patterns that already have a time. After one learning race the test
            // expects exactly one more.
            int learned = LearnPatternSet.DeserializeOrSetDefaults().Patterns.Count(pattern => pattern.ResultTime > 0);
            var track = Constants.GetAllTracks()[0];
            track.GameMode = GameMode.LEARN;
            _host.Do(() => LoadingScreen.Load(_host.Game, true, new Dalderel.Core.InstanceParameters { Type = typeof(GameScene), Parameters = new object[] { track, Constants.GetAllBoats()[0] } }));
            var scene = _host.WaitForScreen<GameScene>();
            // The scene taps its own start; the AI drives, and the boat is put on each gate.
            _host.WaitFor(() => scene.Boat.InputActive);
            // gates stops the loop after at most 300 calls if the scene stays on top.
            int gates = 0;
            while (_host.TopScreen == scene && gates++ < 300)
                RaceJobTests.PassTargetGate(_host, scene);
            // The next simulation is a different GameScene on top. The wait allows up to 60 s of
            // game time.
            _host.WaitFor(() => _host.Game.GetScreens().Last() is GameScene && _host.Game.GetScreens().Last() != scene, 60);
            Assert.Equal(learned + 1, LearnPatternSet.DeserializeOrSetDefaults().Patterns.Count(pattern => pattern.ResultTime > 0));
        }
    }
}
