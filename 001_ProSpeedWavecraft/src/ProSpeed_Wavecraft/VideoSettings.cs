/*
 * Holds the game's graphics options as fields behind properties, and each setter stores the new
 * value and then raises OnVideoSettingsChanged with the whole object, so a listener rereads every
 * option instead of receiving only the one that changed. Antialiasing, TrueColor, Reflections and
 * Particles first pass a low-memory check that replaces the requested value with false or
 * ParticleSettings.Off. SetHighDefaults and SetLowDefaults assign whole presets through the same
 * setters, so each preset fires one event per property, thirteen in all, and the low-memory limits
 * still apply. Static GetFriendly methods turn option levels into display strings from Strings,
 * and instance overloads feed them the current value.
 */
using System;

namespace ProSpeed_Wavecraft
{
    public class VideoSettings
    {
        /// <summary>
        /// Listeners get the settings instance itself and must read the current values from it,
        /// since the signature carries nothing about which property changed.
        /// </summary>
        public delegate void VideoSettingsChanged(VideoSettings videoSettings);
        /// <summary>
        /// Raised on every setter call, even when the new value equals the old one, and only after
        /// the field has been written, so handlers see the stored value, including one forced by
        /// the low-memory check.
        /// </summary>
        public event VideoSettingsChanged OnVideoSettingsChanged;

        #region Members

        private bool _antialiasing;

        public bool Antialiasing
        {
            get
            {
                return _antialiasing;
            }
            // When Dalderel.Tools.IsLowMemoryDevice returns true, the requested value is ignored
            // and false is stored, so setting true and reading back gives false there; the event
            // fires either way.
            set
            {
                if (Dalderel.Tools.IsLowMemoryDevice())
                {
                    _antialiasing = false;
                }
                else
                {
                    _antialiasing = value;
                }

                if (OnVideoSettingsChanged != null)
                    OnVideoSettingsChanged(this);
            }
        }

        /// <summary>
        /// In this class the backing fields below are assigned only inside their property setters,
        /// which keeps the low-memory rules and change events in one place.
        /// </summary>
        private GeometryDetail _geometryDetails;

        private WaterDetail _waterDetails;

        private bool _lensFlares;

        private ParticleSettings _particles;

        private bool _perPixelLighting;

        private bool _postProcessing;

        private bool _reflections;

        private bool _stereo3D;

        private TextureFilter _textureFilter;

        private TextureQuality _textureQuality;

        private bool _trueColor;

        public bool TrueColor
        {
            get
            {
                return _trueColor;
            }
            // Uses the same low-memory rule as Antialiasing: true is kept only on devices not
            // reported as low-memory.
            set
            {
                if (Dalderel.Tools.IsLowMemoryDevice())
                {
                    _trueColor = false;
                }
                else
                {
                    _trueColor = value;
                }

                if (OnVideoSettingsChanged != null)
                    OnVideoSettingsChanged(this);
            }
        }

        private bool _verticalSync;

        public bool VerticalSync
        {
            get
            {
                return _verticalSync;
            }
            // There is no device check here, so any value is stored as given and announced.
            set
            {
                _verticalSync = value;

                if (OnVideoSettingsChanged != null)
                    OnVideoSettingsChanged(this);
            }
        }

        public bool Reflections
        {
            get
            {
                return _reflections;
            }
            // Reflections follow the low-memory rule too, so the OS-version choice in
            // SetHighDefaults can still end as false.
            set
            {
                if (Dalderel.Tools.IsLowMemoryDevice())
                {
                    _reflections = false;
                }
                else
                {
                    _reflections = value;
                }

                if (OnVideoSettingsChanged != null)
                    OnVideoSettingsChanged(this);
            }
        }

        public ParticleSettings Particles
        {
            get
            {
                return _particles;
            }
            // On low-memory devices the level becomes ParticleSettings.Off rather than Low, so
            // even SetLowDefaults, which asks for Low, ends with particles off there.
            set
            {
                if (Dalderel.Tools.IsLowMemoryDevice())
                {
                    _particles = ParticleSettings.Off;
                }
                else
                {
                    _particles = value;
                }

                if (OnVideoSettingsChanged != null)
                    OnVideoSettingsChanged(this);
            }
        }

