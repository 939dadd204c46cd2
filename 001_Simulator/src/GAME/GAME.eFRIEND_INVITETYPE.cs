/*
 * Friend invite kinds, with eINVITETYPE_NONE as zero and four others after it.
 */
namespace GAME
{
	public enum eFRIEND_INVITETYPE
	{
		eINVITETYPE_NONE,
		eINVITETYPE_FRIENDOFFRIEND,
		eINVITETYPE_SAMELEVEL,
		eINVITETYPE_SIMILARLEVEL,
		eINVITETYPE_RND
	}
}
