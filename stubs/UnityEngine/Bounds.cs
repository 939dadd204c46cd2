// Stand-in for the Unity engine's UnityEngine.Bounds: an axis-aligned box, computed for real.
namespace UnityEngine
{
	public struct Bounds
	{
		private Vector3 m_Center;
		private Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5f;
		}

		public Vector3 min
		{
			get { return m_Center - m_Extents; }
		}

		public Vector3 max
		{
			get { return m_Center + m_Extents; }
		}
	}
}
