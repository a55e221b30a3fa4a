/*
 * Walks the game through the screens from PLAY to a race by tapping shown texts and swiping, as a
 * player would. It checks the in-memory Profile as well as the profile read back with
 * DeserializeOrSetDefaults, which shows what was saved. All tests share the one GameHost game, so
 * each sets the profile fields it needs before it starts. The xUnit "game" collection keeps them
 * from running in parallel.
 */
using System.Linq;
using System.Reflection;
using Dalderel.Entities;
using Dalderel.XFrame.Controls.Interactive;
using Microsoft.Xna.Framework;
using ProSpeed_Wavecraft;
using ProSpeed_Wavecraft.Screens;
using TallaNia;
using TallaNia.Screens;
using Xunit;

namespace Wavecraft.Tests
{
    /// <summary>The jobs from the main screen's PLAY to the start of a race.</summary>
    [Collection("game")]
    public class BoatJobTests
    {
        /// <summary>
        /// This is the single shared host. Screens and profile state carry over from earlier tests.
        /// </summary>
        private readonly GameHost _host = GameHost.Instance;

        /// <summary>
        /// Each test begins from a new main screen. OpenBoats builds on this by tapping NEXT.
        /// </summary>
        private TrackScreen OpenTracks()
        {
            _host.Home();
            _host.TapText("PLAY");
            return _host.WaitForScreen<TrackScreen>();
        }

        private BoatScreen OpenBoats()
        {
            OpenTracks();
            _host.TapText("NEXT");
            return _host.WaitForScreen<BoatScreen>();
        }

        [Fact]
        public void LapsAndModeAreChosenForAllTracksAndNextSavesTheTrack()
        {
            var profile = Profile.GetProfile();
            OpenTracks();
            // The button text contains the current lap count, so it is built from the profile.
            _host.TapText("LAPS: " + profile.PreferedLapCount);
            _host.WaitForScreen<LapScreen>();
            _host.TapText("3 LAPS");
            _host.WaitForScreen<TrackScreen>();
            Assert.Equal(3, profile.PreferedLapCount);
            Assert.Contains(_host.Texts(), t => t.Text == "LAPS: 3");

            _host.TapText("MODE: " + profile.PreferedGameMode);
            _host.WaitForScreen<GameModeScreen>();
            // When DEV_MODE is on, the predicate is false for every text. So this check only has
            // force outside developer mode, where LEARN must not be offered.
            Assert.DoesNotContain(_host.Texts(), t => t.Text == "LEARN" && !ProSpeed_Wavecraft.Game.DEV_MODE);
            _host.TapText("RACE");
            _host.WaitForScreen<TrackScreen>();
            Assert.Equal(GameMode.RACE, profile.PreferedGameMode);

            // The saved copy is read back rather than this in-memory -1. A value other than -1
            // there shows that NEXT stored a track.
            profile.PreferedTrackIndex = -1;
            _host.TapText("NEXT");
            _host.WaitForScreen<BoatScreen>();
            Assert.NotEqual(-1, Profile.DeserializeOrSetDefaults().PreferedTrackIndex);
        }

        [Fact]
        public void ABoatIsBoughtOnItsPageAndItsSkinIsSaved()
        {
            var profile = Profile.GetProfile();
            // Both items are removed and the credits and XP are set, so the purchase runs the same
            // way whatever earlier tests unlocked. 2000 credits falling to 500 means the boat cost
            // 1500.
            profile.UnlockedItems.Remove(Store.SHARKOON);
            profile.UnlockedItems.Remove(Store.SHARKOON_SKIN_FIRE);
            profile.Credits = 2000;
            profile.XP = 1500;
            profile.PreferedBoatIndex = 0;
            OpenBoats();
            // Dragging from x 600 to x 200 turns to the page after boat index 0, where the test
            // expects SHARKOON.
            _host.Swipe(new Vector2(600, 240), new Vector2(200, 240));
            _host.TapText("GET 'SHARKOON'");
            _host.WaitForScreen<PopupPurchaseScreen>();
            _host.TapText("OK");
            _host.WaitForScreen<BoatScreen>();
            Assert.True(profile.IsItemUnlocked(Store.SHARKOON));
            Assert.Equal(500u, profile.Credits);

            // With two skins in reach the screen still shows the one boat.
            profile.XP = 3000;
            _host.TapText("SKINS");
            var skinScreen = _host.WaitForScreen<BoatSkinScreen>();
            // Controls walks into containers, so this asserts that exactly one XModel exists
            // anywhere on the skin screen.
            Assert.Single(GameHost.Controls(skinScreen).OfType<XModel>());
            // With the entry removed, the saved value of 0 can only come from tapping the skin.
            // The leading space matches the label as the screen shows it.
            profile.BoatActiveSkins.Remove(Store.SHARKOON);
            _host.TapText(" FIRE SKIN");
            Assert.Equal(0, Profile.DeserializeOrSetDefaults().BoatActiveSkins[Store.SHARKOON]);
        }

