/*
 * Keeps a client-side cache of merchants keyed by UID and manages their scene objects.
 * CheckMerChant either rebuilds the object of a cached merchant or asks the server for it.
 * AddMerchantReserve stores the reply and builds the object only if that UID is still current, so
 * a request followed by its answer spawns the merchant. DeleteMerchantList kills the merchant's
 * object and forgets the merchant.
 */
using System.Collections.Generic;
using UnityEngine;

public class TMerchantManager : MonoBehaviourSingleTon<TMerchantManager>
{
	private Dictionary<long, CMerchant> m_MerchantList = new Dictionary<long, CMerchant>();

	private long m_i64CurrentUID;

	/// <summary>
	/// Records i64UID as current even when no request goes out, so a later AddMerchantReserve for
	/// that UID will create the object.
	/// </summary>
	public void CheckMerChant(long i64UID)
	{
		if (this.m_MerchantList.ContainsKey(i64UID))
		{
			if (this.m_MerchantList[i64UID].GetUnitObj() == null || this.m_MerchantList[i64UID].GetUnitObj().baseGO == null)
			{
				this.m_MerchantList[i64UID].CraeteObject();
			}
		}
		else
		{
			this.Send_GS_MERCHANT_GET_REQ(i64UID);
		}
		this.m_i64CurrentUID = i64UID;
	}

	public void DelCurrentUID()
	{
		this.m_i64CurrentUID = -1L;
	}

	public void AddMerchantReserve(CMerchant.tMerchantInfo MerchantInfo)
	{
		// Duplicate UIDs are ignored; the existing entry and its object are kept.
		if (!this.m_MerchantList.ContainsKey(MerchantInfo.i64UID))
		{
			CMerchant value = new CMerchant(MerchantInfo);
			this.m_MerchantList.Add(MerchantInfo.i64UID, value);
			if (this.m_i64CurrentUID == MerchantInfo.i64UID)
			{
				this.m_MerchantList[MerchantInfo.i64UID].CraeteObject();
			}
		}
	}

	public void DeleteMerchantList(long i64UID)
	{
		if (this.m_MerchantList.ContainsKey(i64UID))
		{
			if (this.m_MerchantList[i64UID].GetUnitObj() != null)
			{
				this.m_MerchantList[i64UID].GetUnitObj().Die();
			}
			this.m_MerchantList.Remove(i64UID);
			// Territory music resumes only while some UID is current; DelCurrentUID sets the -1
			// that suppresses it.
			if (this.m_i64CurrentUID != -1L)
			{
				AudioManager.Instance.PlayBGMSet("territory", false);
			}
		}
	}

	private void Send_GS_MERCHANT_GET_REQ(long i64MerchantUID)
	{
		// No request is sent when the guild ID is 0, so the merchant then stays out of the cache.
		if (NrTSingleton<NewGuildManager>.Instance.GetGuildID() == 0L)
		{
			return;
		}
		PROTOCOL.GAME.GS_MERCHANT_GET_REQ gS_MERCHANT_GET_REQ = new PROTOCOL.GAME.GS_MERCHANT_GET_REQ();
		gS_MERCHANT_GET_REQ.i64MerchantUID = i64MerchantUID;
		gS_MERCHANT_GET_REQ.i64SenderUID = NrTSingleton<CUser>.Instance.UID;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MERCHANT_GET_REQ, gS_MERCHANT_GET_REQ);
	}

	public void Send_GS_MERCHANT_CHECKVISIT_REQ(long i64MerchantUID)
	{
		PROTOCOL.GAME.GS_MERCHANT_CHECKVISIT_REQ gS_MERCHANT_CHECKVISIT_REQ = new PROTOCOL.GAME.GS_MERCHANT_CHECKVISIT_REQ();
		gS_MERCHANT_CHECKVISIT_REQ.i64MerchantUID = i64MerchantUID;
		PROTOCOL.SendPacket.GetInstance().SendObject(PROTOCOL.GAME.ID.ePACKET_ID.GS_MERCHANT_CHECKVISIT_REQ, gS_MERCHANT_CHECKVISIT_REQ);
	}
}
