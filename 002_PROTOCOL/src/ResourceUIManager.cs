/*
 * Finds the widgets (ResourceUIData) that an open dialog uses for a resource counter, and animates
 * or refreshes those counters. GetResourceUIData resolves a scene and resource type to a field of
 * the matching dialog. It returns null when that dialog is closed or the pair has no mapping, and
 * every caller here skips null. Set works on the current scene: it moves the label by the change
 * in amount and plays short scale pops on the icon, effect and label. SetCash, SetRice and SetTree
 * push one change to every dialog variant of a resource, and UpdateResourceUI overwrites every
 * reachable label with current totals.
 */
using UnityEngine;
using System.Collections;
using System;
using Teldetec.Framework.Stage;
using ValtaNix;

/// <summary>
/// Widgets of one resource counter, plus the scales they are reset to before each pop animation.
/// </summary>
public class ResourceUIData
{
	public UISprite		icon;
	/// <summary>
	/// Set restores this scale on the icon before each ScaleFrom, so a rapid second change doesn't
	/// start from a scale left mid-tween.
	/// </summary>
	public Vector3		defualticonscale;
	public UISprite		effect;
	public Vector3      defualteffectscale;
	public UILabel		label;
	public Vector3		defaultlabelscale;
	public int			value_old;
	public int			value_new;
}

public class ResourceUIManager : NrTSingleton<ResourceUIManager> 
{
	/// <summary>
	/// Main-screen types plus per-dialog variants; MAX ends the range that UpdateResourceUI walks.
	/// </summary>
	public enum eResourceType
	{
		RICE = 0,
		TREE,
		CASH,
		PRISON,
		MAKEUNIT_RICE,
		MAKEUNIT_TREE,
		MAKEUNIT_CASH,
		UNITUPGRADE_RICE,
		UNITUPGRADE_TREE,
		UNITUPGRADE_CASH,
		BUILDSELECT_RICE,
		BUILDSELECT_TREE,
		BUILDSELECT_CASH,
		MONEYPROMOTION_RICE,
		MONEYPROMOTION_CASH,
		MAX,
	}

	private ResourceUIData[,]		data;

	private ResourceUIManager ()
	{
		
	}
	
	public new bool Initialize()
	{
		return true;
	}
	
	public void Update()
	{
		
	}

	/// <summary>
	/// Mapped pairs: RICE and CASH in FIELD or PVP read the main dialog. The MAKEUNIT, BUILDSELECT
	/// and MONEYPROMOTION rice and cash types read their own dialogs, and only in FIELD. Every
	/// other pair, the TREE types and PRISON included, falls through to null.
	/// </summary>
	public ResourceUIData GetResourceUIData(Scene.Type sceneType, ResourceUIManager.eResourceType _resource)
	{
		if( _resource == ResourceUIManager.eResourceType.RICE || 
			_resource == ResourceUIManager.eResourceType.CASH)
		{
			if(sceneType == Scene.Type.FIELD || sceneType == Scene.Type.PVP)
			{
				// If the dialog is not loaded, FindUIForm gives null, and that null is returned as
				// the result.
				MainDlg mainDlg = UIFormManager.Instance.FindUIForm<MainDlg>("yMainUI_New6");
				
				if(null == mainDlg)
					return null;

				if(_resource == ResourceUIManager.eResourceType.RICE)
				{
					return mainDlg.riceUIData;
				}
				else if(_resource == ResourceUIManager.eResourceType.CASH)
				{
					return mainDlg.cashUIData;
				}
			}
		}

		if( _resource == ResourceUIManager.eResourceType.MAKEUNIT_RICE || 
			_resource == ResourceUIManager.eResourceType.MAKEUNIT_CASH)
		{
			if(sceneType == Scene.Type.FIELD)
			{
				MakeUnitDlg	makeunitDlg = UIFormManager.Instance.FindUIForm<MakeUnitDlg>("MakeUnit_New4");
				
				if(null == makeunitDlg)
					return null;

				if(_resource == ResourceUIManager.eResourceType.MAKEUNIT_RICE)
				{
					return makeunitDlg.riceUIData;
				}
				else if(_resource == ResourceUIManager.eResourceType.MAKEUNIT_CASH)
				{
					return makeunitDlg.cashUIData;
				}
			}
		}

		if( _resource == ResourceUIManager.eResourceType.BUILDSELECT_RICE || 
			_resource == ResourceUIManager.eResourceType.BUILDSELECT_CASH)
		{
			if(sceneType == Scene.Type.FIELD)
			{
				BuildSelectDlg	buildselectDlg = UIFormManager.Instance.FindUIForm<BuildSelectDlg>("BuildSelect_New4");
				
				if(null == buildselectDlg)
					return null;
				
				if(_resource == ResourceUIManager.eResourceType.BUILDSELECT_RICE)
				{
					return buildselectDlg.riceUIData;
				}
				else if(_resource == ResourceUIManager.eResourceType.BUILDSELECT_CASH)
				{
					return buildselectDlg.cashUIData;
				}
			}
		}

		if( _resource == ResourceUIManager.eResourceType.MONEYPROMOTION_RICE || 
			_resource == ResourceUIManager.eResourceType.MONEYPROMOTION_CASH)
		{
			if(sceneType == Scene.Type.FIELD)
			{
				MoneyPromotionDlg	MoneyPromotionDlg = UIFormManager.Instance.FindUIForm<MoneyPromotionDlg>("MoneyPromotion3");
				
				if(null == MoneyPromotionDlg)
					return null;
				
				if(_resource == ResourceUIManager.eResourceType.MONEYPROMOTION_RICE)
				{
					return MoneyPromotionDlg.riceUIData;
				}
				else if(_resource == ResourceUIManager.eResourceType.MONEYPROMOTION_CASH)
				{
					return MoneyPromotionDlg.cashUIData;
				}
			}
		}
		
		return null;
	}

