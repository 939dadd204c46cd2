// Stand-in for the Unity engine's UnityEngine.AssetBundleCreateRequest: an AssetBundle made in the background; here at once.
namespace UnityEngine
{
	public class AssetBundleCreateRequest : AsyncOperation
	{
		private readonly AssetBundle m_Bundle;

		internal AssetBundleCreateRequest(AssetBundle bundle)
		{
			m_Bundle = bundle;
		}

		public AssetBundle assetBundle
		{
			get { return m_Bundle; }
		}
	}
}
