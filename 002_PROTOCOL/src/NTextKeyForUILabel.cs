/*
 * On Awake, looks up Group_Key in the text manager and, if it is a known single key with non-empty
 * text, writes that text to the sibling UILabel, then removes this component. The Group/Key and
 * TempGroup/TempKey setters each rebuild their combined key through SetGroupKey.
 */
using UnityEngine;
using ValtaNix;

public class NTextKeyForUILabel : MonoBehaviour
{
	public	string			Group_Key		= string.Empty;
	private	string			group			= string.Empty;
	private	string			key				= string.Empty;
	[HideInInspector]
	public	string			tempGroup_Key	= string.Empty;
	private	string			tempGroup		= string.Empty;
	private	string			tempKey			= string.Empty;

	public string	Group
	{
		set
		{
			group = value;
			SetGroupKey(group, key, out Group_Key);
		}

		get
		{
			return group;
		}
	}

	public string	Key
	{
		set
		{
			key = value;
			SetGroupKey(group, key, out Group_Key);
		}

		get
		{
			return key;
		}
	}

	private void Awake()
	{
		UILabel _text = gameObject.GetComponent<UILabel>();

		if(_text != null)
		{
			if( NTextManager.Instance.IsTextOneKey(Group_Key) )
			{
				string	s	= NTextManager.Instance.GetText(Group_Key);

				if(s != string.Empty)
				{
					_text.text = s;
				}
			}
		}

		// In the editor, including play mode, the component is removed at once; builds use the
		// deferred Destroy.
		if(Application.isEditor)
		{
			DestroyImmediate(this);
		}
		else
		{
			Destroy(this);
		}
	}

	private void Start()
	{
	}

	public string	GroupKey()
	{
		return Group_Key;
	}

	public string	TempGroup
	{
		set
		{
			tempGroup = value;
			SetGroupKey(tempGroup, tempKey, out tempGroup_Key);
		}

		get
		{
			return tempGroup;
		}
	}

	public string	TempKey
	{
		set
		{
			tempKey = value;
			SetGroupKey(tempGroup, tempKey, out tempGroup_Key);
		}

		get
		{
			return tempKey;
		}
	}

	private void SetGroupKey(string _group, string _key, out string _groupKey)
	{
		// Combines the two parts as "[[group:key]]": group "Menu" with key "5" gives "[[Menu:5]]".
		// The one exact key checked below is only logged, and the result is stored either way.
		_groupKey = string.Format("[[{0}:{1}]]", _group, _key);

		if(_groupKey == "[[Interface:301]]")
		{
			NDebug.LogError("SetGroupKey : [[Interface:301]]");
		}
	}
}
