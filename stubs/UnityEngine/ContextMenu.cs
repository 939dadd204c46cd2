// Stand-in for the Unity engine's UnityEngine.ContextMenu attribute (editor menu; no effect here).
using System;

namespace UnityEngine
{
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string name)
		{
		}
	}
}
