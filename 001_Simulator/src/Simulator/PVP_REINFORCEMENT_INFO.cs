namespace Simulator
{
	/// <summary>
	/// A reinforced unit kind of a PvP player (as the server sends it): the level it is raised to
	/// in RTS battles, and its experience.
	/// </summary>
	public class PVP_REINFORCEMENT_INFO
	{
		public int Kind;
		public int Level;
		public int Exp;
	}
}
