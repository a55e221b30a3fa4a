/*
 * Builds AI opponents. GetDriver gives each one a random name from one of three six-name lists,
 * chosen by the slot index, then creates an AiDriver10 and sets its speed, stall and steering
 * values from the boat's ItemID. The static fields read the name lists once, because each NameTier
 * getter builds a new list on every call. Any ItemID other than 10, 13, 18 or 23 throws an
 * exception.
 */
using System;
using System.Collections.Generic;

namespace ProSpeed_Wavecraft.Elements.AI
{
    public static class AIFactory
    {
        /// <summary>
        /// These fields are read once at type initialisation, so GetDriver always draws from these
        /// same list instances.
        /// </summary>
        static List<string> _nameTier1 = NameTier1;
        static List<string> _nameTier2 = NameTier2;
        static List<string> _nameTier3 = NameTier3;

        /// <summary>
        /// i selects the name pool: 0 uses tier 1, 1 uses tier 2, and every other value, negatives
        /// included, uses tier 3. Only boatData.ItemID affects the driver's tuning.
        /// </summary>
        public static IDriver GetDriver(GameScene gameScene, TrackData trackData, BoatData boatData, int i)
        {
            var name = "Phil";
            switch (i)
            {
                case 0:
                    // Random.Next(Count) returns a value from 0 to Count-1, so with six names any
                    // index from 0 to 5 can be picked.
                    name = _nameTier1[Game.Random.Next(_nameTier1.Count)];
                    break;
                case 1:
                    name = _nameTier2[Game.Random.Next(_nameTier2.Count)];
                    break;
                default:
                    name = _nameTier3[Game.Random.Next(_nameTier3.Count)];
                    break;
            }
            // The object initializer replaces the name the constructor set.
            var aiDriver= new AiDriver10(gameScene){Name = name};
            // All four boats share MinSpeed 15 and StallTime 350. They differ only in MaxSpeed
            // (25, 25, 45, 35) and SteeringAggressivity (4, 5, 8, 4).
            switch (boatData.ItemID)
            {
                case 10:
                    aiDriver.MaxSpeed = 25f;
                    aiDriver.MinSpeed = 15f;
                    aiDriver.StallTime = 350;
                    aiDriver.SteeringAggressivity = 4f;
                    break;
                case 13:
                    aiDriver.MaxSpeed = 25f;
                    aiDriver.MinSpeed = 15f;
                    aiDriver.StallTime = 350;
                    aiDriver.SteeringAggressivity = 5f;
                    break;
                case 18:
                    aiDriver.MaxSpeed = 45f;
                    aiDriver.MinSpeed = 15f;
                    aiDriver.StallTime = 350;
                    aiDriver.SteeringAggressivity = 8f;
                    break;
                case 23:
                    aiDriver.MaxSpeed = 35f;
                    aiDriver.MinSpeed = 15f;
                    aiDriver.StallTime = 350;
                    aiDriver.SteeringAggressivity = 4f;
                    break;
                default:
                    throw new Exception();
            }
            return aiDriver;
        }

        public static List<string> NameTier1
        {
            get
            {
                var names = new List<string>();
                names.Add("Phil");
                names.Add("Alex");
                names.Add("Tom");
                names.Add("Leo");
                names.Add("Matt");
                names.Add("Luca");
                return names;
            }
        }

        public static List<string> NameTier2
        {
            get
            {
                var names = new List<string>();
                names.Add("Salo");
                names.Add("Eve");
                names.Add("Mia");
                names.Add("Julie");
                names.Add("Zoe");
                names.Add("Emily");
                return names;
            }
        }

        public static List<string> NameTier3
        {
            get
            {
                var names = new List<string>();
                names.Add("Jade");
                names.Add("Lili");
                names.Add("Vivien");
                names.Add("Dave");
                names.Add("Pete");
                names.Add("Max");
                return names;
            }
        }
    }
}
