// Stand-in for the play-lock reward agent's client library (outside the project): there is no
// agent to reach, so a reward request is not answered. Built into Game (see Game.csproj).
namespace ValtaNix.CyletixAgent
{
	public class Connector
	{
		private static Connector _instance = new Connector();

		public static Connector Instance
		{
			get { return _instance; }
		}

		public void Playlock_Reward_REQ(long userSN, string questKey)
		{
		}
	}
}
