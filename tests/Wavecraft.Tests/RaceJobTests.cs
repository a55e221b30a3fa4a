using System;
using System.Linq;
using Dalderel.Core;
using Dalderel.ScreenManagement;
using Microsoft.Xna.Framework;
using ProSpeed_Wavecraft;
using ProSpeed_Wavecraft.Elements;
using ProSpeed_Wavecraft.Screens;
using TallaNia;
using TallaNia.Screens;
using Xunit;

namespace Wavecraft.Tests
{
    [Collection("game")]
    public class RaceJobTests
    {
        private readonly GameHost _host = GameHost.Instance;

        private GameScene StartRace(GameMode mode, int laps)
        {
            _host.Home();
            _host.Do(() => Settings.GetSettings().VideoSettings.SetLowDefaults());
            var track = Constants.GetAllTracks()[0];
            track.GameMode = mode;
            track.LapCount = laps;
            var boat = Constants.GetAllBoats()[0];
            _host.Do(() => LoadingScreen.Load(_host.Game, true, new InstanceParameters { Type = typeof(GameScene), Parameters = new object[] { track, boat } }));
            return _host.WaitForScreen<GameScene>();
        }

        /// <summary>Puts the player's boat on its target gate and lets the physics see it pass.</summary>
        internal static void PassTargetGate(GameHost host, GameScene scene)
        {
            host.Do(() =>
            {
                var gate = scene.Boat.TargetGate.Value;
                scene.Boat.WorldTransform = Matrix.CreateWorld(gate.Position, gate.WorldTransform.Forward, Vector3.Up);
                scene.Boat.LinearVelocity = Vector3.Zero;
            });
            host.Frames(2);
        }

        [Fact]
        public void ClassicRaceFromTheStartToTheResultsPaysTheProfile()
        {
            var scene = StartRace(GameMode.CLASSIC, 1);
            _host.Wait(2);
            float height = _host.Do(() => scene.Boat.Position.Y);
            Assert.InRange(height, -2f, 1.5f);

            _host.Tap(new Vector2(400, 240), 0.2);
            _host.WaitFor(() => scene.Boat.InputActive);

            var profile = Profile.GetProfile();
            uint xpBefore = profile.XP, gamesBefore = profile.PlayedGames;
            int gates = 0;
            while (!(_host.TopScreen is ResultScreen) && gates++ < 200)
                PassTargetGate(_host, scene);
            _host.WaitForScreen<ResultScreen>();

            var console = new System.IO.StringWriter();
            Console.SetOut(console);
            _host.Tap(new Vector2(400, 240));
            _host.WaitForScreen<DetailedResultScreen>();
            Assert.Equal(gamesBefore + 1, profile.PlayedGames);
            Assert.True(profile.XP > xpBefore);
            Assert.True(profile.PlayedTracks[scene.Data.LevelIndex] >= 1);

            // The score went to the social service and came back ranked, on the live tile too.
            _host.WaitForText(text => text.StartsWith("RANK: #"));
            _host.WaitFor(() => console.ToString().Contains("[live tile] PS:Wavecraft (0) tile.png | " + ProSpeed_Wavecraft.Game.PridavexClient.Session.User.Login + " global: #"));
            _host.TapText("OK");
            _host.WaitForScreen<MainScreen>();
        }

        [Fact]
        public void RaceModeHasThreeOpponentsAndThePauseScreenResumesRestartsAndQuits()
        {
            var scene = StartRace(GameMode.RACE, 1);
            Assert.Equal(3, _host.Do(() => scene.Opponents.Count));

            _host.Back();
            _host.WaitForScreen<PauseScreen>();
            _host.TapText("RESUME");
            Assert.Same(scene, _host.WaitForScreen<GameScene>());

            _host.Back();
            _host.WaitForScreen<PauseScreen>();
            _host.TapText("RESTART");
            _host.WaitFor(() => _host.Game.GetScreens().Last() is GameScene && _host.Game.GetScreens().Last() != scene);

            _host.Back();
            _host.WaitForScreen<PauseScreen>();
            _host.TapText("QUIT");
            _host.WaitForScreen<MainScreen>();
        }
    }
}
