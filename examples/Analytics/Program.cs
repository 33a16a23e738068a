// Example: the analytics calls the main program makes over a run (GarvoNor).
using System;
using GarvoNor;
using GarvoNor.AnalyticsMessages;
using Newtonsoft.Json;

class Program
{
    static void Main()
    {
        UIToAnalytics.Open("FenleRixUI");
        UIToAnalytics.OptInOut(true);
        var device = new BasicDeviceInfo(0x4032, 0);
        UIToAnalytics.AddEvent("Device", "Arrived", "", "", "", "", device);
        Console.WriteLine("event line: " + JsonConvert.SerializeObject(
            new AnalyticsMessageBase("FenleRixUI", "0", "0", "0", "device", "arrived", _evextra: device)));
        UIToAnalytics.Exit();
        Console.WriteLine("helper started: " + UIToAnalytics.Instance._processRunning);
    }
}
