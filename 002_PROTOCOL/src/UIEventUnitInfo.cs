/*
 * Shows help for a clicked unit or building. The click handler works out a kind from the button's
 * data or from its parent's name, then looks that kind up in the unit table at its current level.
 * Soldiers, decorations and generals open the unit help UI, and anything else opens the building
 * info dialog. A helper sets a stat label and sizes a matching bar, and two handlers only close
 * their panel.
 */
using UnityEngine; 
using BaseTable; 

public class UIEventUnitInfo : MonoBehaviour
{
    private void Start()
    {
        
    }
    private void Update()
    {
    }
    
    /// <summary>
    /// Writes nowlevelvalue to the named label with group separators and sizes the named sprite as
    /// a bar of nowlevelvalue/maxlevelvalue times gauge pixels. For example, 50 of 100 with the
    /// default gauge of 523 gives 261.5, which is truncated to 261. Controls that are not found are
    /// skipped.
    /// </summary>
    private void SetInfoPanel(Transform tr, string labelname, string spritename, int nowlevelvalue, int maxlevelvalue, float gauge = 523.0f)
    {
        if(tr == null)
            return;

        UILabel lb_attack = UITool.GetControl<UILabel>(tr.gameObject, labelname);
        if (lb_attack != null)
            lb_attack.text = string.Format("{0:N0}", nowlevelvalue);

        UISprite lb_attack_sprite = UITool.GetControl<UISprite>(tr.gameObject, spritename);
        if (lb_attack_sprite != null)
            lb_attack_sprite.width = (int)((float)nowlevelvalue * gauge / maxlevelvalue);
    }

    private void OnClickUnitInfo(GameObject sender)
    {
        // 튜토리얼 중에는 동작하지 않음.
        if (NrTSingleton<QuestManager>.Instance.TutorialInfo.IsTutorial())
            return;

        if (null != sender)
        {
            UIButtonEx btnEx = sender.GetComponent<UIButtonEx>();
            // Buttons whose data is a string are ignored here.
            if (null != btnEx && btnEx.data is string)
                return;
        }
       
        int kind = -1;
        CTerritoryBuilding g_building_selected = NrTSingleton<CTerritory>.Instance.GetSelectedBuilding();
        if (g_building_selected != null)
        {
            string contentNum = string.Empty;

            // The parent object's name length chooses where the kind comes from. Names over 14
            // characters read the button data. Names of 9 to 14 characters have their first 8
            // characters stripped and the rest parsed, falling back to an int in the button data.
            // Shorter names read the button data.
            if (14 < sender.transform.parent.name.Length)
            {
                UIButtonEx btnEx = sender.GetComponent<UIButtonEx>();
                if (null != btnEx)
                    if (false == int.TryParse(btnEx.data.ToString(), out kind))
                        NDebug.LogError(string.Format("UIEentUnitInfo 버튼 데이터가 잘못되었습니다! - {0}", btnEx.data));
            }
            else if (8 < sender.transform.parent.name.Length)
            {
                contentNum = sender.transform.parent.name.Remove(0, 8);
                if (false == int.TryParse(contentNum, out kind))
                {
                    UIButtonEx btnEx = sender.GetComponent<UIButtonEx>();
                    if (null != btnEx && null != btnEx.data)
                        kind = (int)btnEx.data;                    
                    else
                    {
                        NDebug.LogError(string.Format("UIEventUnitInfo - content 가 잘못되었습니다! - {0}", contentNum));
                        return;
                    }
                }
            }
            else
            {
                if (null != sender)
                {
                    UIButtonEx btnEx = sender.GetComponent<UIButtonEx>();
                    if (null != btnEx)
                        if (false == int.TryParse(btnEx.data.ToString(), out kind))
                            NDebug.LogError(string.Format("UIEventUnitInfo 버튼 데이터가 잘못되었습니다! - {0}", btnEx.data));
                }
            }
             
        }
        else
        {
            if (null != sender)
            {
                UIButtonEx btnEx = sender.GetComponent<UIButtonEx>();
                if (null != btnEx)
                    if (false == int.TryParse(btnEx.data.ToString(), out kind))
                        NDebug.LogError(string.Format("UIEventUnitInfo 버튼 데이터가 잘못되었습니다! - {0}", btnEx.data));
            }
        }


        // kind stays -1 only when no parse was attempted; int.TryParse sets its out value to 0
        // when it fails.
        if (kind<0)
            return;

        // The unit row is looked up at the level the territory currently has for this kind.
        BaseTable.NrUnitInfo ui = NrTSingleton<BaseTable.TableUnitInfo>.Instance.Get(kind, NrTSingleton<CTerritory>.Instance.GetUnitLevel(kind));
        if (ui == null)
            return;

        //유닛이면
        if (ui.Type == (int)GameDef.eUnitType.Soldier || ui.Type == (int)GameDef.eUnitType.Decoration || ui.Type == (int)GameDef.eUnitType.General)
        {
            NrTSingleton<HelpUnitUIManager>.Instance.ShowUI(kind);
        }
        else//건물
        {
            // Any other type is shown from its level-1 building row, whatever level a selected
            // building has.
            BaseTable.NrBuildingInfo bi = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get(kind, 1);
            if (bi == null)
                return;

            BuildingInfoDlg kUIForm = UIFormManager.Instance.OpenUIForm<BuildingInfoDlg>("BuildingInfo3_New", TsLoadRequest.LoadType.None, "UI Root (2D)");
            kUIForm.SetBuildingInfo(bi);
        }
    }

    private void OnClickMoveMakeUnitUI(GameObject sender)
    {
        UITool.ClosePanel(sender);
    }

    private void OnClickMoveHousekeepingUI(GameObject sender)
    {
        UITool.ClosePanel(sender);
    }

    /// <summary>
    /// Prefers UIButton.current, then UIButtonEx.current; if neither is set, the overload receives
    /// null.
    /// </summary>
    public void OnClickUnitInfo()
    {
        GameObject obj = UIButton.current != null ? UIButton.current.gameObject : null;
        GameObject objEx = UIButtonEx.current != null ? UIButtonEx.current.gameObject : null;

        GameObject targetObj = obj != null ? obj : objEx;

        OnClickUnitInfo(targetObj);
    }
}
