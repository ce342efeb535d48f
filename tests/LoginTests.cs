/*
 * Drives login through the login screen. A GameRun starts at that screen, and most tests first
 * wait for the service list to arrive, seen as the service button showing Server 1. They then
 * click through server choice, role creation, SDK, device or saved-account sign-in, reconnect and
 * logout. Each checks the resulting screen, the stored account and
 * Globals.Instance.ServerIsConnect, which the tests wait to reach 2 once in game and expect to be
 * 0 after logout.
 */
using System.Collections;
using System.Net.Http;
using UnityEngine;
using Xunit;

// The login jobs, each from the login screen as the Player shows it, against the server stand-in.
public class LoginTests
{
	static string ServerLabel()
	{
		// The service button's label names the chosen server; tests poll it to know the list has
		// loaded.
		return GameRun.UI.loginUI.serviceBtnLabel.text;
	}

	[Fact]
	public void ServiceListIsShownSortedAndAServerIsChosen()
	{
		using (GameRun run = new GameRun())
		{
			GameRun.Until(() => ServerLabel().Contains("Server 1"));
			// getServices returns the parsed reply; its services entry holds one Hashtable per
			// server, each with an id.
			ArrayList services = (ArrayList)GameRun.UI.loginUI.getServices()["services"];
			// New servers (flag 1) first, then the higher id first.
			Assert.Equal(new[] { "1", "3", "2" }, new[] { ((Hashtable)services[0])["id"].ToString(), ((Hashtable)services[1])["id"].ToString(), ((Hashtable)services[2])["id"].ToString() });

			GameRun.Click("serviceBtnLabel");
			GameRun.Until(() => GameRun.Find("Service3") != null);
			// Server 2 is shut down: its row refuses the click.
			GameRun.Click("Service2");
			// The label still names Server 1 after the refused click.
			Assert.Contains("Server 1", ServerLabel());
			GameRun.Click("Service3");
			GameRun.Until(() => ServerLabel().Contains("Server 3"));
			// Choosing a server closes the choice screen.
			Assert.Null(GameRun.Find("ServiceChoiceUI"));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void ServerDownShowsNetErrorTipAndRetryFetchesTheList()
	{
		// The server is started only later in this test, so the first list fetch finds no server
		// and a tip shows.
		using (GameRun run = new GameRun(false))
		{
			GameRun.Until(() => GameRun.UI.tipsUI != null);
			Assert.Contains("server", GameRun.UI.tipsUI.m_TipLabel.text);
			run.Server.Start();
			// The login screen must be pointed at the now-running server's HttpPort before the
			// retry.
			GameRun.UI.loginUI.url = "127.0.0.1:" + run.Server.HttpPort;
			// returnBtn on the tip retries the list fetch.
			GameRun.Click("returnBtn");
			GameRun.Until(() => ServerLabel().Contains("Server 1"));
			Assert.Null(GameRun.UI.tipsUI);
		}
	}

	[Fact]
	public void NewAccountCreatesRoleWithTakenNameRefusedThenFreeNameReachesMainPage()
	{
		using (GameRun run = new GameRun())
		{
			// Another account already holds the name the first attempt uses.
			run.Server.AddPlayer("other", "Alice", 101);
			GameRun.Until(() => ServerLabel().Contains("Server 1"));
			GameRun.Click("enterGameBtn");
			GameRun.Until(() => GameRun.UI.selectRoleUI != null);
			GameRun.UI.selectRoleUI.GetComponentInChildren<UIInput>().text = "Alice";
			GameRun.Click("confirmBtn");
			// A refused name puts text in the role screen's tip label and no main page opens.
			GameRun.Until(() => GameRun.UI.selectRoleUI.m_TipLabel.text.Length > 0);
			Assert.Null(GameRun.UI.mainPageUI);

			GameRun.UI.selectRoleUI.GetComponentInChildren<UIInput>().text = "Bob";
			GameRun.Click("confirmBtn");
			// Reaching the game needs both the main page and connect state 2.
			GameRun.Until(() => GameRun.UI.mainPageUI != null && Globals.Instance.ServerIsConnect == 2);
			Assert.Equal("Bob", GameRun.Me.m_mainPro.m_name);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void SdkSignInThenEnterGameLoadsTheStoredPlayer()
	{
		using (GameRun run = new GameRun(true, "ann"))
		{
			// The stored player's passport matches the SDK sign-in of this run, so the stored role
			// loads without role creation.
			run.Server.AddPlayer("000000_ann", "Ann", 102);
			run.EnterGame();
			Assert.Equal("Ann", GameRun.Me.m_mainPro.m_name);
			// The login panel is gone once in game.
			Assert.Null(GameRun.Find("PanelLogin"));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void QuickGameLogsInByDevice()
	{
		using (GameRun run = new GameRun())
		{
			GameRun.Until(() => ServerLabel().Contains("Server 1"));
			// The quick-start button of the login screen (kept hidden by initLastLogin) sends this.
			GameRun.UI.loginUI.SendMessage("onQuickStarBtnClick");
			GameRun.Until(() => GameRun.UI.selectRoleUI != null);
			// The device account's user id, not the SDK passport, logged in.
			Assert.NotEqual(PlayerPrefs.GetString("ANYSDK_passport"), PlayerPrefs.GetString("passport"));
			// The device login's passport is a positive numeric user id.
			Assert.True(int.Parse(PlayerPrefs.GetString("passport")) > 0);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void SavedAccountLogsInAndAWrongPasswordShowsTheTip()
	{
		using (GameRun run = new GameRun())
		{
			using (HttpClient http = new HttpClient())
			{
				// The account is created first by posting to login.php; the JSON reply must
				// contain status 0.
				var form = new FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>("username", "carol"), new System.Collections.Generic.KeyValuePair<string, string>("password", "secret") });
				Assert.Contains("\"status\":0", http.PostAsync("http://127.0.0.1:" + run.Server.HttpPort + "/login.php", form).Result.Content.ReadAsStringAsync().Result);
			}
			// Two saved accounts for the login list: the first with a wrong password, the second
			// with a working one.
			PlayerPrefs.SetString("ReacentLoginArray", "[{\"ID\":\"carol\",\"Password\":\"wrong\"},{\"ID\":\"carol2\",\"Password\":\"pw\"}]");
			// Resetting the engine and adding a new StartUpScene starts the client again, so it
			// reads the saved list.
			EngineLoop.Reset();
			new GameObject("StartUpScene").AddComponent<StartUpScene>();
			GameRun.UI.loginUI.url = "127.0.0.1:" + run.Server.HttpPort;
			GameRun.Until(() => ServerLabel().Contains("Server 1") && GameRun.Find("Login0") != null);
			// Login0 and Login1 are the saved-account rows in stored order.
			GameRun.Click("Login0/loginBtn");
			GameRun.Until(() => GameRun.UI.tipsUI != null);
			Assert.Contains("password", GameRun.UI.tipsUI.m_TipLabel.text);
			GameRun.Click("returnBtn");

			GameRun.Click("Login1/loginBtn");
			GameRun.Until(() => GameRun.UI.selectRoleUI != null);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void DroppedConnectionShowsReconnectAndRetryLogsInAgain()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Dan");
			// Closing every server-side connection drops the client.
			foreach (GameServer.Connection c in run.Server.Online)
				c.Close();
			GameRun.Until(() => GameRun.UI.reconnectUI != null && Globals.Instance.ServerIsConnect != 2);
			GameRun.Click("ReconnectBtn");
			GameRun.Until(() => Globals.Instance.ServerIsConnect == 2 && GameRun.UI.reconnectUI == null);
			// The retry leaves exactly one connection on the server.
			Assert.Single(run.Server.Online);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// The server went down: a retry spins the loading icon until its connect fails, then it stops.
	[Fact]
	public void RetryWhileTheServerIsDownStopsTheSpinner()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Gus");
			run.Server.Stop();
			GameRun.Until(() => GameRun.UI.reconnectUI != null && Globals.Instance.ServerIsConnect != 2);
			GameRun.Click("ReconnectBtn");
			Transform icon = GameRun.UI.reconnectUI.LoadingSprite.transform;
			Quaternion turned = icon.rotation;
			EngineLoop.RunFor(1f);
			// The rotation sampled right after the retry is unchanged a second later, so the
			// spinner has stopped after the failed connect.
			Assert.Equal(turned, icon.rotation);
			// The retry button is back for another attempt.
			Assert.NotNull(GameRun.Find("ReconnectBtn"));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// Server 1 shut down after the list came: no session, and the loading panel goes.
	[Fact]
	public void EnterGameOnAServerShutDownSinceTheListRemovesTheLoading()
	{
		using (GameRun run = new GameRun())
		{
			GameRun.Until(() => ServerLabel().Contains("Server 1"));
			lock (run.Server.Lock)
				run.Server.Services[0][2] = "shutdown";
			GameRun.Click("enterGameBtn");
			GameRun.Until(() => GameRun.UI.loginUI.m_iLoginStep == 1);
			EngineLoop.Frame();
			Assert.Null(GameRun.Find("panelLoading"));
			// The enter button is back, so the player can try again.
			Assert.NotNull(GameRun.Find("enterGameBtn"));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void LogoutSwitchesAccountBackToTheLoginScreen()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Eve");
			GameRun.UI.loginUI.logOffAnySDKUser();
			// The url is set again so the login screen reaches this run's HttpPort.
			GameRun.UI.loginUI.url = "127.0.0.1:" + run.Server.HttpPort;
			GameRun.Until(() => GameRun.UI.loginUI != null && GameRun.UI.loginUI.gameObject.activeInHierarchy && GameRun.UI.mainPageUI == null);
			Assert.Equal(0, Globals.Instance.ServerIsConnect);
			// A new SDK user id makes the next sign-in a different account.
			System.Environment.SetEnvironmentVariable("ANYSDK_UID", "frank");
			run.EnterGame("Frank");
			Assert.Equal("Frank", GameRun.Me.m_mainPro.m_name);
			Assert.Empty(EngineLoop.Errors);
		}
	}
}
