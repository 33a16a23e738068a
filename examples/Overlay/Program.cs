// Example: what the overlay process does with BrivoRa: fills the dial and notification overlay
// models and tells the device manager that the user picked another tool option.
// DPIOverlayUI needs WPF at run time and is left out here.
using System;
using System.Threading;
using BrivoRa;

class Program
{
    static void Main()
    {
        var dial = new OverlayUI { OptionName = "fontSize", OptionTranslationString = "font size", OptionValue = "12", RotateLeftTranslation = "smaller", RotateRightTranslation = "larger" };
        Console.WriteLine($"dial overlay: {dial.OptionTranslationString} = {dial.OptionValue} ({dial.RotateLeftTranslation} / {dial.RotateRightTranslation}), {dial.OptionWidth}x{dial.OptionHeight}");
        var notification = new NotificationOverlayUI { Text = "fn lock on" };
        Console.WriteLine($"notification overlay: {notification.Text}, {notification.OptionWidth}x{notification.OptionHeight}");

        PostToMgr.SendToolOptionChanged(LanbeTro.Helpers.PluginHelper.WORD_PLUGIN_GUID, "changetoolvalue", new TaskOption { CurrentTool = "text", CurrentToolOption = "fontSize" });
        Console.WriteLine("tool option change queued for the device manager");
        // The overlay process runs on; the pipe thread writes in the background.
        Thread.Sleep(2000);
    }
}
