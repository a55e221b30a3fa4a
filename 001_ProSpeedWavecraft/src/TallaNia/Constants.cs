/*
 * Holds the fixed game data and builds the content for each race: the sound, music and
 * experience-point values, plus the four water tracks and the boats with their handling, skins and
 * camera views. GetAllTracks and GetAllBoats build new objects on every call, so a caller may
 * change what it gets back without affecting later calls. Both methods read the player profile
 * while building: tracks take the preferred lap count and game mode, and boats take the chosen
 * skin and active upgrades. Because of this, the profile must be readable before either method
 * runs, and a later change to the profile is only seen by a later call.
 */
using Microsoft.Xna.Framework;
using TallaNia.Elements;
using System;
using System.Collections.Generic;

namespace TallaNia
{
    /// <summary>
    /// A static holder, so nothing here needs an instance. Most fields are readonly and set once,
    /// but the objects they point to can still be changed. The Get methods always return newly
    /// built objects.
    /// </summary>
    public static class Constants
    {
        public static readonly string DirectoryName = "PSWavecraft";

        public static readonly string PUBCENTER_APPLICATION_ID = "YOUR_PUBCENTER_APPLICATION_ID";
        public static readonly string PUBCENTER_AD_UNIT_ID = "YOUR_PUBCENTER_AD_UNIT_ID";
        public static readonly string ADDUPLEX_APPLICATION_ID = "YOUR_ADDUPLEX_APPLICATION_ID";
        public static readonly string SpaceTubeFreeMarketplaceID = "YOUR_SPACETUBE_FREE_MARKETPLACE_ID";
        public static readonly string SpaceCubeFreeMarketplaceID = "YOUR_SPACECUBE_FREE_MARKETPLACE_ID";
        public static readonly string LightsAndShadowsMarketplaceID = "YOUR_LIGHTS_AND_SHADOWS_MARKETPLACE_ID";
        public static readonly string PridaVexSecretKey = "YOUR_PRIDAVEX_SECRET_KEY";
        public static readonly string PridaVexGameID = "YOUR_PRIDAVEX_GAME_ID";
        public static readonly string REMOTE_SETTINGS_URL = "http://settings.example/PSW/remote_settings_11.xml";
        /// <summary>
        /// The backslash escapes the colon, which a custom TimeSpan format needs for a literal
        /// separator. For example, a time of 2 minutes 30 seconds prints as "02:30". The mm part
        /// shows only the minutes within an hour, so 61 minutes would print as "01:00".
        /// </summary>
        public static readonly string TimeFormatter = "mm\\:ss";
        public static readonly float BOAT_UPSIDE_DOWN_THRESHOLD = -0.5f;

        /// <summary>
        /// There are six hit sound variants with separate fields. Code that picks one has to name
        /// each field, because there is no list of them.
        /// </summary>
        public static readonly string SFX_HIT_1 = "sfx//hit_01";
        public static readonly string SFX_HIT_2 = "sfx//hit_02";
        public static readonly string SFX_HIT_3 = "sfx//hit_03";
        public static readonly string SFX_HIT_4 = "sfx//hit_04";
        public static readonly string SFX_HIT_5 = "sfx//hit_05";
        public static readonly string SFX_HIT_6 = "sfx//hit_06";

        public static readonly string SFX_EXPLOSION_1 = "sfx//explosion_04";
        /// <summary>
        /// The pickup and checkpoint sounds point to the same asset, so changing one path here does
        /// not change the other.
        /// </summary>
        public static readonly string SFX_PICKUP_1 = "sfx//menu_02";
        public static readonly string SFX_CHECKPOINT_1 = "sfx//menu_02";
        public static readonly string SFX_WATER_1 = "sfx//water_03";
        public static readonly string SFX_PING = "sfx//ping_01";
        public static readonly string SFX_SPLASH = "sfx//splash_02";
        public static readonly string SFX_NITRO = "sfx//nitro_01";

        /// <summary>
        /// These are experience-point amounts. For example, if each of the 18 gates on the first
        /// track awards this value once, one lap gives 18 × 25 = 450 XP.
        /// </summary>
        public static readonly int XP_GATE_PASSED = 25;
        /// <summary>
        /// This value is negative, so adding it lowers the XP total. One reset costs as much as ten
        /// passed gates (10 × 25 = 250).
        /// </summary>
        public static readonly int XP_BOAT_RESETED = -250;
        public static readonly int XP_NITRO_LOADED = 250;

        /// <summary>
        /// readonly only stops the field from pointing to a different list. The List itself can
        /// still be changed, and every reader shares this one instance, so adding or removing a
        /// song affects all users.
        /// </summary>
        public static readonly List<string> SongList = new List<string>
            {
                "music//2053_1284149992",
                "music//DST-Flak",
                "music//DST-Hematoma",
                "music//DST-XCity"
            };

