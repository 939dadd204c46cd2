// Stand-in for the Unity engine's UnityEngine.AddComponentMenu attribute (editor menu; no effect here).
using System;

namespace UnityEngine
{
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}
