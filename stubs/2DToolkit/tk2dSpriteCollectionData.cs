// Stand-in for 2D Toolkit's tk2dSpriteCollectionData: the data of a sprite collection; the files
// only name the type.
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour
{
}
