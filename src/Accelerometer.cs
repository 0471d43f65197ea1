using Microsoft.Xna.Framework;

using Android.Hardware;

namespace OCD
{
    /// <summary>
    /// A static encapsulation of the accelerometer, so the game can read it the same way as the
    /// other input states.
    /// </summary>
    public static class Accelerometer
    {
        // Readings are only taken once the sensor has been started.
        private static bool isInitialized = false;

        /// <summary>
        /// Starts reading the sensor.
        /// </summary>
        public static void Initialize()
        {
            isInitialized = true;
        }

        /// <summary>
        /// Gets the current acceleration. Without a reading (no sensor, or not started) the state
        /// is inactive and the acceleration zero, so tilt control reads no tilt.
        /// </summary>
        public static AccelerometerState GetState()
        {
            Vector3? reading = isInitialized ? AccelerometerSensor.Reading : null;
            return new AccelerometerState(reading ?? Vector3.Zero, reading.HasValue);
        }
    }
}
