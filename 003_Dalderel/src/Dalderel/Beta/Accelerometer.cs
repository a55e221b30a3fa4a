/*
 * Exposes the accelerometer as a polled state. Initialize subscribes to the sensor's
 * ReadingChanged event and starts the sensor. The handler stores each reading in a shared field
 * under a lock. GetState copies that field out under the same lock and pairs it with whether the
 * sensor started.
 */
using System;
using Microsoft.Devices.Sensors;
using Microsoft.Xna.Framework;

namespace Dalderel.Beta
{
    public static class XAccelerometer
    {
        static readonly Accelerometer accelerometer = new Accelerometer();
        /// <summary>
        /// Guards _nextValue, which the sensor handler writes while GetState reads it; a Vector3 is
        /// three floats, so an unguarded copy could mix two readings.
        /// </summary>
        static readonly object ThreadLock = new object();

        static bool _isInitialized;

        // Data from the accelerometer is copied into _nextValue when it is available.
        static Vector3 _nextValue;

        static bool _isActive;

        public static void Initialize()
        {
            if (_isInitialized)
                throw new InvalidOperationException("Initialize can only be called once");

            try
            {
                accelerometer.ReadingChanged += SensorReadingChanged;
                accelerometer.Start();

                _isActive = true;
            }
            catch (AccelerometerFailedException)
            {
                // If Start fails, the class is still marked initialized. A second Initialize call
                // still throws, and GetState reports zero acceleration with IsActive false from
                // then on.
                _isActive = false;
            }

            _isInitialized = true;
        }

        static void SensorReadingChanged(object sender, AccelerometerReadingEventArgs e)
        {
            lock (ThreadLock)
                _nextValue = new Vector3((float)e.X, (float)e.Y, (float)e.Z);
        }

        public static AccelerometerState GetState()
        {
            Vector3 acceleration = new Vector3();

            if (_isActive)
            {
                lock (ThreadLock)
                    acceleration = _nextValue;
            }
            return new AccelerometerState(acceleration, _isActive);
        }
    }

    public struct AccelerometerState
    {
        public AccelerometerState(Vector3 acceleration, bool isActive)
            : this()
        {
            Acceleration = acceleration;
            IsActive = isActive;
        }

        public Vector3 Acceleration { get; private set; }

        public bool IsActive { get; private set; }

        public override string ToString()
        {
            return string.Format("Acceleration: {0}, IsActive: {1}", Acceleration, IsActive);
        }
    }
}
