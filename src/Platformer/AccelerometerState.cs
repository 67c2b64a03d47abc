using Microsoft.Xna.Framework;

namespace Platformer
{
    /// <summary>
    /// Immutable snapshot of accelerometer input. The setters are private, so values come only from
    /// the constructor. A default instance has IsActive false, so its Acceleration is not to be
    /// read.
    /// </summary>
    public struct AccelerometerState
    {
        //
        // Summary:
        //     Gets the acceleration data from the accelerometer sensor. These values describe
        //     acceleration in the three-dimensional space.
        public Vector3 Acceleration { get; private set; }
        //
        // Summary:
        //     The most recent state of the accelerometer; this will be true if the accelerometer
        //     is active and gathering input. Accelerometer state data is valid ONLY if IsActive
        //     is true.
        public bool IsActive { get; private set; }

        //
        // Summary:
        //     Initializes the state of an accelerometer.
        //
        // Parameters:
        //   acceleration:
        //     Initial value for the AccelerometerState.Acceleration
        //     property.
        //
        //   isActive:
        //     Initial value for the AccelerometerState.IsActive
        //     property.
        public AccelerometerState(Vector3 acceleration, bool isActive)
            : this()
        {
            // The this() call above sets all fields to their defaults, which lets a struct
            // constructor assign its auto-properties through their setters.
            this.Acceleration = acceleration;
            this.IsActive = isActive;
        }

        //
        // Summary:
        //     Gets a string representation of the current state.
        //
        // Returns:
        //     The string representation of the current state.
        public override string ToString()
        {
            return string.Format("Acceleration: {0}, IsActive: {1}", this.Acceleration, this.IsActive);
        }
    }
}
