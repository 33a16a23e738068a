/*
 * Numeric codes shared with the manager: crown gesture kinds, notification kinds, overlay states,
 * overlay content kinds and pipe message ids.
 */
namespace BrivoRa
{
    public enum CrownEventTypes : uint
    {
        CROWN_TOUCH = 1,
        CROWN_TAP = 2,
        CROWN_ROTATE_START = 3,
        CROWN_ROTATE = 4,
        CROWN_END_ROTATE = 5,
        CROWN_RELEASE = 6,
    }

    public enum NotificationEventTypes : uint
    {
        BACKLIGHT_LEVEL = 1,
        BACKLIGHT_DISABLED_LOW_BATTERY,
        BACKLIGHT_DISABLED_SATURATED_MODE,
        LOW_BATERRY,
        FN_LOCK,
    }

    public enum OverlayStates : uint
    {
        OVERLAY_UP = 1,
        OVERLAY_SELECTED,
        OVERLAY_DOWN,
    }

    /// <summary>
    /// With no explicit base type or values, ICON is 0 and NULL_ICON is 4.
    /// </summary>
    public enum OverlayDataStates
    {
        ICON,
        VALUE,
        LEFT_ICON,
        RIGHT_ICON,
        NULL_ICON,
    }

    /// <summary>
    /// Ids start at 2000: register is 2001, unregister 2002 and crown event 2003. 2004 is skipped,
    /// so tool option change is 2005 and the rest count on up to task status at 2014.
    /// </summary>
    public enum CrownPipeMessages : uint
    {
        IPC_PROTOCOL_GROUP__CROWN = 2000,
        LDEVICEMGR_PLUGIN_REGISTER,
        LDEVICEMGR_PLUGIN_UNREGISTER,
        LDEVICEMGR_CROWN_EVENT,
        LDEVICEMGR_TOOL_OPTION_CHANGE = 2005,
        LDEVICEMGR_CLOSE_OVERLAY,
        LDEVICEMGR_PLUGIN_DEACTIVATE,
        LDEVICEMGR_PLUGIN_TOOL_CHANGE,
        LDEVICEMGR_PLUGIN_ACTIVATE,
        LDEVICEMGR_MANIFEST_UPDATE,
        LDEVICEMGR_ACTIVATE_DPI_OVERLAY,
        LDEVICEMGR_UPDATE_DPI_OVERLAY,
        LDEVICEMGR_NOTIFICATION_EVENT,
        LDEVICEMGR_TASK_STATUS_EVENT,
    }
}
