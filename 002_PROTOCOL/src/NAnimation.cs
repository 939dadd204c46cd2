/*
 * Holds per-model animation clip data set in the inspector. NClipStatus keeps a list of
 * cClipStatus entries, each with a clip, its name, length and event keys, and looks up a clip's
 * length by name.
 */
using UnityEngine;
using System.Collections.Generic;

// 각 모델의 에셋에 붙여주는 스크립트.
public class NClipStatus : MonoBehaviour 
{
	[SerializeField]
	public List <cClipStatus> m_listClipStatus;

	/// <summary>
	/// Returns 1.0 both for an empty list and for a name with no match; with duplicate names the
	/// first entry wins.
	/// </summary>
	public float Get_ClipLength(string a_strClipName)
	{
		if( m_listClipStatus.Count <= 0)
		{
			return 1.0f;
		}

		for( int i = 0; i < m_listClipStatus.Count; ++i)
		{
			if( m_listClipStatus[i].m_strAnimClipName != a_strClipName)
				continue;

			return m_listClipStatus[i].m_fClipLength;
		}

		return 1.0f;
	}

	public List <cClipStatus> Get_ClipStatus()
	{
		return m_listClipStatus;
	}
};


[System.Serializable]
public class cClipStatus
{
	[SerializeField]
	public AnimationClip m_AnimClip;

	[SerializeField]
	public string m_strAnimClipName;

	[SerializeField]
	public float	m_fClipLength;

	[SerializeField]
	public List <cClipEventKey> m_listEventKey;
}

[System.Serializable]
public class cClipEventKey
{
	[SerializeField]
	public string m_strEventKeyName;

	[SerializeField]
	public float m_fEventKeyLength;
}
