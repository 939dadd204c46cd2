/*
 * Feeds PvP match and nearby-user packets to their receive handlers and checks what CPvproom and
 * the party invite dialog hold afterwards. Received serializes one packet into a deserializer read
 * from offset 0. Match builds a match notice with five slots, of which slot 0 (UID 100, team 1,
 * named chief) and slot 1 (UID 101, team 2) are filled. A guild match rebuilds the room, an
 * annihilation match leaves it as it is, and users at equal distance are all listed.
 */
using System.Collections.Generic;
using System.IO;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using UnityEngine;
using ValtaNix.Net.Serialization;
using Xunit;

[Collection( "Stages" )]
public class PvpRoomTests
{
	static NkDeserializePacket Received( object packet )
	{
		MemoryStream stream = new MemoryStream();
		int size;
		new RawSerializer( packet.GetType(), false ).Serialize( packet, stream, out size );
		return new NkDeserializePacket( stream.ToArray(), 0 );
	}

	static GS_PVP_MATCHBATTLE_USERINFO_NFY Match( BATTLE_TYPE type, int roomId )
	{
		GS_PVP_MATCHBATTLE_USERINFO_NFY nfy = new GS_PVP_MATCHBATTLE_USERINFO_NFY();
		nfy.byBattleType = (byte)type;
		nfy.i32RoomID = roomId;
		// Map kind 3 is the kind of the map info the test adds to TablePvpMapInfo.
		nfy.i32GroundMapKind = 3;
		nfy.SlotInfo = new PVP_USER_INFO[5];
		for ( int i = 0; i < 5; i++ )
		{
			nfy.SlotInfo[i] = new PVP_USER_INFO();
		}
		nfy.SlotInfo[0].UID = 100;
		nfy.SlotInfo[0].Team = 1;
		nfy.SlotInfo[1].UID = 101;
		nfy.SlotInfo[1].Team = 2;
		TKString.StringChar( "chief", ref nfy.SlotInfo[0].NickName );
		return nfy;
	}

	[Fact]
	public void AGuildMatchRebuildsTheRoomAsAFiveSlotRandomRoomAndAnAnnihilationMatchKeepsIt()
	{
		UIFormManagerTests.BuildUIRoot();
		BaseTable.NrPvpMapInfo map = new BaseTable.NrPvpMapInfo();
		map.mapkind = 3;
		NrTSingleton<BaseTable.TablePvpMapInfo>.Instance.Add( map );
		CPvproom room = NrTSingleton<CPvproom>.Instance;
		// A match unloads each general's pot art, named in the PvP unit table (as DataLoadLoop loads it).
		if ( NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance.Get( GameDef.KIND_GENERAL001, GameDef.eBattleType.RTS ) == null )
			ValtaNix.NDataGenericLoader.Load( Path.Combine( EngineLoop.ResourcesPath, "ndt", "pvpunit.txt" ), NrTSingleton<BaseTable.TablePvPMakeUnitInfo>.Instance, () => new BaseTable.NrPvPMakeUnitInfo(), false );

		// The guild match takes room 7 with slot 0 as chief. The room is stored as a random,
		// five-player, new room, and IsNowMovingServer is set.
		NrReceiveGame.GS_PVP_MATCHBATTLE_USERINFO_NFY( Received( Match( BATTLE_TYPE.GUILD, 7 ) ) );
		Assert.Equal( 7, room.RoomID );
		Assert.Equal( 100L, room.ChiefUid );
		Assert.Equal( (byte)BATTLE_TYPE.RANDOM, room.BattleType );
		Assert.Equal( (byte)E_PlayerCountType.eFive, room.PlayerCountType );
		Assert.Equal( (byte)ROOM_TYPE.NEW, room.RoomType );
		Assert.Equal( 101L, room.GetUserInfo( 1 ).UID );
		Assert.True( room.IsNowMovingServer );

		NrReceiveGame.GS_PVP_MATCHBATTLE_USERINFO_NFY( Received( Match( BATTLE_TYPE.GUILD_ANNIHILATION, 8 ) ) );
		// The annihilation match for room 8 leaves room 7 in place.
		Assert.Equal( 7, room.RoomID );
	}

	/// <summary> Nearby users at the same spot are all listed for the invite, the nearest first. </summary>
	[Fact]
	public void NearUsersAtTheSameDistanceAreAllListedNearestFirst()
	{
		UIFormManagerTests.BuildUIRoot();
		GS_GPS_NEAR_USERLIST_ACK ack = new GS_GPS_NEAR_USERLIST_ACK();
		ack.NearUserCnt = 3;
		MemoryStream stream = new MemoryStream();
		PacketSerializationTests.Write( stream, ack );
		foreach ( string name in new[] { "left", "right", "nearest" } )
		{
			GPS_USERINFO user = new GPS_USERINFO();
			TKString.StringChar( name, ref user.ID );
			// Two users are 0.02 off in both latitude and longitude, the same distance from the
			// player, and one is 0.01 off, the nearest.
			double away = ( name == "nearest" ) ? 0.01 : 0.02;
			user.latitude = NrTSingleton<CUser>.Instance.Latitude + away;
			user.longitude = NrTSingleton<CUser>.Instance.Longitude + away;
			PacketSerializationTests.Write( stream, user );
		}

		NrReceiveGame.GS_GPS_NEAR_USERLIST_ACK( new NkDeserializePacket( stream.ToArray(), 0 ) );
		Transform grid = UIFormManager.Instance.FindUIForm<PVP_PartyInviteDlg>( "PVP_PartyInvite2" ).GetControl<UIGrid>( "Grid_InvitePartyList" ).transform;
		var listed = new List<string>();
		for ( int i = 0; i < grid.childCount; i++ )
		{
			if ( grid.GetChild( i ).gameObject.activeSelf )
				listed.Add( grid.GetChild( i ).name + " " + NkUtil.GetChild( grid.GetChild( i ), "Label_Name" ).GetComponent<UILabel>().text );
		}
		listed.Sort();
		Assert.Equal( 3, listed.Count );
		Assert.Equal( "InvitePartyList00 nearest", listed[0] );
	}
}
