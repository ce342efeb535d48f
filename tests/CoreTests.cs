/*
 * Checks the groundwork the jobs rely on. Config rows are read through each manager, language
 * entries are filled with arguments and fall back for unknown ids, and a pushed notice reaches its
 * screen and leaves the actor's notice queue empty. The client also sends one request at a time.
 * The table and language tests build GameRun(false) and use Globals directly; the others enter or
 * log in through the screens.
 */
using ProjectM.Network;
using UnityEngine;
using Xunit;

// The rules the jobs rest on: config tables through ProtoData as the managers read them, the language
// table, observer notices, and one request at a time to the server.
public class CoreTests
{
	[Fact]
	public void ConfigTablesLoadThroughTheirManagers()
	{
		using (GameRun run = new GameRun(false))
		{
			Globals g = Globals.Instance;
			Assert.Equal("Card 1-1", g.CardManager.GetCardData(101).m_CardName);
			Assert.Equal(60, g.OtherDataManager.GetVipData(1).m_Gold);
			Assert.Equal(10f, g.OtherDataManager.GetOtherData(18).m_Value);
			Assert.Equal(2, g.CardExpManager.GetCardExpData(2).m_Level);
			Assert.Equal("White Sword", g.EquipManager.GetEquipData(2001).m_EquipName);
			Assert.NotNull(g.EquipStrengthManager.GetEquipStrengthData(1));
			Assert.NotNull(g.ItemManager.GetItemData(900));
			Assert.Null(g.ItemManager.GetItemData(12345));
			Assert.Equal(7, g.ActiveManager.m_ContSignData.Count);
			Assert.Equal(5, g.HelpManager.m_HelpDatas.Length);
			Assert.True(g.LevelManager.GetLevelData(0).maxEnergy > 0);
			bool bEnd;
			// bEnd is required by the call's out parameter and is not checked.
			Assert.StartsWith("BG_", g.StageManager.GetStageData(1, out bEnd).sceneID);
			Assert.NotNull(g.PVPManager.GetPvpData(0).m_title);
			// An unknown id returns null rather than throwing.
			Assert.Null(g.PVPManager.GetPvpData(1000));
		}
	}

	[Fact]
	public void LanguageLookupsFillArgumentsAndReportUnknownIds()
	{
		using (GameRun run = new GameRun(false))
		{
			Assert.Equal("Level up! You reached level 7.", Globals.Instance.LangManager.GetStringWithArgs(49, "7"));
			// An id missing from the language table comes back as its own digits.
			Assert.Equal("99999", Globals.Instance.LangManager.GetString(99999));
		}
	}

	[Fact]
	public void ObserverNoticeReachesTheMatchingScreenInLateUpdate()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ida");
			myth.IntValueProto energy = new myth.IntValueProto();
			energy.value = 7;
			lock (run.Server.Lock)
				run.Server.Online[0].Send(MessageTypeDefine.S2C_ENERGY_CHANGE, energy);
			GameRun.Until(() => GameRun.UI.mainInfoUI.m_EnergyLabel.text.StartsWith("7/"));
			// Once the label shows the new value, the actor's pending notices have been drained.
			Assert.Empty(GameRun.Me.GetComponent<Actor>().mNotifyInfo);
		}
	}

	[Fact]
	public void ASecondRequestIsDroppedUntilTheReplyArrives()
	{
		using (GameRun run = new GameRun())
		{
			GameRun.Until(() => GameRun.UI.loginUI.serviceBtnLabel.text.Contains("Server 1"));
			GameRun.Click("enterGameBtn");
			GameRun.Until(() => GameRun.UI.selectRoleUI != null);
			// Two create requests back to back: the second is sent while the first awaits its
			// reply and is dropped, so only "Gus" exists on the server.
			NetSender.Instance.SendCreateCharInfo("Gus", 101);
			NetSender.Instance.SendCreateCharInfo("Hal", 101);
			GameRun.Until(() => GameRun.UI.mainPageUI != null);
			Assert.NotNull(run.Server.FindPlayer("Gus"));
			Assert.Null(run.Server.FindPlayer("Hal"));
		}
	}
}
