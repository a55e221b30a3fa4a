/*
 * Stores the player's persistent progress: credits, XP, statistics, unlocked item IDs and per-boat
 * dictionaries. GetProfile lazily loads one static instance from profile.xml in isolated storage,
 * and falls back to a fresh default profile if the file is missing or unreadable. Serialize writes
 * the XML to a temporary file and then moves it into place. UnlockItem checks the requirements,
 * unlocks a boat's free child items, deducts credits and saves. The four small dictionary classes
 * give XmlSerializer concrete types for the per-boat and per-track maps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Pridavex.CoreSocial.API.Model;
using Dalderel;

namespace ProSpeed_Wavecraft
{
    public class Profile
    {
        public const string FILENAME = "profile.xml";
        /// <summary>
        /// Stamped into Version by SetDefaults and by every Serialize call.
        /// </summary>
        public const int PROFILE_VERSION = 16;

        /// <summary>
        /// The cache filled by GetProfile and replaced by SetProfile.
        /// </summary>
        private static Profile _profile;

        private int _unlockedUpgradeSlots;

        /// <summary>
        /// Public setters let XmlSerializer replace these lists with the deserialized ones.
        /// </summary>
        private List<string> _appliedRedeemCodes = new List<string>();
        public List<string> AppliedRedeemCodes
        {
            get { return _appliedRedeemCodes; }
            set { _appliedRedeemCodes = value; }
        }

        private List<uint> _unlockedItems = new List<uint>();
        public List<uint> UnlockedItems
        {
            get { return _unlockedItems; }
            set { _unlockedItems = value; }
        }

        /// <summary>
        /// Constructor for XML.
        /// </summary>
        public Profile()
        {
            // dirty workaround because xmlserializer can't do arrays and uint
            PlayedBoats = new SerializableDictionaryDummy01();
            PlayedTracks = new SerializableDictionaryDummy02();
            BoatActiveSkins = new SerializableDictionaryDummy03();
            BoatActiveModifiers = new SerializableDictionaryDummy04();
            
            // XmlSerializer runs this constructor and then overwrites only the elements present in
            // the file, so values missing from an older file keep the ones set here.
            PreferedLeaderboardTrackIndex = 0;
            PreferedLeaderboardScopeIndex = 0;
            PreferedLeaderboardTimeScopeIndex = (int)LeaderboardTimeScope.ALLTIME;
            UnlockedUpgradeSlots = 2;
            PreferedGameMode = GameMode.CLASSIC;
            PreferedLapCount = 1;
        }

        public int UnlockedUpgradeSlots
        {
	        get { return _unlockedUpgradeSlots;}
	        // MathHelper.Clamp works on floats, and the result is cast back. For example, 7
	        // becomes 5 and -1 becomes 0.
	        set { _unlockedUpgradeSlots = (int)MathHelper.Clamp(value, 0, 5);}
        }

        public int PreferedLapCount { get; set; }

        public GameMode PreferedGameMode { get; set; }
        
        public int PreferedLeaderboardTrackIndex { get; set; }

        public int PreferedLeaderboardScopeIndex { get; set; }

        public int PreferedLeaderboardTimeScopeIndex { get; set; }

        public int PreferedCameraViewIndex { get; set; }

        public int PreferedBoatIndex { get; set; }

        public int PreferedTrackIndex { get; set; }
        
        public int Version { get; set; }

        /// <summary>
        /// Credits
        /// </summary>
        public uint Credits
        {
            get;
            set;
        }

        /// <summary>
        /// Experience Points
        /// </summary>
        public uint XP
        {
            get;
            set;
        }

        public double PlayedTimeInMS
        {
            get;
            set;
        }

        public double AirTimeInMS
        {
            get;
            set;
        }

        /// <summary>
        /// How many races the player has completed
        /// </summary>
        public uint PlayedGames
        {
            get;
            set;
        }

        public uint PlayedClassicGames
        {
            get;
            set;
        }

        public uint PlayedClassicPlusGames
        {
            get;
            set;
        }

        public uint PlayedCollectorGames
        {
            get;
            set;
        }

        public uint PlayedCollectorPlusGames
        {
            get;
            set;
        }

        public uint BronzeAwards
        {
            get;
            set;
        }

        public uint SilverAwards
        {
            get;
            set;
        }

        public uint GoldAwards
        {
            get;
            set;
        }

        public SerializableDictionaryDummy01 PlayedBoats
        {
            get;
            set;
        }

        public SerializableDictionaryDummy02 PlayedTracks
        {
            get;
            set;
        }

        public SerializableDictionaryDummy03 BoatActiveSkins
        {
            get;
            set;
        }

        public SerializableDictionaryDummy04 BoatActiveModifiers
        {
            get;
            set;
        }

        public uint NitroItems
        {
            get;
            set;
        }

        public uint MineItems
        {
            get;
            set;
        }

        public uint XPItems
        {
            get;
            set;
        }

        public uint CreditItems
        {
            get;
            set;
        }

        public uint SurpriseItems
        {
            get;
            set;
        }

        public uint TimeItems
        {
            get;
            set;
        }

        public uint PerfectRaces
        {
            get;
            set;
        }

        public void UnlockDirectly(uint gameID)
        {
            // Adding an ID twice has no effect; no XP or credit check is made and nothing is
            // saved.
            if (_unlockedItems.Contains(gameID)) return;
            _unlockedItems.Add(gameID);
        }
        
        public bool UnlockItem(GameItem item)
        {
            // XP is read from the cached profile that GetProfile returns, while credits come from
            // this instance. Because Credits is checked against Cost here, the unsigned
            // subtraction below cannot go below zero.
            if (_unlockedItems.Contains(item.ID) || GetProfile().XP < item.RequiredXP || Credits < item.Cost)
                return false;
            
            if (item.Type == GameItemType.Boat)
            {
                // Each store item whose ParentID matches the boat and whose cost is 0 goes through
                // UnlockItem itself, so it must also meet its XP requirement. A child that fails
                // stays locked while the boat still unlocks.
                foreach (GameItem gameItem in Store.GetStore().GetAllItems())
                {
                    if (gameItem.ParentID == item.ID && gameItem.Cost == 0)
                    {
                        UnlockItem(gameItem);
                    }
                }
            }

            // For example, a boat costing 500 with 800 credits leaves 300. Every unlock, including
            // each free child, saves the profile.
            _unlockedItems.Add(item.ID);
            Credits -= item.Cost;
            Serialize();
            return true;
        }

        public bool IsItemUnlocked(uint id)
        {
            return _unlockedItems.Contains(id);
        }

        /// <summary>
        /// Sets the default values of a new profile.
        /// </summary>
        public void SetDefaults()
        {
            // do NOT change the order
            Version = PROFILE_VERSION;
            Credits = 0;
            XP = 0;
            
            // Every new profile starts with these two items unlocked.
            _unlockedItems.Add(Store.MERCURY);
            _unlockedItems.Add(Store.MERCURY_SKIN_WHITE);
        }

        public static bool DoesFileExist()
        {
            using (var storage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Both the directory and the file must exist.
                return storage.DirectoryExists(Constants.DirectoryName) && storage.FileExists(Constants.DirectoryName + "\\" + FILENAME);
            }
        }

        /// <summary>
        /// If profile is already loaded returns reference to it 
        /// Otherwise tries to deserialize it from storage returning default object if unsuccessful.
        /// </summary>
        public static Profile GetProfile()
        {
            // The first call loads from storage; later calls return the same object.
            if (_profile == null)
            {
                _profile = DeserializeOrSetDefaults();
            }
            return _profile;
        }

        public static void SetProfile(Profile profile)
        {
            if (profile != null)
            {
                _profile = profile;
            }

            // The given profile is saved even when the cache already held another one.
            profile.Serialize();
        }

        /// <summary>
        /// Tries to deserialize profile from storage returning default object if unsuccessful.
        /// Use GetProfile instead it returns an already loaded profile or calls this method.
        /// </summary>
        public static Profile DeserializeOrSetDefaults()
        {
            // Any exception during loading, such as an IO error or malformed XML, gives a default
            // profile, just as a missing file does.
            try
            {
                using (IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (storage.DirectoryExists(Constants.DirectoryName) && storage.FileExists(Constants.DirectoryName + "\\" + FILENAME))
                    {
                        using (IsolatedStorageFileStream stream = storage.OpenFile(Constants.DirectoryName + "\\" + FILENAME, FileMode.Open, FileAccess.Read))
	                    {
                            var serializer = new XmlSerializer(typeof(Profile));
                            var profile = (Profile)serializer.Deserialize(stream);

                            // Was introduced temporarily
                            // when a bug made boats use all unlocked upgrade slots.
                            foreach (KeyValuePair<uint, List<uint>> elem in profile.BoatActiveModifiers)
                            {
                                // A list is cleared, not trimmed. For example, with 2 unlocked
                                // slots, a boat with 3 active modifiers ends up with none.
                                if (elem.Value.Count > profile.UnlockedUpgradeSlots)
                                {
                                    elem.Value.Clear();
                                }
                            }

		                    return profile;
	                    }
                    }
                }

                // No saved file: a new profile with defaults.
                Profile ret = new Profile();
                ret.SetDefaults();
                return ret;
            }
            catch (Exception)
            {
                Profile ret = new Profile();
                ret.SetDefaults();
                return ret;
            }
        }

        /// <summary>
        /// Serializes object with xml format
        /// </summary>
        public void Serialize()
        {
            // Any failure while saving is swallowed, and the profile then stays changed only in
            // memory.
            Version = PROFILE_VERSION;

            try
            {
                using (var storage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (!storage.DirectoryExists(Constants.DirectoryName))
                    {
                        storage.CreateDirectory(Constants.DirectoryName);
                    }

                    // The old file is deleted only after the new XML has been fully written to the
                    // temporary file, so a failure during serialization leaves the previous
                    // profile file in place.
                    string tempPath = Constants.DirectoryName + "\\" + FILENAME + ".tmp";
                    using (IsolatedStorageFileStream stream = storage.CreateFile(tempPath))
                    {
                        var serializer = new XmlSerializer(GetType());
                        serializer.Serialize(stream, this);
                    }

                    // MoveFile does not replace an existing file, so the old one is deleted first.
                    if (storage.FileExists(Constants.DirectoryName + "\\" + FILENAME))
                    {
                        storage.DeleteFile(Constants.DirectoryName + "\\" + FILENAME);
                    }
                    storage.MoveFile(tempPath, Constants.DirectoryName + "\\" + FILENAME);
                }
            }
            catch (Exception)
            {
                
            }
        }
    }

    /// <summary>
    /// SerializableDictionaryDummy01
    /// </summary>
    [XmlRoot("SerializableDictionaryDummy01")]
    public class SerializableDictionaryDummy01 : XSerializableDictionary<uint, uint>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SerializableDictionaryDummy01()
        {
        }
    }

    /// <summary>
    /// SerializableDictionaryDummy02
    /// </summary>
    [XmlRoot("SerializableDictionaryDummy02")]
    public class SerializableDictionaryDummy02 : XSerializableDictionary<int, uint>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SerializableDictionaryDummy02()
        {
        }
    }

    /// <summary>
    /// SerializableDictionaryDummy03
    /// </summary>
    [XmlRoot("SerializableDictionaryDummy03")]
    public class SerializableDictionaryDummy03 : XSerializableDictionary<uint, int>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SerializableDictionaryDummy03()
        {
        }
    }

    /// <summary>
    /// SerializableDictionaryDummy04
    /// </summary>
    [XmlRoot("SerializableDictionaryDummy04")]
    public class SerializableDictionaryDummy04 : XSerializableDictionary<uint, List<uint>>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public SerializableDictionaryDummy04()
        {
        }
    }
}
