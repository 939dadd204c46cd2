// Stand-in for the Unity engine's UnityEngine.Matrix4x4: an affine transform matrix, computed for real
// (kept as its columns: the images of the three axes and of the origin).
namespace UnityEngine
{
	public struct Matrix4x4
	{
		private Vector3 m_X;
		private Vector3 m_Y;
		private Vector3 m_Z;
		private Vector3 m_Origin;

		internal Matrix4x4(Vector3 x, Vector3 y, Vector3 z, Vector3 origin)
		{
			m_X = x;
			m_Y = y;
			m_Z = z;
			m_Origin = origin;
		}

		public Vector3 MultiplyPoint3x4(Vector3 point)
		{
			return m_Origin + m_X * point.x + m_Y * point.y + m_Z * point.z;
		}
	}
}
