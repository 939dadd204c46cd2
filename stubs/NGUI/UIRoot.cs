// Stand-in for NGUI's UIRoot: the root of a UI, holding the screen height it is laid out for.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}
