// Stands in for Xamarin.Android's Android.OS, which exists only on Android.
using System;

namespace Android.OS
{
    /// <summary>
    /// Saved activity state; the launcher starts fresh and passes none.
    /// </summary>
    public class Bundle
    {
    }

    public static class Process
    {
        public static int MyPid()
        {
            return Environment.ProcessId;
        }

        /// <summary>
        /// Ends the process at once, as Android does: no lifecycle callback runs.
        /// </summary>
        public static void KillProcess(int pid)
        {
            Console.WriteLine("Process.KillProcess: " + pid);
            if (pid == MyPid())
                Environment.Exit(0);
            else
                System.Diagnostics.Process.GetProcessById(pid).Kill();
        }
    }
}
