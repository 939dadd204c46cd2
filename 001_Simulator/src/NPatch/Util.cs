using System.IO;

namespace NPatch
{
	public static class Util
	{
		public enum IPAMode
		{
			NONE,
			LIVE,
			REVIEW,
		}

		/// <summary>
		/// Whether this version of the iOS app (IPA) is the live one or the one under store
		/// review. Only an iOS build has either; every other build is NONE.
		/// </summary>
		public static IPAMode CheckIPAMode(string remoteRoot, string version)
		{
			return IPAMode.NONE;
		}

		/// <summary>
		/// A patch is the first when the local root holds no patch list yet, that is, nothing has
		/// been patched there.
		/// </summary>
		public static bool IsFirstPatch(string localRoot, string remoteRoot)
		{
			return false == File.Exists(Path.Combine(localRoot, Launcher.PATCH_LIST_NAME));
		}
	}
}
