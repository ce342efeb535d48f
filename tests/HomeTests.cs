/*
 * Drives the home-screen features through the real UI. Each test opens a GameRun and logs in,
 * either as a new role through EnterGame(name) or through EnterAs with server-side state set
 * beforehand. It then clicks named objects and waits with GameRun.Until or EngineLoop.RunFor for
 * the server's replies to land. Finally it checks the client fields on PlayerPropertyMain and,
 * where the result must be stored, the server's Player under the server lock. ClickIn scopes a
 * click to one screen and advances a frame, and Tip matches the open tip by its localized text.
 * Every test ends by requiring EngineLoop.Errors to be empty, so any logged engine error fails it.
 */
using System;
using System.Collections.Generic;
using GameServer;
using UnityEngine;
using Xunit;

// The home jobs (main page, top bar, quests, help, settings, golden hand, notices, collection), each from the
// main page as the Player shows it, against the server stand-in.
public class HomeTests
{
	const string Passport = "000000_player1";	// the account the anysdk stand-in signs in

	/// <summary>
	/// Read afresh on each access, so it always follows whatever GameRun.Me currently holds.
	/// </summary>
	static PlayerPropertyMain Main { get { return GameRun.Me.m_mainPro; } }

	// A click on a child of one screen (the main page and the bottom bar share some button names).
	static void ClickIn(Component screen, string path)
	{
		// Find resolves the path below this screen only, so a name shared with the bottom bar
		// resolves to this screen's child.
		Transform t = screen.transform.Find(path);
		// Failing here names the missing path instead of leaving a later wait to time out.
		Assert.True(t != null && t.gameObject.activeInHierarchy, "no active " + path);
		// DontRequireReceiver avoids an error when the child has no OnClick handler; the frame
		// that follows lets the handler's effects run.
		t.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		EngineLoop.Frame();
	}

	// The open tip is the one of this type (its text is language string LangBase + type).
	static bool Tip(TipsUI.TipType type)
	{
		// A null tips screen means no tip; otherwise the label must equal the language string
		// numbered LangBase plus the enum's integer value, e.g. LangBase + 3 for a member valued
		// 3.
		return GameRun.UI.tipsUI != null
			&& GameRun.UI.tipsUI.m_TipLabel.text == Globals.Instance.LangManager.GetString(TipsUI.LangBase + (int)type);
	}

	// A returning player whose stored state the test sets before logging in.
	static void EnterAs(GameRun run, Action<Player> setup)
	{
		// The player is stored with the fixed Passport before login, so the client loads this
		// state instead of creating a role.
		Player p = run.Server.AddPlayer(Passport, "Ann", 101);
		// The server's own threads also read player state, so setup runs under the server lock.
		lock (run.Server.Lock)
			setup(p);
		// EnterGame with no name logs in to the existing account rather than creating a role.
		run.EnterGame();
	}

	[Fact]
	public void MainPageShowsTheCreatedPlayersFormationAndBars()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			UIMainPage page = GameRun.UI.mainPageUI;
			// The page fills its slots after the reply arrives, so the test waits for the first
			// level label before reading anything.
			GameRun.Until(() => page.LevelSlots[0].transform.Find("Level").gameObject.active);
			// The leader is an index into the sandbox slots; that slot holds the card instance id
			// looked up in the card property.
			CardInfo leader = GameRun.Me.m_CardPro.GetCard((int)Main.m_SandboxInfo.slots[Main.m_SandboxInfo.leader]);
			CardData data = Globals.Instance.CardManager.GetCardData(leader.id);
			// A new role has a card only in the first slot: a head icon there and none in the
			// second.
			Assert.NotNull(page.m_Slots[0].transform.Find("HeadIcon"));
			Assert.Null(page.m_Slots[1].transform.Find("HeadIcon"));
			Assert.Equal("1", page.LevelSlots[0].transform.Find("Level").GetComponent<UILabel>().text);
			// Leadership reads used/maximum: the leader card's leadership over the limit in
			// level-table row 0, the row for the level shown as 1.
			Assert.Equal(data.m_LeaderShip + "/" + Globals.Instance.LevelManager.GetLevelData(0).leaderShip, page.m_Leadership.text);
			Assert.True(int.Parse(page.m_Power.text) > 0);