        public bool PerPixelLighting
        {
            get
            {
                return _perPixelLighting;
            }
            set
            {
                _perPixelLighting = value;

                if (OnVideoSettingsChanged != null)
                    OnVideoSettingsChanged(this);
            }
        }

        public TextureQuality TextureQuality
        {
            get
            {
                return _textureQuality;
            }
            set
            {
                _textureQuality = value;

                if (OnVideoSettingsChanged != null)
                    OnVideoSettingsChanged(this);
            }
        }

        public TextureFilter TextureFilter
        {
            get
            {
                return _textureFilter;
            }
            set
            {
                _textureFilter = value;

                if (OnVideoSettingsChanged != null)
                    OnVideoSettingsChanged(this);
            }
        }

        public bool Stereo3D
        {
            get
            {
                return _stereo3D;
            }
            set
            {
                _stereo3D = value;

                if (OnVideoSettingsChanged != null)
                    OnVideoSettingsChanged(this);
            }
        }

        public bool PostProcessing
        {
            get
            {
                return _postProcessing;
            }
            set
            {
                _postProcessing = value;

                if (OnVideoSettingsChanged != null)
                    OnVideoSettingsChanged(this);
            }
        }

        public bool LensFlares
        {
            get
            {
                return _lensFlares;
            }
            set
            {
                _lensFlares = value;

                if (OnVideoSettingsChanged != null)
                    OnVideoSettingsChanged(this);
            }
        }

        public GeometryDetail GeometryDetails
        {
            get
            {
                return _geometryDetails;
            }
            set
            {
                _geometryDetails = value;

                if (OnVideoSettingsChanged != null)
                    OnVideoSettingsChanged(this);
            }
        }

        public WaterDetail WaterDetails
        {
            get
            {
                return _waterDetails;
            }
            set
            {
                _waterDetails = value;

                if (OnVideoSettingsChanged != null)
                    OnVideoSettingsChanged(this);
            }
        }

        #endregion

        /// <summary>
        /// Passes the current TextureFilter to the static overload.
        /// </summary>
        public string GetFrienldyTextureFilterName()
        {
            return GetFrienldyTextureFilterName(this.TextureFilter);
        }

        /// <summary>
        /// Maps each filter to its localised label; any value outside the three named members, for
        /// example one cast from an unlisted integer, falls to Strings.UNKNOWN instead of throwing.
        /// </summary>
        public static string GetFrienldyTextureFilterName(TextureFilter textureFilter)
        {
            switch (textureFilter)
            {
                case TextureFilter.Anisotroph:
                    {
                        return Strings.ANISOTROPH;
                    }

                case TextureFilter.Point:
                    {
                        return Strings.POINT;
                    }

                case TextureFilter.Linear:
                    {
                        return Strings.LINEAR;
                    }

                default:
                    {
                        return Strings.UNKNOWN;
                    }
            }
        }

        public string GetFriendlyTextureQualityName()
        {
            return GetFriendlyTextureQualityName(this.TextureQuality);
        }

        /// <summary>
        /// Uses the same Strings.HIGH, MEDIUM and LOW as the water and particle names, so different
        /// options show the same label for the same level.
        /// </summary>
        public static string GetFriendlyTextureQualityName(TextureQuality textureQuality)
        {
            switch (textureQuality)
            {
                case TextureQuality.High:
                    {
                        return Strings.HIGH;
                    }

                case TextureQuality.Medium:
                    {
                        return Strings.MEDIUM;
                    }

                case TextureQuality.Low:
                    {
                        return Strings.LOW;
                    }

                default:
                    {
                        return Strings.UNKNOWN;
                    }
            }
        }

        public string GetFriendlyParticleName()
        {
            return GetFriendlyParticleName(Particles);
        }

