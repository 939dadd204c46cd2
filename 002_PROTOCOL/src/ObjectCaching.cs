/*
 * Caches Unity objects by string key and drops entries whose object has been destroyed, detected
 * through Unity's overloaded null check.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ObjectCaching<T> where T : UnityEngine.Object
{
    private Dictionary<string, T> ObjectCachingList = new Dictionary<string, T>();

    public void Add_ObjectCaching(string strKey, T obj)
    {
        // A key that holds a live object keeps it, and the new one is ignored. A destroyed entry
        // is removed by this lookup first, so Add can then store the new object.
        T cachingObj = Get_ObjectCaching(strKey);
        if (cachingObj != null)
            return;

        ObjectCachingList.Add(strKey, obj);
    }

    public void Delete_ObjectCaching(string strKey)
    {
        bool bResult = ObjectCachingList.Remove(strKey);
        if (bResult)
            Debug.LogWarning("Delete_ObjectCaching");
        else
            Debug.LogWarning("failed Delete_ObjectCaching");
    }

    public T Get_ObjectCaching(string strKey)
    {
        if (ObjectCachingList.ContainsKey(strKey))
        {
            if (ObjectCachingList[strKey] == null)
            {
                ObjectCachingList.Remove(strKey);
                return null;
            }
            else
                return ObjectCachingList[strKey];
        }

        return null;
    }
}
