using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace ProSpeed_Wavecraft
{
    /// <summary>
    /// TrackData is a struct, but its List fields are references, so copies of a TrackData share
    /// the same position lists.
    /// </summary>
    public struct TrackData
    {
        public uint BronzeReward;
        public TimeSpan BronzeTimePerRound;
        public List<float> CreditPositions;
        public GameMode GameMode;
        public List<float> GatePositions;
        public uint GoldReward;
        public TimeSpan GoldTimePerRound;
        public List<float> JumperPositions;
        public int LapCount;
        public int LevelIndex;
        public List<float> MinePositions;
        public string Name;
        public List<float> NitroPositions;
        public int OpponentCount;
        public string PreviewTextureName;
        public uint RequiredXP;
        public uint SilverReward;
        public TimeSpan SilverTimePerRound;
        public string SkyBoxTextureNameXNegative;
        public string SkyBoxTextureNameXPositive;
        public string SkyBoxTextureNameYNegative;
        public string SkyBoxTextureNameYPositive;
        public string SkyBoxTextureNameZNegative;
        public string SkyBoxTextureNameZPositive;
        public string EnvironmentNameBase;
        public float SkyOffset;
        public float SunAltitude;
        public float SunHeading;
        public List<float> SurprisePositions;
        public List<float> TimePositions;
        public List<TrackKey> TrackKeys;
        public Vector3 WaterColor;
        public List<float> XPPositions;
        public Vector3 WaterAmbientColor;
        public Vector3 AmbientColor;
        public Vector3 SunColor;
        public float WaterTransparency;

        /// <summary>
        /// Packs the level, mode and lap count into one int: LevelIndex × 10000, plus 1000 for
        /// CLASSIC or 3000 for any other mode, plus LapCount × 10. For example, level 2, CLASSIC, 3
        /// laps gives 20000 + 1000 + 30 = 21030. The parts stay distinct only while LapCount is
        /// between 0 and 99.
        /// </summary>
        public int GetMode()
        {
            int result = LevelIndex * 10000;

            switch (GameMode)
            {
                case GameMode.CLASSIC:
                    result += 1000;
                    break;
                default:
                    result += 3000;
                    break;
            }

            result += LapCount * 10;
            
            return result;
        }

        /// <summary>
        /// Gives the same code that GetMode returns for a CLASSIC track with one lap. Level 2 gives
        /// 21010.
        /// </summary>
        public static int GetDefaultMode(int levelIndex)
        {
            int result = levelIndex * 10000;

            result += 1000;
            result += 10;

            return result;
        }

        /// <summary>
        /// Each medal's limit is its per-lap time summed over LapCount laps. Gold is checked first,
        /// so the best medal met is returned, and a time equal to a limit counts as meeting it.
        /// With a 30 s gold lap and 3 laps, 90 s earns Gold. If LapCount is 0 or less, every limit
        /// is zero.
        /// </summary>
        public Award GetAwardFromTime(TimeSpan time)
        {
            TimeSpan bronze = TimeSpan.Zero;
            TimeSpan silver = TimeSpan.Zero;
            TimeSpan gold = TimeSpan.Zero;

            for (int i = 0; i < LapCount; i++)
            {
                bronze += BronzeTimePerRound;
                silver += SilverTimePerRound;
                gold += GoldTimePerRound;
            }

            if (time <= gold)
            {
                return Award.Gold;
            }
            else if (time <= silver)
            {
                return Award.Silver;
            }
            else if (time <= bronze)
            {
                return Award.Bronze;
            }

            return Award.None;
        }

        public override string ToString()
        {
            // Returns Name, which may be null.
            return Name;
        }
    }
}
