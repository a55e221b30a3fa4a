using System;
using System.Linq;
using System.Reflection;
using Dalderel.Core;
using Dalderel.ScreenManagement;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using ProSpeed_Wavecraft;
using ProSpeed_Wavecraft.Elements;
using ProSpeed_Wavecraft.Screens;
using Dalderel.Entities;
using TallaNia;
using TallaNia.Screens;
using Xunit;

namespace Wavecraft.Tests
{
    [Collection("game")]
    public class RaceJobTests
    {
        private readonly GameHost _host = GameHost.Instance;

        private GameScene StartRace(GameMode mode, int laps, int trackIndex = 0)
        {
            _host.Home();
            _host.Do(() => Settings.GetSettings().VideoSettings.SetLowDefaults());
            var track = Constants.GetAllTracks()[trackIndex];
            track.GameMode = mode;
            track.LapCount = laps;
            var boat = Constants.GetAllBoats()[0];
            _host.Do(() => LoadingScreen.Load(_host.Game, true, new InstanceParameters { Type = typeof(GameScene), Parameters = new object[] { track, boat } }));
            return _host.WaitForScreen<GameScene>();
        }

        /// <summary>Puts the player's boat on its target gate and lets the physics see it pass.</summary>
        internal static void PassTargetGate(GameHost host, GameScene scene)
        {
            var gate = host.Do(() => (scene.Boat.TargetGate.Value.Position, scene.Boat.TargetGate.Value.WorldTransform.Forward));
            PlaceBoat(host, scene, gate.Position, gate.Forward);
        }

        /// <summary>Puts the player's boat, at rest, at the position and lets the physics see it there.</summary>
        private static void PlaceBoat(GameHost host, GameScene scene, Vector3 position, Vector3 forward)
        {
            host.Do(() =>
            {
                scene.Boat.WorldTransform = Matrix.CreateWorld(position, forward, Vector3.Up);
                scene.Boat.LinearVelocity = Vector3.Zero;
            });
            host.Frames(2);
        }

