using System;
using System.Diagnostics;

namespace Torritix.CommonFramework.Processes {
    public static class ProcessUtils {

        /// <summary>
        ///     Determine if multiple instances of the current process are running on the system.
        /// </summary>
        /// <returns>true if multiple instances are running, false otherwise.</returns>
        public static bool IsApplicationAlreadyRunning()
        {
            bool isAlreadyRunning = false;
            string processName = String.Empty;

            using (Process process = Process.GetCurrentProcess())
            {
                // Removing ".vshost" lets a process named "App.vshost" match processes named
                // "App".
                processName = process.ProcessName.Replace(".vshost", String.Empty);
            }

            if (!String.IsNullOrEmpty(processName))
            {
                Process[] processes = Process.GetProcessesByName(processName);

                // The list includes this process, so a count above one means another process with
                // the same name is running.
                isAlreadyRunning = processes.Length > 1;

                // Each returned Process holds a handle and is disposed here.
                foreach (Process process in processes)
                {
                    process.Dispose();
                }
            }

            return isAlreadyRunning;
        }
    }
}
