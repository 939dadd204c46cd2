/*
 * Turns guide-related button clicks into NpcGuide events and, for reward and achievement buttons,
 * into server requests. Parameterless public handlers take the sender from NGUI's current button
 * and forward it to private GameObject overloads. A reward button can first send a friend
 * recommendation packet chosen by the button's data. Achievement buttons send a completion request
 * for territory or PvP achievements and then close the guide dialog.
 */
using System;
using UnityEngine;

public class UIEventGuide : MonoBehaviour
{
	
	void Start ()
	{
	}

	void Update ()
	{
	}

    private void OnClickUIOpen(GameObject sender)
    {
        UIButton uibtn = sender.GetComponent<UIButton>();
        if (null == uibtn)
        {
            return;
        }
        
        // The guide button is disabled before the Start event is raised.
        NrTSingleton<NpcGuide>.Instance.SetEnableGuideButton(false);
        NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.Start);
    }

    public void OnClickRewardGet()
    {
        GameObject sender = UIButtonEx.current.gameObject;
        OnClickRewardGet(sender);
    }

    private void OnClickRewardGet(GameObject sender)
	{
        UIButtonEx uibutton = sender.GetComponent<UIButtonEx>();
        if (null == uibutton)
        {
            return;
        }

        // A button without data returns here, so no guide event is raised either.
        if (null == uibutton.data)
        {
            return;
        }

        // Data value 6 sends the recommended friend's ID with ACCEPT status, and value 10 sends
        // the requested friend's ID with APPLY status, both typed TUTORIAL_APPLY. Any other value
        // sends nothing but still advances the guide below.
        if ((int)uibutton.data == 6)
		{
			PROTOCOL.GAME.GS_FRIEND_RECOMMEND_SET_REQ packet = new PROTOCOL.GAME.GS_FRIEND_RECOMMEND_SET_REQ();
			packet.Status = (byte)PROTOCOL.FriendState.ACCEPT;
			packet.FriendID = NrTSingleton<NpcGuide>.Instance.GetFriendRecommand();
			packet.Type = (byte)PROTOCOL.GAME.GS_FRIEND_RECOMMEND_SET_REQ.TYPE.TUTORIAL_APPLY;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_RECOMMEND_SET_REQ, packet);
		}
		else if ((int)uibutton.data == 10)
		{
			PROTOCOL.GAME.GS_FRIEND_RECOMMEND_SET_REQ packet = new PROTOCOL.GAME.GS_FRIEND_RECOMMEND_SET_REQ();
			packet.Status = (byte)PROTOCOL.FriendState.APPLY;
			packet.FriendID = NrTSingleton<NpcGuide>.Instance.GetFriendRequest();
			packet.Type = (byte)PROTOCOL.GAME.GS_FRIEND_RECOMMEND_SET_REQ.TYPE.TUTORIAL_APPLY;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_FRIEND_RECOMMEND_SET_REQ, packet);
		}
        
		NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.ClickNpcGuideButton);
    }

	public void OnClickNo()
	{
		GameObject sender = UIButton.current.gameObject;
        OnClickNo(sender);
    }

    private void OnClickNo(GameObject sender)
	{
		NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.ClickNpcGuideButton);
    }
    
    public void OnClickNormal()
    {
        // Raises Click first and then ClickOrSelectBuilding.
        NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.Click);
        NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.ClickOrSelectBuilding);
    }

    public void OnClickUIOpen()
    {
        NrTSingleton<NpcGuide>.Instance.SetEnableGuideButton(false);
        NrTSingleton<NpcGuide>.Instance.OnNpcGuide(NpcGuide.eEventType.Start);
    }
	
	public void OnClickAchievementBasicOk()
	{
		UIFormManager.Instance.CloseUIForm<NpcGuideDlg>("SoldierMakeGuide_New");
	}
	
	public void OnClickAchievementBasicRewardGet()
	{
		// The achievement kind comes from the clicked button's data, which must be a boxed int.
		int targetKind = (int)UIButtonEx.current.data;
		
		// The territory scene uses CAchievementBasic; any other scene uses CPvPAchievementBasic
		// with the matching PvP request.
		if (Teldetec.Framework.Stage.Scene.CurScene == Teldetec.Framework.Stage.Scene.Type.TERRITORY)
		{
			// A request is sent only for an achievement that is enabled and not yet complete;
			// otherwise the method returns with the dialog still open.
			bool benable = NrTSingleton<CAchievementBasic>.Instance.IsEnable(targetKind);
			if (false == benable)
			{
				return;
			}

			bool bcomplete = NrTSingleton<CAchievementBasic>.Instance.IsComplete(targetKind);
			if (true == bcomplete)
			{
				return;
			}

			PROTOCOL.GAME.GS_ACHIEVEMENT_BAISC_COMPLETE_REQ packet = new PROTOCOL.GAME.GS_ACHIEVEMENT_BAISC_COMPLETE_REQ();
			packet.Kind = targetKind;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_ACHIEVEMENT_BAISC_COMPLETE_REQ, packet);
			
			// The guide dialog closes only after the request has been sent.
			UIFormManager.Instance.CloseUIForm<NpcGuideDlg>("SoldierMakeGuide_New");
		}
		else
		{
			bool benable = NrTSingleton<CPvPAchievementBasic>.Instance.IsEnable(targetKind);
			if(false == benable)
			{
				return;
			}
				
			bool bcomplete = NrTSingleton<CPvPAchievementBasic>.Instance.IsComplete(targetKind);
			if (true == bcomplete)
			{
				return;
			}

			PROTOCOL.GAME.GS_PVP_ACHIEVEMENT_BASIC_COMPLETE_REQ packet = new PROTOCOL.GAME.GS_PVP_ACHIEVEMENT_BASIC_COMPLETE_REQ();
			packet.Kind = targetKind;
			PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_PVP_ACHIEVEMENT_BASIC_COMPLETE_REQ, packet);
			
			UIFormManager.Instance.CloseUIForm<NpcGuideDlg>("SoldierMakeGuide_New");
		}
	}
}
