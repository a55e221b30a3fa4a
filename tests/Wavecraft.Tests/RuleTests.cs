/*
 * Unit-level checks of award times, store purchases, upgrade slots, redeem codes and save files,
 * called directly on the game's Store, Profile, Settings and track objects without going through
 * screens. Each test first completes setup through the shared host, then sets credits and XP with
 * ProfileWith so the rules are tested from known values. The profile changed here is the same one
 * the menu and race tests use, which is why these tests share their collection.
 */
using System;
using System.Collections.Generic;
using ProSpeed_Wavecraft;
using TallaNia;
using Xunit;

namespace Wavecraft.Tests
{
    /// <summary>
    /// The store, reward and save rules the race and menu jobs rest on, on the game's own profile.
    /// </summary>
    [Collection("game")]
    public class RuleTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so setup is completed before every test in
        /// this class.
        /// </summary>
        public RuleTests()
        {
            GameHost.Instance.CompleteSetup();
        }

        /// <summary>
        /// Sets credits and XP on the shared profile and returns that same profile, not a copy.
        /// </summary>
        private static Profile ProfileWith(uint credits, uint xp)
        {
            var profile = Profile.GetProfile();
            profile.Credits = credits;
            profile.XP = xp;
            return profile;
        }

        [Fact]
        public void AwardByTimeScalesTheTargetsWithTheLaps()
        {
            var track = Constants.GetAllTracks()[0];
            track.LapCount = 2;
            // With two laps the targets are twice the per-round times.
            var gold = track.GoldTimePerRound + track.GoldTimePerRound;
            var bronze = track.BronzeTimePerRound + track.BronzeTimePerRound;
            Assert.Equal(Award.Gold, track.GetAwardFromTime(gold));
            // The limits are inclusive: exactly the gold time is gold, one millisecond more drops
            // to silver; the same holds at the bronze limit for none.
            Assert.Equal(Award.Silver, track.GetAwardFromTime(gold + TimeSpan.FromMilliseconds(1)));
            Assert.Equal(Award.Bronze, track.GetAwardFromTime(bronze));
            Assert.Equal(Award.None, track.GetAwardFromTime(bronze + TimeSpan.FromMilliseconds(1)));
        }

        [Fact]
        public void BuyingABoatNeedsCreditsAndXpThenChargesAndUnlocksItsFreeItems()
        {
            var store = Store.GetStore();
            var sharkoon = store.GetGameItem(Store.SHARKOON).Value;
            // One credit short with enough XP: both the store check and the unlock refuse.
            var profile = ProfileWith(sharkoon.Cost - 1, sharkoon.RequiredXP);
            Assert.False(store.CanPurchaseItem(sharkoon));
            Assert.False(profile.UnlockItem(sharkoon));

            profile = ProfileWith(sharkoon.Cost + 10, sharkoon.RequiredXP - 1);
            Assert.False(store.CanPurchaseItem(sharkoon));

            // With 10 credits over the cost and exactly the required XP the purchase goes through,
            // and the charge leaves exactly 10.
            profile = ProfileWith(sharkoon.Cost + 10, sharkoon.RequiredXP);
            Assert.True(store.CanPurchaseItem(sharkoon));
            Assert.True(profile.UnlockItem(sharkoon));
            Assert.Equal(10u, profile.Credits);
            Assert.True(profile.IsItemUnlocked(Store.SHARKOON));
            // Every item under this boat that costs nothing is unlocked along with it.
            foreach (var child in store.GetAllItems())
                if (child.ParentID == Store.SHARKOON && child.Cost == 0)
                    Assert.True(profile.IsItemUnlocked(child.ID));
            // A second purchase of an owned boat is refused.
            Assert.False(profile.UnlockItem(sharkoon));
        }

        [Fact]
        public void UpgradeSlotsCostMoreEachTimeUpToFive()
        {
            var store = Store.GetStore();
            var profile = ProfileWith(45000, 0);
            // Starting at two slots, the loop buys until the store refuses; the three prices add
            // up to exactly the 45000 credits given.
            profile.UnlockedUpgradeSlots = 2;
            var prices = new List<uint>();
            while (store.CanPurchaseUpgradeSlot())
            {
                uint before = profile.Credits;
                store.PurchaseUpgradeSlot();
                prices.Add(before - profile.Credits);
            }
            Assert.Equal(new uint[] { 5000, 10000, 30000 }, prices);
            Assert.Equal(5, profile.UnlockedUpgradeSlots);
        }

        [Fact]
        public void RedeemCodesRefuseUnknownAndRepeatedDurableCodes()
        {
            var store = Store.GetStore();
            var profile = ProfileWith(0, 0);
            // An unknown code is refused; a known one pays 1000 credits on its first use and
            // nothing on the second.
            Assert.False(store.UseUnlockCode("NOSUCHCODE"));
            Assert.True(store.UseUnlockCode("56647811"));
            Assert.Equal(1000u, profile.Credits);
            Assert.False(store.UseUnlockCode("56647811"));
            Assert.Equal(1000u, profile.Credits);
        }

        [Fact]
        public void ProfileAndSettingsComeBackFromIsolatedStorage()
        {
            var profile = ProfileWith(1234, 5678);
            profile.PlayedBoats[Store.MERCURY] = 3;
            profile.BoatActiveModifiers[Store.MERCURY] = new List<uint> { Store.MERCURY_ENGINE_POWER_25 };
            profile.BoatActiveSkins[Store.MERCURY] = 2;
            // Profile and settings are both written before reading either back.
            profile.Serialize();
            var settings = Settings.GetSettings();
            settings.ControlSettings.Vibrate = !settings.ControlSettings.Vibrate;
            settings.Serialize();

            // DeserializeOrSetDefaults loads the stored copies, so the asserts check that every
            // field written survives the round trip.
            var loaded = Profile.DeserializeOrSetDefaults();
            Assert.Equal(1234u, loaded.Credits);
            Assert.Equal(5678u, loaded.XP);
            Assert.Equal(3u, loaded.PlayedBoats[Store.MERCURY]);
            Assert.Equal(new List<uint> { Store.MERCURY_ENGINE_POWER_25 }, loaded.BoatActiveModifiers[Store.MERCURY]);
            Assert.Equal(2, loaded.BoatActiveSkins[Store.MERCURY]);
            Assert.Equal(settings.ControlSettings.Vibrate, Settings.DeserializeOrSetDefaults().ControlSettings.Vibrate);
        }
    }
}
