using System;

namespace FenleRix.Util
{
    /// <summary>
    /// Something happened to a device.
    /// </summary>
    public class DeviceEventArgs : EventArgs
    {
        public DeviceEventArgs(uint deviceId)
        {
            DeviceId = deviceId;
        }

        public uint DeviceId { get; }
    }

    public class DeviceArrivedEventArgs : DeviceEventArgs
    {
        public DeviceArrivedEventArgs(uint deviceId) : base(deviceId)
        {
        }
    }

    public class DeviceDepartedEventArgs : DeviceEventArgs
    {
        public DeviceDepartedEventArgs(uint deviceId) : base(deviceId)
        {
        }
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
    /// The manager's reply to a request about a device's state: the feature and its value.
    /// </summary>
    public class DeviceStateEventArgs : DeviceEventArgs
    {
        public DeviceStateEventArgs(FenleRix.IPC.Types.DeviceUIMessages request, uint deviceId, ushort featureId, int value) : base(deviceId)
        {
            Request = request;
            FeatureId = featureId;
            Value = value;
        }

        public FenleRix.IPC.Types.DeviceUIMessages Request { get; }
        public ushort FeatureId { get; }
        public int Value { get; }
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
