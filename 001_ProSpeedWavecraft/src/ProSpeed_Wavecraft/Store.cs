/*
 * Holds one shared catalogue of boats, skins and upgrades keyed by numeric ID, and answers store
 * questions against the current profile's credits, XP and upgrade slots. GetStore builds the
 * catalogue once through the private constructor, which registers every entry with AddItem. The
 * query methods then filter that dictionary: boats are the entries with ParentID 0, and skins and
 * upgrades point at their boat's ID. Purchase checks compare an item's Cost and RequiredXP with
 * the profile, and the upgrade-slot methods read and change the profile's slot count and credits.
 * Code redemption looks the entered text up in a freshly built code table, checks the profile's
 * encrypted list of applied codes and runs the matching static reward method.
 */
#region
using System;
using System.Collections.Generic;
using Dalderel;
#endregion

namespace ProSpeed_Wavecraft {
    /// <summary>
    /// The constructor is private and GetStore hands out a cached object, so every caller shares
    /// the same catalogue dictionary. Player state is read through Profile.GetProfile() on each
    /// call rather than kept here, so results track the profile's current credits, XP and slots.
    /// </summary>
    public class Store {
        /// <summary>
        /// Item IDs are the keys of _items, so every constant below must be distinct, or AddItem
        /// throws when the constructor first runs. No item uses ID 0, which is why ParentID 0 marks
        /// a boat. IDs are not grouped into one block per boat, so an entry's boat can only be
        /// found through its ParentID.
        /// </summary>
        public const uint MERCURY = 10;
        public const uint MERCURY_SKIN_WHITE = MERCURY + 1; // SKIN
        public const uint MERCURY_SKIN_YELLOW = MERCURY + 2; // SKIN
        /// <summary>
        /// Works out to 10 + 3 + 13 = 26. That lands just after SHARKOON_SKIN_BLUE (25) and before
        /// the Mercury upgrades, which take 27 to 32.
        /// </summary>
        public const uint MERCURY_SKIN_RUSTY = MERCURY + 3 + 13; // SKIN
        public const uint MERCURY_NITRO_EFFICIENCY_5 = MERCURY + 3 + 14; // UPGRADE
        public const uint MERCURY_NITRO_EFFICIENCY_10 = MERCURY + 3 + 15; // UPGRADE
        public const uint MERCURY_NITRO_LONGLASTING_25 = MERCURY + 3 + 16; // UPGRADE
        public const uint MERCURY_NITRO_LONGLASTING_50 = MERCURY + 3 + 17; // UPGRADE
        public const uint MERCURY_ENGINE_POWER_25 = MERCURY + 3 + 18; // UPGRADE
        public const uint MERCURY_ENGINE_POWER_50 = MERCURY + 3 + 19; // UPGRADE
        /// <summary>
        /// From here on the IDs are plain literals. 52 to 55 hold the four air-control upgrades and
        /// 56 to 59 the four reverse-thrust upgrades, one per boat in the order Mercury, Sharkoon,
        /// Hydroblast, Jetmax.
        /// </summary>
        public const uint MERCURY_AIR_CONTROL = 52; // UPGRADE
        public const uint MERCURY_REVERSE_THRUST = 56; // UPGRADE

        public const uint SHARKOON = 13;
        public const uint SHARKOON_SKIN_FIRE = SHARKOON + 1;
        public const uint SHARKOON_SKIN_DARK = SHARKOON + 2;
        public const uint SHARKOON_SKIN_LIME = SHARKOON + 3;
        public const uint SHARKOON_SKIN_SWISSCOM = SHARKOON + 4;
        /// <summary>
        /// 13 + 12 = 25, so this skin's ID sits apart from the other Sharkoon skins (14 to 17). Its
        /// ParentID, not its number, ties it to the boat.
        /// </summary>
        public const uint SHARKOON_SKIN_BLUE = SHARKOON + 12;
        /// <summary>
        /// 34 to 39 follow straight on from JETMAX_SKIN_RAINFOREST (33). The Hydroblast and Jetmax
        /// upgrade blocks continue at 40 and 46.
        /// </summary>
        public const uint SHARKOON_NITRO_EFFICIENCY_5 = 34;
        public const uint SHARKOON_NITRO_EFFICIENCY_10 = 35;
        public const uint SHARKOON_NITRO_LONGLASTING_25 = 36;
        public const uint SHARKOON_NITRO_LONGLASTING_50 = 37;
        public const uint SHARKOON_ENGINE_POWER_25 = 38;
        public const uint SHARKOON_ENGINE_POWER_50 = 39;
        public const uint SHARKOON_AIR_CONTROL = 53;
        public const uint SHARKOON_REVERSE_THRUST = 57;

        /// <summary>
        /// Hydroblast uses boat 18, skins 19 to 22, upgrades 40 to 45, plus 54 and 58 from the
        /// shared air-control and reverse-thrust blocks.
        /// </summary>
        public const uint HYDROBLAST = 18;
        public const uint HYDROBLAST_SKIN_FIRE = HYDROBLAST + 1;
        public const uint HYDROBLAST_SKIN_DARK = HYDROBLAST + 2;
        public const uint HYDROBLAST_SKIN_BLUE = HYDROBLAST + 3;
        public const uint HYDROBLAST_SKIN_SNOWWHITE = HYDROBLAST + 4;
        public const uint HYDROBLAST_NITRO_EFFICIENCY_5 = 40;
        public const uint HYDROBLAST_NITRO_EFFICIENCY_10 = 41;
        public const uint HYDROBLAST_NITRO_LONGLASTING_25 = 42;
        public const uint HYDROBLAST_NITRO_LONGLASTING_50 = 43;
        public const uint HYDROBLAST_ENGINE_POWER_25 = 44;
        public const uint HYDROBLAST_ENGINE_POWER_50 = 45;
        public const uint HYDROBLAST_AIR_CONTROL = 54;
        public const uint HYDROBLAST_REVERSE_THRUST = 58;

