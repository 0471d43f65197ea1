// Stands in for the device's accelerometer (Android's sensor service): this machine has none, so a test may set a reading.
using Microsoft.Xna.Framework;

namespace Android.Hardware
{
    public static class AccelerometerSensor
    {
        /// <summary>
        /// The acceleration in g along the device's axes; null while the sensor gives no reading.
        /// </summary>
        public static Vector3? Reading { get; set; }
    }
}
