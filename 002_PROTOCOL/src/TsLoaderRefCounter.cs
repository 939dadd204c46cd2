/*
 * When its GameObject is destroyed, unloads the registry entry named objName.
 */
using UnityEngine;

public class TsLoaderRefCounter : MonoBehaviour
{
    [HideInInspector]
    public string objName = string.Empty;

    void OnDestroy()
    {
        TsLoaderManager.Instance.Unload(objName);
    }
}
