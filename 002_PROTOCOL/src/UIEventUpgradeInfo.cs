/*
 * Drives the building upgrade info panel. SelectBuilding stores the target in a static field, and
 * the amount button later checks that building's CanUpgrade flags. On failure it shows a message
 * for the first flag that is set, and for missing rice it opens a cash notice with the shortfall
 * and its zem cost. On success it hides the info panel's detail sections, asks the territory
 * worker to extend the building to its next level, closes the panels and releases the selected
 * building. The palace button opens the palace upgrade info form and closes the info panel.
 */
using UnityEngine;


public class UIEventUpgradeInfo : MonoBehaviour
{
	/// <summary>
	/// Shared by every instance. It is set only through SelectBuilding, and OnClickAmount returns
	/// early while it is null.
	/// </summary>
	private static CTerritoryBuilding building_selected = null;

	void Start()
	{
		
	}
	
	void Update()
	{
		
	}
	
	void OnClickAmount( GameObject sender )
	{
		if (building_selected == null)
			return;

		UIPanel parent_dlg = NGUITools.FindInParents<UIPanel>(sender);
		// The enclosing panel's name decides below whether the info panel's sections are hidden.
		string type	= parent_dlg.name;
		
		bool NeedMaxGrade	= false;
		bool NotEnoughRice	= false;
		bool NotEnoughPopulation = false;
		bool WrongTimeError = false;
				
		bool CanStart = building_selected.CanUpgrade( ref NeedMaxGrade, ref NotEnoughRice, 
		                                                ref NotEnoughPopulation, ref WrongTimeError,
														true );
		if( false == CanStart )
		{
			if( NeedMaxGrade )
			{
                string str = string.Format(NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_250"));
				GlobalFunc.SetSystemMessage( str, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0 );
			}
			else if( NotEnoughPopulation )
			{
                string str = string.Format(NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_251"));
				GlobalFunc.SetSystemMessage( str, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0 );
			}
			else if( NotEnoughRice ) // 양이 부족합니다 - 충전여부물어보기
			{
				int needRice = 0;
				string str = string.Empty;
				int zem = 0;

				BaseTable.NrBuildingInfo info = NrTSingleton<BaseTable.TableBuildingInfo>.Instance.Get ( building_selected.kind, building_selected.level + 1, BaseTable.NrBuildingInfoType.SIEGE );
				if (info != null)
				{
					if (0 < info.CostRice)
					{
						// The shortfall is the next level's rice cost minus the rice held: a cost
						// of 5000 with 3200 held gives 1800, shown as "1,800". If the cost is 0,
						// needRice stays 0 and str stays empty.
						needRice = (int)info.CostRice - NrTSingleton<CTerritory>.Instance.GetRice();
						str = NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_66");
					}
					
					zem = GlobalFunc.GetCostZemFromResource( needRice );
				}
			
				CashNoticeDlg Dlg = UIFormManager.Instance.GetUIForm<CashNoticeDlg>("CashNotice_New", "UI Root (2D)");
				if( null != Dlg )
				{
					string titleMsg = NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_67");
                    string resourceMsg = NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_68");

                    string temp = string.Empty;
                    NrTSingleton<CTextParser>.Instance.ReplaceParam(ref temp, resourceMsg, "param", str, "param1", needRice.ToString("N0") );
					
					string message = temp;
					Dlg.SetMessge(titleMsg, message, zem);
					Dlg.Open();
				}
				
				// Sets the cash event type to EXTEND.
				UIEventCash.SetType( UIEventCash.eType.EXTEND );
			}
			else if( WrongTimeError )
			{
				string temp = NrTSingleton<NKCStringTable>.Instance.GetString("SystemMessage_152");
				GlobalFunc.SetSystemMessage( temp, GameDef.eSYSTEM_MESSAGE_TYPE.WHITE, 0 );
			}
			
			return;
		}
		
		if(type == "BuildingUpgradeInfo3_New")
		{
			// Inside the info panel, this hides Info_Type1, Info_Type2_1 to _7 and Info_Type3_1 to
			// _3 before closing it.
			Transform obj = NkUtil.GetChild(parent_dlg.gameObject.transform, "02.Info_Type1");
			if(obj != null)
			{
				obj.gameObject.SetActive(false);
			}
			
			for(int i=1; i<8; i++)
			{
				obj = NkUtil.GetChild(parent_dlg.gameObject.transform, string.Format("02.Info_Type2_{0}", i));	
				if(obj != null)
				{
					obj.gameObject.SetActive(false);
				}
			}
			for(int i=1; i<4; i++)
			{
				obj = NkUtil.GetChild(parent_dlg.gameObject.transform, string.Format("02.Info_Type3_{0}", i));	
				if(obj != null)
				{
					obj.gameObject.SetActive(false);
				}
			}
			
			parent_dlg = UITool.ClosePanel(sender);		
		}
		
		// 영지확장
		NrTSingleton<TerritoryWorker>.Instance.tryToExtend( (short)building_selected.cell.X, (short)building_selected.cell.Y, 
		                                                    building_selected.kind, building_selected.level + 1,
		                                                    null, null, false );
		
		UITool.ClosePanel( sender );
		
		// The selection is released only after the extend request is sent and the panels are
		// closed.
		UITool.ClosePanel( "BuildingUpgradeInfo3_New" );

		NrTSingleton<CTerritory>.Instance.ReleaseSelectedBuilding();
	}
	
	public static void SelectBuilding( CTerritoryBuilding building )
	{
		building_selected = building;
	}
	
	void OnClickPalaceUpgradeInfo( GameObject sender )
	{
        PalaceUpgradeInfoDlg Form = UIFormManager.Instance.OpenUIForm<PalaceUpgradeInfoDlg>("PalaceUpgradeInfo_New3", TsLoadRequest.LoadType.None, "UI Root (2D)"); 
        if (null != Form)
        {
            Form.SetData(false);
        }
		UITool.ClosePanel("BuildingUpgradeInfo3_New");
	}
}
