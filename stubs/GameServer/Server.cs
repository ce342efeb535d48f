// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// Lifecycle, the game TCP listener (frames of ProtoCodec, one thread a connection) and the state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using m_client_proto;
using myth;
using ProjectM.Network;

namespace GameServer
{
	public partial class Server : IDisposable
	{
		public readonly ServerOptions Options;
		/// <summary>Guards every piece of state; request handlers run holding it.</summary>
		public readonly object Lock = new object();

		TcpListener m_http, m_game;
		readonly List<Connection> m_connections = new List<Connection>();
		readonly Dictionary<int, Action<Connection, ProtoMessage>> m_handlers = new Dictionary<int, Action<Connection, ProtoMessage>>();
		readonly Dictionary<string, Player> m_players = new Dictionary<string, Player>();	// by passport
		int m_nextCid = 1001;
		int m_startEnergy;
		volatile bool m_running;

		public Server(ServerOptions options)
		{
			Options = options ?? new ServerOptions();
			m_startEnergy = LoadStartEnergy();
			RegisterHandlers();
		}

		public int HttpPort { get; private set; }
		public int GamePort { get; private set; }

		public void Start()
		{
			m_http = new TcpListener(IPAddress.Loopback, Options.HttpPort);
			m_game = new TcpListener(IPAddress.Loopback, Options.GamePort);
			m_http.Start();
			m_game.Start();
			HttpPort = ((IPEndPoint)m_http.LocalEndpoint).Port;
			GamePort = ((IPEndPoint)m_game.LocalEndpoint).Port;
			m_running = true;
			StartThread("GameServer http", () => AcceptLoop(m_http, c => StartThread("GameServer http request", () => ServeHttp(c))));
			StartThread("GameServer game", () => AcceptLoop(m_game, AddConnection));
			Log("GameServer: http on 127.0.0.1:" + HttpPort + ", game on 127.0.0.1:" + GamePort);
		}

		public void Stop()
		{
			if (!m_running)
			{
				return;
			}
			m_running = false;
			m_http.Stop();
			m_game.Stop();
			List<Connection> all;
			lock (Lock)
			{
				all = new List<Connection>(m_connections);
			}
			foreach (Connection c in all)
			{
				c.Close();
			}
		}

		public void Dispose()
		{
			Stop();
		}

		public void Log(string line)
		{
			if (Options.Log != null)
			{
				Options.Log(line);
			}
		}

		#region state for tests and handlers

		public Player GetPlayer(string passport)
		{
			lock (Lock)
			{
				Player p;
				return m_players.TryGetValue(passport, out p) ? p : null;
			}
		}

		public Player FindPlayer(string name)
		{
			lock (Lock)
			{
				foreach (Player p in m_players.Values)
				{
					if (p.Name == name)
					{
						return p;
					}
				}
				return null;
			}
		}

		public List<Player> Players
		{
			get { lock (Lock) { return new List<Player>(m_players.Values); } }
		}

		/// <summary>Creates a player of an account (as C2S_CREATE_CHAR does); tests call it for other players.</summary>
		public Player AddPlayer(string passport, string name, int leaderCardId)
		{
			lock (Lock)
			{
				if (m_players.ContainsKey(passport) || FindPlayer(name) != null)
				{
					throw new ArgumentException("account or name already has a player");
				}
				Player p = Player.Create(passport, m_nextCid++, name, leaderCardId, Options, m_startEnergy);
				m_players.Add(passport, p);
				return p;
			}
		}

		/// <summary>The connections of the players online now.</summary>
		public List<Connection> Online
		{
			get
			{
				lock (Lock)
				{
					return m_connections.FindAll(c => c.Player != null);
				}
			}
		}

		public static long NowMs()
		{
			return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		#endregion

		int LoadStartEnergy()
		{
			string path = Path.Combine(Options.ResourcesPath, "ClientProto", "LevelConfig.protodata");
			if (File.Exists(path))
			{
				ProtoData<m.LevelConfig> rows = new ProtoData<m.LevelConfig>(File.ReadAllBytes(path));
				for (int i = 0; i < rows.Count; i++)
				{
					if (rows[i].level == 1)
					{
						return rows[i].maxEnergy;
					}
				}
			}
			Log("GameServer: no level 1 row in " + path + ", starting energy 50");
			return 50;
		}

		static void StartThread(string name, ThreadStart body)
		{
			Thread t = new Thread(body);
			t.IsBackground = true;
			t.Name = name;
			t.Start();
		}

		void AcceptLoop(TcpListener listener, Action<TcpClient> serve)
		{
			while (m_running)
			{
				TcpClient c;
				try
				{
					c = listener.AcceptTcpClient();
				}
				catch (Exception)
				{
					return;
				}
				serve(c);
			}
		}

		void AddConnection(TcpClient tcp)
		{
			tcp.NoDelay = true;
			Connection c = new Connection(this, tcp);
			lock (Lock)
			{
				m_connections.Add(c);
			}
			StartThread("GameServer connection", () => ServeGame(c));
		}

		void ServeGame(Connection c)
		{
			try
			{
				for (ProtoMessage msg = ProtoCodec.Read(c.Stream); msg != null; msg = ProtoCodec.Read(c.Stream))
				{
					lock (Lock)
					{
						Dispatch(c, msg);
					}
				}
			}
			catch (Exception e)
			{
				if (m_running && !(e is IOException) && !(e is ObjectDisposedException))
				{
					Log("GameServer: connection error: " + e);
				}
			}
			c.Close();
			lock (Lock)
			{
				m_connections.Remove(c);
			}
		}

		void Dispatch(Connection c, ProtoMessage msg)
		{
			Action<Connection, ProtoMessage> handler;
			if (!m_handlers.TryGetValue(msg.Type, out handler))
			{
				Log("GameServer: request " + RequestName(msg.Type) + " not handled yet");
				return;
			}
			if (c.Player == null && msg.Type != MessageTypeDefine.C2S_LOGIN && msg.Type != MessageTypeDefine.C2S_CREATE_CHAR)
			{
				Log("GameServer: request " + RequestName(msg.Type) + " before entering the game, ignored");
				return;
			}
			handler(c, msg);
		}

		public static string RequestName(int type)
		{
			if (Enum.IsDefined(typeof(S2CCommandIndex), type))
			{
				return ((S2CCommandIndex)type).ToString();
			}
			foreach (System.Reflection.FieldInfo f in typeof(MessageTypeDefine).GetFields())
			{
				if ((int)f.GetValue(null) == type)
				{
					return f.Name;
				}
			}
			return type.ToString();
		}
	}
}
