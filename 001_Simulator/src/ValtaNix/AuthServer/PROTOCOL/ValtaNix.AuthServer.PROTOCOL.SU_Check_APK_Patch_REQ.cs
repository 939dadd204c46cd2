/*
 * Patch check request carrying master level and client version.
 */
namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_Check_APK_Patch_REQ
	{
		public int masterLevel;

		public int clientVersion;
	}
}