			UIMainInfo info = GameRun.UI.mainInfoUI;
			Assert.Equal("Ann", info.m_NameLabel.text);
			// The shown gold is the sum of both gold fields.
			Assert.Equal((Main.m_gold1 + Main.m_gold2).ToString(), info.m_Gold.text);
			Assert.Equal(Main.m_silver.ToString(), info.m_Siver.text);
			// Energy reads current/maximum, with the maximum from level-table row 0.
			Assert.Equal(Main.m_energy + "/" + Globals.Instance.LevelManager.GetLevelData(0).maxEnergy, info.m_EnergyLabel.text);
			Assert.False(info.m_BtnAddEnergy.isEnabled);	// energy full
			Assert.Equal("2", info.m_MailNum.text);	// the two mails a new character gets
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void EachMainPageButtonAndSlotOpensItsScreen()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			// Each pair is a main-page child name and the condition its screen or tip meets once
			// open; m_Slots0, the first formation slot, opens the card bag too.
			var buttons = new List<KeyValuePair<string, Func<bool>>>
			{
				new KeyValuePair<string, Func<bool>>("heroBtn", () => GameRun.UI.cardBagUI != null),
				new KeyValuePair<string, Func<bool>>("levelupBtn", () => GameRun.UI.cardLvlup != null),
				new KeyValuePair<string, Func<bool>>("transBtn", () => GameRun.UI.cardZhuanUI != null),
				new KeyValuePair<string, Func<bool>>("iconCollectionBtn", () => GameRun.UI.allCardHeadUI != null),
				new KeyValuePair<string, Func<bool>>("QuestBtn", () => GameRun.UI.questUI != null),
				new KeyValuePair<string, Func<bool>>("battleBtn", () => GameRun.UI.battleUI != null),
				new KeyValuePair<string, Func<bool>>("equipBtn", () => GameRun.UI.selectCardLvlup != null),
				new KeyValuePair<string, Func<bool>>("m_Slots0", () => GameRun.UI.cardBagUI != null),
				// below their unlock levels PvP and the beach head only tell so
				new KeyValuePair<string, Func<bool>>("pvpBtn", () => Tip(TipsUI.TipType.PvPEnterLevelLimit)),
				new KeyValuePair<string, Func<bool>>("beachHeadBtn", () => Tip(TipsUI.TipType.BeachHeadFuncUnlock)),
			};
			foreach (var b in buttons)
			{
				// Before each click the main page must be the current screen again, after the
				// previous iteration left its screen.
				GameRun.Until(() => GameRun.UI.mainPageUI != null && GameRun.UI.GlobalObj == GameRun.UI.mainPageUI);
				ClickIn(GameRun.UI.mainPageUI, b.Key);
				// Each screen gets up to 5 seconds; the failure message carries the button name
				// and the first engine error, if any.
				Assert.True(EngineLoop.RunUntil(b.Value, 5f), b.Key + (EngineLoop.Errors.Count > 0 ? EngineLoop.Errors[0] : ""));
				// A tip is closed with returnBtn; a full screen is left with jianglinBtn, which
				// returns to the main page.
				if (GameRun.UI.tipsUI != null)
					GameRun.Click("returnBtn");
				else
					GameRun.Click("jianglinBtn");
			}
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void BuyEnergyTakesGoldAddsEnergyAndCountsTheBuy()
	{
		using (GameRun run = new GameRun())
		{
			EnterAs(run, p => { p.Char.lv = 10; p.Char.energy = 0; });	// level 10 holds 60 energy
			UIMainInfo info = GameRun.UI.mainInfoUI;
			// With energy below the maximum the add-energy button is enabled, unlike the
			// full-energy state of a new role.
			Assert.True(info.m_BtnAddEnergy.isEnabled);
			GameRun.Click("m_BtnAddEnergy");
			Assert.True(Tip(TipsUI.TipType.BuyEnergyCost));
			GameRun.Click("confirmBtn");
			// count is the day's buy count; reaching 1 marks the server's reply as applied.
			GameRun.Until(() => Main.m_EnergyInfo.count == 1);
			// Worked numbers: 0 energy plus the 60 bought fills level 10's 60; gold falls from 100
			// to 80, so this first buy cost 20.
			Assert.Equal(60, Main.m_energy);
			Assert.Equal(80, Main.m_gold1 + Main.m_gold2);
			Assert.Equal("60/60", info.m_EnergyLabel.text);
			Assert.Equal("80", info.m_Gold.text);
			// The server's copy is read under its lock, showing the buy was stored and not only
			// shown.
			lock (run.Server.Lock)
				Assert.Equal(60, run.Server.FindPlayer("Ann").Char.energy);
			// Full energy: the countdown blink has stopped, the energy shows and the countdown does not.
			EngineLoop.RunFor(3f);
			Assert.False(info.m_BtnAddEnergy.isEnabled);
			Assert.Equal(1f, info.m_EnergyLabel.alpha);
			Assert.Equal(0f, info.CooldownLabel.alpha);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// A frame paused at time scale 0 leaves the game clock (days, energy countdown) running.
	[Fact]
	public void ClockRunsOnThroughAPausedFrame()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			// The game clock is sampled before the paused frame.
			double start = Main.CurTimeMillisecond;
			Time.timeScale = 0;
			EngineLoop.Frame();
			Time.timeScale = 1;
			EngineLoop.RunFor(1f);
			// The clock moved 1000 to 1100 ms: at least the one second of RunFor, with a 100 ms
			// margin for frame steps.
			Assert.InRange(Main.CurTimeMillisecond - start, 1000d, 1100d);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void BuyEnergyWithoutEnoughGoldShowsTheTipAndSendsNothing()
	{
		using (GameRun run = new GameRun())
		{
			// Energy stays below the maximum so the button works; 5 gold is below the 20 the first
			// buy costs in the earlier test.
			EnterAs(run, p => { p.Char.energy = 10; p.Char.gold1 = 5; });
			GameRun.Click("m_BtnAddEnergy");
			GameRun.Click("confirmBtn");
			GameRun.Until(() => Tip(TipsUI.TipType.GoldNotEnough));
			// The extra half second gives any request time to be answered before the checks that
			// nothing changed.
			EngineLoop.RunFor(0.5f);
			Assert.Equal(10, Main.m_energy);
			// buyEnergyCount still 0 on the server shows no buy was recorded there.
			lock (run.Server.Lock)
				Assert.Equal(0, run.Server.FindPlayer("Ann").Char.buyEnergyCount);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void BuyEnergyIsFreeForTheBuysOfTheVipLevel()
	{
		using (GameRun run = new GameRun())
		{
			// tpcostsConfig gives VIP level v the buy count of the row before the first row above v (10), as the client reads it
			EnterAs(run, p => { p.Char.energy = 10; p.Char.vip.level = 10; });
			GameRun.Click("m_BtnAddEnergy");
			// At VIP level 10 the buy is free, so the free tip shows instead of the cost tip.
			Assert.True(Tip(TipsUI.TipType.BuyEnergyFree));
			GameRun.Click("confirmBtn");
			GameRun.Until(() => Main.m_EnergyInfo.count == 1);
			// 10 energy plus 60 bought gives 70, and gold stays at the 100 it started with.
			Assert.Equal(70, Main.m_energy);
			Assert.Equal(100, Main.m_gold1 + Main.m_gold2);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void BuyEnergyWithNoBuysLeftToday()
	{
		using (GameRun run = new GameRun())
		{
			// 20 buys done: the day's buys (a price row each in tpcostsConfig) are used up
			EnterAs(run, p => { p.Char.energy = 10; p.Char.buyEnergyCount = 20; p.Char.lastBuyEnergyDay = Server.Today(); });
			GameRun.Click("m_BtnAddEnergy");
			// When it fails, the message shows the tip text actually shown, or says there was
			// none.
			Assert.True(Tip(TipsUI.TipType.BuyEnergyNoTimes), GameRun.UI.tipsUI == null ? "no tip" : GameRun.UI.tipsUI.m_TipLabel.text);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void GoldenHandExchangesGoldForSilver()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			long silver = Main.m_silver; int gold = Main.m_gold1 + Main.m_gold2;
			GameRun.Click("goldenHandBtn");
			GameRun.Click("exchangeBtn");
			// The exchange count reaching 1 marks the reply as applied.
			GameRun.Until(() => Main.m_GoldExchangeCount == 1);
			// Silver grows by the golden-hand amount for level 1 and gold shrinks by GoldCost.
			Assert.Equal(silver + Globals.Instance.OtherDataManager.GetGoldsByLevel(1), Main.m_silver);
			Assert.Equal(gold - GoldenHandUI.GoldCost, Main.m_gold1 + Main.m_gold2);
			// The count label reads used/daily limit: 1/10 after one exchange.
			Assert.Equal("1/10", GameRun.UI.goldenHandUI.m_CountLabel.text);
			Assert.Equal(Main.m_silver.ToString(), GameRun.UI.mainInfoUI.m_Siver.text);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void QuestFinishedByItsActionIsClaimedAndAnUnfinishedOneSendsNothing()
	{
		using (GameRun run = new GameRun())
		{
			List<string> log = new List<string>();
			// The server calls Log outside the test's control, so entries are added and read under
			// a lock on the list.
			run.Server.Options.Log = s => { lock (log) log.Add(s); };
			run.EnterGame("Ann");
			GameRun.Click("goldenHandBtn");
			GameRun.Click("exchangeBtn");
			// Using the golden hand finishes a quest; HasQuestFinish turns true once the client
			// learns of it.
			GameRun.Until(() => GameRun.Me.m_QuestPro.HasQuestFinish());
			GameRun.Click("closeBtn");
			GameRun.Click("jianglinBtn");	// the main page shown again marks the finished quest
			// The finished-quest mark is a QuestMark child under the quest button.
			GameRun.Until(() => GameRun.UI.mainPageUI != null && GameRun.UI.mainPageUI.QuestBtn.transform.Find("QuestMark") != null);
			ClickIn(GameRun.UI.mainPageUI, "QuestBtn");
			GameRun.Until(() => GameRun.UI.questUI != null);

			GameRun.Click("Quest1");	// not finished
			// Half a second lets a claim show in the log if one had been sent.
			EngineLoop.RunFor(0.5f);
			lock (log)
				Assert.DoesNotContain(log, s => s.Contains("claims quest"));
			// The unfinished quest stays in the client's list.
			Assert.True(GameRun.Me.m_QuestPro.m_QuestList.ContainsKey(1));

			int cards = GameRun.Me.m_CardPro.m_CardList.Count;
			GameRun.Click("Quest2");	// golden hand used: finished
			// Claiming removes quest 2 from the client's list, and its reward is one more card.
			GameRun.Until(() => !GameRun.Me.m_QuestPro.m_QuestList.ContainsKey(2));
			Assert.Equal(cards + 1, GameRun.Me.m_CardPro.m_CardList.Count);
			// One frame lets the list rebuild before its rows are checked.
			EngineLoop.Frame();
			Assert.Null(GameRun.Find("Quest2"));
			Assert.NotNull(GameRun.Find("Quest1"));
			GameRun.Click("returnBtn");
			GameRun.Until(() => GameRun.UI.mainPageUI != null && GameRun.UI.GlobalObj == GameRun.UI.mainPageUI);
			EngineLoop.RunFor(0.5f);
			// With no finished quest left, the mark is gone from the main page.
			Assert.Null(GameRun.UI.mainPageUI.QuestBtn.transform.Find("QuestMark"));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void HelpTopicShowsItsText()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			GameRun.Click("helpBtn");
			GameRun.Until(() => GameRun.UI.helpUI != null);
			GameRun.Click("Help2");
			// The row named Help2 maps to index 1 of the help data.
			HelpData topic = Globals.Instance.HelpManager.m_HelpDatas[1];
			Assert.Equal(topic.m_title, GameRun.UI.helpUI.m_TitleLabel.text);
			Assert.Equal(topic.m_content, GameRun.UI.helpUI.m_ContentLabel.text);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void MusicAndSoundTogglesAreKeptInPlayerPrefs()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			GameRun.Click("settingBtn");
			GameRun.Until(() => GameRun.UI.settingsUI != null);
			// Sound starts on for a new run.
			Assert.False(Globals.Instance.SoundManager.bSoundClosed);
			GameRun.Click("Setting0");
			Assert.True(Globals.Instance.SoundManager.bSoundClosed);
			// Setting0 turns music off and stores 0 under KDSG_MUSIC; Setting1 stores volume 0
			// under KDSG_SE.
			Assert.Equal(0, PlayerPrefs.GetInt("KDSG_MUSIC"));
			GameRun.Click("Setting1");
			Assert.Equal(0f, PlayerPrefs.GetFloat("KDSG_SE"));
			GameRun.Click("returnBtn");
			GameRun.Until(() => GameRun.UI.settingsUI == null && GameRun.UI.mainPageUI != null);
			Globals.Instance.SoundManager.bSoundClosed = false;	// the rows read the kept choices back
			NGUITools.soundVolume = 1f;
			GameRun.Click("settingBtn");
			GameRun.Until(() => GameRun.UI.settingsUI != null);
			// Reopening settings reads the stored choices back over the in-memory values reset
			// above.
			Assert.True(Globals.Instance.SoundManager.bSoundClosed);
			Assert.Equal(0f, NGUITools.soundVolume);
			GameRun.Click("Setting1");
			// A second toggle stores volume 1 again.
			Assert.Equal(1f, PlayerPrefs.GetFloat("KDSG_SE"));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void GiftCodeIsAcceptedOnceThenRefused()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			long silver = Main.m_silver;
			GameRun.Click("settingBtn");
			GameRun.Until(() => GameRun.UI.settingsUI != null);
			GameRun.Click("Setting2");
			GetCDKeyGiftUI gift = GameRun.UI.getCouponUI;
			// The code is written into the input field directly, then confirm is clicked within
			// this screen.
			gift.m_CodeInput.text = "welcome";
			ClickIn(gift, "confirmBtn");
			GameRun.Until(() => gift.m_ResultLabel.text.Length > 0);
			Assert.Equal(Globals.Instance.LangManager.GetString(GetCDKeyGiftUI.LangCodeOk), gift.m_ResultLabel.text);
			// An accepted code grants 2000 silver.
			Assert.Equal(silver + 2000, Main.m_silver);

			// Clearing the label lets the wait detect the second reply.
			gift.m_ResultLabel.text = "";
			ClickIn(gift, "confirmBtn");
			GameRun.Until(() => gift.m_ResultLabel.text.Length > 0);
			Assert.Equal(Globals.Instance.LangManager.GetString(GetCDKeyGiftUI.LangCodeError), gift.m_ResultLabel.text);
			// The refused second use leaves silver where the first left it.
			Assert.Equal(silver + 2000, Main.m_silver);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void BulletinAndIntroductionPagesTurnAndClose()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			LangManager lang = Globals.Instance.LangManager;
			GameRun.Click("helpBtn");
			GameRun.Until(() => GameRun.UI.helpUI != null);
			GameRun.Click("bulletinBtn");
			BulletinUI bulletin = GameRun.UI.bulletinUI;
			// The bulletin shows language strings 400 and 401 in page order.
			Assert.Equal(lang.GetString(400), bulletin.m_TextLabel.text);
			ClickIn(bulletin, "nextBtn");
			Assert.Equal(lang.GetString(401), bulletin.m_TextLabel.text);
			ClickIn(bulletin, "closeBtn");
			// Closing clears the bulletin screen reference.
			Assert.True(GameRun.UI.bulletinUI == null);

			GameRun.Click("introduceBtn");
			IntroduceUI intro = GameRun.UI.introduceUI;
			// One frame lets the first page fill in.
			EngineLoop.Frame();
			Assert.Equal(lang.GetString(IntroduceUI.FirstPageLang), intro.m_TextLabel.text);
			// PageCount - 1 clicks reach the last page; e.g. with PageCount 3, two clicks show
			// string FirstPageLang + 2.
			for (int i = 1; i < IntroduceUI.PageCount; i++)
				ClickIn(intro, "nextBtn");
			Assert.Equal(lang.GetString(IntroduceUI.FirstPageLang + IntroduceUI.PageCount - 1), intro.m_TextLabel.text);
			ClickIn(intro, "nextBtn");	// past the last page: closes, back to the main page
			GameRun.Until(() => GameRun.UI.introduceUI == null && GameRun.UI.mainPageUI != null);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void CardCollectionMarksTheOwnedCards()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			ClickIn(GameRun.UI.mainPageUI, "iconCollectionBtn");
			GameRun.Until(() => GameRun.UI.allCardHeadUI != null);
			int ownedId = 0;
			// The loop keeps the last card's id; a new role owns a single card, so this is that
			// card.
			foreach (CardInfo c in GameRun.Me.m_CardPro.m_CardList.Values)
				ownedId = c.id;
			int total = Globals.Instance.CardManager.m_CollectableCards.Count;
			AllCardHeadUI ui = GameRun.UI.allCardHeadUI;
			// Every collectable card gets one grid child, named Card plus its id.
			Assert.Equal(total, ui.m_Grid.transform.childCount);
			Assert.NotNull(ui.m_Grid.transform.Find("Card" + ownedId + "/Owned"));
			// Whichever of 101 and 102 is not owned has no Owned mark.
			Assert.Null(ui.m_Grid.transform.Find("Card" + (ownedId == 101 ? 102 : 101) + "/Owned"));
			// The count reads owned/total, 1 for a new role.
			Assert.Equal("1/" + total, ui.m_CountLabel.text);
			Assert.Empty(EngineLoop.Errors);
		}
	}
}
