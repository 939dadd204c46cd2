using UnityEngine;

/// <summary>
/// Drives a 2D unit's sprite animation: its state (idle, walk, attack, die) and the one of eight
/// directions it faces, turned by SetDirection from an angle in degrees (0 the map's +z, turning
/// clockwise) or by LookAt towards a point. ForceStart plays the state again from its start.
/// A unit whose sprites have no die animation (disable_support_die_ani_manual) keeps its last
/// state when it dies. SetColor tints its materials; SetPowerObject shows it powered up in a
/// colour until it is taken off.
/// </summary>
public class AnimationController : MonoBehaviour
{
	public enum eState
	{
		Idle,
		Walk,
		Attack,
		Die,
	}

	private const int DIRECTION_NUM = 8;

	private eState m_eState = eState.Idle;
	private int m_iDirection = 0;
	private float m_fStateTime = 0f;
	private bool m_bSupportDieAni = true;
	private bool m_bPowerObj = false;

	public bool IsNowPowerObj
	{
		get { return m_bPowerObj; }
	}

	private void Update()
	{
		m_fStateTime += Time.deltaTime;
	}

	public void SetState( eState state )
	{
		if ( state == eState.Die && m_bSupportDieAni == false )
		{
			return;
		}
		if ( m_eState != state )
		{
			m_eState = state;
			m_fStateTime = 0f;
		}
	}

	public void ForceStart()
	{
		m_fStateTime = 0f;
	}

	/// <summary>
	/// Faces the direction nearest to angle; kind is the unit's kind (-1 for any).
	/// </summary>
	public void SetDirection( float angle, int kind )
	{
		float fStep = 360f / DIRECTION_NUM;
		float fAngle = ( ( angle % 360f ) + 360f ) % 360f;
		m_iDirection = (int)Mathf.Floor( fAngle / fStep + 0.5f ) % DIRECTION_NUM;
	}

	public void SetDirection( Vector3 dir, int kind )
	{
		SetDirection( Mathf.Atan2( dir.x, dir.z ) * Mathf.Rad2Deg, kind );
	}

	public void LookAt( Vector3 pos, int kind )
	{
		Vector3 kDir = pos - transform.position;
		if ( kDir.x == 0f && kDir.z == 0f )
		{
			return;
		}
		SetDirection( Mathf.Atan2( kDir.x, kDir.z ) * Mathf.Rad2Deg, kind );
	}

	/// <summary>
	/// A box collider around the unit, for picking it.
	/// </summary>
	public void MakeCollider()
	{
		if ( gameObject.GetComponent<BoxCollider>() == null )
		{
			gameObject.AddComponent<BoxCollider>();
		}
	}

	public void SetColor( Color color )
	{
		MaterialController.ChangeColor( gameObject, "_Color", color );
	}

	public void SetPowerObject( bool bPower, Color color )
	{
		m_bPowerObj = bPower;
		SetColor( bPower ? color : Color.white );
	}

	public void disable_support_die_ani_manual()
	{
		m_bSupportDieAni = false;
	}

	public bool is_support_die_ani()
	{
		return m_bSupportDieAni;
	}
}
