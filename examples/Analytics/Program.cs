// Example: the analytics library's calls (GarvoNor), and what they give back.
using System;
using GarvoNor;
using GarvoNor.AnalyticsMessages;

class Program
{
    static void Main()
    {
        UIToAnalytics.Open("FenleRixUI");
        UIToAnalytics.OptInOut(true);
        UIToAnalytics.AddEvent("Device", "Arrived", "", "", "", "", new BasicDeviceInfo(0x4032, 0));
        UIToAnalytics.Exit();
        Console.WriteLine("helper started: " + UIToAnalytics.Instance._processRunning);
    }
}
