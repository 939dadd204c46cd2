// Stand-in for the Fog of War plug-in's FOWSystem (with the game's own additions: activateFog,
// FlagFOW, eDrawMode, revealMargin, IsActiveVisible, the minimap mapping and CheckACMP). No fog is
// computed here: every place counts as visible and explored. The system registers itself as
// FOWSystem.instance when it wakes, as the plug-in does.
using UnityEngine;

public class FOWSystem : MonoBehaviour
{
	public enum eDrawMode
	{
		DISABLE,
		ENABLE,
	}

	public static FOWSystem instance;

	public int worldSize = 256;
	public bool activateFog = true;
	public int FlagFOW = (int)eDrawMode.ENABLE;
	public float revealMargin;
	public Color unexploredColor = new Color(0.05f, 0.05f, 0.05f, 1f);

	void Awake()
	{
		instance = this;
	}

	public bool IsVisible(Vector3 pos)
	{
		return true;
	}

	public bool IsExplored(Vector3 pos)
	{
		return true;
	}

	public static bool IsActiveVisible(Vector3 pos)
	{
		return instance == null || !instance.activateFog || instance.IsVisible(pos);
	}

	/// <summary>A world position as a fraction of the fog's world, from its centre (the minimap's local space over its size).</summary>
	public Vector3 WorldToLocalUIPosition(Vector3 wpos)
	{
		Vector3 origin = transform.position;
		return new Vector3((wpos.x - origin.x) / worldSize, (wpos.z - origin.z) / worldSize, 0f);
	}

	public Vector3 LocalUIToWorldPosition(Vector3 localPos)
	{
		Vector3 origin = transform.position;
		return new Vector3(origin.x + localPos.x * worldSize, origin.y, origin.z + localPos.y * worldSize);
	}

	/// <summary>Whether the fog has been left as drawn; with no fog drawn nothing can tamper with it.</summary>
	public bool CheckACMP()
	{
		return true;
	}
}
