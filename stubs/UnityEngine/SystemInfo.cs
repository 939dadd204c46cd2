// Stand-in for the Unity engine's UnityEngine.SystemInfo: the device information, of this machine.
using System;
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
			get { return Environment.MachineName; }
		}

		public static string operatingSystem
		{
			get { return RuntimeInformation.OSDescription; }
		}
	}
}
