/*
 * Component storing a usemap unit's kind, subkind, level, player number, properties and scale.
 */
using UnityEngine;

public class UsemapUnitData : MonoBehaviour
{
    public int kind = 0;
    public int subkind = 0;
    public int level = 0;
    public int playerNum = 0;
    public string properties = string.Empty;
    public float scale = 0f;
}
