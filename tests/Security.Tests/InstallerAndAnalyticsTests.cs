/*
 * Runs the installer and analytics programs under mono and checks what they print and what they
 * leave in the current user's registry. It also checks how AnalyticsMessageBase validates its
 * fields and serializes its extra data. Mono.Run is shared by every test class in this namespace,
 * and the installer tests read values back under one registry key after each run.
 */
using System;
using System.Diagnostics;
using System.IO;
using GarvoNor;
using GarvoNor.AnalyticsMessages;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Security.Tests
{
    static class Mono
    {
        /// <summary>
        /// Starts the named program from the test output folder under mono and returns everything
        /// it wrote to standard output. The arguments are joined by spaces and only the program
        /// path is quoted. Output is read to the end before WaitForExit, so a full output pipe
        /// cannot stall the child.
        /// </summary>
        public static string Run(string program, params string[] args)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, program);
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args))
            { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = Process.Start(start))
            {
                var output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }

    public class InstallerTests
    {
        const string AnalyticsKey = @"SOFTWARE\Calbelia\FenleRix\Analytics";

        /// <summary>
        /// Opens the analytics key under the current user for reading and returns the raw value.
        /// Only a value stored as text compares equal to the "0" and "1" strings the tests expect.
        /// </summary>
        static object Read(string name)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(AnalyticsKey))
                return key.GetValue(name);
        }

        [Fact]
        public void SilentInstallWritesAnalyticsChoiceThenSignals()
        {
            Assert.Contains("finished assiging reg keys, install will continue", Mono.Run("LDeviceInstallerNoUI.exe", "/Analytics=false"));
            Assert.Equal("0", Read("Enabled"));
            Assert.Equal("1", Read("HideAnalytics"));
        }

        [Theory]
        [InlineData("1", "/quiet", "/Analytics=FaLsE")]
        [InlineData("0", "/Analytics=true")]
        [InlineData("0")]
        public void HideAnalyticsFollowsAnyArgumentContainingFalse(string expected, params string[] args)
        {
            Mono.Run("LDeviceInstallerNoUI.exe", args);
            Assert.Equal("0", Read("Enabled"));
            Assert.Equal(expected, Read("HideAnalytics"));
        }
    }

    public class AnalyticsTests
    {
        [Fact]
        public void CallsOfARunCompleteWithoutTheHelper()
        {
            var output = Mono.Run("Analytics.exe");
            // No laclient beside the program: the event is dropped and no helper runs.
            Assert.Contains("helper started: False", output);
        }

        [Theory]
        [InlineData(null, "0", "c", "n")]
        [InlineData("a", null, "c", "n")]
        [InlineData("a", "0", null, "n")]
        [InlineData("a", "0", "c", null)]
        public void RequiredFieldsAreChecked(string app, string major, string evcat, string evname)
        {
            // Each row leaves one of the application, major, category or name arguments null. The
            // fourth argument is null in every call in this file, including the calls that
            // construct without throwing.
            Assert.Throws<ArgumentException>(() => new AnalyticsMessageBase(app, major, "0", null, evcat, evname));
        }

        [Fact]
        public void ExtraIsEmptyTextOrJson()
        {
            Assert.Equal("", new AnalyticsMessageBase("a", "1", "2", null, "c", "n").evextra);
            Assert.Equal("plain", new AnalyticsMessageBase("a", "1", "2", null, "c", "n", _evextra: "plain").evextra);
            var line = JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(
                new AnalyticsMessageBase("a", "1", "2", null, "c", "n", _evextra: new BasicDeviceInfo(1234, 7))));
            // 1234 is 0x4d2, so device_id is written as lower-case hex with no prefix while ext_id
            // keeps decimal 7. The object ends up in evextra as a JSON string, not as a nested
            // object.
            Assert.Equal("{\"device_id\":\"4d2\",\"ext_id\":\"7\"}", (string)line["evextra"]);
            // With the fourth argument null, the serialized message still carries a build
            // property, holding JSON null rather than being left out.
            Assert.Equal(JTokenType.Null, line["build"].Type);
        }
    }
}
