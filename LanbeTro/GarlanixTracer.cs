/*
 * Formats trace messages and hands them to System.Diagnostics.Trace, so they reach whatever trace
 * listeners are configured. The caller-info overloads let the compiler fill in the calling member,
 * and for information messages also the file and line. WithCaller turns these into a prefix. The
 * category overload tags the message with the enum name instead of the caller.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;

namespace LanbeTro
{
    public enum TraceCategories
    {
        TraceDeviceLifeCycle,
        TraceOnboardingAnimation,
        TraceViewInfo
    }

    /// <summary>
    /// The program's tracer: writes through System.Diagnostics.Trace, prefixed with the calling
    /// member. LogiTracer is the same tracer under the name some callers use.
    /// </summary>
    public class GarlanixTracer
    {
        /// <summary>
        /// Because the constructor is protected, only derived types such as LogiTracer can be
        /// instantiated.
        /// </summary>
        protected GarlanixTracer()
        {
        }

        public static void TraceInformation(string message, [CallerMemberName] string memberName = null, [CallerLineNumber] int lineNumber = 0, [CallerFilePath] string filePath = null)
        {
            Trace.TraceInformation(WithCaller(message, memberName, lineNumber, filePath));
        }

        public static void TraceInformation(string message, TraceCategories category)
        {
            Trace.TraceInformation($"[{category}] {message}");
        }

        /// <summary>
        /// The file path is passed as null, so warnings, errors and exceptions are prefixed with
        /// the member name only, never with a file and line.
        /// </summary>
        public static void TraceWarning(string message, [CallerMemberName] string memberName = null)
        {
            Trace.TraceWarning(WithCaller(message, memberName, 0, null));
        }

        public static void TraceError(string message, [CallerMemberName] string memberName = null)
        {
            Trace.TraceError(WithCaller(message, memberName, 0, null));
        }

        public static void TraceException(Exception exception, [CallerMemberName] string memberName = null)
        {
            // ToString gives the exception type, message, inner exceptions and stack trace, and
            // the result is logged at error level. The exception must not be null.
            Trace.TraceError(WithCaller(exception.ToString(), memberName, 0, null));
        }

        static string WithCaller(string message, string memberName, int lineNumber, string filePath)
        {
            // When a caller passes null explicitly for the member name, the message goes out with
            // no prefix.
            if (memberName == null)
                return message;
            string place = filePath == null ? memberName : $"{Path.GetFileName(filePath)}({lineNumber}) {memberName}";
            return $"{place}: {message}";
        }
    }

    public class LogiTracer : GarlanixTracer { }
}
