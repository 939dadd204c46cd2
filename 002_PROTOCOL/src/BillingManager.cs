/*
 * Holds the lazily created billing singleton: the first Instance access makes a persistent
 * "@BillingManager" GameObject. Adding the component runs Awake, which builds a child object for
 * the store fixed by mstoreName and attaches the matching Billing_Base component. Callers reach
 * the store through Instance.getBillingBase(). The manager also keeps the chosen billing type and
 * a few public flags.
 */
using UnityEngine;

public class BillingManager : MonoBehaviour
{
	static GameObject RootGameObject;
	static string RootGameObjectName = "@BillingManager";
	
	static BillingManager Inst;
	
	public static BillingManager Instance
	{
		get
		{
			// Unity runs Awake inside AddComponent, so mBB already exists when Instance first
			// returns.
			if( Inst == null )
			{
				NDebug.Log("빌링 - 매니저 인스턴스");
				
				RootGameObject = new GameObject( RootGameObjectName );
				Inst = RootGameObject.AddComponent<BillingManager>();
				
				// DontDestroyOnLoad keeps the manager and its store child alive across scene
				// loads.
				DontDestroyOnLoad( RootGameObject );
				
				// Runs only on creation, after Inst is set, so if PromoStart reads Instance it
				// reuses this object instead of building a second one.
				NrTSingleton<PromoManager>.Instance.getPromo().PromoStart();
			}
			
			return Inst;
		}
	}
	
	public enum StoreName
	{
		//변경/추가가 될 경우 다른 개발자에게 알려 통일시켜야 함.
		Billing_Google = 0,
		Billing_IOS,
		Billing_TStore,
		Billing_NStore,
		Billing_Test,
	}
	
	/// <summary>
	/// Because mstoreName is fixed to Billing_Google, this returns "android"; a value outside the
	/// enum gives "failed Name".
	/// </summary>
	public string GetStoreName()
	{
		if(mstoreName == StoreName.Billing_Google)
			return "android";
		else if(mstoreName == StoreName.Billing_IOS)
			return "ios";
		else if(mstoreName == StoreName.Billing_NStore)
			return "tstore";
		else if(mstoreName == StoreName.Billing_TStore)
			return "nstore";
		else if(mstoreName == StoreName.Billing_Test)
			return "test";
		
		return "failed Name";
	}
	
	public enum eBilingState
	{
		INIT = 1,
		OTP,
		VERIFIED,
		CONSUME,
	}
	
	public enum eBillingType
	{
		BT_SELF = 1,	
		BT_GIFT,		
		BT_MAX,
	};
	
	public enum eITEM_TYPE
	{
		IT_CASH = 1,
		IT_MAX,
	};
	
	private eBillingType m_eBillingType;
	/// <summary>
	/// Both Init and getBillingBase key on this static readonly value, so the store is chosen at
	/// compile time.
	/// </summary>
	static public readonly StoreName mstoreName = StoreName.Billing_Google;
	
	Billing_Base mBB;
	
	public bool isBS = false;
	public bool InitPass = false;
	public string OTPKEY = string.Empty;
	
	void Awake()
	{
		Init(mstoreName);
	}
	
	void Init(StoreName strName)
	{
		// The child GameObject is named after the enum value, for example "Billing_Google".
		GameObject go = new GameObject( strName.ToString() );
		go.transform.parent = transform;
		
		//MAKE BILLING
		if (strName.Equals(StoreName.Billing_Google))
		{
			// Only Billing_Google gets a component; for any other store, mBB stays null.
			mBB = go.AddComponent<Billing_Google>();
		}
	}
	
	public Billing_Base getBillingBase()
	{
		// For any store other than Billing_Google this returns null, so callers that chain calls
		// on it would throw.
		if(mstoreName == StoreName.Billing_Google)
			return (Billing_Google)mBB;
		
		return null;		
	}

	public void SetBillingState()
	{
		
	}
	
	public void SetBillingType(eBillingType eType)
	{
		m_eBillingType = eType;
	}
	public eBillingType GetBillingType()
	{
		return m_eBillingType;
	}
	
	public void PromoCode(string args)
	{
		NDebug.Log("PromoCode Update start");
		
		// Asks the store plugin about the inventory for the item IDs the billing object currently
		// holds.
		GoogleIAB.queryInventory(BillingManager.Instance.getBillingBase().getITEMLIST().ToArray());
	}
}
