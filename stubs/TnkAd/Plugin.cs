// Stand-in for the Tnk ad SDK's TnkAd.Plugin: the ad service is not available here, so it does
// nothing.
namespace TnkAd
{
	public class Plugin
	{
		static readonly Plugin instance = new Plugin();

		public static Plugin Instance
		{
			get { return instance; }
		}

		public void applicationStarted()
		{
		}
	}
}
