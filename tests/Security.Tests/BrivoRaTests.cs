/*
 * Checks the BrivoRa side of the manager pipe. Messages sent before the pipe exists must be held
 * and then delivered in send order once ManagerPipe starts. The message classes must serialize to
 * the snake_case field names and numeric ids the manager reads. The overlay models must fill in
 * default sizes, title-case their headings and raise change notifications for dependent
 * properties.
 */
using System.ComponentModel;
using BrivoRa;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, so this class and
    /// FenleRixCoreTests never read ManagerPipe at the same time.
    /// </summary>
    [Collection("ManagerPipe")]
    public class BrivoRaTests
    {
        [Fact]
        public void MessagesAreQueuedUntilTheManagerPipeExistsAndArriveInOrder()
        {
            // Both sends come before ManagerPipe.Start, so they can only arrive if they were
            // queued, and the two Next calls in turn prove first-in-first-out delivery.
            PostToMgr.SendMessage("{\"id\":2006}");
            PostToMgr.SendToolOptionChanged("guid", "changetoolvalue", new TaskOption { CurrentTool = "text", CurrentToolOption = "fontSize" });
            ManagerPipe.Start();
            Assert.Equal("{\"id\":2006}", ManagerPipe.Next());
            // The tool-option message puts "id" last, writes its TaskOption properties as
            // current_tool and current_tool_option, and carries id 2005.
            Assert.Equal("{\"active_plugin_guid\":\"guid\",\"task_id\":\"changetoolvalue\",\"task_options\":{\"current_tool\":\"text\",\"current_tool_option\":\"fontSize\"},\"id\":2005}", ManagerPipe.Next());
        }

        [Fact]
        public void MessageFormats()
        {
            // Each id comes from the CrownPipeMessages value, so these strings pin those values:
            // unregister 2002, deactivate 2007 and notification 2013.
            Assert.Equal("{\"plugin_guid\":\"g\",\"id\":2002}", JsonConvert.SerializeObject(new PluginUnregisterMessage { Id = (uint)CrownPipeMessages.LDEVICEMGR_PLUGIN_UNREGISTER, PluginGuid = "g" }));
            Assert.Equal("{\"active_plugin_guid\":\"g\",\"id\":2007}", JsonConvert.SerializeObject(new PluginDeactivateMessage { Id = (uint)CrownPipeMessages.LDEVICEMGR_PLUGIN_DEACTIVATE, PluginGuid = "g" }));
            // Unset fields still go out with their defaults, and the enum FN_LOCK is written as
            // its number 5, not its name.
            Assert.Equal("{\"notification_event\":5,\"param\":0,\"duration\":0,\"foster_mini\":false,\"id\":2013}",
                JsonConvert.SerializeObject(new NotificationEventMessage { Id = (uint)CrownPipeMessages.LDEVICEMGR_NOTIFICATION_EVENT, Event = NotificationEventTypes.FN_LOCK }));
            // JObject lets single fields be checked: min_value must be absent, while TaskOptions
            // is present as a JSON null, and DeviceEvent keeps its C# name with CROWN_ROTATE as 4.
            var dpi = JObject.FromObject(new DPIEventMessage { Id = (uint)CrownPipeMessages.LDEVICEMGR_UPDATE_DPI_OVERLAY, Value = 800, MaxValue = 4000, DeviceEvent = CrownEventTypes.CROWN_ROTATE });
            Assert.Null(dpi["min_value"]);
            Assert.Equal(4000, (int)dpi["max_value"]);
            Assert.Equal(4, (int)dpi["DeviceEvent"]);
            Assert.Equal(JTokenType.Null, dpi["TaskOptions"].Type);
            Assert.Equal(2012, (int)dpi["id"]);
            // Reading back works by number as well: crown_event 6 becomes CROWN_RELEASE.
            Assert.Equal(CrownEventTypes.CROWN_RELEASE, JsonConvert.DeserializeObject<CrownEventMessage>("{\"crown_event\":6,\"task_id\":\"t\",\"id\":2003}").CrownEvent);
        }

        [Fact]
        public void OverlayModelsFallBack()
        {
            // OverlayUI defaults to 160 by 112, and a width set to 0 reads back as 160.
            // OptionTranslationString is title-cased, while the rotate texts keep a blank or null
            // as given.
            var overlay = new OverlayUI { OptionTranslationString = "font size", RotateLeftTranslation = " ", RotateRightTranslation = null };
            Assert.Equal(160, overlay.OptionWidth);
            Assert.Equal(112, overlay.OptionHeight);
            overlay.OptionWidth = 0;
            Assert.Equal(160, overlay.OptionWidth);
            Assert.Equal("Font Size", overlay.OptionTranslationString);
            Assert.Equal(" ", overlay.RotateLeftTranslation);
            Assert.Null(overlay.RotateRightTranslation);

            // NotificationOverlayUI has its own default width of 172 and title-cases Text but not
            // AdditionalText.
            var notification = new NotificationOverlayUI { Text = "low battery", AdditionalText = "five percent" };
            Assert.Equal(172, notification.OptionWidth);
            Assert.Equal("Low Battery", notification.Text);
            Assert.Equal("five percent", notification.AdditionalText);
        }

        [Fact]
        public void ValueChangeAlsoChangesHasValue()
        {
            var overlay = new OverlayUI();
            string changed = "";
            // changed records names in the order they are raised, so the assert requires
            // OptionValue first and then HasValue from a single set.
            overlay.PropertyChanged += (sender, e) => changed += e.PropertyName + " ";
            Assert.False(overlay.HasValue);
            overlay.OptionValue = "12";
            Assert.Equal("OptionValue HasValue ", changed);
            Assert.True(overlay.HasValue);
        }
    }
}
