/*
 * Lazily creates one persistent BillingSample and uses it to send a billing-server verification
 * request for a given OTP key and product. The request carries the logged-in user's ID and serial
 * number and the billing base's game server ID. The purchaseData and signature come from constants
 * in the method rather than from a store purchase.
 */
using UnityEngine;

public class BillingSample : MonoBehaviour
{
    private static string RootGameObjectName = "@BillingSample";
    static GameObject RootGameObject;
    static BillingSample Inst = null;
    public static BillingSample Instance
    {
        get
        {
            // The first access creates the "@BillingSample" GameObject, adds this component to it
            // and marks it DontDestroyOnLoad, so every later call, across scene loads too, returns
            // that same component.
            if (Inst == null)
            {
                NDebug.Log("빌링 - 샘플 인스턴스");
                RootGameObject = new GameObject(RootGameObjectName);
                Inst = RootGameObject.AddComponent<BillingSample>();
                DontDestroyOnLoad(RootGameObject);
            }
            return Inst;
        }
    }

    public void testVerified(string otpkey, string productid)
    {
        string userId = NrTSingleton<LoginStageWorker>.Instance.GetUserLoginID();
        // long.Parse throws if the serial-number string returned by LoginStageWorker is not a
        // valid number.
        long userSN = long.Parse(NrTSingleton<LoginStageWorker>.Instance.GetUserSN());
        string gameServerId = BillingManager.Instance.getBillingBase().GameServerID;
        string purchaseData = "Yoda said, Do or Do Not. There is not try.";
        string signature = "EXXlM3dBz5MXpdA4JKr4wixJOSfichJWHgg5DfT1B59giZVEF4DSl/qMNv9rj9ucTXd+60T5yi2pJYcXrwO9S2MoAlXINgWRvdIqpJtLzcKyd0MGuRlqul98+lH/U5+0VqNQMl8FXwOsfVuv03XndZ91nK605Vc4y5ECViYpvW4qY5evS/z5V1v0JMhXR7HLIDT2Nb6DUypgwYunG5CAfqGIDIPgztCXdjS5zY1ucUyqcGvahVt2Hxb2sI8rQbtFWrFb+FdUeIC0uksRXE17QQaadFuPyeec8fCpFxTdvWdRrZ0M2TngoANJuyR1I5uvtm00pF6LQqdVynJlRSRZlg==";

        NDebug.Log("빌링 - 내부망 검증시작");
        // ConnectorBS on the billing base is called right before each Connector request in this
        // document.
        BillingManager.Instance.getBillingBase().ConnectorBS();
        // Item type and value are both looked up through findITEMINFO(productid), once for each
        // argument.
        ValtaNix.BillingServer.Connector.Instance.Verified_REQ(userId, userSN, gameServerId, otpkey, BillingManager.Instance.GetStoreName(), productid,
            BillingManager.Instance.getBillingBase().findITEMINFO(productid).getITEMTYPE(), BillingManager.Instance.getBillingBase().findITEMINFO(productid).getVALUE(), purchaseData, signature);
    }
}