        public const uint JETMAX = 23;
        public const uint JETMAX_SKIN_YELLOW = JETMAX + 1;
        /// <summary>
        /// 23 + 10 = 33, the one free number between Mercury's last upgrade (32) and Sharkoon's
        /// first (34).
        /// </summary>
        public const uint JETMAX_SKIN_RAINFOREST = JETMAX + 10;
        public const uint JETMAX_NITRO_EFFICIENCY_5 = 46;
        public const uint JETMAX_NITRO_EFFICIENCY_10 = 47;
        public const uint JETMAX_NITRO_LONGLASTING_25 = 48;
        public const uint JETMAX_NITRO_LONGLASTING_50 = 49;
        public const uint JETMAX_ENGINE_POWER_25 = 50;
        public const uint JETMAX_ENGINE_POWER_50 = 51;
        public const uint JETMAX_AIR_CONTROL = 55;
        public const uint JETMAX_REVERSE_THRUST = 59;

        /// <summary>
        /// Catalogue keyed by item ID, filled only by the constructor through AddItem. GetGameItem
        /// returns GameItem?, so GameItem is a value type: lookups and the lists built from this
        /// dictionary hand out copies and cannot alter the stored entries.
        /// </summary>
        private readonly Dictionary<uint, GameItem> _items = new Dictionary<uint, GameItem>();

        /// <summary>
        /// Cached instance behind GetStore; it stays null until the first GetStore call.
        /// </summary>
        private static Store _store;

        // Security keys for unlock codes. Protects store from too easy XML datafile changes
        private const string REDEEM_SALT = "REDEEM_SALT_PLACEHOLDER";
        /// <summary>
        /// Both values feed Tools.EncryptString and Tools.DecryptString in UseUnlockCode. Entries
        /// in the profile's applied-code list are recognised only by decrypting them with these
        /// same two values, so the values must stay unchanged once profiles hold such entries.
        /// </summary>
        private const string REDEEM_PASSWORD = "REDEEM_PASSWORD_PLACEHOLDER";

