/*
 * Drives in-app purchases through a billing-server connector as an abstract Unity component whose
 * subclasses supply the start, finish and error hooks. BillingInit fills the user and server
 * identity, connects, and asks for the store's public key, unless BillingManager already reports
 * InitPass. NServerToItemList turns the server's item table into two lists. PurchaseItem checks
 * the item against those lists before requesting an OTP key. Update pumps the connector each frame
 * only while BillingManager.isBS is set; ConnectorBS sets that flag and DisConnectorBS clears it.
 */
using ValtaNix;
using ValtaNix.BillingServer;
using System;
using System.Collections.Generic;
using UnityEngine;


public abstract class Billing_Base : MonoBehaviour
{
    public string UserID = string.Empty;
    public long UserSN;
    public string TargetID = string.Empty;
    public long TargetSN;

    public string GameServerID = string.Empty;

    public int ItemKind;

    /// <summary>
    /// Both lists are filled together, one entry per table row. This class never clears them, so
    /// loading the list twice appends duplicates.
    /// </summary>
    private List<ItemInfo> mItemInfo = new List<ItemInfo>();
    private List<String> itemlist = new List<string>();

    public class ItemInfo
    {
        private string Itemid;
        private int Itemtype;
        private int Value;

        /// <summary>
        /// Type and value arrive as text and go through int.Parse, which throws on non-numeric
        /// input.
        /// </summary>
        public ItemInfo(string itemid, string itemtype, string value)
        {
            Itemid = itemid;
            Itemtype = int.Parse(itemtype);
            Value = int.Parse(value);
        }

        public int getITEMTYPE()
        {
            return Itemtype;
        }

        public string getITEMID()
        {
            return Itemid;
        }

        public int getVALUE()
        {
            return Value;
        }
    }

    public abstract bool BillingStartEvent();

    public abstract bool BillingFinishEvent(string ItemID);



    public abstract void OnError(long ErrorCode, string ErrorMsg);


    private void Awake()
    {
        gameObject.AddComponent<GoogleIABEventListener>();
    }

    private void Update()
    {
        // The connector only advances while isBS is true, so callbacks stop arriving after
        // DisConnectorBS.
        if (BillingManager.Instance.isBS)
            ValtaNix.BillingServer.Connector.Instance.Update();
    }
    //처음 시작 관련
    //----------------------------------------------------------------
    public void BillingInit()
    {
        // Once InitPass is set, repeated calls neither reconnect nor re-request the key.
        if (BillingManager.Instance.InitPass)
            return;

        UserID = NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID();
        // long.Parse throws if the login worker's SN is not numeric.
        UserSN = long.Parse(NrTSingleton<LoginStageWorker>.Instance.GetUserSN());
        // The key is server and channel joined by an underscore, e.g. server "s1" and channel "3"
        // give "s1_3".
        GameServerID = MainFramework._mainFrameWork.m_server + "_" + MainFramework._mainFrameWork.m_channel;

        NDebug.Log("빌링 - 초기화 시작");
        ConnectorBS();
        ValtaNix.BillingServer.Connector.Instance.GetPublicKey(BillingManager.Instance.GetStoreName());

    }

    //-------------------------------------------------------------------
    //구매함수
    //--------------------------------------------------------------------
    public void PurchaseItem(int billingtype, string id_target, long sn_target, string strServerKey, int ItemKind)
    {
        if (!BillingManager.Instance.InitPass)
        {
            OnError(308, "빌링서버와 초기화되어있지 않습니다.");
            return;
        }

        // This uses the int overload, so ItemKind is matched against ItemInfo's value (table
        // column 0), not its id.
        ItemInfo info = findITEMINFO(ItemKind);
        if (info == null || !itemlist.Contains(info.getITEMID()))
        {
            OnError(303, "등록되지 않은 아이템 입니다.");
            return;
        }

        NDebug.Log("빌링 - 구매시작 : " + ItemKind);
        TargetID = id_target;
        TargetSN = sn_target;
        // Overwrites the server_channel key set in BillingInit with the caller's key.
        GameServerID = strServerKey;
        this.ItemKind = ItemKind;
        NDebug.Log(strServerKey);

        ConnectorBS();


        // The OTP request is only sent if the subclass hook returns true; false ends the purchase
        // after connecting, with no error reported.
        if (BillingStartEvent())
        {
            ValtaNix.BillingServer.Connector.Instance.GetOTPKey_REQ(
                                        billingtype,
                                        UserID, UserSN,
                                        TargetID, TargetSN,
                                        BillingManager.Instance.GetStoreName(),
                                         findITEMINFO(ItemKind).getITEMID()
                                        );

        }


    }

