/*
 * Shows a review popup once, some time after login, when either of two tutorial quests is complete
 * and the user's action flag 70 is not yet set. The login flow sets IsLoginComplete, and Update
 * waits 10 s from that moment before calling CheckReview. It repeats every 10 s until the popup
 * has been shown or IsGetReward is set. Showing the popup sends GS_USER_ACTION_FLAG_SET_REQ and
 * blocks further checks until IsLoginComplete is set to false.
 */
using UnityEngine;
using System;
using ValtaNix;
using PROTOCOL.GAME;
using BaseTable;

public class ReviewPromotionManager : NrTSingleton<ReviewPromotionManager>
{
	
	private bool _isLoginComplete;
	public bool IsLoginComplete
	{
		set
		{
			// Stamped on every set made while not logged in, so the 10 s wait counts from the
			// first set after logout.
			if( !_isLoginComplete )
			{
				_lastUpdated = DateTime.Now; // 마지막 업데이트 시간 기준
			}

			_isLoginComplete = value;

			// Logging out re-arms the check for the next login.
			if( !value )
			{
				_isCheckReviewPromotion = false;
			}
		}

		get
		{
			return _isLoginComplete;
		}
	}

	private bool _isCheckReviewPromotion;
	private bool _isGetReward;
	public bool IsGetReward
	{
		get { return _isGetReward; }
		set { _isGetReward = value; }
	}

	private DateTime _lastUpdated = DateTime.MinValue;

	private ReviewPromotionManager() { }

	public new bool Initialize()
	{
		return true;
	}

	public void Update()
	{
		// 리뷰 프로모션 체크 -> 로그인 완료? -> 리뷰 프로모션을 한 번이라도 본적 있는지? -> 10초 유예 후 실행
		if( !_isLoginComplete )
		{
			return;
		}

		if( _isGetReward )
		{		
			return;
		}

		if( _isCheckReviewPromotion )
		{
			return;
		}

		// Dividing Ticks (100 ns units) by 10000 gives milliseconds, so adding 10000 means 10 s.
		long currentTime = DateTime.Now.Ticks / 10000;
		long lastUpdatedTime = _lastUpdated.Ticks / 10000;

		if( currentTime < lastUpdatedTime + 10000 ) // 유예 10초후에 체크
		{
			return;
		}

		CheckReview();
		// Also re-stamped after a check that fails, so the conditions are polled once every 10 s.
		_lastUpdated = DateTime.Now;
	}

	private bool IsReviewPromotion()
	{
		bool bCheckStory = false;

		// A missing constant leaves its check false; if both constants are missing, no popup is
		// shown.
		NrSiegeConstant siegeConst1 = TableSiegeConstant.Instance.Get("REVIEW_POPUPCONDITION_SIEGE");
		if( siegeConst1 != null )		// 대회전 튜토리얼 완료 체크
		{
			bCheckStory = NrTSingleton<QuestManager>.Instance.IsComplete(siegeConst1.PARAM_STRING);
		}

		bool bCheckPVP = false;
		NrSiegeConstant siegeConst2 = TableSiegeConstant.Instance.Get("REVIEW_POPUPCONDITION_PVP");
		if( siegeConst2 != null )		// PVP 튜토리얼 완료 체크
		{
			bCheckPVP = NrTSingleton<QuestManager>.Instance.IsComplete(siegeConst2.PARAM_STRING);
		}

		if( !bCheckStory && !bCheckPVP )
		{
			return false;
		}

		if( NrTSingleton<CUser>.Instance.GetActionFlag(70) )	// 리뷰 프로모션 한 번이라도 본 경우
		{
			return false;
		}

		return true;
	}

	private void CheckReview()
	{
		if( IsReviewPromotion())
		{
			string strMessage = ValtaNix.NTextManager.Instance.GetText("Interface", "2043", string.Empty);
			SpecialPanelReviewDlg spadDlg = UIFormManager.Instance.GetUIForm<SpecialPanelReviewDlg>("SpecialPanel_Review", "UI Root (2D)", TsLoadRequest.LoadType.None);

			if(spadDlg != null)
			{
				spadDlg.SetContents(strMessage, 0);
				spadDlg.Open();
			}

			// This is set, and the flag request is sent, even when the dialog could not be
			// obtained.
			_isCheckReviewPromotion = true;			// 팝업 보여줬다 체크

			// 리뷰 프로모션 한 번이라도 본 기록 남기기
			GS_USER_ACTION_FLAG_SET_REQ req = new GS_USER_ACTION_FLAG_SET_REQ();
			req.actionFlag = 70;
			req.type = 0;
			PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_USER_ACTION_FLAG_SET_REQ, req );
		}
	}
}
