using UnityEngine;
using System.Collections.Generic;
using System.Text;


/// <summary>
/// The cache is static and lives across all objects. A key is instance ID + type name + child name,
/// such as "-1234UILabelTitle".
/// </summary>
public static class UIControlCache
{
    static Dictionary<string, Component> cacheControls = new Dictionary<string, Component>();

    //레벨이 바뀌어 다른 이미지로 대체해야할때 해당 레벨키를 날려준다
    public static void DeletecacheControls(string name)
    {
        if (cacheControls.ContainsKey(name))
        {
            cacheControls.Remove(name);
        }
    }

    /// <summary>
    /// 캐쉬 컨트롤을 반환하는 함수이다. 두번쨰 요청부터는 캐싱된것을 가져오는것이다
    /// </summary>
    public static T GetControl<T>(GameObject obj, string name) where T : Component
    {
        StringBuilder obstring = new StringBuilder();
        obstring.Append(obj.GetInstanceID());
        obstring.Append(typeof(T).ToString());
        obstring.Append(name);

        //  key값은 object + type + effetname
        if (cacheControls.ContainsKey(obstring.ToString()))
        {
            Component item = cacheControls[obstring.ToString()];
            // A stored null (a missing child or a destroyed component) fails this check and causes
            // a fresh lookup.
            if (item != null)
            {
                return cacheControls[obstring.ToString()] as T;
            }
        }

        //do 한번도 체크하지 안았다면 컨트롤에 접근해서 검찾기 찾아서 캐쉬에 저장하기.

        Transform child = NkUtil.GetChild(obj.transform, name);
        T temp = null;

        if (null != child)
        {
            temp = child.gameObject.GetComponent<T>();
        }

        cacheControls[obstring.ToString()] = temp;
        return temp;
    }
}
