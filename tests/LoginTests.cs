using UnityEngine;
using Xunit;

// The login jobs, each from the login screen as the Player shows it, against the server stand-in.
public class LoginTests
{
	[Fact]
	public void NewAccountCreatesRoleWithTakenNameRefusedThenFreeNameReachesMainPage()
	{
		using (GameRun run = new GameRun())
		{
			run.Server.AddPlayer("other", "Alice", 101);
			GameRun.Until(() => GameRun.UI.loginUI.serviceBtnLabel.text.Contains("Server 1"));
			GameRun.Click("enterGameBtn");
			GameRun.Until(() => GameRun.UI.selectRoleUI != null);
			GameRun.UI.selectRoleUI.GetComponentInChildren<UIInput>().text = "Alice";
			GameRun.Click("confirmBtn");
			GameRun.Until(() => GameRun.UI.selectRoleUI.m_TipLabel.text.Length > 0);
			Assert.Null(GameRun.UI.mainPageUI);

			GameRun.UI.selectRoleUI.GetComponentInChildren<UIInput>().text = "Bob";
			GameRun.Click("confirmBtn");
			GameRun.Until(() => GameRun.UI.mainPageUI != null && Globals.Instance.ServerIsConnect == 2);
			Assert.Equal("Bob", GameRun.Me.m_mainPro.m_name);
			Assert.Empty(EngineLoop.Errors);
		}
	}
}
