/*
 * Picks and keeps one promotion hook for the running platform. PromoManager.Initialize attaches an
 * editor component, an iOS component, or the Google component for any other platform to a
 * persistent 'Promo' object. getPromo returns that component, so callers invoke PromoStart and
 * PromoEnd without checking the platform; before Initialize it returns null. Only the Google
 * variant does work: it calls appStart or appEnd on a Java PromoManager object, and logs an error
 * instead when that object is missing.
 */
using UnityEngine;

public abstract class Promo_Base : MonoBehaviour {
	public virtual void PromoStart(){
		
	}
	
	public virtual void PromoEnd(){
		
	}
}

public class Promo_Editor: Promo_Base
{
	public override void PromoStart()
	{
		base.PromoStart();
	}
	
	public override void PromoEnd()
	{
		base.PromoEnd();
	}
}

public class Promo_Google: Promo_Base
{
	private AndroidJavaObject 	_promoObject;
	private readonly string 	_promoManagerClassName = "com.teldetec.androidbilling.PromoManager";
	
	public Promo_Google()
	{
		_promoObject = new AndroidJavaObject(_promoManagerClassName);
	}
	
	public override void PromoStart()
	{
		base.PromoStart();
				
		if (_promoObject == null) {
			Debug.Log("ERROR, Promo_Google.cs, PromoStart(), _promoObject is Null");
			return;
		}
		
		NDebug.Log("프로모 모듈 활성화");
		_promoObject.Call("appStart");
	}
	
	public override void PromoEnd()
	{
		base.PromoEnd();
		
		if (_promoObject == null) {
			Debug.Log("ERROR, Promo_Google.cs, PromoEnd(), _promoObject is Null");
			return;
		}
		
		NDebug.Log("프로모 모듈 비활성화");
		_promoObject.Call("appEnd");
	}
}

public class Promo_Ios: Promo_Base
{
	
}

public class PromoManager : NrTSingleton<PromoManager>
{
	private Promo_Base	mPromo;
	
	private PromoManager() {
		
	}

	public bool Initialize()
	{
		// Initialize installs the implementation for the current platform on its own game object,
		// and always returns true.
		GameObject promoObject = new GameObject("Promo");
		// Kept across scene loads, so the chosen component lives for the rest of the session.
		// Calling Initialize again creates another Promo object and replaces mPromo.
		Object.DontDestroyOnLoad(promoObject);
		if (Application.isEditor) {
			mPromo = promoObject.AddComponent<Promo_Editor>();
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			mPromo = promoObject.AddComponent<Promo_Ios>();
		} else {
			mPromo = promoObject.AddComponent<Promo_Google>();
		}
		
		return true;
	}
	
	// -----------------------------------------
	// Promo Class
	// -----------------------------------------
	public Promo_Base getPromo()
	{
		return mPromo;
	}
}
