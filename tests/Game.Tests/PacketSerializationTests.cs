/*
 * Round-trips protocol structs through RawSerializer and NkDeserializePacket. One test covers a
 * head whose counts say how many records follow it, and the other a fixed-length string field that
 * cuts a longer value.
 */
using System.IO;
using PROTOCOL;
using PROTOCOL.COMMON;
using PROTOCOL.GAME;
using ValtaNix.Net.Serialization;
using Xunit;

public class PacketSerializationTests
{
	/// <summary>
	/// Serializes by the packet's runtime type and discards the written size. NewsTests,
	/// GuildNewsTests and PvpRoomTests also build packet bodies with it.
	/// </summary>
	internal static void Write(Stream stream, object packet)
	{
		int size;
		new RawSerializer(packet.GetType(), false).Serialize(packet, stream, out size);
	}

	[Fact]
	public void PacketWithStringsArraysAndCountedRecordsRoundTrips()
	{
		GS_TERRITORY_VISIT_ACK head = new GS_TERRITORY_VISIT_ACK();
		head.MapUniq = 3;
		head.NickName = "방문자".ToCharArray();
		head.OwnerUID = -7L;
		head.BuildCnt = 2;
		head.UnitCnt = 1;
		MemoryStream stream = new MemoryStream();
		// This leading byte is not part of the packet. The reader starts at offset 1, and
		// TotalReadByte must equal the length without it, which shows every record was read.
		stream.WriteByte(0xEE);
		Write(stream, head);
		for (int i = 0; i < head.BuildCnt; i++)
		{
			BUILD_INFO building = new BUILD_INFO();
			building.i64IDX = i + 1;
			building.i16Cell_X = (short)(10 * i);
			Write(stream, building);
		}
		UNIT_INFO unit = new UNIT_INFO();
		unit.i32Cnt = 40;
		Write(stream, unit);

		NkDeserializePacket packet = new NkDeserializePacket(stream.ToArray(), 1);
		GS_TERRITORY_VISIT_ACK readHead = packet.GetPacket<GS_TERRITORY_VISIT_ACK>();
		Assert.Equal(3, readHead.MapUniq);
		// The nickname is a fixed 21-char field: the three characters, then '\0' padding.
		Assert.Equal(21, readHead.NickName.Length);
		Assert.Equal("방문자", new string(readHead.NickName, 0, 3));
		Assert.Equal('\0', readHead.NickName[3]);
		Assert.Equal(-7L, readHead.OwnerUID);
		for (int i = 0; i < readHead.BuildCnt; i++)
		{
			BUILD_INFO building = packet.GetPacket<BUILD_INFO>();
			Assert.Equal(i + 1, building.i64IDX);
			Assert.Equal(10 * i, building.i16Cell_X);
		}
		Assert.Equal(40, packet.GetPacket<UNIT_INFO>().i32Cnt);
		Assert.Equal(stream.Length - 1, packet.TotalReadByte);
	}

	[Fact]
	public void AStringLongerThanItsLengthIsCutAndKeepsItsTerminator()
	{
		ValtaNix.AuthServer.PROTOCOL.SU_AUTO_LOGIN_REQ request = new ValtaNix.AuthServer.PROTOCOL.SU_AUTO_LOGIN_REQ();
		request.authkey = new string('k', 40);
		request.userSN = 5L;
		MemoryStream stream = new MemoryStream();
		Write(stream, request);

		// The fixed field sizes total 179 bytes. The 40-char key is cut to 36 characters, so byte
		// 44, the key field's last, stays the 0 terminator.
		Assert.Equal(8 + 37 + 4 + 65 + 65, stream.Length);
		Assert.Equal(0, stream.GetBuffer()[8 + 36]);
		ValtaNix.AuthServer.PROTOCOL.SU_AUTO_LOGIN_REQ read = new NkDeserializePacket(stream.ToArray(), 0).GetPacket<ValtaNix.AuthServer.PROTOCOL.SU_AUTO_LOGIN_REQ>();
		Assert.Equal(new string('k', 36), read.authkey);
		Assert.Equal(5L, read.userSN);
		Assert.Equal(string.Empty, read.extraDataSection);
	}
}
