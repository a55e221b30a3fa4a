/*
 * Stores AI tuning patterns as AI.xml in the application's isolated storage, inside
 * Constants.DirectoryName. DeserializeOrSetDefaults loads the saved set. When the file is missing
 * or unreadable, it builds a full grid of untried patterns and saves that instead. Serialize
 * rewrites the file from scratch, and Clear deletes it.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Dalderel.Core.Debug;

namespace ProSpeed_Wavecraft.Elements.AI.Learn
{
    public class LearnPatternSet
    {
        public const string FILENAME = "AI.xml";

        /// <summary>
        /// Creates 40 patterns for each track and boat pair: MaxSpeed from 25 to 115 in steps of
        /// 10, each combined with SteeringAggressivity 3, 3.5, 4 and 4.5. Every pattern has
        /// MinSpeed 15, StallTime 350 and ResultTime 0. For example, 2 tracks and 3 boats give 240
        /// patterns. The set is written to storage before it is returned.
        /// </summary>
        public static LearnPatternSet GenerateEmptySet()
        {
            var set = new LearnPatternSet();
            set.Patterns = new List<LearnPattern>();
            for (var track = 0; track < Constants.GetAllTracks().Count; track++)
            {
                for (var boat = 0; boat < Constants.GetAllBoats().Count; boat++)
                {
                    for (var maxSpeed = 0; maxSpeed < 10; maxSpeed++)
                    {
                        for (var steeringAgreesive = 0; steeringAgreesive < 4; steeringAgreesive++)
                        {
                            set.Patterns.Add(new LearnPattern{BoatIndex = boat, TrackIndex = track, MinSpeed = 15f, MaxSpeed = 25+(10*maxSpeed), ResultTime = 0, StallTime = 350, SteeringAggressivity = (3f+((float)steeringAgreesive)/2)});
                        }
                    }
                }   
            }
            set.Serialize();
            return set;
        }

		public static void Clear()
		{
			// Clear does nothing when the directory or the file is absent.
			if (DoesFileExist()) {
				using (var iosf = IsolatedStorageFile.GetUserStoreForApplication()) {
					iosf.DeleteFile (Constants.DirectoryName + "\\" + FILENAME);
				}
			}
		}

        public static bool DoesFileExist()
        {
            using (var iosf = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return iosf.DirectoryExists(Constants.DirectoryName) && iosf.FileExists(Constants.DirectoryName + "\\" + FILENAME);
            }
        }

        public static LearnPatternSet DeserializeOrSetDefaults()
        {
            try
            {
                using (var iosf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // Loading needs both the directory and the file to exist. Otherwise a default
                    // set is generated and saved.
                    if (iosf.DirectoryExists(Constants.DirectoryName) && iosf.FileExists(Constants.DirectoryName + "\\" + FILENAME))
                    {
                        using (var rs = iosf.OpenFile(Constants.DirectoryName + "\\" + FILENAME, FileMode.Open, FileAccess.Read))
                        {
                            var s = new XmlSerializer(typeof (LearnPatternSet));
                            var set = (LearnPatternSet) s.Deserialize(rs);
                            return set;
                        }
                    }
                }
                return GenerateEmptySet();
            }
            catch (System.Exception)
            {
                return GenerateEmptySet();
            }
        }

        public void Serialize()
        {
            try
            {
                using (var iosf = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // An existing file is deleted, or a missing directory is created. A new file
                    // is then written using the set's runtime type.
                    if (iosf.DirectoryExists(Constants.DirectoryName))
                    {
                        if (iosf.FileExists(Constants.DirectoryName + "\\" + FILENAME))
                        {
                            iosf.DeleteFile(Constants.DirectoryName + "\\" + FILENAME);
                        }
                    }
                    else
                    {
                        iosf.CreateDirectory(Constants.DirectoryName);
                    }

                    using (var rs = iosf.CreateFile(Constants.DirectoryName + "\\" + FILENAME))
                    {
                        var s = new XmlSerializer(GetType());
                        s.Serialize(rs, this);
                    }
                }
            }
            catch (System.Exception e)
            {
                XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
            }
        }

        /// <summary>
        /// Replaces Patterns with an empty list without saving.
        /// </summary>
        public void LearnPattern()
        {
            Patterns = new List<LearnPattern>();
        }

        /// <summary>
        /// Patterns is null on a new instance until something assigns it.
        /// </summary>
        public List<LearnPattern> Patterns { get; set; }
    }
}
