// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// Settings of the server stand-in; a port of 0 takes a free port.
using System;
using System.IO;

namespace GameServer
{
	public class ServerOptions
	{
		public int HttpPort = 8083;		// GAMESERVER_HTTP_PORT / --http-port (LoginUI.url names 127.0.0.1:8083)
		public int GamePort = 8084;		// GAMESERVER_GAME_PORT / --game-port
		public int GuideStep = 0;		// GAMESERVER_GUIDE_STEP / --guide-step: guideStep of a new player
		public int StartSilver = 10000;
		public int StartGold = 100;
		// Folder holding ClientProto/*.protodata (the level table gives the starting energy).
		public string ResourcesPath = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH")
			?? Path.Combine(AppContext.BaseDirectory, "Resources");
		public Action<string> Log = Console.WriteLine;

		/// <summary>Options from the environment, then overridden by command-line "--name value" pairs.</summary>
		public static ServerOptions FromEnvironment(string[] args)
		{
			ServerOptions o = new ServerOptions();
			o.HttpPort = Int("GAMESERVER_HTTP_PORT", o.HttpPort);
			o.GamePort = Int("GAMESERVER_GAME_PORT", o.GamePort);
			o.GuideStep = Int("GAMESERVER_GUIDE_STEP", o.GuideStep);
			for (int i = 0; args != null && i + 1 < args.Length; i += 2)
			{
				int v = int.Parse(args[i + 1]);
				switch (args[i])
				{
				case "--http-port": o.HttpPort = v; break;
				case "--game-port": o.GamePort = v; break;
				case "--guide-step": o.GuideStep = v; break;
				default: throw new ArgumentException("unknown option " + args[i]);
				}
			}
			return o;
		}

		static int Int(string name, int def)
		{
			string s = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(s) ? def : int.Parse(s);
		}
	}
}
