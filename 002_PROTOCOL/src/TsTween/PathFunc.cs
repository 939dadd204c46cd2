using UnityEngine;

namespace TsTween
{
	/// <summary>
	/// Where a shot object is at rate (0 at the departure, 1 at the destination) along its path.
	/// </summary>
	public delegate Vector3 PathFunc(Vector3 departure, Vector3 destination, float rate);
}
