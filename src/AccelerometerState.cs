/*
 * Immutable snapshot pairing an acceleration vector with an active flag, plus a readable string
 * form of both.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;

namespace OCD
{
    /// <summary>
    /// Struct which represents the state of the accelerometer.
    /// </summary>
    public struct AccelerometerState
    {
        // Constructors
        public AccelerometerState(Vector3 acceleration, bool isActive)
            : this()
        {
            // The chained this() call zero-fills the struct first, which lets the auto-property
            // setters be assigned here.
            Acceleration = acceleration;
            IsActive = isActive;
        }

        // Properties

        public Vector3 Acceleration { get; private set; }
        public bool IsActive { get; private set; }

        // Methods

        public override string ToString()
        {
            return string.Format("Acceleration: {0}, IsActive: {1}", Acceleration, IsActive);
        }
    }
}
