/*
 * Two interfaces let the main window and each device page call each other. IDeviceUI.CoreWindow
 * hands a page its ICoreUI, and the window drives a page through model updates, entering and
 * leaving the view, modal replies and device events. The enums and event args carry the choices
 * these calls pass.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenleRix.Models;
using FenleRix.Models.Device;

namespace FenleRix.Util
{
    /// <summary>
    /// The main window, as the device pages reach it.
    /// </summary>
    public interface ICoreUI
    {
        /// <summary>
        /// Actual exposes the concrete WPF element behind the interface, for code that needs it as
        /// a window or control.
        /// </summary>
        MainWindow Actual { get; }
        CoreModel CoreModel { get; }
        void MainWindow_ShowOnboarding(OnboardingTutorials tutorial, uint deviceId, uint extendedId, object context = null);
        void HideDeviceView();
        /// <summary>
        /// A page reports its finished load to the window by device id.
        /// </summary>
        void DeviceFullLoadComplete(uint deviceId);
        void ShowModal(ModalTypes type, string message);
        void ShowDeviceListView();
        void ShowAddDeviceModal();
        void DisableAreas();
        void EnableAreas();
    }

    /// <summary>
    /// A device page, as the main window reaches it.
    /// </summary>
    public interface IDeviceUI
    {
        uint DeviceId { get; }
        UserControl Actual { get; }
        ICoreUI CoreWindow { get; }
        DeviceViewModel DeviceModel { get; }
        bool IsFullLoadComplete { get; }
        /// <summary>
        /// Building a DeviceViewModel reads settings files, so the page is handed one that is
        /// already built.
        /// </summary>
        void SetDeviceModel(DeviceViewModel model);
        void SetVideoInfo(Models.Device.VideoInfo.VideoInfo videoInfo);
        void AddedToView(bool fromDevSel);
        void RemovedFromView();
        void FadeAway();
        void EnableAreas();
        void DisableAreas();
        void ShowModal(ModalTypes type, string message);
        /// <summary>
        /// Takes the modal type and the pressed button from the enums below, so one method handles
        /// every kind of modal.
        /// </summary>
        void ReturnFromModal(ModalTypes type, ButtonTypes button);
        void RestoreDefaults();
        /// <summary>
        /// Takes a virtual-key code and the four modifier states as separate flags.
        /// </summary>
        void ExternalKeyFeeder(int vkCode, bool shift, bool control, bool alt, bool win);
        KeyEventArgs ExternalKeyDown(KeyEventArgs e);
        void ManualUpdateStarted();
        void YourDevicesButton_Click(object sender, RoutedEventArgs e);
        void AddDevice_Click(object sender, RoutedEventArgs e);
        void StopVideo();
        void UpdateVideoPlayback();
        void ConnectivityChanged(ConnectivityStatusChangedEventArgs e);
        void BatteryChanged(BatteryStatusChangedEventArgs e);
        void FirmwareChanged(FirmwareVersionChangedEventArgs e);
        /// <summary>
        /// The arrival, departure and firmware arguments carry the device id, and the firmware one
        /// also carries the new version string.
        /// </summary>
        void DeviceArrived(DeviceArrivedEventArgs e);
        void DeviceDeparted(DeviceDepartedEventArgs e);
        void EnumerateDeviceBegin(EnumerateDeviceBeginEventArgs e);
        void EnumerateDeviceEnd(EnumerateDeviceEndEventArgs e);
        void SoftwareUpdates(SoftwareUpdateResultsEventArgs e);
        void OptionChanged();
        void TaskSelectKilled();
        void ShortcutKeyUpdated();
    }

    public enum OnboardingTutorials
    {
        Duolink,
        Plugin_FnEqualsG
    }

    /// <summary>
    /// The states of a plugin's installation the pages react to.
    /// </summary>
    public enum PluginOnboardingInstallerStates
    {
        OnboardApplicationScanning,
        ReadyForPluginApplicationScanning,
        Downloaded,
        Scanning,
        CrownApplicationInstalled,
        PluginInstallWaitingForElevating
    }

    /// <summary>
    /// Immutable: both values are set once in the constructor and exposed get-only.
    /// </summary>
    public class PluginInstalationStateEventArgs : EventArgs
    {
        public PluginInstalationStateEventArgs(PluginOnboardingInstallerStates state, string pluginGuid)
        {
            State = state;
            PluginGuid = pluginGuid;
        }

        public PluginOnboardingInstallerStates State { get; }
        public string PluginGuid { get; }
    }

    public enum ModalTypes
    {
        Dual,
        SingleNegative,
        SinglePositive,
        Relaunch,
        GenericDownload,
        Message,
        EnumedChoice
    }

    public enum ButtonTypes
    {
        Confirm,
        Primary
    }
}