	public void Set(eResourceType _resource, int value_old, int value_new)
	{
		ResourceUIData	data = GetResourceUIData(Scene.CurScene, _resource);

		if(null == data)
			return;

		// Signed change handed to the counter. For example, 100 to 130 gives +30, and 130 to 100
		// gives −30.
		int diff = value_new - value_old;

		//	icon effect counting effect
		if(_resource == ResourceUIManager.eResourceType.PRISON)
		{
			// Instead of counting, the prison label is written outright as value_new over the
			// territory's maximum prisoner count.
			data.label.text = string.Format("포로 : {0}/{1}", value_new, NrTSingleton<CTerritory>.Instance.GetMaxPrisonerCnt());
		}
		else
		{
			NrTSingleton<CountingNumeric>.Instance.Add(data.label, diff);
		}
		
		if(_resource == ResourceUIManager.eResourceType.RICE || 
		   _resource == ResourceUIManager.eResourceType.TREE || 
		   _resource == ResourceUIManager.eResourceType.CASH)
		{
			GameObject	obj = data.icon.gameObject;
			// iTween.ScaleFrom jumps to the given scale and eases back to the current one. So the
			// icon pops to 1.2x and shrinks back to its default over 0.15 s.
			Vector3 		tar = new Vector3(1.2f, 1.2f, 1.2f);
			
			obj.transform.localScale = data.defualticonscale;
			
			Hashtable ht = new Hashtable();
			ht.Add("time", 0.15f);
			ht.Add("scale", tar);
			ht.Add("easetype", iTween.EaseType.easeOutQuad);
			iTween.ScaleFrom(obj, ht);
		}

		// Not every counter has an effect sprite; the Unity object test also skips one that has
		// been destroyed.
		if(data.effect)
		{	
			GameObject effect = data.effect.gameObject;
			// The effect pops from 10x back to its default scale in 0.15 s.
			Vector3 tar = new Vector3( 10f, 10f, 10f );

			effect.transform.localScale = data.defualteffectscale;
			
			Hashtable ht = new Hashtable();
			ht.Add("time", 0.15f);
			ht.Add("scale", tar);
			ht.Add("easetype", iTween.EaseType.easeOutQuad);
			iTween.ScaleFrom(effect, ht);
		}
		
		if(_resource == ResourceUIManager.eResourceType.RICE || 
		   _resource == ResourceUIManager.eResourceType.TREE || 
		   _resource == ResourceUIManager.eResourceType.CASH)
		{
			GameObject	obj = data.label.gameObject;
			// The label pops from 1.5x back to its default over 0.3 s, twice as long as the icon.
			Vector3 		tar = new Vector3(1.5f, 1.5f, 1.5f);
			
			obj.transform.localScale = data.defaultlabelscale;
			
			Hashtable ht = new Hashtable();
			ht.Add("time", 0.3f);
			ht.Add("scale", tar);
			ht.Add("easetype", iTween.EaseType.easeOutQuad);
			iTween.ScaleFrom(obj, ht);
		}
	}

