// Stands in for the phone's Microsoft.Phone.Info.DeviceStatus, which the game reads for analytics: here it
// describes the machine the game runs on.
namespace Microsoft.Phone.Info
{
    using System;
    using System.Runtime.InteropServices;

    public static class DeviceStatus
    {
        public static string DeviceManufacturer
        {
            get { return RuntimeInformation.OSDescription; }
        }

        public static string DeviceName
        {
            get { return Environment.MachineName; }
        }

        public static string DeviceFirmwareVersion
        {
            get { return Environment.OSVersion.VersionString; }
        }

        public static string DeviceHardwareVersion
        {
            get { return RuntimeInformation.ProcessArchitecture.ToString(); }
        }

        public static long DeviceTotalMemory
        {
            get { return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes; }
        }
    }
}
