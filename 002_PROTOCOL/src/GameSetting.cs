/*
 * Keeps the user's sound, music, invite, graphics quality and push-notification settings as one
 * singleton. Load reads the stored values from PlayerPrefs and applies music and sfx to
 * AudioManager. The setters change only the in-memory values; they are stored only when the
 * matching save method is called. save_push stores the push flags, sends them to the game server
 * and cancels the local notifications for disabled kinds. Push flags are not kept in PlayerPrefs:
 * Load sets every one to true.
 */
using UnityEngine;
using ValtaNix;
using System.Collections.Generic;


public class GameSetting : NrTSingleton<GameSetting>
{
	private const string SOUN_SFX_NAME			= "SFX";
	private const string SOUN_MUSIC_NAME		= "SOUND";
	private const string QUALITY_NAME			= "QualitySetting";
	private const string INVITE_NAME			= "InviteSetting";
	private bool sfx;
	private bool music;
	private bool invite;
	/// <summary>
	/// One flag for each ePushType, indexed by the enum value; the array has PUSH_MAX (8) entries.
	/// </summary>
	private bool[] push = new bool[(int)ePushType.PUSH_MAX];
	
	/// <summary>
	/// One-hot flags for the three quality levels; get_quality returns the index of the set flag.
	/// </summary>
	private bool[]	m_bQualityType = new bool[3];
	
	public enum ePushType
	{
		PUSH_BATTLE 	= 0,	/// 전투의 시작
		PUSH_BUILD,				/// 건물 완료
		PUSH_UPGRADE,			/// 업그레이드 완료
		PUSH_SHIELD,			/// 방어막 만료
		PUSH_GOLD_FULL,			/// 자원창고 차면 알림
		PUSH_TREATMENT,			/// 치료소 완료
		PUSH_GUILD,				/// 길드 초대
		PUSH_EVENT,				/// 이벤트 알림
		PUSH_MAX,				/// 최대
	}

	private GameSetting(){}
	
	public bool Initialize()
	{
		return true;
	}

	public void Load()
	{
		// Every push kind starts enabled on Load, whatever was chosen before.
		for( int i = 0; i < push.Length; ++i )
		{
			push[ i ] = true;
		}
		
		// A missing key defaults to 1, so sound starts enabled, and any stored value above 0
		// counts as enabled.
		sfx = PlayerPrefs.GetInt(SOUN_SFX_NAME, 1) > 0 ? true : false;
		music = PlayerPrefs.GetInt(SOUN_MUSIC_NAME, 1) > 0 ? true : false;
		
		invite = PlayerPrefs.GetInt(INVITE_NAME, 1) > 0 ? true : false;

		for( int i = 0; i < 3; i++ )
		{
			// With the default stored value 1 the flags become [false, true, false]; a stored
			// value outside 0..2 leaves all three false.
			m_bQualityType[i] = i == PlayerPrefs.GetInt(QUALITY_NAME, 1) ? true : false;
		}
		
		AudioManager.Instance.SetMusic(music);
		AudioManager.Instance.SetSfx(sfx);
	}	
	
	public bool get_music()
	{
		return this.music;
	}

	public bool get_sfx()
	{
		return this.sfx;
	}
	
	public bool get_invite()
	{
		return this.invite;
	}

	public void set_invite(bool _invite)
	{		
		// Changes only memory; save_InviteSetting writes the value to PlayerPrefs.
		if( this.invite == _invite )
		{
			return;
		}

		this.invite = _invite;
	}

	public void set_music( bool _music )
	{
		if(this.music == _music)
			return;

		this.music = _music;
		// AudioManager is told only when the value actually changes.
		AudioManager.Instance.SetMusic(music);
	}
	
	public void set_sfx( bool _sfx)
	{
		if(this.sfx == _sfx)
			return;
		
		this.sfx = _sfx;
		AudioManager.Instance.SetSfx(sfx);
	}
	
	public void set_push(ePushType pushType, bool _push)
	{
		// Neither stored nor sent; save_push does both.
		push[ (int)pushType ] = _push;
	}

	public void set_quality( QualityManager.eQualityType eType )
	{
		for( int i = 0; i < 3; i++ )
		{
			// An eType whose integer value is outside 0..2 clears all three flags.
			m_bQualityType[i] = i == (int)eType ? true : false;
		}
	}
	
