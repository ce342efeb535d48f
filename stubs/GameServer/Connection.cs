// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// One client link of the game TCP server: sends frames of ProtoCodec, knows its account and player.
using System;
using System.Net.Sockets;
using ProjectM.Network;

namespace GameServer
{
	public class Connection
	{
		public readonly Server Server;
		public readonly NetworkStream Stream;
		readonly TcpClient m_tcp;
		readonly object m_sendLock = new object();
		public string Passport;		// set by C2S_LOGIN with a valid session
		public Player Player;		// null until the account has a character

		public Connection(Server server, TcpClient tcp)
		{
			Server = server;
			m_tcp = tcp;
			Stream = tcp.GetStream();
		}

		public void Send(int type, object data)
		{
			byte[] frame = ProtoCodec.Encode(new ProtoMessage(type, data));
			try
			{
				lock (m_sendLock)
				{
					Stream.Write(frame, 0, frame.Length);
				}
			}
			catch (Exception e)
			{
				Server.Log("GameServer: send " + Server.RequestName(type) + " failed: " + e.Message);
				Close();
			}
		}

		public void Close()
		{
			m_tcp.Dispose();
		}
	}
}
