/*
 * Defines the update ids, update results and button-swap states passed over IPC, and the
 * event-argument types the UI receives for device, update and swap changes. Device events hand
 * their id to DeviceEventArgs, while the update and swap arguments keep their own values, set once
 * in the constructor and read-only after. Two interfaces let the main window reach a mouse page
 * and custom-gesture updates. Two small helpers parse hex text and turn video markers into
 * seconds.
 */
using System;
using System.Globalization;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using FenleRix.IPC.Message;

namespace FenleRix.IPC.Message
{
    public enum SoftwareUpdateId
    {
        DeviceVideo,
        ReceiverInfo,
        ReceiverUpdate,
        Application,
        Update_Device,
        Update_AppIcons,
        Update_DeviceDefs,
        Update_Conductor
    }

    /// <summary>
    /// Results of a software update; the names are the keys of their texts (UpdateStatus:name).
    /// </summary>
    public enum SoftwareUpdateResult
    {
        Succeeded,
        Incompatible,
        ExtractFail,
        Failed,
        NoInternetConnection,
        InteractiveInstall,
        AllUpToDate,
        Downloading,
        Installing,
        No_Updates,
        One_Download_Required,
        Update_Success
    }

    public enum GlobalButtonSwapState
    {
        GBSS_Normal,
        GBSS_Swapped
    }
}

namespace FenleRix.Util
{
    /// <summary>
    /// This and the next two argument types carry only the device id, which is stored by the
    /// DeviceEventArgs base.
    /// </summary>
    public class ConnectivityStatusChangedEventArgs : DeviceEventArgs
    {
        public ConnectivityStatusChangedEventArgs(uint deviceId) : base(deviceId)
        {
        }
    }

    public class BatteryStatusChangedEventArgs : DeviceEventArgs
    {
        public BatteryStatusChangedEventArgs(uint deviceId) : base(deviceId)
        {
        }
    }

    public class DpiShiftUpdatedEventArgs : DeviceEventArgs
    {
        public DpiShiftUpdatedEventArgs(uint deviceId) : base(deviceId)
        {
        }
    }

    /// <summary>
    /// These two carry no data; the event raised is the whole message.
    /// </summary>
    public class EnumerateDeviceBeginEventArgs : EventArgs
    {
    }

    public class EnumerateDeviceEndEventArgs : EventArgs
    {
    }

    public class SoftwareUpdateResultsEventArgs : EventArgs
    {
        public SoftwareUpdateResultsEventArgs(SoftwareUpdateId swId, uint swIdParameter, SoftwareUpdateResult result, bool automaticCheck)
        {
            SwId = swId;
            SwIdParameter = swIdParameter;
            Result = result;
            AutomaticCheck = automaticCheck;
        }

        public SoftwareUpdateId SwId { get; }
        public uint SwIdParameter { get; }
        public SoftwareUpdateResult Result { get; }
        public bool AutomaticCheck { get; }
    }

    public class ButtonSwapStateEventArgs : EventArgs
    {
        public ButtonSwapStateEventArgs(GlobalButtonSwapState state)
        {
            State = state;
        }

        public GlobalButtonSwapState State { get; }
    }

    /// <summary>
    /// The keystroke or action the user gave a custom gesture button.
    /// </summary>
    public class CustomGestureInfo
    {
        public string Keystroke { get; set; }
    }

    public enum UpdateTypes
    {
        None,
        Software,
        Video,
        All,
        Unknown
    }

    public enum MarkerAdjustmentType
    {
        Begin,
        End
    }

    /// <summary>
    /// A mouse page, as the main window reaches it.
    /// </summary>
    public interface IMouseUI
    {
        void ButtonSwapState(ButtonSwapStateEventArgs e);
        void DpiShiftUpdated(DpiShiftUpdatedEventArgs e);
        void UpdatePointerSpeed(uint devId);
    }

    public interface ICustomGestureUpdates
    {
        void UpdateCustomGestureInfo(int gestureId, CustomGestureInfo info);
    }

    public static class Extensions
    {
        /// <summary>
        /// Drops the button's focus look.
        /// </summary>
        public static void ForceBlur(this ToggleButton button)
        {
            // Clearing focus alone would leave a toggle checked, so it is also unchecked to return
            // the button to its idle state.
            Keyboard.ClearFocus();
            button.IsChecked = false;
        }

        /// <summary>
        /// The hex number ("0x" optional); -1 when the text is none.
        /// </summary>
        public static int TryParseHexStringToInt32(string text)
        {
            // The prefix is matched without regard to case, so "0x1F", "0X1f" and "1F" all give
            // 31. Null passes through unchanged and fails TryParse, as do empty or non-hex text,
            // and each of these returns -1.
            string digits = text != null && text.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? text.Substring(2) : text;
            return int.TryParse(digits, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int value) ? value : -1;
        }
    }

    public static class VideoHelper
    {
        /// <summary>
        /// Seconds of a marker "hh:mm:ss:ff" (frames at the framerate); the end of a marker is
        /// the end of its last frame.
        /// </summary>
        public static double MarkerToDoubleSeconds(string marker, double framerate, MarkerAdjustmentType adjustment)
        {
            string[] parts = marker.Split(':');
            // Each field must be an integer, and there must be at least four of them, or int.Parse
            // or the indexing throws. For example, "00:01:02:15" at 30 fps gives 60 + 2 + 15/30 =
            // 62.5 seconds.
            double seconds = int.Parse(parts[0]) * 3600 + int.Parse(parts[1]) * 60 + int.Parse(parts[2]) + int.Parse(parts[3]) / framerate;
            // End adds one frame's length, so the same marker at 30 fps ends at about 62.533
            // seconds and the last frame is included.
            return adjustment == MarkerAdjustmentType.End ? seconds + 1 / framerate : seconds;
        }
    }
}
