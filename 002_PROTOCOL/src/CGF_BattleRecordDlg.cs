/*
 * Fills one row of the battle record grid from a PLUNDER_RESULT_INFO2 record. It first works out
 * whether the local user was the attacker, then shows the opponent's name and grade together with
 * the time, score, gold and destroy rate for that side. The detail button carries the record and
 * opens BattleRecordDetailDlg with it. Outside the editor the row asks PortraitManager for the
 * opponent's portrait, with DownloadUserPortrait and UpdateUserPortrait as callbacks. The UserID
 * field records which user the row currently shows, so a callback for an earlier user is dropped.
 */
using UnityEngine;
using System.Collections;
using PROTOCOL.COMMON;

public class CGF_BattleRecordDlg : CustomGridFunction
{
	UILabel Label_Name;
	UILabel Label_Time;
	UILabel Label_Resource;
	UILabel Label_Enemyscore;
	UILabel Label_Destroy;
	Transform Trans_Attack;
	Transform Trans_Defense;
	UISprite Sprite_Target_RankingGroup;
	UIButtonEx Button_Detail;

	UISprite Sprite_Face;
	UITexture Texture_Face;
	long UserID;
	
	protected override void BindControls()
	{
		base.BindControls();
		
		BindControl<UILabel>( transform, ref Label_Name, "Label_Target" );
		BindControl<UILabel>( transform, ref Label_Time, "Label_receiveTime" );
		BindControl<UILabel>( transform, ref Label_Destroy, "Label_DestroyRate" );
		BindControl<UIButtonEx>( transform, ref Button_Detail, "Btn_Detail" );
		BindControl<UISprite>( transform, ref Sprite_Target_RankingGroup, "Sprite_TargetGrade" );

		BindControl<Transform>( transform, ref Trans_Attack, "TextBox_Attack" );
		BindControl<Transform>( transform, ref Trans_Defense, "TextBox_Defence" );

		Transform Trans_Resource = transform.FindChild( "Resource1" );
		BindControl<UILabel>( Trans_Resource, ref Label_Resource, "Label_Resource1Qty" );

		Transform Trans_EnemyScore = transform.FindChild( "EnemyScore" );
		BindControl<UILabel>( Trans_EnemyScore, ref Label_Enemyscore, "Label_Score" );

		// A UITexture on the same object as the face sprite gets the sprite's pivot, depth and
		// size, so a downloaded portrait fills the same spot and either one can be shown.
		BindControl<UISprite>(transform, ref Sprite_Face, "Sprite_TargetFace");
		if( null != Sprite_Face )
		{
			Texture_Face = Sprite_Face.gameObject.GetComponent< UITexture >();
			if( null == Texture_Face )
			{
				Texture_Face = Sprite_Face.gameObject.AddComponent< UITexture >();
			}
	
			Texture_Face.pivot = Sprite_Face.pivot;
			Texture_Face.depth = Sprite_Face.depth;
			Texture_Face.SetDimensions( Sprite_Face.width, Sprite_Face.height );
		}
	}
	
	protected override void BindEvents()
	{
		base.BindEvents();
	}
	
	public override void SetGridData(object[] obj)
	{
		base.SetGridData(obj);
		
		// The record is expected at index 1 of the grid data; any other type there makes the cast
		// throw.
		PLUNDER_RESULT_INFO2 testdata = (PLUNDER_RESULT_INFO2)obj[1];
		Label_Time.text = string.Format("{0}전", PublicMethod.ConvertTimeShortString ((int)testdata.AttackTime));
		// isOffense is true when the attacking user ID is the local UID; each field below then
		// picks either the opponent or the local side from it.
		bool isOffense = testdata.UserID_Attack == NrTSingleton<CUser>.Instance.UID;
		Label_Name.text = isOffense ? TKString.NEWString(testdata.szID_Defense) : TKString.NEWString(testdata.szID_Attack);
		Trans_Attack.gameObject.SetActive(isOffense);
		Trans_Defense.gameObject.SetActive(!isOffense);
		// Score and gold both use the attack-side values when the local user attacked and the
		// defense-side values otherwise.
		Label_Enemyscore.text = string.Format("{0:N0}", isOffense ? testdata.winScore_Attack : testdata.winScore_Defense);
		Sprite_Target_RankingGroup.spriteName = TableRankingGroupInfo.Instance.get_rankingIcon(isOffense ? testdata.rankinggroup_defense : testdata.rankinggroup_attack);
		// Stored on the button so OnClick_Detail can read it back through UIButtonEx.current.
		Button_Detail.data = testdata;
		BindEvent(Button_Detail, OnClick_Detail);
		Label_Resource.text = string.Format("{0:N0}", isOffense ? testdata.winGold_Attack : testdata.winGold_Defense);
		Label_Destroy.text = string.Format("{0}%", testdata.DestroyPercent);

		// 로드 요청
		if(!TsPlatform.IsEditor)
		{
			long userID = !isOffense ? testdata.UserID_Attack : testdata.UserID_Defense; //상대방의 portrait을 가져와야 한다.
			// Set before the request, so UpdateUserPortrait can check that a result still belongs
			// to this row.
			UserID = userID;
			PortraitManager.Instance.SetUserPortrait(userID, DownloadUserPortrait, UpdateUserPortrait);
		}
		
	}
	private void OnClick_Detail()
	{
		PLUNDER_RESULT_INFO2 data = (PLUNDER_RESULT_INFO2)UIButtonEx.current.data;
		BattleRecordDetailDlg dlg = UIFormManager.Instance.OpenUIForm< BattleRecordDetailDlg >( "BattleRecord_Detail", TsLoadRequest.LoadType.None );
		dlg.set_plunderid(NrTSingleton<CUser>.Instance.UID, data.PlunderID);
	}

	
	/// <summary>
	/// The user ID comes from the download URL, not from the row. On error a null texture is passed
	/// on and nothing is cached, and only good textures go into PortraitManager.
	/// </summary>
	IEnumerator DownloadUserPortrait(WWW www, bool error)
	{
		long userID = GlobalFunc.GetUserIDFromURL(www.url);
		Texture texture = error ? null : www.texture; 				
		UpdateUserPortrait(userID, texture, error);

		if (!error)
		{		
			NrTSingleton<PortraitManager>.Instance.AddUserPortrait(userID, texture);
		}
		yield break;
	}
	
	private void UpdateUserPortrait(long userID, Texture texture, bool error)
	{
		bool isDefaultPortrait = true;
		
		// Unity's overloaded == makes this true once the component is destroyed, so a late
		// callback does nothing.
		if( null == this )
			return;
		if( !transform.gameObject.activeInHierarchy )
			return;
		// A late result for the user this row showed before is ignored.
		if( userID != UserID )
			return;

		Texture_Face.enabled = !error;
		// isDefaultPortrait is always true, so the sprite is shown exactly when there is an error
		// and the texture in every other case.
		Sprite_Face.enabled = (isDefaultPortrait == error);
				
		if (error)
			return ;

		// These returns come after the enable flags are set, so a non-positive ID or null texture
		// leaves the texture enabled with its previous mainTexture.
		if (0 >= userID )
			return ;
		
		if (null == texture)
			return ;
				
		Texture_Face.mainTexture = texture;
	}
}
