using System;
using UnityEngine;

namespace Simulator
{
	/// <summary>
	/// An effect placed on a custom map at the start.
	/// </summary>
	[Serializable]
	public class UsemapEffect
	{
		public int playerNum;
		public string prefName = string.Empty;
		public Vector3 pos;
		public float scale = 1f;
		public float time;
		public float endtime;
	}
}
