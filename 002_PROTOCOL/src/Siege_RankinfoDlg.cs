/*
 * Shows the player's plunder rank: the rank name, an explanation, the rice bonus of the current
 * grade, and the score needed for the next grade. Open reads Plunder_Grade from the user, looks up
 * that grade and the one above it in the ranking group table, and fills each label from an
 * interface text with one placeholder replaced.
 */
using UnityEngine;
using PROTOCOL;
using PROTOCOL.GAME;

public class Siege_RankinfoDlg : UIForm
{
    public const string FORM_NAME = "siege_rankinginfo";

    UILabel m_Label_Rank;
    UILabel m_Label_NextRank;
    UILabel m_Label_RankExplain;
    UILabel m_Label_RankBonus;

    UIButton m_Btn_Close;

    public override void BindUIControls()
    {
        base.BindUIControls();

        // FindChild looks the containers up by exact child name.
        var exp = UIObject.transform.FindChild("Explain");
        BindControl(exp, ref m_Label_Rank, "Label_rank");
        BindControl(exp, ref m_Label_NextRank, "Label_nextrank");
        BindControl(exp, ref m_Label_RankExplain, "Label_rankexplain");
        BindControl(exp, ref m_Label_RankBonus, "Label_rankbonus");

        var win = UIObject.transform.FindChild("Win");
        BindControl(win, ref m_Btn_Close, "Button_Close");

    }
    public override void BindUIEvents()
    {
        base.BindUIEvents();
        BindEvent(m_Btn_Close, Close);

    }
    public override void Open()
    {
        base.Open();

        string strRankName = NrTSingleton<RankingManager>.Instance.GetRankingName(NrTSingleton<CUser>.Instance.Plunder_Grade);

        NrRankingGroupInfo chkRankInfo1 = NrTSingleton<TableRankingGroupInfo>.Instance.Get(NrTSingleton<CUser>.Instance.Plunder_Grade);
        // A null entry for the next grade switches the next-rank label to a fixed text instead of
        // a score.
        NrRankingGroupInfo chkRankInfo2 = NrTSingleton<TableRankingGroupInfo>.Instance.Get(NrTSingleton<CUser>.Instance.Plunder_Grade + 1);

        // str is passed by ref to each ReplaceParam call, and its content is copied into a label
        // before the next call.
        string str = string.Empty;
        string string_value = string.Empty;
        string_value = ValtaNix.NTextManager.Instance.GetText("Interface", 1800);        
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str, string_value, "rank", strRankName);
        m_Label_Rank.text = str;

        string_value = ValtaNix.NTextManager.Instance.GetText("Interface", 1802);  
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str, string_value, "rank", strRankName);
        m_Label_RankExplain.text = str;

        string_value = ValtaNix.NTextManager.Instance.GetText("Interface", 1803);       
        // chkRankInfo1 is dereferenced here, so the player's current grade must exist in the
        // table.
        NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str, string_value, "addmoney", chkRankInfo1.bonus_rice.ToString());
        m_Label_RankBonus.text = str;

        if (chkRankInfo2 != null)
        {           
            string_value = ValtaNix.NTextManager.Instance.GetText("Interface", 1801);          
            NrTSingleton<CTextParser>.Instance.ReplaceParam(ref str, string_value, "score", chkRankInfo2.minscore.ToString());
            m_Label_NextRank.text = str;
        }
        else
        {          
            m_Label_NextRank.text = ValtaNix.NTextManager.Instance.GetText("Interface", 1804);
        }
    }
}
