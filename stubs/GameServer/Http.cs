// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// The login HTTP side: a tiny HTTP/1.1 reader on a TcpListener, form fields in, JSON out.
//   POST /services       regionid, version                 -> result, services[], billingBaseUrl, loginBaseUrl
//   POST /session/get    passport, serverid, auth          -> result, serverip, serverport, sessionid, expiretime
//   POST /fastlogin.php  key, deviceid                     -> status, user{userid, username}
//   POST /login.php      key, username, password           -> status (0, -1, -2 wrong password), user{userid}
//   POST /billing/...    see Http.Billing.cs
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace GameServer
{
	public partial class Server
	{
		public class Account
		{
			public string UserId, UserName, Password;
		}

		class Session
		{
			public string Passport;
			public int ServerId;
			public long ExpireTime;
		}

		public const long SessionLifeMs = 24L * 3600 * 1000;
		/// <summary>The service list: id, name, status ("shutdown" disables it), stateflag (1 new, 2 full); every
		/// server is this one game server.</summary>
		public readonly List<object[]> Services = new List<object[]>
		{
			new object[] { 1, "Server 1", "open", 1 },
			new object[] { 2, "Server 2", "shutdown", 0 },
			new object[] { 3, "Server 3", "open", 2 },
		};

		readonly Dictionary<string, Account> m_deviceAccounts = new Dictionary<string, Account>();
		readonly Dictionary<string, Account> m_namedAccounts = new Dictionary<string, Account>();
		readonly Dictionary<string, Session> m_sessions = new Dictionary<string, Session>();
		int m_nextUserId = 10001;

		/// <summary>Where the payment side records paid orders (Http.Billing.cs).</summary>
		public string BillingBaseUrl
		{
			get { return "http://127.0.0.1:" + HttpPort + "/billing/"; }
		}

		void ServeHttp(TcpClient tcp)
		{
			using (tcp)
			{
				try
				{
					Stream s = new BufferedStream(tcp.GetStream());
					tcp.ReceiveTimeout = 10000;
					string[] request = ReadLine(s).Split(' ');
					int length = 0;
					for (string h = ReadLine(s); h.Length > 0; h = ReadLine(s))
					{
						if (h.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
						{
							length = int.Parse(h.Substring(15).Trim());
						}
					}
					byte[] body = new byte[length];
					for (int done = 0, n; done < length; done += n)
					{
						n = s.Read(body, done, length - done);
						if (n <= 0) throw new EndOfStreamException();
					}
					string target = request.Length > 1 ? request[1] : "/";
					int q = target.IndexOf('?');
					Dictionary<string, string> form = ParseForm(q >= 0 ? target.Substring(q + 1) : "");
					foreach (KeyValuePair<string, string> kv in ParseForm(Encoding.UTF8.GetString(body)))
					{
						form[kv.Key] = kv.Value;
					}
					string path = q >= 0 ? target.Substring(0, q) : target;
					object reply;
					lock (Lock)
					{
						reply = HandleHttp(path, form);
					}
					string json = reply != null ? JsonSerializer.Serialize(reply) : "";
					Log("GameServer: http " + path + " -> " + (reply != null ? json : "404"));
					byte[] data = Encoding.UTF8.GetBytes(json);
					string head = (reply != null ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found")
						+ "\r\nContent-Type: application/json\r\nContent-Length: " + data.Length + "\r\nConnection: close\r\n\r\n";
					s.Write(Encoding.ASCII.GetBytes(head));
					s.Write(data);
					s.Flush();
				}
				catch (Exception e)
				{
					Log("GameServer: http error: " + e.Message);
				}
			}
		}

		static string ReadLine(Stream s)
		{
			StringBuilder sb = new StringBuilder();
			for (int b = s.ReadByte(); b != '\n'; b = s.ReadByte())
			{
				if (b < 0) throw new EndOfStreamException();
				if (b != '\r') sb.Append((char)b);
			}
			return sb.ToString();
		}

		static Dictionary<string, string> ParseForm(string text)
		{
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq >= 0 ? pair.Substring(0, eq) : pair);
				form[key] = eq >= 0 ? WebUtility.UrlDecode(pair.Substring(eq + 1)) : "";
			}
			return form;
		}

		static string Field(Dictionary<string, string> form, string key)
		{
			string v;
			return form.TryGetValue(key, out v) ? v : "";
		}

		object HandleHttp(string path, Dictionary<string, string> form)
		{
			switch (path.TrimEnd('/'))
			{
			case "/services": return HttpServices();
			case "/session/get": return HttpSessionGet(Field(form, "passport"), Field(form, "serverid"));
			case "/fastlogin.php": return HttpFastLogin(Field(form, "deviceid"));
			case "/login.php": return HttpLogin(Field(form, "username"), Field(form, "password"));
			}
			return path.StartsWith("/billing/") ? HttpBilling(path, form) : null;
		}

		object HttpServices()
		{
			List<object> list = new List<object>();
			foreach (object[] s in Services)
			{
				list.Add(new { id = s[0], name = s[1], status = s[2], stateflag = s[3] });
			}
			return new { result = 0, services = list, billingBaseUrl = BillingBaseUrl, loginBaseUrl = "http://127.0.0.1:" + HttpPort + "/" };
		}

		object HttpSessionGet(string passport, string serverId)
		{
			int id;
			if (passport.Length == 0 || !int.TryParse(serverId, out id) || !Services.Exists(s => (int)s[0] == id && (string)s[2] != "shutdown"))
			{
				return new { result = -1 };
			}
			string sessionId = NewSession(passport, id);
			return new { result = 0, serverip = "127.0.0.1", serverport = GamePort, sessionid = sessionId, expiretime = m_sessions[sessionId].ExpireTime };
		}

		/// <summary>Issues a session for an account (as /session/get does); tests may log in with it directly.</summary>
		public string NewSession(string passport, int serverId = 1)
		{
			lock (Lock)
			{
				string sessionId = Guid.NewGuid().ToString("N");
				m_sessions[sessionId] = new Session { Passport = passport, ServerId = serverId, ExpireTime = NowMs() + SessionLifeMs };
				return sessionId;
			}
		}

		object HttpFastLogin(string deviceId)
		{
			if (deviceId.Length == 0)
			{
				return new { status = -1 };
			}
			Account a;
			if (!m_deviceAccounts.TryGetValue(deviceId, out a))
			{
				a = NewAccount("guest" + m_nextUserId, null);
				m_deviceAccounts.Add(deviceId, a);
			}
			return new { status = 0, user = new { userid = a.UserId, username = a.UserName } };
		}

		object HttpLogin(string userName, string password)
		{
			if (userName.Length == 0)
			{
				return new { status = -1 };
			}
			Account a;
			if (!m_namedAccounts.TryGetValue(userName, out a))
			{
				a = NewAccount(userName, password);
				m_namedAccounts.Add(userName, a);
			}
			else if (a.Password != password)
			{
				return new { status = -2 };
			}
			return new { status = 0, user = new { userid = a.UserId, username = a.UserName } };
		}

		Account NewAccount(string userName, string password)
		{
			return new Account { UserId = (m_nextUserId++).ToString(), UserName = userName, Password = password };
		}

		/// <summary>The account a session names, or null for an unknown or expired session.</summary>
		string SessionPassport(string sessionId)
		{
			Session s;
			if (sessionId == null || !m_sessions.TryGetValue(sessionId, out s) || s.ExpireTime < NowMs())
			{
				return null;
			}
			return s.Passport;
		}
	}
}