        [Fact]
        public void TuningBuysAnUpgradeSlotAndActivatesAnOwnedUpgrade()
        {
            var profile = Profile.GetProfile();
            // Two unlocked slots make SlotIndex 2 the next one to buy. The 5000 credits fall to 0,
            // so in this state the slot costs 5000.
            profile.UnlockedUpgradeSlots = 2;
            profile.Credits = 5000;
            profile.XP = 1000;
            profile.BoatActiveModifiers.Clear();
            if (!profile.IsItemUnlocked(Store.MERCURY_ENGINE_POWER_25))
                profile.UnlockedItems.Add(Store.MERCURY_ENGINE_POWER_25);
            profile.PreferedBoatIndex = 0;
            OpenBoats();
            _host.TapText("TUNE");
            var tune = _host.WaitForScreen<BoatTuneScreen>();

            // Reads the private dictionary that maps each slot button to an object with a public
            // SlotIndex field, then picks the button whose index is 2.
            var slots = (System.Collections.IDictionary)typeof(BoatTuneScreen).GetField("_slotButtons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tune);
            var thirdSlot = slots.Keys.Cast<XFrameTextureButton>().First(button => (int)slots[button].GetType().GetField("SlotIndex").GetValue(slots[button]) == 2);
            _host.TapControl(thirdSlot);
            _host.WaitForScreen<SimpleMessageScreen>();
            _host.TapText("OK");
            // Polled frame by frame because the purchase lands only after the message is
            // confirmed.
            _host.WaitFor(() => profile.UnlockedUpgradeSlots == 3);
            Assert.Equal(0u, profile.Credits);

            // The check reads the MERCURY entry, so the test expects boat index 0 to be MERCURY.
            _host.TapText(" ENGINE POWER +25%");
            Assert.Contains(Store.MERCURY_ENGINE_POWER_25, Profile.DeserializeOrSetDefaults().BoatActiveModifiers[Store.MERCURY]);

            // The slot that holds it offers to remove it.
            var firstSlot = slots.Keys.Cast<XFrameTextureButton>().First(button => (int)slots[button].GetType().GetField("SlotIndex").GetValue(slots[button]) == 0);
            // Slot 0 holds the upgrade activated just before, since the modifiers were cleared at
            // the start.
            _host.TapControl(firstSlot);
            _host.WaitForScreen<SimpleMessageScreen>();
            _host.TapText("REMOVE");
            // Waits until the saved profile no longer lists the upgrade.
            _host.WaitFor(() => !Profile.DeserializeOrSetDefaults().BoatActiveModifiers[Store.MERCURY].Contains(Store.MERCURY_ENGINE_POWER_25));

            // Put back, it drives the boat of the next race.
            _host.WaitForScreen<BoatTuneScreen>();
            _host.TapText(" ENGINE POWER +25%");
            // Runs on the game thread through Do, before the race loads.
            _host.Do(() => Settings.GetSettings().VideoSettings.SetLowDefaults());
            _host.TapText("BACK");
            _host.WaitForScreen<BoatScreen>();
            _host.TapText("PLAY");
            var scene = _host.WaitForScreen<GameScene>();
            // The +25% upgrade is expected to give a multiplier of 1 + 0.25 = 1.25. It is read on
            // the game thread.
            Assert.Equal(1.25f, _host.Do(() => scene.Boat.Data.MaxForceMultiplicator));
        }
    }
}
