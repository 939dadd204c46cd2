/*
 * Component holding one usemap effect's player number, prefab name, times, direction and scale.
 */
using UnityEngine;

public class UsemapEffectData : MonoBehaviour
{
    public int playerNum = 0;
    public string prefName;
    public float time = 0f;
	public float endtime = 0f;
	public float direction = 0f;
    public float scale = 0f;
}
