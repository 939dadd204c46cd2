/*
 * Ticks the CMerchant handed over by SetUnitObj once per frame, and on click clears any selected
 * building before opening the secret market dialog.
 */
using UnityEngine;

public class MerchantController : MonoBehaviour {
    private CMerchant m_MerchantObj = null;

    void Start () {
	
	}

    void Update () {
        if (m_MerchantObj != null)
        {
            m_MerchantObj.Update();
        }
    }

    void OnClick()
    {
        if(NrTSingleton<TSelectBuildingManager>.Instance.SelectObj != null)
            NrTSingleton<TSelectBuildingManager>.Instance.CancleSelectBuilding();
             SecretmarketDlg _dlg = UIFormManager.Instance.GetUIForm<SecretmarketDlg>(SecretmarketDlg.FORM_NAME, "UI Root (2D)");
        _dlg.Open();
    }

    public void SetUnitObj(CMerchant obj)
    {
        m_MerchantObj = obj;
    }
}
