// Plain stand-in for Microsoft.Phone.Info: the device figures are the real ones of this process
// and machine, as boxed longs.
using System;
using System.Diagnostics;

namespace Microsoft.Phone.Info
{
    public static class DeviceExtendedProperties
    {
        public static object GetValue(string propertyName)
        {
            switch (propertyName)
            {
                case "DeviceTotalMemory":
                    return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
                case "ApplicationCurrentMemoryUsage":
                    return Process.GetCurrentProcess().WorkingSet64;
                case "ApplicationPeakMemoryUsage":
                    return Process.GetCurrentProcess().PeakWorkingSet64;
                default:
                    throw new ArgumentOutOfRangeException("propertyName", propertyName, "unknown device property");
            }
        }
    }
}
