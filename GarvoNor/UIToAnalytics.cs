/*
 * Sends analytics events to a helper executable by writing JSON lines to its standard input,
 * through a lazily created singleton reached from the static entry points. Nothing is sent until
 * OptInOut turns collection on, and Open must set the app name first, because the message refuses
 * a null app and the event is then dropped. Under a lock, each send checks that the helper process
 * responds and that the held input stream is its own, starting a new process if not. It then
 * serializes a message stamped with the app name, the version read from the UI executable and the
 * event fields. Shutdown writes the control lines ".OFF" or ".EOF", and most failures are caught
 * and discarded.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Text;
using GarvoNor.AnalyticsMessages;
using Microsoft.Win32;
using System.Security.Principal;
using Newtonsoft.Json;
using System.Reflection;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.Collections.Generic;
using System.Globalization;

namespace GarvoNor
{
    public sealed class UIToAnalytics
    {
        /// <summary>
        /// Appended to the entry assembly's directory, so an app in C:\dir looks for
        /// C:\dir\laclient\laclient.exe.
        /// </summary>
        const string _RELATIVE_LACLIENT_LOCATION = @"\laclient\laclient.exe";
        /// <summary>
        /// Milliseconds InstanceApplicationExit waits for the helper to exit after ".OFF".
        /// </summary>
        const int _MAX_SHUTDOWN_WAIT_TIME = 15000;
        /// <summary>
        /// Volatile so the double-checked lock in Instance sees a fully built object.
        /// </summary>
        static volatile UIToAnalytics _instance;
        static object syncRoot = new Object();
        /// <summary>
        /// Starts false, so AddEvent and Open send nothing until OptInOut(true).
        /// </summary>
        static bool _collectAnonymousData;
        /// <summary>
        /// When true, InstanceAddEvent returns before launching anything.
        /// </summary>
        static bool _DEBUG_FORCE_REJECT = false;
        readonly static object locker = new object();

        readonly string _versionMajor;
        readonly string _versionMinor;
        readonly string _versionBuild;
        readonly string _executableLocation;
        /// <summary>
        /// Sent as the group field of the open and exit events, so both carry the same value for
        /// one run.
        /// </summary>
        readonly Guid _uniqueInstanceGUID;
        /// <summary>
        /// Null until Open is called.
        /// </summary>
        string _appName;
        StreamWriter stdOut { get; set; }
        Process _analyticsProcess { get; set; }
        ProcessStartInfo startInfo { get; set; }
        public bool _processRunning { get; set; }

        public static UIToAnalytics Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                            _instance = new UIToAnalytics();
                    }
                }
                return _instance;
            }
        }

        UIToAnalytics()
        {
            startInfo = new ProcessStartInfo();
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.RedirectStandardInput = true;
            startInfo.RedirectStandardOutput = true;
            startInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
            // If a file with this name exists on the desktop, the helper is started with
            // --debugout and that path.
            string debugFile = string.Format(@"{0}\AnalyticsTesting.txt", Environment.GetFolderPath(Environment.SpecialFolder.Desktop));

            // Removing the module name from the location leaves the folder with a trailing slash,
            // and GetDirectoryName trims it, so C:\dir\App.exe becomes C:\dir.
            if (File.Exists((Path.GetDirectoryName(Assembly.GetEntryAssembly().Location.Replace(Assembly.GetEntryAssembly().ManifestModule.ToString(), ""))) + _RELATIVE_LACLIENT_LOCATION))
            {
                _executableLocation = (Path.GetDirectoryName(Assembly.GetEntryAssembly().Location.Replace(Assembly.GetEntryAssembly().ManifestModule.ToString(), ""))) + _RELATIVE_LACLIENT_LOCATION;
            }

            // If the helper is missing, the location stays null, the exception is swallowed and
            // FileName is left unset, so each later OpenPipe call fails and returns false.
            try
            {
                if (File.Exists(_executableLocation))
                {
                    startInfo.FileName = _executableLocation;
                    if (File.Exists(debugFile))
                        startInfo.Arguments = @"--debugout """ + debugFile + @"""";
                }
                else
                {
                    throw new FileNotFoundException(string.Format("Could not find the analytics executable at {0}", _executableLocation));
                }
            }
            catch (Exception ex)
            {
            }
            SetVersionInfo(out _versionMajor, out _versionMinor, out _versionBuild);

            _uniqueInstanceGUID = Guid.NewGuid();
            _processRunning = false;
        }

        /// <summary>
        /// Starts a fresh helper process on every call and takes its standard input as the stream
        /// for writing; success then needs the same checks as IsProcessRunningAndCallable.
        /// </summary>
        bool OpenPipe()
        {
            StreamWriter oldStdStream = null;
            try
            {
                _analyticsProcess = new Process();
                _analyticsProcess.StartInfo = startInfo;
                _analyticsProcess.EnableRaisingEvents = true;
                
                _processRunning = _analyticsProcess.Start();
                oldStdStream = stdOut;
                stdOut = _analyticsProcess.StandardInput;
            }
            catch (Exception ex)
            {
                return false;
            }
            if (!_processRunning || stdOut == null)
                return false;

            return IsProcessRunningAndCallable();
        }

        /// <summary>
        /// True only when the process exists, responds and stdOut is still its input stream; any
        /// exception, for example from querying a process that has exited, counts as not callable.
        /// </summary>
        bool IsProcessRunningAndCallable()
        {
            try
            {
                if ((_analyticsProcess != null) && _analyticsProcess.Responding && (stdOut != null) && (stdOut == _analyticsProcess.StandardInput))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                
            }
            return false;
        }

        void InstanceAddEvent(string evcat, string evname, string evdata = "", string evdata2 = "", string evstatus = "", string evgroup = "", Object evextra = null)
        {
            // if it is not connected, try to start a new process 
            try
            {
                if (_DEBUG_FORCE_REJECT) return;
                // The check and the launch are under the lock too, so events sent at once start
                // one helper between them.
                lock (locker)
                {
                    if (!IsProcessRunningAndCallable())
                    {
                        if (!OpenPipe())
                            throw new Exception("Error launching the process and/or getting the standard input stream. No analytics for you.");
                    }

                    // With _appName still null, this throws; the catch below drops the event.
                    AnalyticsMessageBase analyticsMessageBase = new AnalyticsMessageBase(_appName, _versionMajor, _versionMinor, _versionBuild, evcat, evname, evdata, evdata2, evstatus, evgroup, evextra);
                    writeToStream(JsonConvert.SerializeObject(analyticsMessageBase));
                }      
            }
            catch (Exception ex)
            {

            }
        }

        void SetVersionInfo(out string major, out string minor, out string build)
        {
            const string relativeMainUILocation = "\\FenleRixUI.exe";
            FileVersionInfo versionInfo = null;
            if (File.Exists(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + relativeMainUILocation))
            {
                versionInfo = FileVersionInfo.GetVersionInfo(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + relativeMainUILocation);
            }
            if (versionInfo != null && versionInfo.FileVersion != "@@VERMAJ.@@VERMIN.@@VERBUILD")
            {
                string[] aFileVersionNumbers = versionInfo.FileVersion.Split(new char[] { '.' });
                major = aFileVersionNumbers[0];
                minor = aFileVersionNumbers[1];
                build = aFileVersionNumbers[2];
            }
            else
            {
                major = "0";
                minor = "0";
                build = "0";
            }
        }

        /// <summary>
        /// Takes the last subkey under NDP, drops its first character and parses the rest, so
        /// subkey "v3.5" with SP 1 gives ".NET_VERSION:3.5_SP:1"; without the key it returns the
        /// UNKNOWN text.
        /// </summary>
        string GetNetVersionInfo()
        {
            // Opens the registry key for the .NET Framework entry.
            using (RegistryKey ndpKey =
                        Registry.LocalMachine.
                        OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP"))
            {
                if (ndpKey != null)
                {
                    String[] subkeyNames = ndpKey.GetSubKeyNames();
                    // Parsed with the invariant culture so "3.5" reads as 3.5 whatever the
                    // machine's locale.
                    double last = Convert.ToDouble(subkeyNames[subkeyNames.Length-1].Remove(0, 1), CultureInfo.InvariantCulture);
                    using (RegistryKey installed_versions = ndpKey.OpenSubKey(subkeyNames[subkeyNames.Length-1]))
                    {
                        if (installed_versions != null)
                        {
                            int SP = Convert.ToInt32(installed_versions.GetValue("SP", 0));
                            return ".NET_VERSION:" + last + "_SP:" + SP;
                        }
                           
                    }
                }
            }
            return ".NET_VERSION: UNKNOWN";
        }

        /// <summary>
        /// Each message is followed by a newline and then a blank line, and nothing is written once
        /// OptOut has cleared the stream.
        /// </summary>
        void writeToStream(string content)
        {
            if (stdOut == null)
                return;
            stdOut.WriteLine(content);
            stdOut.WriteLine("\n");
        }

        /// <summary>
        /// With waitForLaClient it sends ".OFF" and blocks up to 15 seconds for the helper to exit;
        /// otherwise it writes ".EOF" only if the helper is callable and returns at once.
        /// </summary>
        public void InstanceApplicationExit(bool waitForLaClient)
        {
            try
            {
                if (_collectAnonymousData)
                    InstanceAddEvent(InternalAnalyticsStrings.EVENT_TYPE_APP, InternalAnalyticsStrings.EVENT_NAME_EXIT, "", "", "", _uniqueInstanceGUID.ToString());

                if (waitForLaClient)
                {
                    Stopwatch timer = new Stopwatch();
                    timer.Start();
                    // Unlike the other branch, this writes without checking the helper, so a null
                    // stream throws here and the catch ends the call.
                    stdOut.WriteLine(".OFF\n");

                    Instance._analyticsProcess.WaitForExit(_MAX_SHUTDOWN_WAIT_TIME);

                    timer.Stop();
                    if (timer.ElapsedMilliseconds >= (_MAX_SHUTDOWN_WAIT_TIME - 1))
                    {
                    }
                }
                else
                {
                    if (IsProcessRunningAndCallable())
                        stdOut.WriteLine(".EOF\n");
                }
            }
            catch (Exception ex)
            {
                // this catch might seem generic, and is, but we do not care about this one, because it just means the app is closing
            }
        }

        void InstanceApplicationOpen()
        {
            // The .NET version string goes in the status field and the run GUID in the group
            // field.
            InstanceAddEvent(InternalAnalyticsStrings.EVENT_TYPE_APP, InternalAnalyticsStrings.EVENT_NAME_OPEN, "", "", GetNetVersionInfo(), _uniqueInstanceGUID.ToString());
        }

        void SetAppName(string appName)
        {
            _appName = appName;
        }


        /// <summary>
        /// Sends an optional "false" report, then ".OFF", closes the stream, disposes the process
        /// and clears both references, so a later opt-in relaunches the helper; the flag is cleared
        /// even when no helper was running.
        /// </summary>
        static void OptOut(bool sendReport = false)
        { 
            try
            {
                if (Instance.IsProcessRunningAndCallable())
                {
                    if (sendReport)
                        Instance.InstanceAddEvent(InternalAnalyticsStrings.EVENT_TYPE_SETTING, InternalAnalyticsStrings.EVENT_NAME_COLLECT_ANONYMOUS_DATA, InternalAnalyticsStrings.EVENT_STATUS_FALSE);
                    Instance.stdOut.WriteLine(".OFF\n");
                    Instance.stdOut.Close();
                    Instance._analyticsProcess.Dispose();
                    Instance.stdOut = null;
                    Instance._analyticsProcess = null;
                }
                _collectAnonymousData = false;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Does nothing when the requested state already holds; sendReport defaults to true here,
        /// though OptIn and OptOut themselves default to false.
        /// </summary>
        public static void OptInOut(bool collectAnonymousData, bool sendReport = true)
        {
            if (_collectAnonymousData == collectAnonymousData)
                return;
            if (collectAnonymousData)
                OptIn(sendReport);
            else
                OptOut(sendReport);
        }

        /// <summary>
        /// Does not start the helper unless a report is sent; the first event after opt-in launches
        /// it.
        /// </summary>
        static void OptIn(bool sendReport = false)
        {
            _collectAnonymousData = true;
            if (sendReport)
                Instance.InstanceAddEvent(InternalAnalyticsStrings.EVENT_TYPE_SETTING, InternalAnalyticsStrings.EVENT_NAME_COLLECT_ANONYMOUS_DATA, InternalAnalyticsStrings.EVENT_STATUS_TRUE);
        }

        public static void AddEvent(string evcat, string evname, string evdata = "", string evdata2 = "", string evstatus = "", string evgroup = "", Object evextra = null)
        {
            try
            {
                // this wrapper exists for a reason, unless the user has opted in, we cannot send them any data
                if (_collectAnonymousData)
                {
                    // Sends on a new thread so callers do not block while the helper launches. All
                    // string fields are lowercased; a null one stays null, and a missing category or
                    // name is refused by the message and the event dropped.
                    new Thread(() => Instance.InstanceAddEvent(evcat?.ToLower(), evname?.ToLower(), evdata?.ToLower(), evdata2?.ToLower(), evstatus?.ToLower(), evgroup?.ToLower(), evextra)).Start();
                }
            }
            catch (Exception ex)
            {
                // Walks to the innermost exception, which is then discarded.
                while (ex.InnerException != null)
                    ex = ex.InnerException;
            }
        }
        /// <summary>
        /// Does not wait for the helper; it only writes ".EOF" if the helper is callable, and sends
        /// an exit event first when collection is on.
        /// </summary>
        public static void Exit()
        {
            Instance.InstanceApplicationExit(false);
        }
        /// <summary>
        /// The open event is sent only if collection was already on, so OptInOut(true) must come
        /// before Open for it to be recorded.
        /// </summary>
        public static void Open(string appName)
        {
            Instance.SetAppName(appName);
            if (_collectAnonymousData)
                Instance.InstanceApplicationOpen();
        }
    }
}
