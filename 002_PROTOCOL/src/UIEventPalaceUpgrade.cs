/*
 * Passes palace upgrade icon clicks and reward button clicks to the PalaceUpgradeInfoDlg form
 * "PalaceUpgradeInfo_New3". The public parameterless methods find the button that fired,
 * preferring UIButtonEx.current over UIButton.current. They hand it to private overloads, which
 * forward it only when that form is found.
 */
using UnityEngine;

public class UIEventPalaceUpgrade : MonoBehaviour {

    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    //--------------------------------------------------------------------
    // Local Function
    //--------------------------------------------------------------------

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    public void OnClickIcon()
    {     
        var realSenderA = (UIButtonEx.current != null) ? UIButtonEx.current.gameObject : null;
        var realSenderB = (UIButton.current != null) ? UIButton.current.gameObject : null;
        // If neither current button is set, the sender is null and is still passed on.
        var sender = (realSenderA != null) ? realSenderA : realSenderB;

        OnClickIcon(sender );
	}

    //--------------------------------------------------------------------
    void OnClickIcon(GameObject sender)
	{
        PalaceUpgradeInfoDlg dlg = UIFormManager.Instance.GetUIForm<PalaceUpgradeInfoDlg>("PalaceUpgradeInfo_New3");
        // If the form is not found, the click is dropped without effect.
        if (null != dlg)
        {
            dlg.OnClickIcon(sender);
        }
    }

    //--------------------------------------------------------------------
    //--------------------------------------------------------------------
    public void OnClickRewardGet()
    {
        var realSenderA = (UIButtonEx.current != null) ? UIButtonEx.current.gameObject : null;
        var realSenderB = (UIButton.current != null) ? UIButton.current.gameObject : null;
        var realSender = (realSenderA != null) ? realSenderA : realSenderB;

        OnClickRewardGet(realSender);
    }

    //--------------------------------------------------------------------
    void OnClickRewardGet(GameObject sender)
	{
        // Uses the same form lookup as OnClickIcon; the dialog receives the sender and does the
        // rest.
        PalaceUpgradeInfoDlg dlg = UIFormManager.Instance.GetUIForm<PalaceUpgradeInfoDlg>("PalaceUpgradeInfo_New3");
        if (null != dlg)
        {
            dlg.OnClickRewardGet(sender);
        }


    }
}
