/*
 * Holds a user id, map kind, param and player param indices, and the solo client frame.
 */
namespace PROTOCOL.GAME
{
	public class GS_USEMAP_VALUE_PARAM_GET_REQ
	{
		public long UserID;
		public short MapKind;
		public int ParamIndex;
		public int PlayerParamIndex;
		public int i32SoloClientFrame;
	}
}