	public int get_quality()
	{
		for( int i = 0; i < 3; i++ )
		{
			if(m_bQualityType[i])
				return i;
		}
		
		// Reached when no flag is set, as after an out-of-range Load or set_quality.
		return 0;
	}
	
	public bool get_push(ePushType pushType)
	{
		return push[ (int)pushType ];
	}
	
	// 사운드 설정을 파일에 저장한다.
	public void save_music_sfx()
	{
		PlayerPrefs.SetInt(SOUN_SFX_NAME, sfx ? 1 : 0);
		PlayerPrefs.SetInt(SOUN_MUSIC_NAME, music ? 1 : 0);
	}

	public void save_InviteSetting()
	{
		PlayerPrefs.SetInt(INVITE_NAME, invite ? 1 : 0);
	}
	
	// 품질 설정을 파일에 저장한다.
	public void Save_QualitySetting()
	{
		for( int i = 0; i < 3; i++ )
		{
			// Writes the index of the set flag; when none is set, the stored value is left as it
			// was.
			if(m_bQualityType[i])
				PlayerPrefs.SetInt(QUALITY_NAME, i);
		}
	}
	
	public void save_push(bool[] _push)
	{
		// _push may be shorter than push, leaving the remaining flags unchanged, but it must not
		// be longer, or the index goes out of range.
		for( int i = 0; i < _push.Length; ++i )
		{
			push[ i ] = _push[ i ];
		}
		
		PROTOCOL.GAME.GS_GAMESETTING_SET_REQ req = new PROTOCOL.GAME.GS_GAMESETTING_SET_REQ();
		for( int i = 0; i < push.Length; ++i )
		{
			// The request carries each flag as a byte, 1 for enabled and 0 for disabled.
			req.push[ i ] = push[ i ] ? (byte)1 : (byte)0;
		}
		PROTOCOL.SendPacket.GetInstance().SendObject( PROTOCOL.GAME.ID.ePACKET_ID.GS_GAMESETTING_SET_REQ, req );
		
		// Local notifications are cancelled only after the request is sent.
		apply_localpush();
	}
	
	// 사용자 설정에 따라서 로컬푸시 설정을 한다.
	private void apply_localpush()
	{
		// 방어막 만료
		if( false == push[ (int)ePushType.PUSH_SHIELD ] )	
		{
			// Cancels the local notification with fixed id 1; the gold and treatment branches
			// below use ids 0 and 50.
			GlobalFunc.CancelLocalPush(1);
		}
		
		// 골드 만땅
		if( false == push[ (int)ePushType.PUSH_GOLD_FULL ] )	
		
		{
			GlobalFunc.CancelLocalPush(0);
		}
		
		// 치료소
		if( false == push[ (int)ePushType.PUSH_TREATMENT ] )	
		{
			GlobalFunc.CancelLocalPush(50);
		}
		
		List<CTerritoryBuilding> list = NrTSingleton<CTerritory>.Instance.GetBuildingList();
		foreach( CTerritoryBuilding building in list )
		{
			// A building with a nonzero work index has any local notification for its current work
			// cancelled under that same index.
			if( building.GetWorkIdx() != 0 )
			{
				// 유닛 생산, 기술 연구
				if( false == push[ (int)ePushType.PUSH_BUILD ] )
				{
					// The PUSH_BUILD flag controls the upgrade, upgrade-collect and
					// research-upgrade commands, while PUSH_UPGRADE below controls the construct
					// command.
					if( building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.COM_UPGRADE ||
						building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.COM_UPGRADE_COLLECT ||
						building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.COM_RESEARCH_UPGRADE )
					{
						GlobalFunc.CancelLocalPush((int)building.GetWorkIdx());
					}
				}
				// 건물들 업그레이드
				if( false == push[ (int)ePushType.PUSH_UPGRADE ] )
				{
					if( building.GetWorkCommand() == GameDef.eCOMMAND_TYPE.COM_CONSTRUCT )
					{
						GlobalFunc.CancelLocalPush((int)building.GetWorkIdx());
					}
				}
			}			
		}
	}	
}
