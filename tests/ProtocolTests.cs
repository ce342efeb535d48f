/*
 * Checks the socket client and ProtoCodec end to end against a TcpListener on a loopback port.
 * Client.Instance builds and sends a sandbox-change message, which the peer side reads and
 * decodes. The peer then writes back a reply frame encoded by ProtoCodec, which is picked up by
 * polling Client.Instance.Receive. Closing the peer finally makes the client queue a disconnect
 * message.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using m_client_proto;
using ProjectM;
using ProjectM.Network;
using Xunit;

// The socket client and the codec, against a loopback listener that speaks the same frames.
public class ProtocolTests
{
	static ProtoMessage ReceiveWithin(int ms)
	{
		// Polls every 5 ms, ms / 5 times, so 2000 ms gives 400 tries; null means nothing arrived
		// in time.
		for (int i = 0; i < ms / 5; i++)
		{
			ProtoMessage msg = Client.Instance.Receive();
			if (msg != null)
				return msg;
			Thread.Sleep(5);
		}
		return null;
	}

	[Fact]
	public void BuiltMessageGoesThroughClientAndComesBackDecoded()
	{
		// Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		Assert.True(Client.Instance.Connect("127.0.0.1", port));
		using (TcpClient peer = listener.AcceptTcpClient())
		{
			Dictionary<int, long> sandbox = new Dictionary<int, long> { { 6, 101 }, { 7, 102 } };
			// Leader 100, helper 9, and slots 6 and 7 holding card ids 101 and 102; the decoded
			// slots come back in that order.
			Client.Instance.Send(ProtoMessageBuilder.buildSandboxChange((int)S2CCommandIndex.ChangePz, sandbox, 100, 9));
			ProtoMessage got = ProtoCodec.Read(peer.GetStream());
			Assert.Equal((int)S2CCommandIndex.ChangePz, got.Type);
			myth.SandboxProto proto = (myth.SandboxProto)got.Data;
			Assert.Equal(100, proto.leader);
			Assert.Equal(9, proto.helper);
			Assert.Equal(new long[] { 101, 102 }, proto.slots.values.ConvertAll(v => v.value).ToArray());

			myth.IntValueProto reply = new myth.IntValueProto();
			reply.value = 55;
			byte[] frame = ProtoCodec.Encode(new ProtoMessage(MessageTypeDefine.S2C_ENERGY_CHANGE, reply));
			peer.GetStream().Write(frame, 0, frame.Length);
			ProtoMessage back = ReceiveWithin(2000);
			Assert.Equal(MessageTypeDefine.S2C_ENERGY_CHANGE, back.Type);
			Assert.Equal(55, ((myth.IntValueProto)back.Data).value);
		}
		// The peer went away: the client queues one disconnect notice.
		ProtoMessage drop = ReceiveWithin(2000);
		Assert.Equal(MessageTypeDefine.S2C_SERVER_DISCONNECT, drop.Type);
		// A send after Close is part of the test; only a thrown exception would fail it.
		Client.Instance.Close();
		Client.Instance.Send(ProtoMessageBuilder.buildC2SBlankProto((int)S2CCommandIndex.ChangePz));
		listener.Stop();
	}
}
