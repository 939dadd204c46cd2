// Stand-in for the NPatch patch library's NPatch.Util: CheckIPAMode asks the patch service whether
// this version of the iOS app (IPA) is the live one or the one under store review. There is no
// patch service and no iOS build here, so no version is either: NONE.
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

		public static IPAMode CheckIPAMode(string remoteRoot, string version)
		{
			return IPAMode.NONE;
		}
	}
}
