// Stand-in for 2D Toolkit's tk2dSprite: a sprite of a sprite collection; there is no renderer here,
// so it only marks an object as drawn by a 2D sprite.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
}
