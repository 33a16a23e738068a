using System;

namespace FenleRix.Util
{
    public class DeviceArrivedEventArgs : EventArgs
    {
        public DeviceArrivedEventArgs(uint deviceId)
        {
            DeviceId = deviceId;
        }

        public uint DeviceId { get; }
    }

    public class DeviceDepartedEventArgs : EventArgs
    {
        public DeviceDepartedEventArgs(uint deviceId)
        {
            DeviceId = deviceId;
        }

        public uint DeviceId { get; }
    }

    public class FirmwareVersionChangedEventArgs : EventArgs
    {
        public FirmwareVersionChangedEventArgs(uint deviceId, string version)
        {
            DeviceId = deviceId;
            Version = version;
        }

        public uint DeviceId { get; }
        public string Version { get; }
    }

    /// <summary>
    /// The host data or the connection of a unit of a device changed.
    /// </summary>
    public class DeviceHostEventArgs : EventArgs
    {
        public DeviceHostEventArgs(uint deviceId, uint unitId, bool isActive)
        {
            DeviceId = deviceId;
            UnitId = unitId;
            IsActive = isActive;
        }

        public uint DeviceId { get; }
        public uint UnitId { get; }
        public bool IsActive { get; }
    }
}
