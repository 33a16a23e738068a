using System;
using System.Windows.Controls;
using FenleRix.Models;
using FenleRix.Models.Device;

namespace FenleRix.Util
{
    /// <summary>
    /// The main window, as the device pages reach it.
    /// </summary>
    public interface ICoreUI
    {
        MainWindow Actual { get; }
        CoreModel CoreModel { get; }
        void MainWindow_ShowOnboarding(OnboardingTutorials tutorial, uint deviceId, uint extendedId, object context = null);
        void HideDeviceView();
        void DeviceFullLoadComplete(uint deviceId);
        void ShowModal(ModalTypes type, string message);
        void ShowDeviceListView();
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
        void SetDeviceModel(DeviceViewModel model);
        void AddedToView(bool fromDevSel);
        void RemovedFromView();
        void FadeAway();
        void RestoreDefaults();
        void DeviceArrived(DeviceArrivedEventArgs e);
        void OptionChanged();
        void TaskSelectKilled();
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