        /// <summary>
        /// Particles have Off, Low and High here, with no Medium label.
        /// </summary>
        public static string GetFriendlyParticleName(ParticleSettings particleSettings)
        {
            switch (particleSettings)
            {
                case ParticleSettings.Off:
                    {
                        return Strings.OFF;
                    }

                case ParticleSettings.High:
                    {
                        return Strings.HIGH;
                    }

                case ParticleSettings.Low:
                    {
                        return Strings.LOW;
                    }

                default:
                    {
                        return Strings.UNKNOWN;
                    }
            }
        }

        public string GetFriendlyWaterDetailsName()
        {
            return GetFriendlyWaterDetailsName(WaterDetails);
        }

        public static string GetFriendlyWaterDetailsName(WaterDetail waterDetails)
        {
            switch (waterDetails)
            {
                case WaterDetail.Medium:
                    {
                        return Strings.MEDIUM;
                    }

                case WaterDetail.High:
                    {
                        return Strings.HIGH;
                    }

                case WaterDetail.Low:
                    {
                        return Strings.LOW;
                    }

                default:
                    {
                        return Strings.UNKNOWN;
                    }
            }
        }

        public string GetFriendlyGeometryDetailName()
        {
            return GetFriendlyGeometryDetailName(GeometryDetails);
        }

        /// <summary>
        /// Only Extended and Regular are recognised; any other value shows Strings.UNKNOWN.
        /// </summary>
        public static string GetFriendlyGeometryDetailName(GeometryDetail geometrySettings)
        {
            switch (geometrySettings)
            {
                case GeometryDetail.Extended:
                    {
                        return Strings.EXTENDED;
                    }

                case GeometryDetail.Regular:
                    {
                        return Strings.REGULAR;
                    }

                default:
                    {
                        return Strings.UNKNOWN;
                    }
            }
        }

        /// <summary>
        /// The general default is the high preset; SetLowDefaults must be called explicitly for the
        /// reduced set.
        /// </summary>
        public void SetDefaults()
        {
            SetHighDefaults();
        }

        /// <summary>
        /// Each assignment goes through its property, so on a low-memory device this preset ends
        /// with Antialiasing, TrueColor and Reflections false and Particles Off whatever values are
        /// listed, and every line fires its own change event.
        /// </summary>
        public void SetHighDefaults()
        {
            try
            {
                int processors = Environment.ProcessorCount;
            }
            catch (Exception)
            {
            }

            this.Antialiasing = false;
            this.TrueColor = true;
            this.VerticalSync = false;
            // Reflections start on only when Environment.OSVersion reports a major version of 7 or
            // lower; major version 8 gives false, and 7 gives true unless the device is
            // low-memory.
            this.Reflections = Environment.OSVersion.Version.Major <= 7;
            this.Particles = ParticleSettings.High;
            this.PerPixelLighting = false;
            this.TextureQuality = TextureQuality.High;
            this.TextureFilter = TextureFilter.Anisotroph;
            this.Stereo3D = false;
            this.PostProcessing = true;
            this.LensFlares = true;
            this.GeometryDetails = GeometryDetail.Extended;
            // Water stays at Medium in the high preset, one step below the High level that
            // WaterDetail offers.
            this.WaterDetails = WaterDetail.Medium;
        }

        /// <summary>
        /// Sets every option to its reduced value, but Particles is Low rather than Off and
        /// TextureQuality is Medium rather than Low, so this is not the lowest level of each
        /// option.
        /// </summary>
        public void SetLowDefaults()
        {
            this.Antialiasing = false;
            this.TrueColor = false;
            this.VerticalSync = false;
            this.Reflections = false;
            this.Particles = ParticleSettings.Low;
            this.PerPixelLighting = false;
            this.TextureQuality = TextureQuality.Medium;
            this.TextureFilter = TextureFilter.Linear;
            this.Stereo3D = false;
            this.PostProcessing = false;
            this.LensFlares = false;
            this.GeometryDetails = GeometryDetail.Regular;
            this.WaterDetails = WaterDetail.Low;
        }
    }
}