        /// <summary>
        /// Builds the four tracks in LevelIndex order 1 to 4, with one region per track that
        /// follows the same pattern. Each track pairs a route, made of TrackKeys that map a 2D
        /// point to a distance (Position1D), with lists of distances where gates and pickups are
        /// placed. Every list here holds values from 0 up to the last key's Position1D.
        /// </summary>
        public static List<TrackData> GetAllTracks()
        {
            var tracks = new List<TrackData>();
            TrackData track;

            #region track 01

            // Track 1. Each region fills a fresh TrackData, so no fields are carried over from the
            // track before it.
            track = new TrackData();
            track.Name = "LOST PARADISE";

            // LevelIndex and RequiredXP both rise across the four tracks. RequiredXP goes 0, 1000,
            // 15000, 40000, which keeps the tracks sorted by XP needed.
            track.LevelIndex = 1;
            track.RequiredXP = 0;
            track.SunAltitude = 25;
            track.SunHeading = 60;
            // Dividing by 255 turns byte colour values into the 0 to 1 range that Vector3 colours
            // use. Here that gives about (0.020, 0.365, 0.451).
            track.WaterColor = new Vector3(5, 93, 115) / 255f;

            // Asset names share one folder per track, and EnvironmentNameBase is that folder with
            // its trailing separator. To add a track, you need a new folder that holds the preview
            // and the six skybox faces under these exact names.
            track.PreviewTextureName = "Tracks//01//Preview";
            track.SkyBoxTextureNameXNegative = "Tracks//01//SkyXNegative";
            track.SkyBoxTextureNameYNegative = "Tracks//01//SkyYNegative";
            track.SkyBoxTextureNameZNegative = "Tracks//01//SkyZNegative";
            track.SkyBoxTextureNameXPositive = "Tracks//01//SkyXPositive";
            track.SkyBoxTextureNameYPositive = "Tracks//01//SkyYPositive";
            track.SkyBoxTextureNameZPositive = "Tracks//01//SkyZPositive";
            track.EnvironmentNameBase = "Tracks//01//";
            // These are read from the profile when the method runs, not when the race starts. Each
            // track in the list gets the same lap count and game mode.
            track.LapCount = Profile.GetProfile().PreferedLapCount; // read profile
            track.GameMode = Profile.GetProfile().PreferedGameMode; // read profile

            // A TrackKey pairs a 2D point with a distance along the route. Here the distance grows
            // by 10 per key, from 0 to 180.
            var trackKeys = new List<TrackKey>();
            var key = new TrackKey();

            // This assignment replaces the TrackKey created on the line above.
            key = new TrackKey();
            key.Position2D = new Vector2(-200, 200);
            key.Position1D = 0;
            trackKeys.Add(key);

            trackKeys.Add(new TrackKey { Position2D = new Vector2(-200, 400), Position1D = 10 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-100, 600), Position1D = 20 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(100, 700), Position1D = 30 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(300, 600), Position1D = 40 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(400, 400), Position1D = 50 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(300, 200), Position1D = 60 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(400, 0), Position1D = 70 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(300, -200), Position1D = 80 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(100, -300), Position1D = 90 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-100, -200), Position1D = 100 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-300, -300), Position1D = 110 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-500, -400), Position1D = 120 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-700, -300), Position1D = 130 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-700, -100), Position1D = 140 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-600, 100), Position1D = 150 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-400, -100), Position1D = 160 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-200, 0), Position1D = 170 });
            // The last key repeats the first point at distance 180, which closes the loop. Gate 0
            // and the end of the route are therefore the same spot.
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-200, 200), Position1D = 180 });

            track.TrackKeys = trackKeys;

            // There are 18 gates, one at each key's distance from 0 to 170. No gate is placed at
            // 180 because that point is the same as gate 0.
            track.GatePositions = new List<float>
            {
                0, 
                10,
                20,
                30,
                40,
                50,
                60,
                70,
                80,
                90,
                100,
                110,
                120,
                130,
                140,
                150,
                160,
                170
            };

            // Pickup and obstacle distances are set apart from the gate distances. For example,
            // jumpers sit at 75 and 95, halfway between keys.
            track.JumperPositions = new List<float>
            {
                75,
                95
            };

            track.NitroPositions = new List<float>
            {
                5,
                35,
                55,
                85
            };

            // An empty list places no mines on this track. Only the fourth track has any.
            track.MinePositions = new List<float>
            {
            };

            track.TimePositions = new List<float>
            {
            };

            track.SurprisePositions = new List<float>
            {
                105,
                115,
                135,
                155
            };

            track.CreditPositions = new List<float>
            {
                25,
                65,
                125,
                165
            };

            // XP pickups sit at 15, 45 and 145, each halfway between two gates.
            track.XPPositions = new List<float>
            {
                15,
                45,
                145
            };

            // Rewards rise from bronze to gold on every track.
            track.BronzeReward = 500;
            track.SilverReward = 750;
            track.GoldReward = 1000;

            // The times fall from bronze to gold, so gold is the hardest to earn. FromMinutes(2.5)
            // gives 2:30, which shows as "02:30" with TimeFormatter.
            track.BronzeTimePerRound = TimeSpan.FromMinutes(3);
            track.SilverTimePerRound = TimeSpan.FromMinutes(2.5);
            track.GoldTimePerRound = TimeSpan.FromMinutes(2);

            // The sky offset changes per track: 3, 4, 4 and 9.
            track.SkyOffset = 3.0f;

            // Scaling by 0.75 gives (0.165, 0.525, 0.75).
            track.WaterAmbientColor = new Vector3(0.22f, 0.7f, 1f) * 0.75f;
            track.SunColor = new Vector3(1f, 0.9608f, 0.8078f);
            track.WaterTransparency = 0.85f;
            // A grey at half intensity, (0.5, 0.5, 0.5).
            track.AmbientColor = new Vector3(1f, 1f, 1f) * 0.5f;

            tracks.Add(track);

            #endregion
            #region track 02

            // Track 2.
            track = new TrackData();
            track.Name = "SUNSET";

            track.LevelIndex = 2;
            track.RequiredXP = 1000;
            track.SunAltitude = 15;
            track.SunHeading = 240;
            // This is about (0.071, 0.322, 0.451) after dividing by 255.
            track.WaterColor = new Vector3(18, 82, 115) / 255f;

            track.PreviewTextureName = "Tracks//02//Preview";
            track.SkyBoxTextureNameXNegative = "Tracks//02//SkyXNegative";
            track.SkyBoxTextureNameYNegative = "Tracks//02//SkyYNegative";
            track.SkyBoxTextureNameZNegative = "Tracks//02//SkyZNegative";
            track.SkyBoxTextureNameXPositive = "Tracks//02//SkyXPositive";
            track.SkyBoxTextureNameYPositive = "Tracks//02//SkyYPositive";
            track.SkyBoxTextureNameZPositive = "Tracks//02//SkyZPositive";
            track.EnvironmentNameBase = "Tracks//02//";
            track.LapCount = Profile.GetProfile().PreferedLapCount; // read profile
            track.GameMode = Profile.GetProfile().PreferedGameMode; // read profile

            // A new list is needed here. Reusing and clearing the old one would also change track
            // 1's TrackKeys, because track 1 still holds that list.
            trackKeys = new List<TrackKey>();

            // Multiplying by 1 leaves the points as they are. The fourth track uses the same
            // pattern with 1.75 to scale its route.
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-250, 0) * 1, Position1D = 0 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-425, -200) * 1, Position1D = 10 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-600, -400) * 1, Position1D = 20 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-600, -600) * 1, Position1D = 30 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-400, -800) * 1, Position1D = 40 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(0, -600) * 1, Position1D = 50 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(250, -700) * 1, Position1D = 60 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(500, -800) * 1, Position1D = 70 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(800, -700) * 1, Position1D = 80 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(650, -400) * 1, Position1D = 90 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(500, -200) * 1, Position1D = 100 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(400, 0) * 1, Position1D = 110 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(600, 400) * 1, Position1D = 120 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(700, 600) * 1, Position1D = 130 });
            // The distance steps by 20 here instead of 10, so the gate at 147 falls between the
            // keys at 130 and 150.
            trackKeys.Add(new TrackKey { Position2D = new Vector2(800, 800) * 1, Position1D = 150 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(400, 600) * 1, Position1D = 160 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(100, 200) * 1, Position1D = 170 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-50, 200) * 1, Position1D = 180 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(0, 600) * 1, Position1D = 190 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(100, 700) * 1, Position1D = 200 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(0, 800) * 1, Position1D = 210 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-100, 700) * 1, Position1D = 220 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-400, 600) * 1, Position1D = 230 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-300, 400) * 1, Position1D = 240 });
            // Repeats the first point at distance 250, which closes the loop.
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-250, 0) * 1, Position1D = 250 });

            track.TrackKeys = trackKeys;

            // There are 20 gates with uneven spacing. Some sit between keys (35, 45, 147), and
            // some stretches have no gate, such as from 80 to 110.
            track.GatePositions = new List<float>
            {
                0, 
                10,
                20,
                35,
                45,
                50,
                60,
                70,
                80,
                110,
                130,
                147,
                170,
                180,
                190,
                200,
                210,
                220,
                230,
                240
            };

            track.JumperPositions = new List<float>
            {
                87,
                98,
                120,
                162,
            };

            track.NitroPositions = new List<float>
            {
                15,
                55,
                75,
                92,
                115,
                155,
                245
            };

            track.MinePositions = new List<float>
            {
            };

            // This is the only time pickup on the track, at distance 165.
            track.TimePositions = new List<float>
            {
                165  
            };

            // A float distance works too: 47.5F falls between the gates at 45 and 50.
            track.SurprisePositions = new List<float>
            {
                47.5F,
                185,
                235
            };

            track.CreditPositions = new List<float>
            {
                40,
                135
            };

            track.XPPositions = new List<float>
            {
                25,
            };

            track.BronzeReward = 1000;
            track.SilverReward = 2000;
            track.GoldReward = 3000;

            // 3 + 0.5 minutes is 3:30 for bronze, compared with 3:00 for silver and 2:30 for gold.
            track.BronzeTimePerRound = TimeSpan.FromMinutes(3 + 0.5);
            track.SilverTimePerRound = TimeSpan.FromMinutes(3);
            track.GoldTimePerRound = TimeSpan.FromMinutes(2.5);

            track.SkyOffset = 4.0f;

            // Scaling by 1.25 gives about (0.067, 0.124, 0.227), which is darker than the first
            // track's water light.
            track.WaterAmbientColor = new Vector3(0.05333332f, 0.09882354f, 0.1819608f) * 1.25f;
            track.SunColor = new Vector3(1f, 0.6666f, 0.352f);
            track.WaterTransparency = 0.8f;
            // A very dim, slightly red ambient colour, (0.05, 0.04, 0.04).
            track.AmbientColor = new Vector3(1f, 0.8f, 0.8f) * 0.05f;

            tracks.Add(track);

            #endregion
            #region track 03

            // Track 3.
            track = new TrackData();
            track.Name = "DESERT";

            track.LevelIndex = 3;
            // This track needs 15000 XP, compared with 1000 for the second track.
            track.RequiredXP = 15000;
            track.SunAltitude = 25;
            track.SunHeading = 60;
            track.WaterColor = new Vector3(8, 52, 74) / 255f;

            track.PreviewTextureName = "Tracks//03//Preview";
            track.SkyBoxTextureNameXNegative = "Tracks//03//SkyXNegative";
            track.SkyBoxTextureNameYNegative = "Tracks//03//SkyYNegative";
            track.SkyBoxTextureNameZNegative = "Tracks//03//SkyZNegative";
            track.SkyBoxTextureNameXPositive = "Tracks//03//SkyXPositive";
            track.SkyBoxTextureNameYPositive = "Tracks//03//SkyYPositive";
            track.SkyBoxTextureNameZPositive = "Tracks//03//SkyZPositive";
            track.EnvironmentNameBase = "Tracks//03//";
            track.LapCount = Profile.GetProfile().PreferedLapCount; // read profile
            track.GameMode = Profile.GetProfile().PreferedGameMode; // read profile

            trackKeys = new List<TrackKey>();

            // The route starts and ends at (-600, 0), and the last key at distance 310 closes the
            // loop.
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-600, 0), Position1D = 0 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-600, 200), Position1D = 10 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-600, 400), Position1D = 20 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-600, 600), Position1D = 30 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-400, 800), Position1D = 40 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-200, 600), Position1D = 50 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-200, 400), Position1D = 60 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-200, 200), Position1D = 70 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(0, 100), Position1D = 80 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(200, 200), Position1D = 90 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(200, 400), Position1D = 100 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(200, 600), Position1D = 110 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(400, 800), Position1D = 120 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(600, 600), Position1D = 130 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(600, 400), Position1D = 140 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(500, 200), Position1D = 150 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(400, 0), Position1D = 160 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(500, -200), Position1D = 170 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(600, -400), Position1D = 180 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(600, -600), Position1D = 180 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(400, -800), Position1D = 190 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(200, -600), Position1D = 200 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(200, -400), Position1D = 210 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(200, -200), Position1D = 220 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(0, -100), Position1D = 230 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-200, -200), Position1D = 240 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-200, -400), Position1D = 250 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-200, -600), Position1D = 260 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-400, -800), Position1D = 270 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-600, -600), Position1D = 280 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-600, -400), Position1D = 290 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-600, -200), Position1D = 300 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-600, 0), Position1D = 310 });

            track.TrackKeys = trackKeys;

            // There are 20 gates. Some keys on the route have no gate, such as those at 10, 20, 60
            // and 80.
            track.GatePositions = new List<float>
            {
                0, // start line
                30,
                40,
                50,
                70,
                90,
                110,
                120,
                130,
                150,
                160,
                170,
                180,
                190,
                200,
                220,
                240,
                260,
                270,
                280
            };

            // The jumper at 194 sits just before the time pickup at 196.
            track.JumperPositions = new List<float>
            {
                194,
                290
            };

            track.NitroPositions = new List<float>
            {
                15,
                45,
                80,
                125,
                155,
                182,
                205,
                250,
            };

            track.MinePositions = new List<float>
            {
            };

            track.TimePositions = new List<float>
            {
                196
            };

            track.SurprisePositions = new List<float>
            {
                7,
                65
            };

            track.CreditPositions = new List<float>
            {
                140
            };

            track.XPPositions = new List<float>
            {
                55
            };

            // The reward gap widens here: 1000, 3000, 5000.
            track.BronzeReward = 1000;
            track.SilverReward = 3000;
            track.GoldReward = 5000;

            track.BronzeTimePerRound = TimeSpan.FromMinutes(3);
            track.SilverTimePerRound = TimeSpan.FromMinutes(2.5);
            track.GoldTimePerRound = TimeSpan.FromMinutes(2);

            track.SkyOffset = 4.0f;

            track.WaterAmbientColor = new Vector3(0.05333332f, 0.09882354f, 0.1819608f);
            track.SunColor = new Vector3(1f, 0.9608f, 0.8078f);
            track.WaterTransparency = 0.8f;
            // Scaling by 0.45 gives a warm ambient colour of (0.45, 0.45, 0.315).
            track.AmbientColor = new Vector3(1f, 1f, 0.7f) * 0.45f;

            tracks.Add(track);

            #endregion
            #region track 04

            // Track 4.
            track = new TrackData();
            track.Name = "NORDIC COLD";

            track.LevelIndex = 4;
            // This track has the highest XP requirement, 40000.
            track.RequiredXP = 40000;
            track.SunAltitude = 25;
            track.SunHeading = 240;
            track.WaterColor = new Vector3(4, 44, 69) / 255f;

            track.PreviewTextureName = "Tracks//04//Preview";
            track.SkyBoxTextureNameXNegative = "Tracks//04//SkyXNegative";
            track.SkyBoxTextureNameYNegative = "Tracks//04//SkyYNegative";
            track.SkyBoxTextureNameZNegative = "Tracks//04//SkyZNegative";
            track.SkyBoxTextureNameXPositive = "Tracks//04//SkyXPositive";
            track.SkyBoxTextureNameYPositive = "Tracks//04//SkyYPositive";
            track.SkyBoxTextureNameZPositive = "Tracks//04//SkyZPositive";
            track.EnvironmentNameBase = "Tracks//04//";
            track.LapCount = Profile.GetProfile().PreferedLapCount; // read profile
            track.GameMode = Profile.GetProfile().PreferedGameMode; // read profile

            trackKeys = new List<TrackKey>();

            // Every point is scaled by 1.75. For example, (-200, 0) becomes (-350, 0) and (500,
            // -200) becomes (875, -350). The distances are not scaled, so they stay 0 to 210 even
            // though the route is longer.
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-200, 0) * 1.75f, Position1D = 0 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-100, -200) * 1.75f, Position1D = 10 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(100, -100) * 1.75f, Position1D = 20 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(200, 100) * 1.75f, Position1D = 30 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(0, 200) * 1.75f, Position1D = 40 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-100, 400) * 1.75f, Position1D = 50 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(100, 500) * 1.75f, Position1D = 60 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(300, 400) * 1.75f, Position1D = 70 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(400, 200) * 1.75f, Position1D = 80 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(400, 0) * 1.75f, Position1D = 90 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(500, -200)  * 1.75f, Position1D = 100 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(400, -400) * 1.75f, Position1D = 110 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(200, -300) * 1.75f, Position1D = 120 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(0, -400) * 1.75f, Position1D = 130 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-200, -500) * 1.75f, Position1D = 140 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-400, -400) * 1.75f, Position1D = 150 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-500, -200) * 1.75f, Position1D = 160 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-500, 0) * 1.75f, Position1D = 170 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-500, 200) * 1.75f, Position1D = 180 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-400, 400) * 1.75f, Position1D = 190 });
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-200, 300) * 1.75f, Position1D = 200 });
            // The last key repeats the scaled start point at distance 210, which closes the loop.
            trackKeys.Add(new TrackKey { Position2D = new Vector2(-200, 0) * 1.75f, Position1D = 210 });

            track.TrackKeys = trackKeys;

            // There are 21 gates, one every 10 from 0 to 200, matching every key except the
            // closing one.
            track.GatePositions = new List<float>
            {
                0, 
                10,
                20,
                30,
                40,
                50,
                60,
                70,
                80,
                90,
                100,
                110,
                120,
                130,
                140,
                150,
                160,
                170,
                180,
                190,
                200
            };

            track.JumperPositions = new List<float>
            {
                55,
                75,
                104,
                125
            };

            track.NitroPositions = new List<float>
            {
                25,
                65,
                95,
                175,
                195
            };

            // This is the only track with mines. They are placed at 15, 35, 156 and 205, and the
            // last one is between the final gate and the closing key.
            track.MinePositions = new List<float>
            {
                15,
                35,
                156,
                205
            };

            track.TimePositions = new List<float>
            {
                37
            };

            // The surprise at 40 is at the same distance as a gate.
            track.SurprisePositions = new List<float>
            {
                40,
                145
            };

            track.CreditPositions = new List<float>
            {
                107,
            };

            track.XPPositions = new List<float>
            {
                85,
                115
            };

            track.BronzeReward = 2000;
            track.SilverReward = 5000;
            track.GoldReward = 8000;

            // The medal times are close together: 2.2, 2.1 and 2.0 minutes are about 132, 126 and
            // 120 seconds. The float values are widened to double before the conversion.
            track.BronzeTimePerRound = TimeSpan.FromMinutes(2.2f);
            track.SilverTimePerRound = TimeSpan.FromMinutes(2.1f);
            track.GoldTimePerRound = TimeSpan.FromMinutes(2.0f);

            // This is the largest sky offset of the four tracks.
            track.SkyOffset = 9.0f;

            track.WaterAmbientColor = new Vector3(0.05333332f, 0.09882354f, 0.2819608f);
            track.SunColor = new Vector3(1f, 0.9608f, 0.8078f);
            track.WaterTransparency = 0.8f;
            // A neutral ambient colour at three-quarter intensity, (0.75, 0.75, 0.75).
            track.AmbientColor = new Vector3(1f, 1f, 1f) * 0.75f;

            tracks.Add(track);

            #endregion

            // The list holds the tracks in the order they were added, which matches LevelIndex 1
            // to 4.
            return tracks;
        }

        /// <summary>
        /// Builds the four boats in a fixed order. In development mode it appends extra views, then
        /// applies each boat's saved skin and upgrades from the profile. GetVector is not part of
        /// this list.
        /// </summary>
        public static List<BoatData> GetAllBoats()
        {
            var boats = new List<BoatData>();

            boats.Add(GetMercury());
            boats.Add(GetSharkoon());
            boats.Add(GetHydroBlast());
            boats.Add(GetJetMax());

            // The extra views are added after each boat's own views, so the indices of the
            // existing views stay the same.
            if (Game.DEV_MODE)
            {
                foreach (var boat in boats)
                {
                    // The two views are mirror images: they sit at (50, 50, 50) and (-50, -50,
                    // -50), and both look at the boat's origin.
                    boat.Views.Add(new CameraView { CameraPositionOffset = new Vector3(50, 50, 50), CameraLookAtOffset = new Vector3(0, 0, 0), Fixed = true, CameraMass = 50, CameraDamping = 800, CameraStiffness = 1000 });
                    boat.Views.Add(new CameraView { CameraPositionOffset = new Vector3(-50, -50, -50), CameraLookAtOffset = new Vector3(0, 0, 0), Fixed = true, CameraMass = 50, CameraDamping = 800, CameraStiffness = 1000 });
                }
            }

            // read profile
            Profile profile = Profile.GetProfile();
            // The profile is read once before this loop, and each boat uses its ItemID to look up
            // its saved values.
            foreach (var boat in boats)
            {
                // The saved skin is used only if it exists and is below the number of skins. For
                // example, a saved 3 for Mercury, which has three skins, is ignored and SkinIndex
                // stays 0.
                if (profile.BoatActiveSkins.ContainsKey(boat.ItemID) && profile.BoatActiveSkins[boat.ItemID] < boat.SkinItemIDs.Length)
                    boat.SkinIndex = profile.BoatActiveSkins[boat.ItemID];

                // Runs after the skin is set, so both profile values are applied before the list
                // is returned.
                boat.LoadActiveUpgradesFromProfile();
            }

            // The boats come back in the order they were added: Mercury, Sharkoon, Hydro Blast,
            // JetMax.
            return boats;
        }

        /// <summary>
        /// Builds a new Mercury boat on each call, so one caller's changes do not reach another.
        /// </summary>
        public static BoatData GetMercury()
        {
            var boat1 = new BoatData();

            // Mercury has the highest agility (10.5) and is the heaviest (50). Its handling
            // indicator is also the highest, at 0.9.
            boat1.Agility = 10.5f;
            boat1.ForceAcceleration = 100;
            boat1.ForceDeacceleration = 50;
            boat1.Height = 2;
            boat1.Length = 16;
            boat1.Weight = 50;
            boat1.Width = 5.3f;
            boat1.MaxForce = 550;
            boat1.ArtificialDeviation = 15;
            boat1.SpecularExponent = 60;
            boat1.FresnelFactor = 1;
            boat1.EnvironmentMapAmount = 0.5f;

            boat1.ModelName = "Boats//Mercury";
            // SkinNames and SkinItemIDs are parallel arrays of the same length, and SkinIndex
            // selects from both. Adding a skin means adding an entry to each array in the same
            // position.
            boat1.SkinNames = new string[] { "Boats//Mercury_map_white", "Boats//Mercury_map_yellow", "Boats//Mercury_map_rusty" };
            boat1.SkinItemIDs = new uint[] { 11, 12, 26 };
            boat1.SkinIndex = 0;
            boat1.Name = "MERCURY";
            // The three indicator values are all between 0 and 1 for every boat.
            boat1.SpeedIndicatorValue = 0.15f;
            boat1.AcceleratorIndicatorValue = 0.7f;
            boat1.HandlingIndicatorValue = 0.9f;
            // This ItemID is the key used for the profile's BoatActiveSkins lookup in GetAllBoats.
            boat1.ItemID = 10;
            boat1.EngineSound = "SFX//Engine1";
            // Views are selected by their position in this list. The first and last views have
            // Fixed = true, and the middle views have Fixed = false.
            boat1.Views = new List<CameraView>()
            {
                new CameraView { CameraPositionOffset = new Vector3(0, 3, 2), CameraLookAtOffset = new Vector3(0, 3, 15), Fixed = true, CameraMass = 50, CameraDamping = 800, CameraStiffness = 1000 },
                new CameraView { CameraPositionOffset = new Vector3(0, 4, 10), CameraLookAtOffset = new Vector3(0, 2, 0), Fixed = false, CameraMass = 50, CameraDamping = 600, CameraStiffness = 1500 },
                new CameraView { CameraPositionOffset = new Vector3(0, 2, -25), CameraLookAtOffset = new Vector3(0, 0, 0), Fixed = false, CameraMass = 50, CameraDamping = 400, CameraStiffness = 1500 },
                new CameraView { CameraPositionOffset = new Vector3(0, 5, -2), CameraLookAtOffset = new Vector3(0, 3, 15), Fixed = true, CameraMass = 50, CameraDamping = 800, CameraStiffness = 1000 },
            };

            return boat1;
        }

        /// <summary>
        /// Builds a new Sharkoon boat on each call.
        /// </summary>
        public static BoatData GetSharkoon()
        {
            var boat1 = new BoatData();

            boat1.Agility = 2.625f;
            boat1.ForceAcceleration = 40;
            boat1.ForceDeacceleration = 30;
            boat1.Height = 1f;
            boat1.Length = 11.693f;
            boat1.Weight = 15;
            boat1.Width = 3.734f;
            boat1.MaxForce = 280;
            boat1.ArtificialDeviation = 15;
            boat1.SpecularExponent = 40;
            boat1.FresnelFactor = 1;
            boat1.EnvironmentMapAmount = 1;

            boat1.ModelName = "Boats//Sharkoon";
            // This boat has five skins, so saved skin indices 0 to 4 pass the check in
            // GetAllBoats.
            boat1.SkinNames = new string[] { "Boats//Sharkoon_map_fire", "Boats//Sharkoon_map_swisscom", "Boats//Sharkoon_map_dark", "Boats//Sharkoon_map_lime", "Boats//Sharkoon_map_blue" };
            boat1.SkinItemIDs = new uint[] { 14, 17, 15, 16, 25 };
            boat1.SkinIndex = 0;
            boat1.Name = "SHARKOON";
            // Sharkoon is in the middle for speed and is the lowest of the four for acceleration,
            // at 0.35.
            boat1.SpeedIndicatorValue = 0.45f;
            boat1.AcceleratorIndicatorValue = 0.35f;
            boat1.HandlingIndicatorValue = 0.65f;
            boat1.ItemID = 13;
            boat1.EngineSound = "SFX//Engine2";
            boat1.Views = new List<CameraView>()
            {
                new CameraView { CameraPositionOffset = new Vector3(0, 1.5f, 0), CameraLookAtOffset = new Vector3(0, 1.5f, 15), Fixed = true, CameraMass = 50, CameraDamping = 800, CameraStiffness = 1000 },
                new CameraView { CameraPositionOffset = new Vector3(0, 2, 7), CameraLookAtOffset = new Vector3(0, 2, -15), Fixed = false, CameraMass = 50, CameraDamping = 800, CameraStiffness = 1000 },
                new CameraView { CameraPositionOffset = new Vector3(0, 4, 10),  CameraLookAtOffset = new Vector3(0, 2, 0), Fixed = false, CameraMass = 50, CameraDamping = 600, CameraStiffness = 1500 },
                new CameraView { CameraPositionOffset = new Vector3(0, 4, -15), CameraLookAtOffset = new Vector3(0, 1, 0), Fixed = false, CameraMass = 50, CameraDamping = 400, CameraStiffness = 1500 },
                new CameraView { CameraPositionOffset = new Vector3(0, 2, -7), CameraLookAtOffset = new Vector3(0, 2, 15), Fixed = true, CameraMass = 50, CameraDamping = 800, CameraStiffness = 1000 },
            };

            return boat1;
        }

        /// <summary>
        /// Builds a new Hydro Blast boat on each call.
        /// </summary>
        public static BoatData GetHydroBlast()
        {
            var boat1 = new BoatData();

            boat1.Agility = 3;
            boat1.ForceAcceleration = 100;
            boat1.ForceDeacceleration = 50;
            boat1.Height = 0.8f;
            boat1.Length = 12.3f;
            boat1.Weight = 15;
            boat1.Width = 5.8f;
            boat1.MaxForce = 310;
            boat1.ArtificialDeviation = 15;
            boat1.SpecularExponent = 40;
            boat1.FresnelFactor = 1;
            // Its environment map amount is the lowest of the four boats, at 0.25.
            boat1.EnvironmentMapAmount = 0.25f;

            boat1.ModelName = "Boats//HydroBlast";
            boat1.SkinNames = new string[] { "Boats//hydroblast_map_fire", "Boats//hydroblast_map_blue", "Boats//hydroblast_map_dark", "Boats//hydroblast_map_snowwhite" };
            boat1.SkinItemIDs = new uint[] { 19, 21, 20, 22 };
            boat1.SkinIndex = 0;
            boat1.Name = "HYDRO BLAST";
            boat1.SpeedIndicatorValue = 0.75f;
            boat1.AcceleratorIndicatorValue = 0.5f;
            // It has the weakest handling indicator (0.15) and the second-highest speed indicator
            // (0.75).
            boat1.HandlingIndicatorValue = 0.15f;
            boat1.ItemID = 18;
            boat1.EngineSound = "SFX//Engine5";
            boat1.Views = new List<CameraView>()
            {
                new CameraView { CameraPositionOffset = new Vector3(0, 2, -0.5f), CameraLookAtOffset = new Vector3(0, 2, 15), Fixed = true, CameraMass = 50, CameraDamping = 600, CameraStiffness = 1500 },
                new CameraView { CameraPositionOffset = new Vector3(0, 2.5f, 8), CameraLookAtOffset = new Vector3(0, 2.5f, -15), Fixed = false, CameraMass = 50, CameraDamping = 600, CameraStiffness = 1500 },
                new CameraView { CameraPositionOffset = new Vector3(0, 4, 10), CameraLookAtOffset = new Vector3(0, 2, 0), Fixed = false, CameraMass = 50, CameraDamping = 600, CameraStiffness = 1500 },
                new CameraView { CameraPositionOffset = new Vector3(0, 4, -20), CameraLookAtOffset = new Vector3(0, 1, 0), Fixed = false, CameraMass = 50, CameraDamping = 200, CameraStiffness = 2000 },
                new CameraView { CameraPositionOffset = new Vector3(0, 2.5f, -8), CameraLookAtOffset = new Vector3(0, 1.5f, 15), Fixed = true, CameraMass = 50, CameraDamping = 600, CameraStiffness = 1500 },
            };

            return boat1;
        }

        /// <summary>
        /// Builds a new JetMax boat on each call.
        /// </summary>
        public static BoatData GetJetMax()
        {
            var boat1 = new BoatData();

            boat1.Agility = 2.25f;
            // Its forces are much larger than the other boats': 500 acceleration and 1500
            // MaxForce, compared with Mercury's 100 and 550.
            boat1.ForceAcceleration = 500;
            boat1.ForceDeacceleration = 400;
            boat1.Height = 1.2f;
            boat1.Length = 12.7f;
            boat1.Weight = 30;
            boat1.Width = 3.8f;
            boat1.MaxForce = 1500;
            boat1.ArtificialDeviation = 18;
            boat1.SpecularExponent = 40;
            boat1.FresnelFactor = 1;
            boat1.EnvironmentMapAmount = 1;

            boat1.ModelName = "Boats//Jetmax";
            // This boat has only two skins, so a saved skin index above 1 is ignored.
            boat1.SkinNames = new string[] {"Boats//jetmax_map_yellow", "Boats//jetmax_map_rainforest" };
            boat1.SkinItemIDs = new uint[] { 24, 33 };
            boat1.SkinIndex = 0;
            boat1.Name = "JETMAX";
            boat1.SpeedIndicatorValue = 0.85f;
            boat1.AcceleratorIndicatorValue = 0.85f;
            boat1.HandlingIndicatorValue = 0.6f;
            boat1.ItemID = 23;
            boat1.EngineSound = "SFX//Engine4";
            boat1.Views = new List<CameraView>()
            {
                new CameraView { CameraPositionOffset = new Vector3(0, 2.25f, 1.5f), CameraLookAtOffset = new Vector3(0, 2.25f, 15), Fixed = true, CameraMass = 50, CameraDamping = 800, CameraStiffness = 1000 },
                new CameraView { CameraPositionOffset = new Vector3(0, 3, 8), CameraLookAtOffset = new Vector3(0, 2, -15), Fixed = false, CameraMass = 50, CameraDamping = 800, CameraStiffness = 1000 },
                new CameraView { CameraPositionOffset = new Vector3(0, 4, 10), CameraLookAtOffset = new Vector3(0, 2, 0), Fixed = false, CameraMass = 50, CameraDamping = 600, CameraStiffness = 1500 },
                new CameraView { CameraPositionOffset = new Vector3(0, 4, -20), CameraLookAtOffset = new Vector3(0, 1, 0), Fixed = false, CameraMass = 50, CameraDamping = 400, CameraStiffness = 1500 },
                new CameraView { CameraPositionOffset = new Vector3(0, 3, -7), CameraLookAtOffset = new Vector3(0, 2, 15), Fixed = true, CameraMass = 50, CameraDamping = 800, CameraStiffness = 1000 },
            };

            return boat1;
        }
        
        /// <summary>
        /// Builds a fifth boat that GetAllBoats does not include, so callers only get it by calling
        /// this method directly.
        /// </summary>
        public static BoatData GetVector()
        {
            var boat = new BoatData();

            boat.Agility = 1.25f;
            boat.ForceAcceleration = 40;
            boat.ForceDeacceleration = 30;
            boat.Height = 0.6f;
            boat.Length = 8.5f;
            boat.Weight = 15;
            boat.Width = 3.8f;
            boat.MaxForce = 250;
            boat.ArtificialDeviation = 15;
            boat.SpecularExponent = 40;
            boat.FresnelFactor = 1;
            boat.EnvironmentMapAmount = 1;

            boat.ModelName = "Boats//VEctor";
            boat.SkinNames = new string[] { "Boats//jetmax_map_ambient" };
            boat.SkinItemIDs = new uint[] { 24 };
            boat.SkinIndex = 0;
            boat.Name = "VECTOR";
            boat.SpeedIndicatorValue = 0.55f;
            boat.AcceleratorIndicatorValue = 0.5f;
            boat.HandlingIndicatorValue = 0.5f;
            boat.ItemID = 23;
            boat.EngineSound = "SFX//Engine2";
            boat.Views = new List<CameraView>()
            {
                new CameraView { CameraPositionOffset = new Vector3(0, 1.5f, 0), CameraLookAtOffset = new Vector3(0, 1.5f, 15), Fixed = true},
                new CameraView { CameraPositionOffset = new Vector3(0, 2, -7), CameraLookAtOffset = new Vector3(0, 2, 15), Fixed = true}
            };

            return boat;
        }

        /// <summary>
        /// These explosion values are not used by any code in this class.
        /// </summary>
        public static readonly float EXPLOSION_RADIUS = 10;
        public static readonly float EXPLOSION_MAGNITUDE = 1000;
        /// <summary>
        /// A vibration length of 0.1 seconds, or 100 milliseconds.
        /// </summary>
        public static readonly TimeSpan VIBRATE_TIME = TimeSpan.FromSeconds(0.1f);
        /// <summary>
        /// Unlike the fields around it, this one is not readonly. Any code can reassign it while
        /// the game runs, and every later read sees the new value.
        /// </summary>
        public static TimeSpan COLLECTOR_MODE_TIME_GAIN = TimeSpan.FromSeconds(10);
    }
}
