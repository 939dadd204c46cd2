using System.IO;
using PROTOCOL;
using PROTOCOL.COMMON;
using ValtaNix.AuthServer.PROTOCOL;
using ValtaNix.Net.Serialization;
using Xunit;

public class PacketSerializationTests
{
	private static void Write(Stream stream, object packet)
	{
		int size;
		new RawSerializer(packet.GetType(), false).Serialize(packet, stream, out size);
	}

	[Fact]
	public void PacketWithStringsArraysAndCountedRecordsRoundTrips()
	{
		SU_SERVERINFO_ACK head = new SU_SERVERINFO_ACK();
		head.worldListCount = 1;
		head.worldList = "1\t첫 월드";
		head.serverListCount = 2;
		head.serverList = new string('x', 2000);
		MAILBOX_INFO[] records = new MAILBOX_INFO[2];
		for (int i = 0; i < records.Length; i++)
		{
			records[i] = new MAILBOX_INFO();
			records[i].MailID = 1000L + i;
			records[i].Rice = -1;
			"닉네임".CopyTo(0, records[i].CharName_Send, 18, 3);
		}

		MemoryStream stream = new MemoryStream();
		stream.WriteByte(0xEE);
		Write(stream, head);
		foreach (MAILBOX_INFO record in records)
		{
			Write(stream, record);
		}

		NkDeserializePacket packet = new NkDeserializePacket(stream.ToArray(), 1);
		SU_SERVERINFO_ACK readHead = packet.GetPacket<SU_SERVERINFO_ACK>();
		Assert.Equal("1\t첫 월드", readHead.worldList);
		Assert.Equal(1559, readHead.serverList.Length);
		Assert.Equal(2, readHead.serverListCount);
		for (int i = 0; i < readHead.serverListCount; i++)
		{
			MAILBOX_INFO record = packet.GetPacket<MAILBOX_INFO>();
			Assert.Equal(1000L + i, record.MailID);
			Assert.Equal(-1, record.Rice);
			Assert.Equal("닉네임", new string(record.CharName_Send, 18, 3));
		}
		Assert.Equal(stream.Length - 1, packet.TotalReadByte);
	}
}