        /// <summary>
        /// Registers the full catalogue once. Every entry gets a Cost in credits, a RequiredXP
        /// threshold, a ParentID (0 for boats, otherwise the boat's ID) and a Type that the upgrade
        /// filter reads. Names and descriptions join literal boat names with localized text from
        /// Strings.
        /// </summary>
        private Store() {
            // INIT Boats
            AddItem(new GameItem {
                ID = MERCURY,
                Name = "MERCURY",
                RequiredXP = 0,
                Description = Strings.a_new_race_boat,
                Cost = 0,
                ParentID = 0,
                Type = GameItemType.Boat,
                IconTextureName = "UI//Slots//boat"
            });

            // Cost 0 and RequiredXP 0 make this skin pass CanPurchaseItem on any profile.
            // GetAllChildItems(MERCURY) lists it even at 0 XP.
            AddItem(new GameItem {
                ID = MERCURY_SKIN_WHITE,
                Name = "MERCURY TROPIC " + Strings.SKIN,
                RequiredXP = 0,
                Description = Strings.a_custom_skin_for_the_boat + " MERCURY",
                Cost = 0,
                ParentID = MERCURY,
                Type = GameItemType.Skin,
                IconTextureName = "UI//Slots//skin"
            });

            // Example for CanPurchaseItem: a profile with 2000 XP and 500 credits qualifies. With
            // 1999 XP it fails, however many credits it holds.
            AddItem(new GameItem {
                ID = MERCURY_SKIN_YELLOW,
                Name = "MERCURY SPORT " + Strings.SKIN,
                RequiredXP = 2000,
                Description = Strings.a_custom_skin_for_the_boat + " MERCURY",
                Cost = 500,
                ParentID = MERCURY,
                Type = GameItemType.Skin,
                IconTextureName = "UI//Slots//skin"
            });

            // Highest Mercury skin tier, at 5000 XP and 2000 credits. Redeem14 also grants it
            // through UnlockDirectly, and this class makes no cost or XP check on that path.
            AddItem(new GameItem { 
                ID = MERCURY_SKIN_RUSTY,
                Name = "MERCURY RUSTY " + Strings.SKIN,
                RequiredXP = 5000,
                Description = Strings.a_custom_skin_for_the_boat + " MERCURY",
                Cost = 2000,
                ParentID = MERCURY,
                Type = GameItemType.Skin,
                IconTextureName = "UI//Slots//skin"
            });

            // Going by the names and descriptions set here, the _5 constant is the +2.5%
            // nitro-efficiency tier and the _10 constant is the +5% tier. The same pairing repeats
            // for every boat.
            AddItem(new GameItem {
                ID = MERCURY_NITRO_EFFICIENCY_5,
                Name = "MERCURY " + Strings.NITRO_EFFICIENCY + " +2.5%",
                RequiredXP = 1000,
                Description = Strings.NITRO_EFFICIENCY_DESCRIPTION_2_5,
                Cost = 750,
                ParentID = MERCURY,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//nitro"
            });

            // Second efficiency tier, at 5000 XP and 2500 credits. Entries here carry no link
            // between tiers, so no check in this class requires owning the +2.5% tier first.
            AddItem(new GameItem {
                ID = MERCURY_NITRO_EFFICIENCY_10,
                Name = "MERCURY " + Strings.NITRO_EFFICIENCY + " +5%",
                RequiredXP = 5000,
                Description = Strings.NITRO_EFFICIENCY_DESCRIPTION_5,
                Cost = 2500,
                ParentID = MERCURY,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//nitro"
            });

            // The durability tiers use LONGLASTING_25 for +25% and LONGLASTING_50 for +50%,
            // matching the numbers in their constant names.
            AddItem(new GameItem {
                ID = MERCURY_NITRO_LONGLASTING_25,
                Name = "MERCURY " + Strings.NITRO_DURABILITY + " +25%",
                RequiredXP = 2000,
                Description = Strings.NITRO_DURABILITY_DESCRIPTION_25,
                Cost = 1000,
                ParentID = MERCURY,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//nitro"
            });

            // At 8000 XP, this is the Mercury entry with the highest XP requirement.
            AddItem(new GameItem {
                ID = MERCURY_NITRO_LONGLASTING_50,
                Name = "MERCURY " + Strings.NITRO_DURABILITY + " +50%",
                RequiredXP = 8000,
                Description = Strings.NITRO_DURABILITY_DESCRIPTION_50,
                Cost = 2750,
                ParentID = MERCURY,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//nitro"
            });

            // Engine +25% unlocks at the same 1000 XP as nitro efficiency +2.5%, so
            // GetAllChildItems(MERCURY) starts listing both at the same time.
            AddItem(new GameItem {
                ID = MERCURY_ENGINE_POWER_25,
                Name = "MERCURY " + Strings.ENGINE_POWER + " +25%",
                RequiredXP = 1000,
                Description = Strings.ENGINE_POWER_DESCRIPTION_25,
                Cost = 1125,
                ParentID = MERCURY,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//engine"
            });

            AddItem(new GameItem {
                ID = MERCURY_ENGINE_POWER_50,
                Name = "MERCURY " + Strings.ENGINE_POWER + " +50%",
                RequiredXP = 5000,
                Description = Strings.ENGINE_POWER_DESCRIPTION_50,
                Cost = 3500,
                ParentID = MERCURY,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//engine"
            });

            // Takes ID 52 from the shared air-control block. Redeem15 can grant this entry
            // directly.
            AddItem(new GameItem {
                ID = MERCURY_AIR_CONTROL,
                Name = "MERCURY "+ Strings.AIRCONTROL,
                RequiredXP = 2000,
                Description = Strings.AIRCONTROL_DESCRIPTION,
                Cost = 2500,
                ParentID = MERCURY,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//air"
            });

            // Example: at 3000 XP with 3400 credits, CanPurchaseItem fails on the credit check
            // alone, since the cost is 3500.
            AddItem(new GameItem {
                ID = MERCURY_REVERSE_THRUST,
                Name = "MERCURY " + Strings.REVERSE_THRUST,
                RequiredXP = 3000,
                Description = Strings.REVERSE_THRUST_DESCRIPTION,
                Cost = 3500,
                ParentID = MERCURY,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//reverse"
            });

            // Second boat. ParentID 0 puts it in GetAllChildItems(0) once XP reaches 1500, and
            // CanPurchaseItem also needs 1500 credits. Redeem10 hands it out without either check.
            AddItem(new GameItem {
                ID = SHARKOON,
                Name = "SHARKOON",
                RequiredXP = 1500,
                Description = Strings.a_new_race_boat,
                Cost = 1500,
                ParentID = 0,
                Type = GameItemType.Boat,
                IconTextureName = "UI//Slots//boat"
            });

            // Free skin whose RequiredXP equals the boat's 1500, so it becomes listable for
            // SHARKOON at the same XP as the boat. The first skins of HYDRO BLAST and JETMAX
            // follow the same pattern.
            AddItem(new GameItem {
                ID = SHARKOON_SKIN_FIRE,
                Name = "SHARKOON FIRE "+ Strings.SKIN,
                RequiredXP = 1500,
                Description = Strings.a_custom_skin_for_the_boat + " SHARKOON",
                Cost = 0,
                ParentID = SHARKOON,
                Type = GameItemType.Skin,
                IconTextureName = "UI//Slots//skin"
            });

            AddItem(new GameItem {
                ID = SHARKOON_SKIN_DARK,
                Name = "SHARKOON DARK FRUIT "+ Strings.SKIN,
                RequiredXP = 3000,
                Description = Strings.a_custom_skin_for_the_boat + " SHARKOON",
                Cost = 1000,
                ParentID = SHARKOON,
                Type = GameItemType.Skin,
                IconTextureName = "UI//Slots//skin"
            });

            AddItem(new GameItem {
                ID = SHARKOON_SKIN_LIME,
                Name = "SHARKOON LIME " + Strings.SKIN,
                RequiredXP = 4000,
                Description = Strings.a_custom_skin_for_the_boat + " SHARKOON",
                Cost = 2000,
                ParentID = SHARKOON,
                Type = GameItemType.Skin,
                IconTextureName = "UI//Slots//skin"
            });

            AddItem(new GameItem {
                ID = SHARKOON_SKIN_SWISSCOM,
                Name = "SHARKOON SWISSCOM " + Strings.SKIN,
                RequiredXP = 5000,
                Description = Strings.a_custom_skin_for_the_boat + " SHARKOON",
                Cost = 3000,
                ParentID = SHARKOON,
                Type = GameItemType.Skin,
                IconTextureName = "UI//Slots//skin"
            });

            // SHARKOON_SKIN_BLUE (ID 25) has the same 5000 XP and 3000 credit terms as the
            // SWISSCOM skin.
            AddItem(new GameItem {
                ID = SHARKOON_SKIN_BLUE,
                Name = "SHARKOON OCEAN " + Strings.SKIN,
                RequiredXP = 5000,
                Description = Strings.a_custom_skin_for_the_boat + " SHARKOON",
                Cost = 3000,
                ParentID = SHARKOON,
                Type = GameItemType.Skin,
                IconTextureName = "UI//Slots//skin"
            });

            // Sharkoon's upgrades need 5000 to 11250 XP, all above the boat's own 1500.
            AddItem(new GameItem {
                ID = SHARKOON_NITRO_EFFICIENCY_5,
                Name = "SHARKOON " + Strings.NITRO_EFFICIENCY + " +2.5%",
                RequiredXP = 6500,
                Description = Strings.NITRO_EFFICIENCY_DESCRIPTION_2_5,
                Cost = 1000,
                ParentID = SHARKOON,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//nitro"
            });

            AddItem(new GameItem {
                ID = SHARKOON_NITRO_EFFICIENCY_10,
                Name = "SHARKOON " + Strings.NITRO_EFFICIENCY + " +5%",
                RequiredXP = 9500, 
                Description = Strings.NITRO_EFFICIENCY_DESCRIPTION_5,
                Cost = 2000,
                ParentID = SHARKOON,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//nitro"
            });

            AddItem(new GameItem {
                ID = SHARKOON_NITRO_LONGLASTING_25,
                Name = "SHARKOON " + Strings.NITRO_DURABILITY  + " +25%",
                RequiredXP = 7500,
                Description = Strings.NITRO_DURABILITY_DESCRIPTION_25,
                Cost = 1500,
                ParentID = SHARKOON,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//nitro"
            });

            AddItem(new GameItem {
                ID = SHARKOON_NITRO_LONGLASTING_50,
                Name = "SHARKOON " + Strings.NITRO_DURABILITY + " +50%",
                RequiredXP = 11250,
                Description = Strings.NITRO_DURABILITY_DESCRIPTION_50,
                Cost = 3000,
                ParentID = SHARKOON,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//nitro"
            });

            AddItem(new GameItem {
                ID = SHARKOON_ENGINE_POWER_25,
                Name = "SHARKOON " + Strings.ENGINE_POWER + " +25%",
                RequiredXP = 5000,
                Description = Strings.ENGINE_POWER_DESCRIPTION_25,
                Cost = 5000,
                ParentID = SHARKOON,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//engine"
            });

            // At 10000 credits, this is Sharkoon's most expensive entry.
            AddItem(new GameItem {
                ID = SHARKOON_ENGINE_POWER_50,
                Name = "SHARKOON " + Strings.ENGINE_POWER + " +50%",
                RequiredXP = 10000,
                Description = Strings.ENGINE_POWER_DESCRIPTION_50,
                Cost = 10000,
                ParentID = SHARKOON,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//engine"
            });

            // Redeem16 can grant this air-control upgrade directly.
            AddItem(new GameItem
            {
                ID = SHARKOON_AIR_CONTROL,
                Name = "SHARKOON " + Strings.AIRCONTROL,
                RequiredXP = 5000,
                Description = Strings.AIRCONTROL_DESCRIPTION,
                Cost = 5000,
                ParentID = SHARKOON,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//air"
            });

            AddItem(new GameItem
            {
                ID = SHARKOON_REVERSE_THRUST,
                Name = "SHARKOON " + Strings.REVERSE_THRUST,
                RequiredXP = 7500,
                Description = Strings.REVERSE_THRUST_DESCRIPTION,
                Cost = 8000,
                ParentID = SHARKOON,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//reverse"
            });

            // Third boat, at 15000 XP and 15000 credits. Redeem11 unlocks it directly.
            AddItem(new GameItem {
                ID = HYDROBLAST,
                Name = "HYDRO BLAST",
                RequiredXP = 15000,
                Description = Strings.a_new_race_boat,
                Cost = 15000,
                ParentID = 0,
                Type = GameItemType.Boat,
                IconTextureName = "UI//Slots//boat"
            });

            AddItem(new GameItem {
                ID = HYDROBLAST_SKIN_FIRE,
                Name = "HYDRO BLAST FIRE " + Strings.SKIN,
                RequiredXP = 15000,
                Description = Strings.a_custom_skin_for_the_boat + " HYDRO BLAST",
                Cost = 0,
                ParentID = HYDROBLAST,
                Type = GameItemType.Skin,
                IconTextureName = "UI//Slots//skin"
            });

            AddItem(new GameItem {
                ID = HYDROBLAST_SKIN_DARK,
                Name = "HYDRO BLAST DARK " + Strings.SKIN,
                RequiredXP = 12500,
                Description = Strings.a_custom_skin_for_the_boat + " HYDRO BLAST",
                Cost = 2000,
                ParentID = HYDROBLAST,
                Type = GameItemType.Skin,
                IconTextureName = "UI//Slots//skin"
            });

            AddItem(new GameItem {
                ID = HYDROBLAST_SKIN_BLUE,
                Name = "HYDRO BLAST OCEAN "+ Strings.SKIN,
                RequiredXP = 15000,
                Description = Strings.a_custom_skin_for_the_boat + " HYDRO BLAST",
                Cost = 3000,
                ParentID = HYDROBLAST,
                Type = GameItemType.Skin,
                IconTextureName = "UI//Slots//skin"
            });

            AddItem(new GameItem {
                ID = HYDROBLAST_SKIN_SNOWWHITE,
                Name = "HYDRO BLAST SNOWWHITE "+ Strings.SKIN,
                RequiredXP = 17500,
                Description = Strings.a_custom_skin_for_the_boat + " HYDRO BLAST",
                Cost = 5000,
                ParentID = HYDROBLAST,
                Type = GameItemType.Skin,
                IconTextureName = "UI//Slots//skin"
            });

            AddItem(new GameItem {
                ID = HYDROBLAST_NITRO_EFFICIENCY_5,
                Name = "HYDRO BLAST " + Strings.NITRO_EFFICIENCY + " +2.5%",
                RequiredXP = 12500,
                Description = Strings.NITRO_EFFICIENCY_DESCRIPTION_2_5,
                Cost = 6500,
                ParentID = HYDROBLAST,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//nitro"
            });

            // Example: a profile with 20000 XP but 9000 credits fails CanPurchaseItem here on
            // credits, since the cost is 9500.
            AddItem(new GameItem {
                ID = HYDROBLAST_NITRO_EFFICIENCY_10,
                Name = "HYDRO BLAST " + Strings.NITRO_EFFICIENCY + " +5%",
                RequiredXP = 17500,
                Description = Strings.NITRO_EFFICIENCY_DESCRIPTION_5,
                Cost = 9500,
                ParentID = HYDROBLAST,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//nitro"
            });


            AddItem(new GameItem {
                ID = HYDROBLAST_NITRO_LONGLASTING_25,
                Name = "HYDRO BLAST " + Strings.NITRO_DURABILITY + " +25%",
                RequiredXP = 11000,
                Description = Strings.NITRO_DURABILITY_DESCRIPTION_25,
                Cost = 5500,
                ParentID = HYDROBLAST,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//nitro"
            });

            // At 12500 credits, this is the priciest Hydroblast upgrade.
            AddItem(new GameItem {
                ID = HYDROBLAST_NITRO_LONGLASTING_50,
                Name = "HYDRO BLAST " + Strings.NITRO_DURABILITY + " +50%",
                RequiredXP = 15000,
                Description = Strings.NITRO_DURABILITY_DESCRIPTION_50,
                Cost = 12500,
                ParentID = HYDROBLAST,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//nitro"
            });


            AddItem(new GameItem {
                ID = HYDROBLAST_ENGINE_POWER_25,
                Name = "HYDRO BLAST " + Strings.ENGINE_POWER +" +25%",
                RequiredXP = 3000,
                Description = Strings.ENGINE_POWER_DESCRIPTION_25,
                Cost = 5000,
                ParentID = HYDROBLAST,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//engine"
            });

            AddItem(new GameItem {
                ID = HYDROBLAST_ENGINE_POWER_50,
                Name = "HYDRO BLAST " + Strings.ENGINE_POWER + " +50%",
                RequiredXP = 5000,
                Description = Strings.ENGINE_POWER_DESCRIPTION_50,
                Cost = 9500,
                ParentID = HYDROBLAST,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//engine"
            });

            AddItem(new GameItem
            {
                ID = HYDROBLAST_AIR_CONTROL,
                Name = "HYDROBLAST " + Strings.AIRCONTROL,
                RequiredXP = 12500,
                Description = Strings.AIRCONTROL_DESCRIPTION,
                Cost = 10000,
                ParentID = HYDROBLAST,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//air"
            });

            AddItem(new GameItem
            {
                ID = HYDROBLAST_REVERSE_THRUST,
                Name = "HYDROBLAST " + Strings.REVERSE_THRUST,
                RequiredXP = 11000,
                Description = Strings.REVERSE_THRUST_DESCRIPTION,
                Cost = 9500,
                ParentID = HYDROBLAST,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//reverse"
            });

            // Fourth boat, at 30000 XP but 15000 credits, the same price as HYDRO BLAST. Redeem12
            // unlocks it directly.
            AddItem(new GameItem {
                ID = JETMAX,
                Name = "JETMAX",
                RequiredXP = 30000,
                Description = Strings.a_new_race_boat,
                Cost = 15000,
                ParentID = 0,
                Type = GameItemType.Boat,
                IconTextureName = "UI//Slots//boat"
            });

            AddItem(new GameItem {
                ID = JETMAX_SKIN_YELLOW,
                Name = "JETMAX SPORT "+ Strings.SKIN,
                RequiredXP = 30000,
                Description = Strings.a_custom_skin_for_the_boat + " JETMAX",
                Cost = 0,
                ParentID = JETMAX,
                Type = GameItemType.Skin,
                IconTextureName = "UI//Slots//skin"
            });

            AddItem(new GameItem
            {
                ID = JETMAX_SKIN_RAINFOREST,
                Name = "JETMAX RAINFOREST " + Strings.SKIN,
                RequiredXP = 35000,
                Description = Strings.a_custom_skin_for_the_boat + " JETMAX",
                Cost = 3500,
                ParentID = JETMAX,
                Type = GameItemType.Skin,
                IconTextureName = "UI//Slots//skin"
            });

            AddItem(new GameItem {
                ID = JETMAX_NITRO_EFFICIENCY_5,
                Name = "JETMAX " + Strings.NITRO_EFFICIENCY + " +2.5%",
                RequiredXP = 37500,
                Description = Strings.NITRO_EFFICIENCY_DESCRIPTION_2_5,
                Cost = 5000,
                ParentID = JETMAX,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//nitro"
            });

            AddItem(new GameItem {
                ID = JETMAX_NITRO_EFFICIENCY_10,
                Name = "JETMAX " + Strings.NITRO_EFFICIENCY + " +5%",
                RequiredXP = 42500,
                Description = Strings.NITRO_EFFICIENCY_DESCRIPTION_5,
                Cost = 7500,
                ParentID = JETMAX,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//nitro"
            });

            AddItem(new GameItem {
                ID = JETMAX_NITRO_LONGLASTING_25,
                Name = "JETMAX " + Strings.NITRO_DURABILITY + " +25%",
                RequiredXP = 31500,
                Description = Strings.NITRO_DURABILITY_DESCRIPTION_25,
                Cost = 9000,
                ParentID = JETMAX,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//nitro"
            });

            AddItem(new GameItem
            {
                ID = JETMAX_NITRO_LONGLASTING_50,
                Name = "JETMAX " + Strings.NITRO_DURABILITY + " +50%",
                RequiredXP = 37500,
                Description = Strings.NITRO_DURABILITY_DESCRIPTION_50,
                Cost = 15000,
                ParentID = JETMAX,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//nitro"
            });


            AddItem(new GameItem {
                ID = JETMAX_ENGINE_POWER_25,
                Name = "JETMAX " + Strings.ENGINE_POWER + " +25%",
                RequiredXP = 32500,
                Description = Strings.ENGINE_POWER_DESCRIPTION_25,
                Cost = 9500,
                ParentID = JETMAX,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//engine"
            });

            // 25000 credits is the highest Cost in the whole catalogue.
            AddItem(new GameItem
            {
                ID = JETMAX_ENGINE_POWER_50,
                Name = "JETMAX " + Strings.ENGINE_POWER + " +50%",
                RequiredXP = 40000,
                Description = Strings.ENGINE_POWER_DESCRIPTION_50,
                Cost = 25000,
                ParentID = JETMAX,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//engine"
            });

            AddItem(new GameItem
            {
                ID = JETMAX_AIR_CONTROL,
                Name = "JETMAX " + Strings.AIRCONTROL,
                RequiredXP = 32500,
                Description = Strings.AIRCONTROL_DESCRIPTION,
                Cost = 12000,
                ParentID = JETMAX,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//air"
            });

            AddItem(new GameItem
            {
                ID = JETMAX_REVERSE_THRUST,
                Name = "JETMAX " + Strings.REVERSE_THRUST,
                RequiredXP = 28500,
                Description = Strings.REVERSE_THRUST_DESCRIPTION,
                Cost = 15000,
                ParentID = JETMAX,
                Type = GameItemType.Upgrade,
                IconTextureName = "UI//Slots//reverse"
            });

        }

