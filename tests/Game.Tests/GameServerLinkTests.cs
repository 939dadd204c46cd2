using System;
using System.Collections.Generic;
using System.Threading;
using PROTOCOL;
using PROTOCOL.GAME;
using PROTOCOL.GAME.ID;
using Xunit;

[Collection( "Stages" )]
public class GameServerLinkTests
{
	[Fact]
	public void TheLinkDeliversTheEncryptKeyAndTheAnswersToTheLoginUntilQuit()
	{
		List<ePACKET_ID> received = new List<ePACKET_ID>();
		Func<byte[], int, PacketHeader, int> receive = (buffer, index, header) =>
		{
			received.Add((ePACKET_ID)header.type);
			return 0;
		};
		BaseNet_Game net = BaseNet_Game.GetInstance();
		Assert.True(net.ConnectGameServer("127.0.0.1", StandInServers.GamePort));
		for (int frame = 0; frame < 200 && received.Count < 1; frame++)
		{
			Thread.Sleep(10);
			net.Update(receive);
		}

		SendPacket.GetInstance().SendObject(ePACKET_ID.GS_LOGIN_REQ, new GS_LOGIN_REQ());
		for (int frame = 0; frame < 200 && received.Count < 3; frame++)
		{
			Thread.Sleep(10);
			net.Update(receive);
		}

		Assert.Equal(new ePACKET_ID[] { ePACKET_ID.GS_ENCRYPTKEY_NFY, ePACKET_ID.GS_LOGIN_ACK, ePACKET_ID.GS_PATCH_START_NFY }, received);
		net.Quit();
		Assert.Null(net.GetSocket());
		Assert.False(net.ReConnectServer());
	}
}
