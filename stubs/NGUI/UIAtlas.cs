// Stand-in for NGUI's UIAtlas: a set of named sprites and the material they are drawn with.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
	public Material spriteMaterial;

	public UISpriteData GetSprite(string name)
	{
		return spriteList.Find(s => s.name == name);
	}
}
