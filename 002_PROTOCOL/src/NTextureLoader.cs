using UnityEngine;

/// <summary>
/// Marks a texture a control shows: the key it has in CTextureManager under its pack.
/// </summary>
public class NTextureLoader : MonoBehaviour
{
	public string mTexturePackParent = string.Empty;
	public string mKey = string.Empty;
}
