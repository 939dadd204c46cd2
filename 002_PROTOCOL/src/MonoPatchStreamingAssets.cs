/*
 * Reports the result of one keyed task into LoginStageWorker's send-message state table, using
 * keystring as the key. SetKeyString has to be called before Start runs, which Unity does before
 * the object's first frame update. Start reports SMS_RECEIVE_SUCCESS and requests the GameObject's
 * destruction straight away; FailWork reports SMS_RECEIVE_FAILED the same way.
 */
using UnityEngine;
using PROTOCOL.GAME;

public class MonoPatchStreamingAssets : MonoBehaviour
{
	const int MAX_WORK = 3;
	string keystring;

	private int _cur_work = 0;
	private int _cntPatch = 0;
	private int _cntCopy = 0;
	private int _cntTotal = 0;
	private int _tot_errorcnt = 0;

	public void SetKeyString( string kstr )
	{
		keystring = kstr;
	}

	/// <summary>
	/// Using this function for Pre-loading
	/// </summary>
	System.Collections.IEnumerator Start()
	{
		SuccessWork();

		NDebug.Log( "SAPATCH: DONE!!!" );

		yield return null;

		System.GC.Collect();

		yield return null;

		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// 실패 함수
	/// </summary>
	void FailWork()
	{
		// Code reading this key sees the failure state, and the component's GameObject is
		// destroyed at the end of the frame.
		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate( keystring, LoginStageWorker.eSendMessageState.SMS_RECEIVE_FAILED );
		Destroy( this.gameObject );
	}
	
	/// <summary>
	/// 성공 함수
	/// </summary>
	void SuccessWork()
	{
		NrTSingleton<LoginStageWorker>.Instance.SetSendMessageSate( keystring, LoginStageWorker.eSendMessageState.SMS_RECEIVE_SUCCESS );
		Destroy( this.gameObject );
	}

	/// <summary>
	/// 웹플레이어 다운로드
	/// </summary>
	System.Collections.IEnumerator WWWWorker( string sapath, string lapath )
	{
		_cur_work++;

		using (WWW w = new WWW(sapath))
		{
			yield return w;

			if ( string.IsNullOrEmpty( w.error ) )
			{
				string directory = System.IO.Path.GetDirectoryName( lapath );
				if ( System.IO.Directory.Exists( directory ) == false )
				{
					System.IO.Directory.CreateDirectory( directory );
				}

				System.IO.File.WriteAllBytes( lapath, w.bytes );
				_cntCopy++;
			}
			else
			{
				_tot_errorcnt++;
			}
		}

		_cntPatch++;

		LoginProgress.Instance.SetProgressBar_Percentage( LoginProgress.ProgressBarKind.PK_LOCAL, 0, _cntPatch, _cntTotal, string.Format("{0} / {1}", _cntPatch, _cntTotal ) );

		if ( _cntCopy % 10 == 0 )
			System.GC.Collect();

		_cur_work--;
	}
}
