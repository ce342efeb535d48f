using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace ProjectM.Network
{
	/// <summary>
	/// The game socket. Frames are ProtoCodec's ([int32 length][int32 type][protobuf body],
	/// big-endian, length = bytes of type + body). A reader thread queues decoded messages;
	/// Receive() hands them to the main thread without blocking. A connection lost by the remote
	/// side or an error (not by Close) queues one S2C_SERVER_DISCONNECT.
	/// </summary>
	public class Client
	{
		public const int ConnectTimeoutMs = 5000;

		static readonly Client s_instance = new Client ();

		public static Client Instance { get { return s_instance; } }

		readonly object m_lock = new object ();
		readonly object m_sendLock = new object ();
		readonly Queue<ProtoMessage> m_queue = new Queue<ProtoMessage> ();
		TcpClient m_tcp;
		NetworkStream m_stream;
		// Bumped on every Connect/Close/drop, so a stale reader queues nothing.
		int m_session;

		public bool Connected {
			get { lock (m_lock) { return m_tcp != null; } }
		}

		public bool Connect (string host, int port)
		{
			Close ();
			TcpClient tcp = new TcpClient ();
			try {
				if (!tcp.ConnectAsync (host, port).Wait (ConnectTimeoutMs)) {
					throw new TimeoutException ("connect timed out");
				}
				tcp.NoDelay = true;
			} catch (Exception e) {
				tcp.Dispose ();
				Utility.DebugLogWarning ("Client.Connect " + host + ":" + port + " failed: " + e.GetBaseException ().Message);
				return false;
			}
			NetworkStream stream = tcp.GetStream ();
			int session;
			lock (m_lock) {
				m_tcp = tcp;
				m_stream = stream;
				m_queue.Clear ();
				session = ++m_session;
			}
			Thread reader = new Thread (() => ReadLoop (stream, session));
			reader.IsBackground = true;
			reader.Name = "Client reader";
			reader.Start ();
			Utility.DebugLog ("Client connected to " + host + ":" + port);
			return true;
		}

		public void Close ()
		{
			TcpClient tcp;
			lock (m_lock) {
				tcp = m_tcp;
				m_tcp = null;
				m_stream = null;
				m_session++;
				// What the closed link brought and nobody took yet is dropped with it.
				m_queue.Clear ();
			}
			if (tcp != null) {
				tcp.Dispose ();
			}
		}

		public void Send (ProtoMessage msg)
		{
			NetworkStream stream;
			int session;
			lock (m_lock) {
				stream = m_stream;
				session = m_session;
			}
			if (stream == null || msg == null) {
				Utility.DebugLogWarning ("Client.Send: not connected, message dropped");
				return;
			}
			byte[] frame = ProtoCodec.Encode (msg);
			try {
				lock (m_sendLock) {
					stream.Write (frame, 0, frame.Length);
				}
			} catch (Exception e) {
				Utility.DebugLogWarning ("Client.Send failed: " + e.Message);
				Drop (session);
			}
		}

		/// <summary>True while a received message waits to be taken.</summary>
		public bool HasMessage {
			get { lock (m_lock) { return m_queue.Count > 0; } }
		}

		/// <summary>The next received message, or null when none is queued.</summary>
		public ProtoMessage Receive ()
		{
			lock (m_lock) {
				return m_queue.Count > 0 ? m_queue.Dequeue () : null;
			}
		}

		void ReadLoop (NetworkStream stream, int session)
		{
			try {
				for (ProtoMessage msg = ProtoCodec.Read (stream); msg != null; msg = ProtoCodec.Read (stream)) {
					lock (m_lock) {
						if (session != m_session) {
							return;
						}
						m_queue.Enqueue (msg);
					}
				}
			} catch (Exception) {
			}
			Drop (session);
		}

		// The link of this session is gone without our Close: close it and tell the game once.
		void Drop (int session)
		{
			TcpClient tcp;
			lock (m_lock) {
				if (session != m_session) {
					return;
				}
				tcp = m_tcp;
				m_tcp = null;
				m_stream = null;
				m_session++;
				m_queue.Enqueue (new ProtoMessage (MessageTypeDefine.S2C_SERVER_DISCONNECT, null));
			}
			if (tcp != null) {
				tcp.Dispose ();
			}
		}
	}
}
