namespace Simulator
{
	/// <summary>
	/// One unit kind a defence camp deploys, with its rate (as the server sends it).
	/// </summary>
	public class CAMPUNIT_INFO
	{
		public long i64rBuildID;
		public int i32rUnitKind;
		public short i16rRate;
	}
}
