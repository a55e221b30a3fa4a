/*
 * Holds the game's video, audio, control and UI settings as one object, kept as XML in isolated
 * storage and saved again whenever something in it changes. GetSettings lazily creates one shared
 * instance through DeserializeOrSetDefaults. That method reads the file, applies version
 * migrations and low-memory overrides, and falls back to defaults when the file is missing or
 * unreadable. Each property setter except Version, and each child's change event, raises the
 * settings-changed delegate, which the constructor hooks to Serialize. A static _deserializing
 * flag stops those saves while the XML serializer fills a new instance.
 */
#region Using Guidelines
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using Dalderel;
using Dalderel.Core.Debug;
using Microsoft.Xna.Framework;
using Dalderel.Core.Interfaces;
using Dalderel.Core;
#endregion

namespace TallaNia
{
    public class Settings
    {
        #region Fields

        public delegate void SettingsChanged(Settings settings);
        /// <summary>
        /// Shared instance returned by GetSettings; null until the first call.
        /// </summary>
        private static Settings _settings;
        private AudioSettings _audioSettings;
        private ControlSettings _controlSettings;
        private UISettings _uiSettings;
        private VideoSettings _videoSettings;
        private SettingsChanged m_SettingsChanged;

        private bool _liveTile = true;
        /// <summary>
        /// Static rather than per instance because the XML serializer builds its own Settings
        /// object, and that object's handler must see the flag while its setters run.
        /// </summary>
        private static bool _deserializing;

        /// <summary>
        /// Written into every saved file. Loaded files with a lower Version get the migrations in
        /// DeserializeOrSetDefaults.
        /// </summary>
        public const int SETTINGS_VERSION = 18;
        public const string FILENAME = "settings.xml";

        #endregion

        #region Constructor

        /// <summary>
        /// Children are created and defaulted before AttachHandlers and before Serialize is
        /// subscribed, so building a Settings object does not write the file by itself.
        /// </summary>
        public Settings()
        {
            VideoSettings = new VideoSettings();
            AudioSettings = new AudioSettings();
            ControlSettings = new ControlSettings();
            UISettings = new UISettings();

            SetDefaults();

            AttachHandlers();

            // Subscribing Serialize here makes every later change go straight to disk.
            OnSettingsChanged += Settings_OnSettingsChanged;
        }

        #endregion

        #region Properties

        #region Public

        public VideoSettings VideoSettings
        {
            get { return _videoSettings; }
            set
            {
                // Setters replace the child object without hooking its change event; callers that
                // swap children must call AttachHandlers afterwards, as DeserializeOrSetDefaults
                // does.
                _videoSettings = value;
                if (m_SettingsChanged != null)
                    m_SettingsChanged(this);
            }
        }

        public AudioSettings AudioSettings
        {
            get { return _audioSettings; }
            set
            {
                _audioSettings = value;
                if (m_SettingsChanged != null)
                    m_SettingsChanged(this);
            }
        }

        public ControlSettings ControlSettings
        {
            get { return _controlSettings; }
            set
            {
                _controlSettings = value;
                if (m_SettingsChanged != null)
                    m_SettingsChanged(this);
            }
        }

        public UISettings UISettings
        {
            get { return _uiSettings; }
            set
            {
                _uiSettings = value;
                if (m_SettingsChanged != null)
                    m_SettingsChanged(this);
            }
        }

        public bool LiveTile
        {
            get { return _liveTile; }
            set
            {
                _liveTile = value;
                if (m_SettingsChanged != null)
                    m_SettingsChanged(this);
            }
        }

        public int Version { get; set; }

        #endregion

        #endregion

        #region Events