        /// <summary>
        /// Allows a purchase only while fewer than 5 slots are unlocked and the credits cover the
        /// next slot's price. With 0 or 1 slots unlocked, the price is the uint.MaxValue sentinel,
        /// so the credit test fails for any smaller balance.
        /// </summary>
        public bool CanPurchaseUpgradeSlot() {
            return Profile.GetProfile().UnlockedUpgradeSlots < 5 && !(Profile.GetProfile().Credits < GetUpgradeSlotCost()); 
        }

        /// <summary>
        /// Prices the next slot from UnlockedUpgradeSlots + 1. With 2 slots unlocked the next is
        /// slot 3 at 5000; with 3 it costs 10000; with 4 it costs 30000. Every other count,
        /// including 5 where the next would be slot 6, falls to uint.MaxValue, which no smaller
        /// balance can cover.
        /// </summary>
        public uint GetUpgradeSlotCost() {
            switch (Profile.GetProfile().UnlockedUpgradeSlots + 1) {
                case 3:
                    return 5000;
                case 4:
                    return 10000;
                case 5:
                    return 30000;
                default:
                    return uint.MaxValue;
            }
        }

        /// <summary>
        /// Re-checks eligibility itself, so calling it when a purchase is not allowed changes
        /// nothing and reports nothing.
        /// </summary>
        public void PurchaseUpgradeSlot() {
            if (CanPurchaseUpgradeSlot()) {
                var profile = Profile.GetProfile();
                // The cost must be read before the increment below, because it depends on the
                // current slot count. Incrementing first would charge the next slot's price, for
                // example 10000 instead of 5000 when going from 2 to 3 slots.
                profile.Credits -= GetUpgradeSlotCost();
                profile.UnlockedUpgradeSlots++;
                // Serializes after both fields have changed, so one save carries both the
                // deduction and the extra slot.
                profile.Serialize();
            }
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a repeated ID. A duplicate constant therefore
        /// stops the constructor instead of quietly replacing an entry.
        /// </summary>
        private void AddItem(GameItem item) { _items.Add(item.ID, item); }

        /// <summary>
        /// Builds the catalogue on the first call and returns that same instance afterwards. Only
        /// the first caller pays for constructing every entry.
        /// </summary>
        public static Store GetStore() {
            if (_store == null) {
                _store = new Store();
            }
            return _store;
        }

        /// <summary>
        /// Copies every catalogue value into a new list, so callers may add or remove entries
        /// without touching _items. Dictionary enumeration order is not guaranteed, so callers that
        /// need a fixed order must sort.
        /// </summary>
        public List<GameItem> GetAllItems() {
            var retVal = new List<GameItem>();
            foreach (var it in _items) {
                retVal.Add(it.Value);
            }
            return retVal;
        }

        /// <summary>
        /// Lists items that are out of reach now but would come within reach after gaining
        /// additionalCredits and additionalXP. The outer test skips anything the profile can
        /// already both afford and qualify for. The inner test keeps an item if its cost and its XP
        /// requirement are both met once the extra amounts are added. Example: a profile with 1000
        /// credits and 1200 XP gains 500 credits and 300 XP. SHARKOON (1500 and 1500) fails both
        /// tests now and passes both afterwards, so it is listed.
        /// </summary>
        private List<GameItem> GetAllUnlockedItems(uint additionalCredits, uint additionalXP) {
            var retVal = new List<GameItem>();
            foreach (var it in GetAllItems()) {
                if (it.Cost > Profile.GetProfile().Credits || it.RequiredXP > Profile.GetProfile().XP) {
                    if (it.Cost <= Profile.GetProfile().Credits + additionalCredits &&
                        it.RequiredXP <= Profile.GetProfile().XP + additionalXP) {
                        retVal.Add(it);
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Picks tracks whose RequiredXP lies above the current XP and at or below current XP plus
        /// additionalXP. Example: at 4000 XP with 1500 gained, a 5000 XP track is listed. A 4000 XP
        /// track is not, since it is already within reach, and a 6000 XP track is not either. With
        /// additionalXP 0 the range is empty and nothing is listed.
        /// </summary>
        private List<TrackData> GetAllUnlockedTracks(uint additionalXP) {
            var retVal = new List<TrackData>();
            foreach (var it in Constants.GetAllTracks()) {
                if (it.RequiredXP > Profile.GetProfile().XP && it.RequiredXP <= Profile.GetProfile().XP + additionalXP) {
                    retVal.Add(it);
                }
            }
            return retVal;
        }

        /// <summary>
        /// The extra amounts are added on top of the profile's current values. Pass them before
        /// they are added to the profile, or nothing will count as new. Tracks are checked first,
        /// and the item scan runs only when no track qualifies.
        /// </summary>
        public bool NewItemsUnlocked(uint additionalCredits, uint additionalXP) {
            return GetAllUnlockedTracks(additionalXP).Count > 0 || GetAllUnlockedItems(additionalCredits, additionalXP).Count > 0;
        }

        /// <summary>
        /// Returns entries whose ParentID matches and whose RequiredXP the profile's XP meets,
        /// ignoring credits. Passing 0 yields the boats. Passing MERCURY at 2000 XP yields six
        /// entries: the TROPIC and SPORT skins, the +2.5% efficiency, +25% durability and +25%
        /// engine upgrades, and air control, but not the RUSTY skin at 5000.
        /// </summary>
        public List<GameItem> GetAllChildItems(uint gameItemID) {
            var retVal = new List<GameItem>();
            foreach (var item in _items) {
                if (item.Value.ParentID == gameItemID && Profile.GetProfile().XP >= item.Value.RequiredXP) {
                    retVal.Add(item.Value);
                }
            }
            return retVal;
        }

        public List<GameItem> GetAllUpgradeItems(uint gameItemId) {
            var retVal = new List<GameItem>();
            foreach (var it in _items) {
                if (it.Value.Type == GameItemType.Upgrade && it.Value.ParentID == gameItemId) {
                    retVal.Add(it.Value);
                }
            }
            return retVal;
        }

        public bool DoesGameItemExist(uint id) { return _items.ContainsKey(id); }

        /// <summary>
        /// Returns a copy of the stored entry, or null when the ID is unknown, so callers must
        /// check HasValue before using the result.
        /// </summary>
        public GameItem? GetGameItem(uint id) {
            if (DoesGameItemExist(id)) {
                return _items[id];
            }
            return null;
        }

        /// <summary>
        /// Returns true whenever a reward runs. Non-durable codes can be redeemed any number of
        /// times but are recorded only once. Durable codes are recorded on first use and refused
        /// after that. Unknown codes return false without touching the profile.
        /// </summary>
        public bool UseUnlockCode(string code) {
            // Applied codes are stored in upper case and later matched against their decrypted
            // form with the case-sensitive ==, so input must be upper-cased first. The table
            // lookup ignores case either way. A null code throws here.
            code = code.ToUpper();

            // A fresh table is built on every call; nothing in it carries state between calls.
            Dictionary<string, RedeemItem> items = GetAllRedeemItems();

            // Cheater
            if (items.ContainsKey(code) == false) {
                return false;
            }

            RedeemItem item = items[code];

            // check if already applied:
            var bApplied = false;
            // Each stored entry is decrypted and compared in turn, so the work grows with the
            // number of codes the profile has applied.
            foreach (var profileUnlockCode in Profile.GetProfile().AppliedRedeemCodes) {
                if (Tools.DecryptString(profileUnlockCode, REDEEM_PASSWORD, REDEEM_SALT) == code) {
                    bApplied = true;
                    break;
                }
            }
            // Non-durable path: the code is recorded only on first use, but the reward runs every
            // time. Entering it again repeats the effect; for example, Redeem3 toggles the
            // developer flag on each entry.
            if (!item.Durable) {
                if (bApplied == false) {
                    Profile.GetProfile().AppliedRedeemCodes.Add(Tools.EncryptString(code, REDEEM_PASSWORD, REDEEM_SALT));
                    Profile.GetProfile().Serialize();
                }

                item.DoRedeem();
                return true;
            }
            // Durable path: the code is recorded and saved first, then the reward runs, so the
            // code is already marked as applied before the reward method changes anything.
            if (item.Durable && bApplied == false) {
                Profile.GetProfile().AppliedRedeemCodes.Add(Tools.EncryptString(code, REDEEM_PASSWORD, REDEEM_SALT));
                Profile.GetProfile().Serialize();

                item.DoRedeem();
                return true;
            }

            // code was durable and already redeemed once
            return false;
        }

        /// <summary>
        /// Builds the code table from scratch on each call. The comparer ignores case, so codes
        /// added in lower case still match upper-cased input, and two codes differing only in case
        /// would make Add throw. Each entry's DoRedeem points at one of the static reward methods
        /// below, and several codes share the same method.
        /// </summary>
        public static Dictionary<string, RedeemItem> GetAllRedeemItems() {
            var items = new Dictionary<string, RedeemItem>(StringComparer.OrdinalIgnoreCase);

            // use this place to make unlock codes or some advertisement

            RedeemItem redeemItem;

            // bonus
            redeemItem = new RedeemItem {Description = "2000 XP + 2000 $", Durable = true, UnlockCode = "97423876", DoRedeem = Redeem1};
            items.Add(redeemItem.UnlockCode, redeemItem);

            // Durable = false lets this code be used repeatedly; UseUnlockCode records it once but
            // pays out every time.
            redeemItem = new RedeemItem { Description = "10000 XP + 10000 $", Durable = false, UnlockCode = "54817597", DoRedeem = Redeem2 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            redeemItem = new RedeemItem { Description = "switch developer mode on/off", Durable = false, UnlockCode = "DEVMODEONE", DoRedeem = Redeem3 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            redeemItem = new RedeemItem { Description = "1000 XP", Durable = true, UnlockCode = "53616760", DoRedeem = Redeem4 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            redeemItem = new RedeemItem { Description = "1000 XP", Durable = true, UnlockCode = "80082892", DoRedeem = Redeem4 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            redeemItem = new RedeemItem { Description = "1000 XP", Durable = true, UnlockCode = "25189996", DoRedeem = Redeem4 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            redeemItem = new RedeemItem { Description = "1000 XP", Durable = true, UnlockCode = "18761913", DoRedeem = Redeem4 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            redeemItem = new RedeemItem { Description = "2000 XP", Durable = true, UnlockCode = "13532380", DoRedeem = Redeem5 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            redeemItem = new RedeemItem { Description = "5000 XP", Durable = true, UnlockCode = "79281557", DoRedeem = Redeem6 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            redeemItem = new RedeemItem { Description = "1000 $", Durable = true, UnlockCode = "56647811", DoRedeem = Redeem7 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            redeemItem = new RedeemItem { Description = "1000 $", Durable = true, UnlockCode = "67518224", DoRedeem = Redeem7 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            redeemItem = new RedeemItem { Description = "1000 $", Durable = true, UnlockCode = "88238940", DoRedeem = Redeem7 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            redeemItem = new RedeemItem { Description = "1000 $", Durable = true, UnlockCode = "64462963", DoRedeem = Redeem7 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            redeemItem = new RedeemItem { Description = "5000 $", Durable = true, UnlockCode = "43144252", DoRedeem = Redeem8 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            redeemItem = new RedeemItem { Description = "10000 $", Durable = true, UnlockCode = "37476630", DoRedeem = Redeem9 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            // These three codes grant single catalogue items through UnlockDirectly rather than
            // adding XP or credits.
            redeemItem = new RedeemItem { Description = "MERCURY RUSTY SKIN", Durable = true, UnlockCode = "928611", DoRedeem = Redeem14 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            redeemItem = new RedeemItem { Description = "MERCURY AIR CONTROL", Durable = true, UnlockCode = "556559", DoRedeem = Redeem15 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            redeemItem = new RedeemItem { Description = "SHARKOON AIR CONTROL", Durable = true, UnlockCode = "822998", DoRedeem = Redeem16 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            // for special players: 

            redeemItem = new RedeemItem {Description = "SHARKOON", Durable = true, UnlockCode = "gimmemorespeed", DoRedeem = Redeem10};
            items.Add(redeemItem.UnlockCode, redeemItem);

            redeemItem = new RedeemItem { Description = "HYDROBLAST", Durable = true, UnlockCode = "gimmewaterfoam", DoRedeem = Redeem11 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            redeemItem = new RedeemItem { Description = "JETMAX", Durable = true, UnlockCode = "gimmeairspeed", DoRedeem = Redeem12 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            redeemItem = new RedeemItem { Description = "100000 XP + 100000 $", Durable = true, UnlockCode = "758245204170", DoRedeem = Redeem13 };
            items.Add(redeemItem.UnlockCode, redeemItem);

            return items;
        }

        /// <summary>
        /// Checks only the XP threshold and the credit balance. It neither deducts credits nor
        /// checks whether the item is already owned. Example: SHARKOON needs 1500 of each, so 1500
        /// credits with 1499 XP fails.
        /// </summary>
        public bool CanPurchaseItem(GameItem item) {
            return Profile.GetProfile().Credits >= item.Cost && !(Profile.GetProfile().XP < item.RequiredXP);
        }

        /// <summary>
        /// Reward methods run from UseUnlockCode after the code has been handled. Every one except
        /// Redeem3 changes the profile and calls Serialize, so the gain is saved straight away.
        /// </summary>
        private static void Redeem1() {
            Profile.GetProfile().XP += 2000;
            Profile.GetProfile().Credits += 2000;
            Profile.GetProfile().Serialize();
        }

        private static void Redeem2() {
            Profile.GetProfile().XP += 10000;
            Profile.GetProfile().Credits += 10000;
            Profile.GetProfile().Serialize();
        }

        /// <summary>
        /// Flips the static Game.DEV_MODE flag without touching or saving the profile. Because its
        /// code is non-durable, entering it again flips the flag back.
        /// </summary>
        private static void Redeem3() {
            Game.DEV_MODE = !Game.DEV_MODE;
        }

        private static void Redeem4() {
            Profile.GetProfile().XP += 1000;
            Profile.GetProfile().Serialize();
        }

        private static void Redeem5() {
            Profile.GetProfile().XP += 2000;
            Profile.GetProfile().Serialize();
        }

        private static void Redeem6() {
            Profile.GetProfile().XP += 5000;
            Profile.GetProfile().Serialize();
        }

        private static void Redeem7() {
            Profile.GetProfile().Credits += 1000;
            Profile.GetProfile().Serialize();
        }

        private static void Redeem8() {
            Profile.GetProfile().Credits += 5000;
            Profile.GetProfile().Serialize();
        }

        private static void Redeem9() {
            Profile.GetProfile().Credits += 10000;
            Profile.GetProfile().Serialize();
        }

        /// <summary>
        /// Passes the boat's catalogue ID to Profile.UnlockDirectly, skipping the Cost and
        /// RequiredXP checks that CanPurchaseItem applies.
        /// </summary>
        private static void Redeem10() {
            Profile.GetProfile().UnlockDirectly(SHARKOON);
            Profile.GetProfile().Serialize();
        }

        private static void Redeem11() {
            Profile.GetProfile().UnlockDirectly(HYDROBLAST);
            Profile.GetProfile().Serialize();
        }

        private static void Redeem12() {
            Profile.GetProfile().UnlockDirectly(JETMAX);
            Profile.GetProfile().Serialize();
        }

        /// <summary>
        /// Largest single grant: 100000 XP and 100000 credits, added once per profile since its
        /// code is durable.
        /// </summary>
        private static void Redeem13() {
            Profile.GetProfile().XP += 100000;
            Profile.GetProfile().Credits += 100000;
            Profile.GetProfile().Serialize();
        }
        /// <summary>
        /// Same pattern as Redeem10 to Redeem12, but for one skin instead of a boat.
        /// </summary>
        private static void Redeem14() {
            Profile.GetProfile().UnlockDirectly(MERCURY_SKIN_RUSTY);
            Profile.GetProfile().Serialize();
        }

        /// <summary>
        /// Grants Mercury's air-control upgrade (ID 52) through UnlockDirectly and saves.
        /// </summary>
        private static void Redeem15() {
            Profile.GetProfile().UnlockDirectly(MERCURY_AIR_CONTROL);
            Profile.GetProfile().Serialize();
        }

        /// <summary>
        /// Grants Sharkoon's air-control upgrade (ID 53) through UnlockDirectly and saves.
        /// </summary>
        private static void Redeem16() {
            Profile.GetProfile().UnlockDirectly(SHARKOON_AIR_CONTROL);
            Profile.GetProfile().Serialize();
        }
    }
}
