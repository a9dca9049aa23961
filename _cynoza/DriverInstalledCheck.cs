/*
 * Polls for ftd2xx.dll in the Windows system folder every 500 ms and raises DriverInstalledEvent
 * on every tick while the file is found. Subscribers keep being notified until StopDriverPolling
 * stops and disposes the timer. All state is static, so there is a single poller per process.
 */
using System;
using System.IO;
using System.Timers;

namespace _cynoza
{
	public class DriverInstalledCheck
	{
		public delegate void DriverInstalled();
		public static event DriverInstalled DriverInstalledEvent;

		private static System.Timers.Timer mDriverInstalledTimer;

		public static void StartDriverPolling()
		{
			mDriverInstalledTimer = new System.Timers.Timer();
			mDriverInstalledTimer.Interval = 500;
			mDriverInstalledTimer.Elapsed += new ElapsedEventHandler(DriverInstalledTimerElapsed);
			mDriverInstalledTimer.Start();
		}

		public static void StopDriverPolling()
		{
			// A new delegate instance removes the handler, because delegates compare equal by
			// target and method.
			mDriverInstalledTimer.Elapsed -= new ElapsedEventHandler(DriverInstalledTimerElapsed);
			mDriverInstalledTimer.Stop();
			mDriverInstalledTimer.Dispose();
		}

		/// <summary>
		/// The timer has no synchronizing object, so this runs on a thread-pool thread and
		/// DriverInstalledEvent handlers are called off the caller's thread.
		/// </summary>
		private static void DriverInstalledTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (IsDriverInstalled()) {
				InvokeDriverInstalledEvent();
			}
		}

		public static bool IsDriverInstalled()
		{
			return CheckDriverExistanceAndVersion();
		}

		/// <summary>
		/// Check for existance of ftd2xx.dll
		/// </summary>
		private static bool CheckDriverExistanceAndVersion()
		{
            // On macOS and Unix the check reports false without looking at the file system, so the
            // event never fires there.
            if (System.Environment.OSVersion.Platform == PlatformID.MacOSX || System.Environment.OSVersion.Platform == PlatformID.Unix)
            {
                return false;
            }
			string folder = Environment.GetFolderPath(Environment.SpecialFolder.System);
			if (folder != null) {
				DirectoryInfo di = new DirectoryInfo(folder);
				if (di != null) {
					FileInfo[] driverList = di.GetFiles("ftd2xx.dll");
					if (driverList != null && driverList.Length > 0) {
						return true;
					}
				}
			}
			return false;
		}

		private static void InvokeDriverInstalledEvent()
		{
            DriverInstalled lHandler = DriverInstalledEvent;
            if (lHandler != null)
            {
                lHandler();
            }
		}
	}
}
