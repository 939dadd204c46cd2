// Stand-in for NGUI's UITexture: a widget that shows a whole texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	public Texture mainTexture;
	public Material material;
}
