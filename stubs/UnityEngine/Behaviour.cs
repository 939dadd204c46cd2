// Stand-in for the Unity engine's UnityEngine.Behaviour: a component that can be switched on and off.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		private bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
				{
					return;
				}
				m_Enabled = value;
				if (m_Awoken && m_GameObject != null && m_GameObject.activeInHierarchy)
				{
					EngineLoop.SendMessageTo(this, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}
}
