// Stand-in for NGUI's UIAtlas: a set of named sprites and the material they are drawn with. An atlas
// whose art is missing (a blank placeholder's) holds one blank sprite.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData> { new UISpriteData() };
	public Material spriteMaterial;

	public UISpriteData GetSprite(string name)
	{
		return spriteList.Find(s => s.name == name);
	}
}