    /// <summary>
    /// Each variant resolves on its own, so only dialogs that are open get animated; the rest stop
    /// at the null check in Set.
    /// </summary>
    public void SetCash(int value_old, int value_new)
    {
		Set(ResourceUIManager.eResourceType.CASH, value_old, value_new);
		Set(ResourceUIManager.eResourceType.MAKEUNIT_CASH, value_old, value_new);
		Set(ResourceUIManager.eResourceType.BUILDSELECT_CASH, value_old, value_new);
		Set(ResourceUIManager.eResourceType.MONEYPROMOTION_CASH, value_old, value_new);
    }

	/// <summary>
	/// Same fan-out for rice. Because Set uses Scene.CurScene, the dialog variants resolve only in
	/// FIELD, while the main counter also resolves in PVP.
	/// </summary>
	public void SetRice(int value_old, int value_new)
	{
		Set(ResourceUIManager.eResourceType.RICE, value_old, value_new);
		Set(ResourceUIManager.eResourceType.MAKEUNIT_RICE, value_old, value_new);
		Set(ResourceUIManager.eResourceType.UNITUPGRADE_RICE, value_old, value_new);
		Set(ResourceUIManager.eResourceType.BUILDSELECT_RICE, value_old, value_new);
		Set(ResourceUIManager.eResourceType.MONEYPROMOTION_RICE, value_old, value_new);
	}

	public void SetTree(int value_old, int value_new)
	{
		Set(ResourceUIManager.eResourceType.TREE, value_old, value_new);
		Set(ResourceUIManager.eResourceType.MAKEUNIT_TREE, value_old, value_new);
		Set(ResourceUIManager.eResourceType.UNITUPGRADE_TREE, value_old, value_new);
		Set(ResourceUIManager.eResourceType.BUILDSELECT_TREE, value_old, value_new);
	}

	public void SetPrison(int value_old, int value_new)
	{
		Set(ResourceUIManager.eResourceType.PRISON, value_old, value_new);
	}

	/// <summary>
	/// Walks every scene from NONE up to COUNT and every resource type below MAX. The main dialog
	/// therefore gets written once for FIELD and once for PVP.
	/// </summary>
	public void UpdateResourceUI()
	{
		for( Scene.Type sceneType = Scene.Type.NONE; 
		     sceneType < Scene.Type.COUNT; 
		     ++sceneType )
		{
			for( eResourceType resource = eResourceType.RICE;
			     resource < eResourceType.MAX;
			     ++resource )
			{
				ResourceUIData resourceUIData = GetResourceUIData( sceneType, resource );
				if( resourceUIData == null )
					continue;

				// Skips counters without a label, since the label is the only widget this method
				// touches.
				if( resourceUIData.label == null )
					continue;

				switch ( resource )
				{
				// N0 adds thousands separators and drops decimals; for example, 1234567 becomes
				// 1,234,567 under an English culture. PRISON and types without a case keep their
				// current text.
				case eResourceType.RICE: 			resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CTerritory>.Instance.GetRice() ); 				break;
				case eResourceType.TREE:			resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CTerritory>.Instance.GetTree() ); 				break;
				case eResourceType.CASH:			resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Cash ); 						break;
				case eResourceType.MAKEUNIT_RICE:	resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CTerritory>.Instance.GetRice() ); 				break;
				case eResourceType.MAKEUNIT_TREE:	resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CTerritory>.Instance.GetTree() ); 				break;
				case eResourceType.MAKEUNIT_CASH:	resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Cash ); 						break;
				case eResourceType.BUILDSELECT_RICE:	resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CTerritory>.Instance.GetRice() ); 				break;
				case eResourceType.BUILDSELECT_TREE:	resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CTerritory>.Instance.GetTree() ); 				break;
				case eResourceType.BUILDSELECT_CASH:	resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Cash ); 						break;
				case eResourceType.MONEYPROMOTION_RICE:	resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CTerritory>.Instance.GetRice() ); 				break;
				case eResourceType.MONEYPROMOTION_CASH:	resourceUIData.label.text = string.Format("{0:N0}", NrTSingleton<CUser>.Instance.Cash ); 						break;
				}
			}
		}
	}
}
