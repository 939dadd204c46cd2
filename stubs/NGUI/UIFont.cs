// Stand-in for NGUI's UIFont: a bitmap font with the material it draws with.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public Material material;
}
