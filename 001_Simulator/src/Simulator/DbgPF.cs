using UnityEngine;

namespace Simulator
{
	/// <summary>
	/// One path search kept for drawing in the editor's gizmos: p[0] the start and p[1] the goal,
	/// path the way points found and simple the same way after simplifying.
	/// </summary>
	public class DbgPF
	{
		public Vector3[] p = new Vector3[2];
		public Vector3[] path;
		public Vector3[] simple;
	}
}
