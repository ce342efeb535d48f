// Stand-in for the game's servers (login/HTTP and game TCP): plain, in memory, loopback only.
// The request table: request type -> handler. Handlers run holding Server.Lock; past login, c.Player is set.
using myth;
using ProjectM.Network;

namespace GameServer
{
	public partial class Server
	{
		void RegisterHandlers()
		{
			m_handlers[MessageTypeDefine.C2S_LOGIN] = OnLogin;
			m_handlers[MessageTypeDefine.C2S_CREATE_CHAR] = OnCreateChar;
			RegisterHomeHandlers();
			RegisterActivityHandlers();
			RegisterCardHandlers();
			RegisterDrawHandlers();
			RegisterSocialHandlers();
			RegisterBattleHandlers();
			RegisterPvpHandlers();
		}

		// Each area of requests registers its handlers in a file of its own (Handlers.<Area>.cs).
		partial void RegisterHomeHandlers();
		partial void RegisterActivityHandlers();
		partial void RegisterCardHandlers();
		partial void RegisterDrawHandlers();
		partial void RegisterSocialHandlers();
		partial void RegisterBattleHandlers();
		partial void RegisterPvpHandlers();
		partial void EnterGameActivity(Player p);	// the day's sign-in and cumulative login (Handlers.Activity.cs)

		void SendEnterGame(Connection c)
		{
			c.Player.Char.currentTime = NowMs();
			EnterGameActivity(c.Player);
			ClearBigStageDay(c.Player.Char.stages);
			c.Send(MessageTypeDefine.S2C_ENTERGAME_RETURN, new EnterGameRetProto { enterGameChar = c.Player.Char });
			SendSocialOnEnter(c);
			SendHelpers(c);
		}

		// What the Social area pushes after entering the game (Handlers.Social.cs).
		partial void SendSocialOnEnter(Connection c);

		void OnLogin(Connection c, ProtoMessage msg)
		{
			LoginProto p = msg.Data as LoginProto;
			string passport = SessionPassport(p != null ? p.loginsession : null);
			if (passport == null)
			{
				c.Send(MessageTypeDefine.S2C_LOGIN_FAIL, null);
				return;
			}
			c.Passport = passport;
			m_players.TryGetValue(passport, out c.Player);
			if (c.Player == null)
			{
				c.Send(MessageTypeDefine.S2C_GAME_WITHOUT_EXISTING_CHARACTOR, null);
			}
			else
			{
				SendEnterGame(c);
			}
		}

		void OnCreateChar(Connection c, ProtoMessage msg)
		{
			CreateCharProto p = msg.Data as CreateCharProto;
			if (c.Passport == null || p == null)
			{
				Log("GameServer: C2S_CREATE_CHAR without login, ignored");
				return;
			}
			if (c.Player == null)
			{
				string name = p.name != null ? p.name.Trim() : "";
				if (name.Length == 0 || p.job <= 0 || FindPlayer(name) != null)
				{
					c.Send(MessageTypeDefine.S2C_CHOICE_NAME_NOT_OK, null);
					return;
				}
				c.Player = AddPlayer(c.Passport, name, p.job);
			}
			SendEnterGame(c);
		}
	}
}
