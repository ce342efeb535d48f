// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// Console entry: starts the server with settings from the environment and command line, runs until Ctrl+C.
using System;
using System.Threading;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			ServerOptions options = ServerOptions.FromEnvironment(args);
			using (Server server = new Server(options))
			{
				server.Start();
				ManualResetEvent quit = new ManualResetEvent(false);
				Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
				AppDomain.CurrentDomain.ProcessExit += (s, e) => quit.Set();
				quit.WaitOne();
			}
			return 0;
		}
	}
}
