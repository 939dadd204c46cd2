namespace Simulator
{
	/// <summary>
	/// The general a defence camp deploys (as the server sends it).
	/// </summary>
	public class CAMPGENERAL_INFO
	{
		public long buildid;
		public int unitkind;
	}
}
