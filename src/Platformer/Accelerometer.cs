using Microsoft.Xna.Framework;
using System;

namespace Platformer
{
    public static class Accelerometer
    {
        private static bool isInitialized;
        private static bool isActive;

        //
        // Summary:
        //     Initializes the accelerometer.
        public static void Initialize()
        {
            // A second call throws instead of re-initializing, because the static flag is never
            // reset.
            if (Accelerometer.isInitialized)
            {
                throw new InvalidOperationException("Initialize can only be called once");
            }
            Accelerometer.isInitialized = true;
        }

        //
        // Summary:
        //     Gets the latest data from the accelerometer.
        //
        // Returns:
        //     An AccelerometerState that contains the accelerometer
        //     state for acceleration and IsActive properties.
        public static AccelerometerState GetState()
        {
            // GetState must come after Initialize.
            if (!Accelerometer.isInitialized)
            {
                throw new InvalidOperationException("You must Initialize before you can call GetState");
            }
            // Acceleration is always the zero vector; only the active flag comes from stored
            // state.
            return new AccelerometerState(default(Vector3), Accelerometer.isActive);
        }
    }
}