    public void ConnectorBS()
    {
        NDebug.Log("빌링서버와 연결");
        BillingManager.Instance.isBS = true;
        // A connector is created only when none exists; otherwise the existing one is reused and
        // only isBS changes.
        if (ValtaNix.BillingServer.Connector.Instance == null)//메모리 해제되었을 경우에만
            ValtaNix.BillingServer.Connector.Start(
      "BillingServer",
      "Billing",
      new BSHandler(),
      DEFINE.PatchDefine.GetLocalRoot(),
      DEFINE.PatchDefine.GetRemoteRoot() + NrTSingleton<LoginStageWorker>.Instance.GetServerInfoFileSubURL(),
      false);


    }

    public void DisConnectorBS()
    {
        NDebug.Log("빌링서버와 연결 해제");
        // The flag is cleared first, so Update stops pumping the connector from the next frame.
        BillingManager.Instance.isBS = false;

        ValtaNix.BillingServer.Connector.Instance.OFF_NFY();


    }

    //--------------------------------------------------------------------
    //리스트 함수
    //--------------------------------------------------------------------
    public bool NServerToItemList(string ItemList)
    {
        NDataReader dr = new NDataReader();

        // On a parse failure the lists are left untouched and error 302 goes to OnError.
        if (!dr.LoadFrom(ItemList))
        {
            //실패했을때 에러 남기기
            OnError(302, "아이템 리스트 받아오기 실패");
            return false;
        }

        NDataSection section = dr.GetFirstSection();


        while (section != null)
        {
            // Only sections named "Table" are read; all others are skipped.
            if (section.SectionName.Equals("Table"))
            {
                foreach (NDataReader.Row r in section)
                {
                    // Column 1 is the item id and column 0 the value, and every entry gets type 1.
                    // For example, row ["500","item_a"] yields id "item_a", type 1, value 500, and
                    // "item_a" is added to itemlist.
                    mItemInfo.Add(new ItemInfo(r.GetColumn(1), "1", r.GetColumn(0)));
                    itemlist.Add(r.GetColumn(1));
                }
            }
            section = dr.GetNextSection();
        }

        return true;
    }

    /// <summary>
    /// Returns the live list, so changes by callers affect later lookups and purchases.
    /// </summary>
    public List<ItemInfo> getITEMINFO()
    {
        return mItemInfo;
    }

    public List<string> getITEMLIST()
    {
        return itemlist;
    }

    //--------------------------------------------------------------------
    //로그
    //--------------------------------------------------------------------
    public void ToLOGDB(string ItemID, int code, string msg, bool isConnect = false)
    {
        // With isConnect, the log is wrapped in a connect/disconnect pair, which leaves the
        // connector switched off afterwards even if it was on before.
        if (isConnect)
            ConnectorBS();

        NDebug.Log("로그남깁니다.");
        // Rebuilt from server and channel rather than read from GameServerID, so a key passed to
        // PurchaseItem does not reach the log.
        string GameServerKey = MainFramework._mainFrameWork.m_server + "_" + MainFramework._mainFrameWork.m_channel;
        string Store = BillingManager.Instance.GetStoreName();
        ValtaNix.BillingServer.Connector.Instance.LOG_NFY(
            UserID,
            UserSN,
            GameServerKey,
            Store,
            ItemID,
            code,
            msg
            );

        NDebug.Log("로그남겼습니다.");

        if (isConnect)
            DisConnectorBS();
    }

    //--------------------------------------------------------------------
    //IOS 관련 
    //--------------------------------------------------------------------

    public void iOSRestore()
    {
    }

    /// <summary>
    /// Linear search returning the first id match, or null. After duplicate loads, the earliest
    /// entry wins.
    /// </summary>
    public ItemInfo findITEMINFO(string ItemID)
    {
        foreach (ItemInfo Info in mItemInfo)
        {
            if (Info.getITEMID() == ItemID)
                return Info;
        }

        return null;
    }

    /// <summary>
    /// Same search by value; PurchaseItem relies on this overload to turn ItemKind into an item.
    /// </summary>
    public ItemInfo findITEMINFO(int ItemValue)
    {
        foreach (ItemInfo Info in mItemInfo)
        {
            if (Info.getVALUE() == ItemValue)
                return Info;
        }

        return null;
    }
}
