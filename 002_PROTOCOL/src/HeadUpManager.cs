using System.Collections;
using UnityEngine;

/// <summary>
/// Holds the head-up displays (HP bars, labels, gauges) that float over the map's objects. Init,
/// run once at start, makes their persistent root under the NGUI camera's anchor, so they draw with
/// the UI. The pool starts empty at CreateHeadUpPool and fills as head-ups are given back.
/// </summary>
public class HeadUpManager : NrTSingleton<HeadUpManager>
{
	private const string ROOT_NAME = "@HeadUp";

	private GameObject m_Root = null;

	private HeadUpManager()
	{
	}

	public void Init()
	{
		if ( m_Root != null )
		{
			return;
		}

		m_Root = new GameObject( ROOT_NAME );
		GameObject kUIRoot = GameObject.Find( "UI Root (2D)" );
		if ( kUIRoot != null )
		{
			m_Root.transform.parent = kUIRoot.transform.FindChild( "Cam05_NGUI" ).FindChild( "Anchor" );
		}
		else
		{
			Object.DontDestroyOnLoad( m_Root );
		}
	}

	public IEnumerator CreateHeadUpPool( bool useCoroutine )
	{
		Init();
		yield break;
	}
}
