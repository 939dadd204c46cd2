namespace Simulator
{
	public class CAMPUNIT_INFO
	{
		public long i64rBuildID;
		public int i16rRate;
		public int i32rUnitKind;
	}
}
