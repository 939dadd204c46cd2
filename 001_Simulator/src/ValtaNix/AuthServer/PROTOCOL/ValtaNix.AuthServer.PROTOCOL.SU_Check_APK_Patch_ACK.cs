/*
 * Single flag telling whether the client needs a patch.
 */
namespace ValtaNix.AuthServer.PROTOCOL
{
	public struct SU_Check_APK_Patch_ACK
	{
		public bool needClientPatch;
	}
}
