// Stand-in for the Unity engine's UnityEngine.SystemInfo: the device information, of this machine (its id from /etc/machine-id where there is one).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static string deviceModel
		{
			get { return Environment.MachineName; }
		}

		public static string deviceUniqueIdentifier
		{
			get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
		}

		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription; }
		}
	}
}