        /// <summary>
        /// Lock-free add and remove: the combined delegate is stored only if the field still holds
        /// the value it was built from, otherwise the loop retries with the newer value, so
        /// concurrent subscriptions are not lost.
        /// </summary>
        public event SettingsChanged OnSettingsChanged
        {
            add
            {
                SettingsChanged tmpSettingsChanged;
                SettingsChanged tmpCurrentEvent;
                tmpCurrentEvent = m_SettingsChanged;
                do
                {
                    tmpSettingsChanged = tmpCurrentEvent;
                    SettingsChanged tmpNewEvent = (SettingsChanged)System.Delegate.Combine(tmpSettingsChanged, value);
                    tmpCurrentEvent = System.Threading.Interlocked.CompareExchange(ref m_SettingsChanged, tmpNewEvent, tmpSettingsChanged);
                } while (tmpCurrentEvent != tmpSettingsChanged);
            }
            remove
            {
                SettingsChanged tmpSettingsChanged;
                SettingsChanged tmpCurrentEvent;
                tmpCurrentEvent = m_SettingsChanged;
                do
                {
                    tmpSettingsChanged = tmpCurrentEvent;
                    SettingsChanged tmpNewEvent = (SettingsChanged)System.Delegate.Remove(tmpSettingsChanged, value);
                    tmpCurrentEvent = System.Threading.Interlocked.CompareExchange(ref m_SettingsChanged, tmpNewEvent, tmpSettingsChanged);
                } while (tmpCurrentEvent != tmpSettingsChanged);
            }
        }

        /// <summary>
        /// Saves on every change except while the serializer is filling an instance, when the
        /// setters would otherwise save a half-loaded object.
        /// </summary>
        void Settings_OnSettingsChanged(Settings settings)
        {
            if (!_deserializing)
                Serialize();
        }

        /// <summary>
        /// Each handler is removed before it is added, so calling this again on the same children
        /// leaves exactly one subscription. It must run after deserialization, because the
        /// constructor hooked the default children that the serializer then replaced.
        /// </summary>
        private void AttachHandlers()
        {
            VideoSettings.OnVideoSettingsChanged -= VideoSettings_OnVideoSettingsChanged;
            VideoSettings.OnVideoSettingsChanged += VideoSettings_OnVideoSettingsChanged;
            AudioSettings.OnAudioSettingsChanged -= AudioSettings_OnAudioSettingsChanged;
            AudioSettings.OnAudioSettingsChanged += AudioSettings_OnAudioSettingsChanged;
            UISettings.OnUISettingsChanged -= UISettings_OnUISettingsChanged;
            UISettings.OnUISettingsChanged += UISettings_OnUISettingsChanged;
            ControlSettings.OnControlSettingsChanged -= ControlSettings_OnControlSettingsChanged;
            ControlSettings.OnControlSettingsChanged += ControlSettings_OnControlSettingsChanged;
        }


        void ControlSettings_OnControlSettingsChanged(ControlSettings controlSettings)
        {
            if (m_SettingsChanged != null)
                m_SettingsChanged(this);
        }

        void UISettings_OnUISettingsChanged(UISettings uiSettings)
        {
            if (m_SettingsChanged != null)
                m_SettingsChanged(this);
        }

        void AudioSettings_OnAudioSettingsChanged(AudioSettings audioSettings)
        {
            if (m_SettingsChanged != null)
                m_SettingsChanged(this);
        }

        void VideoSettings_OnVideoSettingsChanged(VideoSettings videoSettings)
        {
            if (m_SettingsChanged != null)
                m_SettingsChanged(this);
        }
        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Set default settings.
        /// </summary>
        public void SetDefaults()
        {
            Version = SETTINGS_VERSION;
            VideoSettings.SetDefaults();
            AudioSettings.SetDefaults();
            ControlSettings.SetDefaults();
            UISettings.SetDefaults();
        }

