/*
 * Defines the string payloads sent as analytics events: fixed category, name and status values, a
 * message record that carries app identity, version and event fields, and small info records built
 * from device ids, file version data, mouse settings or failed profile tuples.
 * AnalyticsMessageBase checks its required fields and turns the extra argument into a string,
 * keeping a string as it is and serializing any other object with Json.NET. Every property of the
 * message is therefore a string, so the serialized message is a flat JSON object.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace GarvoNor.AnalyticsMessages
{
    /// <summary>
    /// Wire values for the app and settings events that UIToAnalytics raises itself; they are
    /// already lowercase, like the caller fields that AddEvent lowercases.
    /// </summary>
    public class InternalAnalyticsStrings
    {
        public const string EVENT_TYPE_SETTING = "settings";
        public const string EVENT_TYPE_APP = "app";
        public const string EVENT_NAME_EXIT = "exit";
        public const string EVENT_NAME_OPEN = "open";
        public const string EVENT_NAME_COLLECT_ANONYMOUS_DATA = "collect_anonymous_data";
        public const string EVENT_STATUS_FALSE = "false";
        public const string EVENT_STATUS_TRUE = "true";
    }

    public class AnalyticsMessageBase
    {
        public string app { get; set; }
        public string major { get; set; }
        public string minor { get; set; }
        public string build { get; set; }
        public string evcat { get; set; }
        public string evname { get; set; }
        public string evdata { get; set; }
        public string evdata2 { get; set; }
        public string evstatus { get; set; }
        public string evgroup { get; set; }
        public string evextra { get; set; }

        /// <summary>
        /// Only app, evcat, evname, major and minor are checked for null; build and the optional
        /// fields may be null and are stored as given, while evname's default of "" passes the
        /// check.
        /// </summary>
        public AnalyticsMessageBase(String _app, String _major, String _minor, String _build, String _evcat, String _evname = "", String _evdata = "", String _evdata2 = "", String _evstatus = "", String _evgroup = "", Object _evextra = null)
        {
            if ((_app == null) || (_evcat == null) || (_evname == null) || (_major == null) || (_minor == null))
            {
                throw new ArgumentException("[Analytics] app, evcat, evname, major and minor are all required and cannot be null");
            }
            app = _app;
            major = _major;
            minor = _minor;
            build = _build;
            evcat = _evcat;
            evname = _evname;
            evdata = _evdata;
            evdata2 = _evdata2;
            evstatus = _evstatus;
            evgroup = _evgroup;
            // A null extra becomes "" so the serialized message carries an empty string; a
            // non-string object such as MouseSensitivityInfo("1", "800") becomes
            // {"channel":"1","dpi":"800"}.
            if (_evextra == null)
            {
                evextra = "";
            }
            else
            {
                if (_evextra is string)
                    evextra = (string)_evextra;
                else
                    evextra = JsonConvert.SerializeObject(_evextra);
            }
        }
    }

    public class BasicDeviceInfo
    {
        public string device_id {get; set; }
        public string ext_id { get; set; }
        /// <summary>
        /// The device id is written in lowercase hex and the ext id in decimal, so 255 and 255 give
        /// "ff" and "255".
        /// </summary>
        public BasicDeviceInfo(uint deviceid, uint extid)
        {
            device_id = deviceid.ToString("x");
            ext_id = extid.ToString();
        }
    }

    public class BasicAppInfo
    {
        public string FileName { get; set; }
        public string VersionInfo { get; set; }
        public string ProductName { get; set; }
        public string FileDescription { get; set; }
        public string CompanyName { get; set; }
        /// <summary>
        /// Each property stays null when the file does not exist or when the matching version field
        /// is null or empty.
        /// </summary>
        public BasicAppInfo(string fullPath)
        {
            FileVersionInfo versionInfo = null;
            if (File.Exists(fullPath))
            {
                versionInfo = FileVersionInfo.GetVersionInfo(fullPath);
                
            }
            if(versionInfo != null)
            {
                if (!string.IsNullOrEmpty(versionInfo.FileVersion))
                {
                    VersionInfo = versionInfo.FileVersion.Split(new char[] { ' ' })[0];
                }
                if (!string.IsNullOrEmpty(versionInfo.FileName))
                {
                    // Keeps the segment after the last backslash, so a path ending in
                    // "\bin\App.exe" gives "App.exe".
                    FileName = versionInfo.FileName.Split(new char[] { '\\' }).LastOrDefault();
                }
                if (!string.IsNullOrEmpty(versionInfo.ProductName))
                {
                    ProductName = versionInfo.ProductName;
                }
                if (!string.IsNullOrEmpty(versionInfo.FileDescription))
                {
                    FileDescription = versionInfo.FileDescription;
                }
                if (!string.IsNullOrEmpty(versionInfo.CompanyName))
                {
                    CompanyName = versionInfo.CompanyName;
                }
            }
        }
    }

    public class MouseSensitivityInfo
    {
        public string channel { get; set; }
        public string dpi {get; set; }
        public MouseSensitivityInfo(string channel_, string dpi_)
        {
            channel = channel_;
            dpi = dpi_; 
        }
    }

    public class RestoreAppInfo
    {
        public List<Tuple<string, string, string>> failed_Profiles { get; set; }
        /// <summary>
        /// An empty list leaves a new empty list in place; a non-empty one is stored by reference,
        /// so later changes to the caller's list show here.
        /// </summary>
        public RestoreAppInfo(List<Tuple<string, string, string>> profiles)
        {
            failed_Profiles = new List<Tuple<string, string, string>>();
            if (profiles.Count() > 0)
            {
                failed_Profiles = profiles;
            }
        }
    }
}
