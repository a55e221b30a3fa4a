/*
 * Holds input options; each setter stores its value and raises OnControlSettingsChanged with the
 * whole object, and SetDefaults resets all three through those setters, so three events fire.
 */
namespace ProSpeed_Wavecraft
{
    public class ControlSettings
    {
        public delegate void ControlSettingsChanged(ControlSettings controlSettings);
        public event ControlSettingsChanged OnControlSettingsChanged;

        #region Members

        private float _sensitivity;

        public float Sensitivity
        {
            get
            {
                return _sensitivity;
            }
            // Sensitivity is stored without clamping; SetDefaults assigns 1.0, and zero or
            // negative values are kept as given.
            set
            {
                _sensitivity = value;

                if (OnControlSettingsChanged != null)
                    OnControlSettingsChanged(this);
            }
        }

        private bool _useAccelerometer;

        public bool UseAccelerometer
        {
            get
            {
                return _useAccelerometer;
            }
            set
            {
                _useAccelerometer = value;

                if (OnControlSettingsChanged != null)
                    OnControlSettingsChanged(this);
            }
        }

        private bool _vibrate;

        public bool Vibrate
        {
            get
            {
                return _vibrate;
            }
            set
            {
                _vibrate = value;

                if (OnControlSettingsChanged != null)
                    OnControlSettingsChanged(this);
            }
        }

        #endregion

        /// <summary>
        /// Accelerometer steering and vibration both start off.
        /// </summary>
        public void SetDefaults()
        {
            Sensitivity = 1.0f;
            UseAccelerometer = false;
            Vibrate = false;
        }
    }
}
