// Plain stand-in for the handset's vibrator and accelerometer (Microsoft.Devices): the vibrator
// prints its duration; the accelerometer reads tilt from the arrow keys, level when none is held.
using System;
using System.Threading;
using Microsoft.Xna.Framework.Input;
using Stubs;

namespace Microsoft.Devices
{
    public class VibrateController
    {
        private static readonly VibrateController DefaultController = new VibrateController();

        public static VibrateController Default { get { return DefaultController; } }

        public void Start(TimeSpan duration)
        {
            ConsoleHost.Print("[vibrate] " + duration.TotalSeconds + " s");
        }

        public void Stop()
        {
        }
    }
}

namespace Microsoft.Devices.Sensors
{
    public class AccelerometerFailedException : Exception
    {
    }

    public class AccelerometerReadingEventArgs : EventArgs
    {
        internal AccelerometerReadingEventArgs(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
    }

    public class Accelerometer
    {
        /// <summary>
        /// The share of gravity that a held arrow key tilts the handset by.
        /// </summary>
        private const double Tilt = 0.5;

        private Timer _timer;

        public event EventHandler<AccelerometerReadingEventArgs> ReadingChanged;

        /// <summary>
        /// Reads the arrow keys fifty times a second, as the handset's sensor reported its readings.
        /// </summary>
        public void Start()
        {
            _timer = new Timer(Read, null, 0, 20);
        }

        private void Read(object state)
        {
            var keyboard = Keyboard.GetState();
            double x = 0, y = 0;
            if (keyboard.IsKeyDown(Keys.Up)) x -= Tilt;
            if (keyboard.IsKeyDown(Keys.Down)) x += Tilt;
            // The desktop screen is not reported as LandscapeLeft, so the game reads the handset as held
            // landscape right (its top to the right): tilting it to the left lowers its bottom, a negative Y.
            if (keyboard.IsKeyDown(Keys.Left)) y -= Tilt;
            if (keyboard.IsKeyDown(Keys.Right)) y += Tilt;
            if (ReadingChanged != null) ReadingChanged(this, new AccelerometerReadingEventArgs(x, y, -1));
        }
    }
}
