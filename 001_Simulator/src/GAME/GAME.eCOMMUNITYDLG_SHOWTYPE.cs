/*
 * Byte-backed show modes for the community dialog; eSHOWTYPE_MAX (2) follows them.
 */
namespace GAME
{
	public enum eCOMMUNITYDLG_SHOWTYPE : byte
	{
		eSHOWTYPE_HELPSOLSET,
		eSHOWTYPE_SELECTBATTLE,
		eSHOWTYPE_MAX
	}
}
