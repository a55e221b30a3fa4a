/*
 * Stores sound options behind properties whose setters write the field and then raise
 * OnAudioSettingsChanged with the whole object, even when the value is unchanged. SetDefaults
 * assigns all six through those setters, so listeners receive six notifications in a row.
 */
namespace ProSpeed_Wavecraft
{
    public class AudioSettings
    {
        public delegate void AudioSettingsChanged(AudioSettings audioSettings);
        /// <summary>
        /// Handlers are called after the field is written, so reading any property inside a handler
        /// gives the new value.
        /// </summary>
        public event AudioSettingsChanged OnAudioSettingsChanged;

        #region Members

        private bool _mute;

        public bool Mute
        {
            get
            {
                return _mute;
            }
            set
            {
                _mute = value;

                if (OnAudioSettingsChanged != null)
                    OnAudioSettingsChanged(this);
            }
        }

        private bool _askOnStartup;

        public bool AskOnStartup
        {
            get
            {
                return _askOnStartup;
            }
            set
            {
                _askOnStartup = value;

                if (OnAudioSettingsChanged != null)
                    OnAudioSettingsChanged(this);
            }
        }

        private float _sfxVolume;

        public float SFXVolume
        {
            get
            {
                return _sfxVolume;
            }
            // Volume is stored as given with no range check, so callers must keep it in the scale
            // the audio code expects; the defaults use 1.0 here and 0.65 for music.
            set
            {
                _sfxVolume = value;

                if (OnAudioSettingsChanged != null)
                    OnAudioSettingsChanged(this);
            }
        }

        private float _musicVolume;

        public float MusicVolume
        {
            get
            {
                return _musicVolume;
            }
            set
            {
                _musicVolume = value;

                if (OnAudioSettingsChanged != null)
                    OnAudioSettingsChanged(this);
            }
        }

        private bool _surround;

        public bool Surround
        {
            get
            {
                return _surround;
            }
            set
            {
                _surround = value;

                if (OnAudioSettingsChanged != null)
                    OnAudioSettingsChanged(this);
            }
        }

        private MusicSettings _musicSettings;

        public MusicSettings MusicSettings
        {
            get
            {
                return _musicSettings;
            }
            set
            {
                _musicSettings = value;

                if (OnAudioSettingsChanged != null)
                    OnAudioSettingsChanged(this);
            }
        }

        #endregion

        /// <summary>
        /// The order only matters to listeners: between the first and the last assignment they may
        /// see a mix of new and old values until MusicSettings, set last, is in place.
        /// </summary>
        public void SetDefaults()
        {
            Mute = false;
            AskOnStartup = false;
            SFXVolume = 1.0f;
            MusicVolume = 0.65f;
            Surround = true;
            MusicSettings = MusicSettings.Ask;
        }
    }
}
