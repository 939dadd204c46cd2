using System;
using UnityEngine;

namespace Simulator
{
	/// <summary>
	/// A named rectangle of a custom map: x and y are the world X and Z of its corner.
	/// </summary>
	[Serializable]
	public class UsemapLocation
	{
		public float x;
		public float y;
		public float width;
		public float height;
		public string name;

		public UsemapLocation()
		{
		}

		public UsemapLocation(float x, float y, float width, float height, string name)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
			this.name = name;
		}

		/// <summary>
		/// The middle of the rectangle on the ground.
		/// </summary>
		public Vector3 center
		{
			get { return new Vector3(x + width * 0.5f, 0f, y + height * 0.5f); }
		}

		/// <summary>
		/// The middle of the rectangle's far side (the top edge on the map).
		/// </summary>
		public Vector3 center2
		{
			get { return new Vector3(x + width * 0.5f, 0f, y + height); }
		}
	}
}
