// Stands in for the phone's Microsoft.Devices.Sensors.Accelerometer, the tilt that steers the chicken.
// Here the keyboard tilts the phone: Left/Right arrows give a reading of -0.5 / +0.5 g on X (about 30 degrees),
// lying flat otherwise. A test sets TestReading to take the keyboard's place.
namespace Microsoft.Devices.Sensors
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Input;

    public static class Accelerometer
    {
        public static Vector3? TestReading { get; set; }

        public static Vector3 CurrentReading
        {
            get
            {
                if (TestReading.HasValue)
                {
                    return TestReading.Value;
                }

                KeyboardState keys = Keyboard.GetState();
                float x = 0f;
                if (keys.IsKeyDown(Keys.Left))
                {
                    x -= 0.5f;
                }
                if (keys.IsKeyDown(Keys.Right))
                {
                    x += 0.5f;
                }
                return new Vector3(x, 0f, -1f);
            }
        }
    }
}
