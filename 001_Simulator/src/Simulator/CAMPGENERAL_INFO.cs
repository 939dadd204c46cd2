namespace Simulator
{
	public class CAMPGENERAL_INFO
	{
		public int unitkind;
		public long buildid;
	}
}