        /// <summary>
        /// True only when both the settings directory and the settings file exist.
        /// </summary>
        public static Boolean DoesFileExist()
        {
            using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
            {
                return myIsolatedStorage.DirectoryExists(Constants.DirectoryName) &&
                       myIsolatedStorage.FileExists(Constants.DirectoryName + @"\" + FILENAME);
            }
        }


        /// <summary>
        /// The first call loads or creates the instance; later calls return the same object.
        /// </summary>
        public static Settings GetSettings()
        {
            if (_settings == null)
            {
                _settings = DeserializeOrSetDefaults();
            }
            return _settings;
        }


        public static Settings DeserializeOrSetDefaults()
        {
            try
            {
                using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    if (myIsolatedStorage.DirectoryExists(Constants.DirectoryName) &&
                        myIsolatedStorage.FileExists(Constants.DirectoryName + @"\" + FILENAME))
                    {
                        using (
                            IsolatedStorageFileStream fileStream = myIsolatedStorage.OpenFile(Constants.DirectoryName + @"\" + FILENAME, FileMode.Open, FileAccess.Read))
                        {
                            var ser = new XmlSerializer(typeof(Settings));
                            Settings settings;
                            // The flag is cleared in finally so a failed deserialization does not
                            // leave saving switched off; the outer catch then returns defaults.
                            _deserializing = true;
                            try
                            {
                                settings = (Settings)ser.Deserialize(fileStream);
                            }
                            finally
                            {
                                _deserializing = false;
                            }

                            // Files older than version 14 have their audio settings reset to
                            // defaults.
                            if (settings.Version < 14)
                            {
                                settings.AudioSettings.SetDefaults();
                            }
                                
                            // On low-memory devices these four video features are forced off on
                            // every load, whatever the file says.
                            if (Tools.IsLowMemoryDevice())
                            {
                                settings.VideoSettings.Antialiasing = false;
                                settings.VideoSettings.Reflections = false;
                                settings.VideoSettings.TrueColor = false;
                                settings.VideoSettings.Particles = ParticleSettings.Off;
                            }
                            
                            // For any file older than SETTINGS_VERSION (18), water detail becomes
                            // Medium, post-processing is on only when particles are High, and on
                            // OS major version 8 or higher reflections are turned off. For
                            // example, a version 12 file gets both the audio reset and these video
                            // changes.
                            if (settings.Version < Settings.SETTINGS_VERSION)
                            {
                                try {
                                    var cores = System.Environment.ProcessorCount;
                                }catch (Exception){}
                                settings.VideoSettings.WaterDetails = WaterDetail.Medium;
                                settings.VideoSettings.PostProcessing = settings.VideoSettings.Particles == ParticleSettings.High;
                                if (Environment.OSVersion.Version.Major >= 8)
                                {
                                    settings.VideoSettings.Reflections = false;
                                }
                            }

                            // The children's events are hooked only here. The migration changes
                            // above therefore do not trigger a save, and the file keeps its old
                            // Version until the next change calls Serialize.
                            settings.AttachHandlers();
                            return settings;
                        }
                    }
                }

                // No saved file: a fresh default instance is returned.
                Settings set = new Settings();
                set.SetDefaults();
                return set;
            }
            catch (Exception)
            {
                // Any exception while reading, such as malformed XML, also yields a default
                // instance.
                Settings set = new Settings();
                set.SetDefaults();
                return set;
            }
        }

        public void Serialize()
        {
            // Version is stamped before writing, so a migrated object is always saved as the
            // current version.
            Version = SETTINGS_VERSION;
            try
            {
                using (IsolatedStorageFile myIsolatedStorage = IsolatedStorageFile.GetUserStoreForApplication())
                {
                    // The directory is created when missing. When it exists, any old settings file
                    // is deleted before CreateFile writes the new one.
                    if (myIsolatedStorage.DirectoryExists(Constants.DirectoryName))
                    {
                        if (myIsolatedStorage.FileExists(Constants.DirectoryName + @"\" + FILENAME))
                        {
                            myIsolatedStorage.DeleteFile(Constants.DirectoryName + @"\" + FILENAME);
                        }
                    }
                    else
                    {
                        myIsolatedStorage.CreateDirectory(Constants.DirectoryName);
                    }
                    XmlSerializer x = new XmlSerializer(GetType());
                    using (IsolatedStorageFileStream str = myIsolatedStorage.CreateFile(Constants.DirectoryName + @"\" + FILENAME))
                    {
                        x.Serialize(str, this);
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are only written in red to the debug console and not rethrown, so a
                // failed save leaves the in-memory settings unchanged.
                XConsole.GetConsoleInstance().WriteLine(e.Message, Color.Red);
            }
        }

        #endregion

        #endregion
    }
}
