/*
 * Creates named machine-wide mutexes, one per Messages value, keeping those this process created
 * so ReleaseAll can release them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace LDeviceInstaller.Util
{
    public static class MutexHelper
    {
        public enum Messages
        {
            Open = 0,
            Install_Started
        }

        /// <summary>
        /// Doubled braces become literal ones and {0} takes the enum name, so Messages.Open gives a
        /// name ending in "-Open}".
        /// </summary>
        static string _staticMutexId = "Global\\GarlanixInstaller{{90DEA471-CFED-47F9-8616-0E9A63B15E82-{0}}}";
        private static List<System.Threading.Mutex> HeldMutexes = new List<System.Threading.Mutex>();
        private static bool RegisterMutex(string mutexGuid)
        {
            bool mutexWasCreated = false;
            // The mutex starts unowned; if another process already created this name, the handle
            // is disposed and false returned.
            var mutex = new System.Threading.Mutex(false, mutexGuid, out mutexWasCreated);

            if (!mutexWasCreated)
            {
                mutex.Dispose();
                Trace.TraceInformation("Mutex '{0}' already exists - exiting", _staticMutexId);
                return false;
            }
            else
            {
                HeldMutexes.Add(mutex);
                return true;
            }

        }

        public static bool RegisterMessage(Messages message)
        {
            return RegisterMutex(string.Format(_staticMutexId, message));
        }

        public static void ReleaseAll()
        {
            foreach (var heldMutex in HeldMutexes)
            {
                try
                {
                    // WaitOne takes ownership first, since ReleaseMutex throws unless the calling
                    // thread owns the mutex.
                    heldMutex.WaitOne();
                    heldMutex.ReleaseMutex();
                }
                catch (Exception e)
                {
                    Trace.TraceError("[Mutexing] Error releasing mutex. Error: {0}", e.ToString());
                }
            }
        }
    }
}
