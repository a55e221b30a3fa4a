/*
 * Holds interface options and converts between the Culture enum and culture-name strings. Only
 * Transparency raises OnUISettingsChanged; the LabelOpponents and Culture setters store silently,
 * so listeners learn of those changes only by rereading.
 */
namespace ProSpeed_Wavecraft
{
    public class UISettings
    {
        public delegate void UISettingsChanged(UISettings uiSettings);
        public event UISettingsChanged OnUISettingsChanged;

        #region Members

        private float _transparency;

        public float Transparency
        {
            get
            {
                return _transparency;
            }
            set
            {
                _transparency = value;

                if (OnUISettingsChanged != null)
                    OnUISettingsChanged(this);
            }
        }

        /// <summary>
        /// Initialised to true, so the option is already on before SetDefaults runs.
        /// </summary>
        private bool _labelOpponents = true;

        public bool LabelOpponents
        {
            get
            {
                return _labelOpponents;
            }
            set
            {
                _labelOpponents = value;
            }
        }

        private Culture _culture;

        public Culture Culture
        {
            get
            {
                return _culture;
            }
            set
            {
                _culture = value;
            }
        }

        #endregion

        /// <summary>
        /// Writes _labelOpponents directly, so no event fires for it, and Culture is left as it
        /// was.
        /// </summary>
        public void SetDefaults()
        {
            Transparency = 1.0f;
            _labelOpponents = true;
        }

        /// <summary>
        /// DEFAULT and any unlisted value both return the same empty string.
        /// </summary>
        public static string GetCulture(Culture culture)
        {
            switch (culture)
            {

                case Culture.DEFAULT:
                    {
                        return "";
                    }

                case Culture.ENGLISH:
                    {
                        return "en-US";
                    }

                case Culture.DEUTSCH:
                    {
                        return "de-DE";
                    }

                case Culture.FRANCAIS:
                    {
                        return "fr-FR";
                    }

                default:
                    {
                        return "";
                    }
            }
        }

        /// <summary>
        /// Matching is exact and case-sensitive: en-US maps to ENGLISH, but en-us or a null string
        /// falls to DEFAULT, so the two GetCulture overloads round-trip only the four named
        /// members.
        /// </summary>
        public static Culture GetCulture(string culture)
        {
            switch (culture)
            {
                case "en-US":
                    {
                        return Culture.ENGLISH;
                    }

                case "de-DE":
                    {
                        return Culture.DEUTSCH;
                    }

                case "fr-FR":
                    {
                        return Culture.FRANCAIS;
                    }

                default:
                    {
                        return Culture.DEFAULT;
                    }
            }
        }
    }
}
