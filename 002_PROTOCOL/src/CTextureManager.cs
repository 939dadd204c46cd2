using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The textures the controls show, by pack and key.
/// </summary>
public class CTextureManager : NrTSingleton<CTextureManager>
{
	Dictionary<string, Dictionary<string, Texture>> packs = new Dictionary<string, Dictionary<string, Texture>>();

	CTextureManager()
	{
	}

	/// <summary>
	/// Drops the texture kept under key in the pack; an unknown pack or key is ignored.
	/// </summary>
	public void RemoveTexture(string pack, string key)
	{
		Dictionary<string, Texture> textures;
		if (null == pack || null == key || !packs.TryGetValue(pack, out textures))
			return;

		textures.Remove(key);
	}
}