        private void PlaceBoat(GameScene scene, Vector3 position)
        {
            PlaceBoat(_host, scene, position, Vector3.Forward);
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
            // On the last leg the boat heads for the first gate again, and reset puts it back on the lap's last gate.
            do
                PassTargetGate(_host, scene);
            while (_host.Do(() => scene.Boat.TargetGate.Previous) != null && gates++ < 200);
            var finalGate = _host.Do(() => scene.Boat.TargetGate.List.Last.Value);
            PlaceBoat(scene, finalGate.Position + new Vector3(200, 0, 0));
            _host.TapControl(scene.ResetButton, 0);
            Assert.InRange(_host.Do(() => Vector3.Distance(scene.Boat.Position, scene.GetTrackPosition(finalGate.TrackPosition))), 0f, 5f);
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
        public void TheBoatAcceleratesSteersByTheThumbstickAndBurnsItsNitro()
        {
            var scene = StartRace(GameMode.CLASSIC, 1);
            _host.Tap(new Vector2(400, 240), 0.2);
            _host.WaitFor(() => scene.Boat.InputActive);
            _host.Wait(1);
            var boat = scene.Boat;

            // The accelerate button, held, drives the boat forward.
            var accelerate = _host.CenterOf(scene.AccelerateButton);
            _host.Touch(TouchLocationState.Pressed, accelerate, 8);
            _host.Wait(2);
            Assert.True(_host.Do(() => Vector3.Dot(boat.LinearVelocity, boat.WorldTransform.Forward)) > 1);
            // The velocity needle has left its rest position on the gauge.
            Assert.InRange(_host.Do(() => scene.VelocityGaugeNeedleButton.Rotation), MathHelper.ToRadians(-134), MathHelper.ToRadians(135));

            // A second finger drags the thumbstick to the left: the boat turns left.
            _host.Touch(TouchLocationState.Pressed, new Vector2(200, 300), 9);
            for (int i = 1; i <= 5; i++)
            {
                _host.Touch(TouchLocationState.Moved, new Vector2(200 - i * 20, 300), 9);
                _host.Frames(1);
            }
            _host.Wait(0.3);
            Assert.True(_host.Do(() => boat.AngularVelocity.Y) > 0);
            _host.Touch(TouchLocationState.Released, new Vector2(100, 300), 9);
            _host.Touch(TouchLocationState.Released, accelerate, 8);

            // A nitro pickup fills half the tank; the nitro button burns it.
            var nitroPickup = _host.Do(() => scene.Space.Entities.OfType<TallaNia.Elements.NitroPickup>().First());
            PlaceBoat(scene, nitroPickup.Position);
            Assert.Equal(0.5f, _host.Do(() => boat.Nitro), 3);
            var nitroGauge = (Dalderel.XFrame.Core.XFrameTexture)typeof(GameScene).GetProperty("_nitroGauge", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scene);
            Assert.InRange(_host.Do(() => nitroGauge.Color.R), (byte)100, (byte)255);
            _host.Wait(1);
            _host.Touch(TouchLocationState.Pressed, _host.CenterOf(scene.NitroButton), 8);
            _host.Wait(1);
            Assert.InRange(_host.Do(() => boat.Nitro), 0.01f, 0.49f);
            _host.Touch(TouchLocationState.Released, Vector2.Zero, 8);
        }

        [Fact]
        public void WithTheGyroscopeOnTiltSteersTheBoat()
        {
            // The arrow keys tilt the handset in the accelerometer stand-in.
            var keys = (System.Collections.Generic.List<Keys>)typeof(Keyboard).GetField("_keys", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
            _host.Do(() => Settings.GetSettings().ControlSettings.UseAccelerometer = true);
            try
            {
                var scene = StartRace(GameMode.CLASSIC, 1);
                Assert.Null(scene.VirtualThumbsticks);
                _host.Tap(new Vector2(400, 240), 0.2);
                _host.WaitFor(() => scene.Boat.InputActive);
                _host.Wait(1);
                var accelerate = _host.CenterOf(scene.AccelerateButton);
                _host.Touch(TouchLocationState.Pressed, accelerate);
                _host.Wait(1);
                _host.Do(() => keys.Add(Keys.Left));
                _host.Wait(0.5);
                Assert.True(_host.Do(() => scene.Boat.AngularVelocity.Y) > 0);
                _host.Touch(TouchLocationState.Released, accelerate);
            }
            finally
            {
                _host.Do(() =>
                {
                    keys.Remove(Keys.Left);
                    Settings.GetSettings().ControlSettings.UseAccelerometer = false;
                });
            }
        }

        [Fact]
        public void CameraButtonPickupsMinesAndResetActOnTheRace()
        {
            // Only one track has mines.
            var scene = StartRace(GameMode.CLASSIC, 1, Constants.GetAllTracks().FindIndex(track => track.MinePositions.Count > 0));
            _host.Tap(new Vector2(400, 240), 0.2);
            _host.WaitFor(() => scene.Boat.InputActive);
            _host.Wait(1);
            var profile = Profile.GetProfile();

            // The camera button turns to the next view and keeps it for the next race.
            int view = profile.PreferedCameraViewIndex;
            _host.TapControl(scene.ViewButton);
            Assert.NotEqual(view, profile.PreferedCameraViewIndex);

            // An XP pickup pays 250 XP once and hides until it comes back.
            var xpPickup = _host.Do(() => scene.Space.Entities.OfType<XPPickup>().First());
            int xp = _host.Do(() => scene.XP);
            PlaceBoat(scene, xpPickup.Position);
            Assert.Equal(xp + 250, _host.Do(() => scene.XP));
            Assert.False(_host.Do(() => xpPickup.Model.Visible));
            PlaceBoat(scene, xpPickup.Position + new Vector3(50, 0, 0));
            PlaceBoat(scene, xpPickup.Position);
            Assert.Equal(xp + 250, _host.Do(() => scene.XP));

            // A mine goes off when the boat runs into it, and is counted.
            var mine = _host.Do(() => scene.Space.Entities.First(entity => entity.GetType().Name == "Mine"));
            var mineModel = (XModel)mine.GetType().GetField("Model").GetValue(mine);
            uint mines = profile.MineItems;
            PlaceBoat(scene, mine.Position + new Vector3(0, 0, 3));
            Assert.Equal(mines + 1, profile.MineItems);
            Assert.False(_host.Do(() => mineModel.Visible));

            // Reset puts the boat back on the last gate passed, for 250 XP.
            PassTargetGate(_host, scene);
            var lastGate = _host.Do(() => scene.Boat.TargetGate.Previous.Value);
            PlaceBoat(scene, lastGate.Position + new Vector3(200, 0, 0));
            xp = _host.Do(() => scene.XP);
            _host.TapControl(scene.ResetButton, 0);
            Assert.InRange(_host.Do(() => Vector3.Distance(scene.Boat.Position, scene.GetTrackPosition(lastGate.TrackPosition))), 0f, 5f);
            Assert.Equal(xp - 250, _host.Do(() => scene.XP));
        }

        [Fact]
        public void RaceRewardsFollowThePlaceAndTheLapsAreSavedAndRetryRacesAgain()
        {
            _host.Home();
            _host.Do(() => Settings.GetSettings().VideoSettings.SetLowDefaults());
            var track = Constants.GetAllTracks()[0];
            track.GameMode = GameMode.RACE;
            track.LapCount = 3;
            var boat = Constants.GetAllBoats()[0];
            var profile = Profile.GetProfile();

            // Last place: half the bronze reward a lap, half the XP, then 5 % more of each for every lap after the first.
            // A new player comes within reach of nothing with that, so no new items are announced.
            profile.Credits = 0;
            profile.XP = 0;
            var lastPlace = _host.Do(() => new DetailedResultScreen(boat, track, TimeSpan.FromMinutes(5), 1000, 0, TimeSpan.Zero, false, 4));
            Assert.Equal(825u, profile.Credits);
            Assert.Equal(550u, profile.XP);
            Assert.Null(typeof(DetailedResultScreen).GetField("_ray", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lastPlace));

            // First place: the gold reward a lap and 10 % more XP, the race's bonus credits too; all saved.
            uint credits = profile.Credits, xp = profile.XP;
            _host.Do(() => _host.Game.AddScreen(new DetailedResultScreen(boat, track, TimeSpan.FromMinutes(5), 1000, 100, TimeSpan.Zero, false, 1)));
            _host.WaitForScreen<DetailedResultScreen>();
            Assert.Equal(credits + 3410, profile.Credits);
            Assert.Equal(xp + 1210, profile.XP);
            Assert.Equal(profile.Credits, Profile.DeserializeOrSetDefaults().Credits);

            _host.TapText("RETRY");
            var scene = _host.WaitForScreen<GameScene>();
            Assert.Equal(3, scene.Data.LapCount);
        }

        [Fact]
        public void RaceModeHasThreeOpponentsAndThePauseScreenResumesRestartsAndQuits()
        {
            var scene = StartRace(GameMode.RACE, 1);
            Assert.Equal(3, _host.Do(() => scene.Opponents.Count));

            // After the start the AI drivers race off.
            _host.Tap(new Vector2(400, 240), 0.2);
            _host.WaitFor(() => scene.Boat.InputActive);
            var start = _host.Do(() => scene.Opponents.Select(opponent => opponent.Position).ToList());
            _host.Wait(2);
            Assert.All(_host.Do(() => scene.Opponents.Select((opponent, i) => Vector3.Distance(opponent.Position, start[i])).ToList()), distance => Assert.True(distance > 1));

            _host.TapControl(scene.PauseButton);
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
