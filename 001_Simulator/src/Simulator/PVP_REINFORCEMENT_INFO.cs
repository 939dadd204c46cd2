namespace Simulator
{
	public class PVP_REINFORCEMENT_INFO
	{
		public int Kind;
		public int Level;
		public int Exp;
	}
}
