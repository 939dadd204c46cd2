/*
 * Where an invite request comes from: the game guide or the community dialog.
 */
namespace GAME
{
	public enum eINVITE_REQTYPE
	{
		eINVITE_REQTYPE_GAMEGUIDE,
		eINVITE_REQTYPE_COMMUNITYDLG
	}
}
