// Stands in for the phone's Microsoft.Devices: which kind of device the game runs on, and the vibration motor.
// This is not a phone, so the device counts as an emulator and the vibration motor does nothing.
namespace Microsoft.Devices
{
    using System;

    public enum DeviceType
    {
        Device,
        Emulator
    }

    public static class Environment
    {
        public static DeviceType DeviceType
        {
            // Always Emulator, unlike a phone, where this reports Device.
            get { return DeviceType.Emulator; }
        }
    }

    public class VibrateController
    {
        public static VibrateController Default { get; } = new VibrateController();

        public void Start(TimeSpan duration)
        {
        }

        public void Stop()
        {
        }
    }
}
