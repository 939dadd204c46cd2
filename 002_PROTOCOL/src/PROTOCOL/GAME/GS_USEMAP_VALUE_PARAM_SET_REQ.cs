/*
 * Holds the same fields as the param get request, plus an int Param value.
 */
namespace PROTOCOL.GAME
{
	public class GS_USEMAP_VALUE_PARAM_SET_REQ
	{
		public long UserID;
		public short MapKind;
		public int ParamIndex;
		public int PlayerParamIndex;
		public int Param;
		public int i32SoloClientFrame;
	}
}
