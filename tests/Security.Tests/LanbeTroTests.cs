/*
 * Exercises the LanbeTro helper classes directly: hex parsing of control ids, JSON round trips of
 * plugin files, policy and preference switches in the registry, localized dialog strings with
 * fallback, plugin installer levels and support checks, and SHA-256 hashing. The registry tests
 * write real values under the FenleRix path. Policies go in the local machine hive and preferences
 * in the current user hive. Only the policy test removes a value it set, in a finally block. The
 * example program is run through Mono.Run like the other test programs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanbeTro.Helpers;
using LanbeTro.LipLogin;
using LanbeTro.Models;
using Microsoft.Win32;
using Xunit;

namespace Security.Tests
{
    public class LanbeTroTests
    {
        const string FenleRixKey = @"SOFTWARE\Calbelia\FenleRix";

        [Fact]
        public void ExampleUsesTheHelpersAsTheProgramDoes()
        {
            var output = Mono.Run("LanbeTro.Example.exe");
            Assert.Contains("plugin supported by 2b030: True", output);
            // The example prints 0x00c3 as 195, so it parses hex control ids the same way
            // HexControlIds checks.
            Assert.Contains("control 0x00c3 = 195 starts with task fontsize", output);
        }

        [Theory]
        [InlineData("0x00c3", 0xc3u)]
        [InlineData("1b04", 0x1b04u)]
        [InlineData(null, 0u)]
        [InlineData("", 0u)]
        [InlineData("NULL", 0u)]
        public void HexControlIds(string text, uint expected)
        {
            // Ids are accepted with or without a 0x prefix. Null, empty and the text NULL all give
            // 0 rather than throwing.
            Assert.Equal(expected, NumberHelper.ConvertHexStringToUint(text));
        }

        [Fact]
        public void PluginFilesRoundTripAndReportErrors()
        {
            // A fresh folder named by a new GUID keeps files from earlier runs out of the round
            // trip.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            var tools = new PluginToolsManifest { IsThirdparty = true, GUID = "g", PluginTasks = new List<PluginTask> { new PluginTask { Name = "zoom" } } };
            Assert.True(PluginToolsManifest.ToJsonFile(tools, Path.Combine(folder, "tools.json")));
            var read = PluginToolsManifest.FromJsonFile(Path.Combine(folder, "tools.json"));
            Assert.True(read.IsThirdparty);
            Assert.Equal("zoom", read.PluginTasks[0].Name);
            // The output is compact, with PluginTasks under the JSON name tasks and each task's
            // Name under name.
            Assert.Contains("\"tasks\":[{\"name\":\"zoom\"}]", PluginToolsManifest.ToJson(read));

            var info = new PluginInfoFile { GUID = "g", Info = new PluginInfo { WinName = "WINWORD.EXE" } };
            Assert.True(PluginInfoFile.ToJsonFile(info, Path.Combine(folder, "info.json")));
            Assert.Equal("WINWORD.EXE", PluginInfoFile.FromJsonFile(Path.Combine(folder, "info.json")).Info.WinName);

            // The missing subfolder is never created, so both writers are expected to report
            // failure by returning false instead of throwing. The reader of an absent file throws
            // an IOException or a subclass.
            Assert.False(PluginInfoFile.ToJsonFile(info, Path.Combine(folder, "missing", "info.json")));
            Assert.False(PluginToolsManifest.ToJsonFile(tools, Path.Combine(folder, "missing", "tools.json")));
            Assert.ThrowsAny<IOException>(() => PluginToolsManifest.FromJsonFile(Path.Combine(folder, "none.json")));
        }

        [Fact]
        public void PolicySwitchesReadTheMachineKey()
        {
            // The 64-bit view is opened explicitly so the policy values land in the same place
            // whatever the bitness of the test process. Creating a key in the local machine hive
            // needs write access to it.
            using (var machine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            using (var b2b = machine.CreateSubKey(FenleRixKey + @"\B2B"))
            {
                b2b.SetValue("DisableFlow", 1, RegistryValueKind.DWord);
                b2b.SetValue("DisableSSO", 0, RegistryValueKind.DWord);
                // Covers three cases: DWORD 1 means disabled, 0 means enabled, and an absent value
                // also means enabled. The deletion here raises no error if the value is already
                // gone.
                b2b.DeleteValue("DisableUpdate", false);
                try
                {
                    Assert.True(B2BHelper.IsFlowDisabled());
                    Assert.False(B2BHelper.IsSSODisabled());
                    Assert.False(B2BHelper.IsUpdateDisabled());
                }
                finally
                {
                    // Only the value set to 1 is removed, so later runs are not left with flow
                    // disabled.
                    b2b.DeleteValue("DisableFlow");
                }
            }
        }

        [Fact]
        public void LoginPromptFlagDefaultsToOffAndIsKept()
        {
            using (var key = Registry.CurrentUser.CreateSubKey(FenleRixKey))
                key.DeleteValue("ShowLoginRequestDialog", false);
            Assert.False(LoginHelper.ShowLoginRequest);
            // Reading the property while the value is absent is expected to write 0 back, so the
            // value exists afterwards as an integer.
            Assert.Equal(0, Registry.GetValue(@"HKEY_CURRENT_USER\" + FenleRixKey, "ShowLoginRequestDialog", null));
            LoginHelper.ShowLoginRequest = true;
            Assert.True(LoginHelper.ShowLoginRequest);
        }

        [Fact]
        public void PluginTutorialIsSeenOnceRecorded()
        {
            // A random id from 0x100000 up to but not including 0x7fffffff makes it unlikely that
            // the registry already records this device from an earlier run.
            uint deviceId = (uint)new Random().Next(0x100000, 0x7fffffff);
            Assert.False(RegistryHelper.HasSeenPluginTutorial(deviceId));
            // Passing false still reports the tutorial as unseen, and only the call with true
            // records it. The check of deviceId + 1 shows the record is kept per device id.
            Assert.False(RegistryHelper.HasSeenPluginTutorial(deviceId, false));
            RegistryHelper.HasSeenPluginTutorial(deviceId, true);
            Assert.True(RegistryHelper.HasSeenPluginTutorial(deviceId));
            Assert.False(RegistryHelper.HasSeenPluginTutorial(deviceId + 1));
        }

        [Fact]
        public void ConfigDialogStringsFallBackToEnglish()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "{\"ForceShowDialogAgain\":true,\"strings\":{" +
                "\"default\":{\"en\":{\"title\":\"Hello\",\"body\":\"Text\"},\"fr\":{\"title\":\"Bonjour\"},\"pt-BR\":{\"title\":\"Ola\"}}," +
                "\"6b350\":{\"en\":{\"title\":\"Dial\"}}}}");
            // The helper reads its strings from whatever file this static path names, so the test
            // points it at its own file before any lookup.
            ConfigDialogConstants.LocalizationFilePath = file;

            // Device 0x4032 has no section, so these lookups use default. fr-CA has no entry and
            // falls back to its language, fr. fr-FR finds fr, but fr has no body, so body comes
            // from en. pt-BR matches exactly. pt-PT finds neither pt-PT nor pt and gets en.
            Assert.Equal("Bonjour", ConfigDialogHelper.GetString("title", "fr-CA", 0x4032));
            Assert.Equal("Text", ConfigDialogHelper.GetString("body", "fr-FR", 0x4032));
            Assert.Equal("Ola", ConfigDialogHelper.GetString("title", "pt-BR", 0x4032));
            Assert.Equal("Hello", ConfigDialogHelper.GetString("title", "pt-PT", 0x4032));
            // Device 0x6b350 is looked up by its lower-case hex text 6b350, and its own section
            // wins over default. That section has only en, so fr falls back to Dial rather than to
            // the default Bonjour.
            Assert.Equal("Dial", ConfigDialogHelper.GetString("title", "fr", 0x6b350));
            // A key found in no language gives the empty string, not null.
            Assert.Equal("", ConfigDialogHelper.GetString("none", "en", 0x4032));
            Assert.True(ConfigDialogConstants.ForceShowDialogAgain);
        }

        [Fact]
        public void InstallerLevelOfPlugins()
        {
            Assert.Equal(PluginInstallerLevel.NON_ADMIN, PluginHelper.GetInstallerUtilityLevel(PluginHelper.EXCEL_PLUGIN_GUID));
            Assert.Equal(PluginInstallerLevel.NONE, PluginHelper.GetInstallerUtilityLevel(PluginHelper.CHROME_PLUGIN_GUID));
            Assert.Equal(PluginInstallerLevel.NONE, PluginHelper.GetInstallerUtilityLevel(" "));
            // Every id on the admin list must map to ADMIN.
            foreach (var guid in PluginHelper.RequireAdminInstallerList)
                Assert.Equal(PluginInstallerLevel.ADMIN, PluginHelper.GetInstallerUtilityLevel(guid));
        }

        [Fact]
        public void PluginIsSupportedOnlyWithDefaultsAndTools()
        {
            var device = new PluginDevice { Tools = new PluginToolsManifest() };
            var plugins = new Dictionary<string, PluginModel> { ["g"] = new PluginModel { Devices = new Dictionary<uint, PluginDevice> { [1] = device } } };
            // Tools alone are not enough: a device supports the plugin only once it has both Tools
            // and Defaults.
            Assert.False(PluginHelper.IsPluginSupportedByDevice(plugins, "g", 1));
            device.Defaults = new PluginDefaultFile();
            Assert.True(PluginHelper.IsPluginSupportedByDevice(plugins, "g", 1));
            Assert.False(PluginHelper.IsPluginSupportedByDevice(plugins, "g", 2));
            Assert.False(PluginHelper.IsPluginSupportedByDevice(plugins, "other", 1));
            // A null plugin dictionary gives false rather than an exception.
            Assert.False(PluginHelper.ContainsDevice(null, "g", 1));
        }

        [Fact]
        public void Sha256IsLowerCaseHex()
        {
            // The digest comes back as 64 lower-case hex digits.
            Assert.Equal("2cf24dba5fb0a30e26e83b2ac5b9e29e1b161e5c1fa7425e73043362938b9824", CryptographyHelper.GetSHA256Hash("hello"));
        }
    }
}
