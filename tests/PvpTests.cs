/*
 * Drives PvP and the beach-head through the UI. Each test stores players on the server first: Ann
 * builds the test account's player from the same SDK channel and user settings the sign-in uses,
 * and Hold marks one player's base as held by another. The test then logs in, opens screens by
 * clicking, and waits for client properties and labels to reflect each server reply. Where an
 * outcome must be stored, the server's Player objects are checked under the server lock.
 */
using System;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The PvP (hegemony) and beach-head jobs, from the main page as the Player shows it, against the
// server stand-in with other stored players.
public class PvpTests
{
	const int Card = 101;

	// The stored player of the test account ("Ann", card 101), set up before the login.
	internal static Player Ann(GameRun run, int level, int token = 0, int card = Card)
	{
		// The passport is channel, underscore and user id, each from the environment or its
		// default, so it matches whoever the sign-in uses. A token count above 0 is stored with
		// TokenAt set to now.
		string passport = Setting("ANYSDK_CHANNEL", "000000") + "_" + Setting("ANYSDK_UID", "player1");
		Player me = run.Server.AddPlayer(passport, "Ann", card);
		me.Char.lv = level;
		if (token > 0)
		{
			me.Char.token = token;
			me.Pvp.TokenAt = Server.NowMs();
		}
		return me;
	}

	static string Setting(string name, string def)
	{
		string v = Environment.GetEnvironmentVariable(name);
		// An unset or empty variable falls back to def.
		return string.IsNullOrEmpty(v) ? def : v;
	}

	internal static void Hold(Player holder, Player t, long untilMs)
	{
		// Both sides are linked: the held player points at its holder and the holder lists it in
		// Capes; hold and harvest times start now and the hold lasts until untilMs.
		t.Pvp.Occupier = holder;
		t.Pvp.OccupiedAt = t.Pvp.OccupierHarvestAt = Server.NowMs();
		t.Pvp.OccupiedUntil = untilMs;
		holder.Pvp.Capes.Add(t);
	}

	static string Text(string name)
	{
		return GameRun.Find(name).GetComponent<UILabel>().text;
	}

	internal static PVPUI OpenPvp()
	{
		GameRun.Click("pvpBtn");
		// The PvP screen counts as open only once the target list has at least one entry.
		GameRun.Until(() => GameRun.UI.pvpUI != null && GameRun.Me.m_PvpPro.m_TargetList != null && GameRun.Me.m_PvpPro.m_TargetList.Length > 0);
		return GameRun.UI.pvpUI;
	}

	[Fact]
	public void PvpAndBeachHeadRefusedUnderTheirLevelGates()
	{
		using (GameRun run = new GameRun())
		{
			// Level 9 is refused by both gates, while the other tests open PvP at 10 and the
			// beach-head at 15.
			Ann(run, 9);
			run.EnterGame();
			GameRun.Click("beachHeadBtn");
			GameRun.Until(() => GameRun.UI.tipsUI != null);
			Assert.Equal("Your level is too low for the beach-head.", GameRun.UI.tipsUI.m_TipLabel.text);
			GameRun.Click("returnBtn");
			GameRun.Click("pvpBtn");
			GameRun.Until(() => GameRun.UI.tipsUI != null);
			Assert.Equal("Your level is too low for PvP.", GameRun.UI.tipsUI.m_TipLabel.text);
			Assert.Null(GameRun.UI.pvpUI);
			Assert.Null(GameRun.UI.beachHeadMainUI);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void RefreshTargetsCostsGoldAndCounts()
	{
		using (GameRun run = new GameRun())
		{
			Ann(run, 10);
			run.Server.AddPlayer("bob", "Bob", 102);
			run.EnterGame();
			PVPUI pvp = OpenPvp();
			// A PvP player with no stored tokens shows 3.
			GameRun.Until(() => pvp.m_TokenLabel.text == "Tokens: 3" && pvp.m_TargetLabels[0].text.Length > 0);
			Assert.StartsWith("Bob Lv1, rank 1, power 540: ready\nFormation: Card 1-2 Lv1", pvp.m_TargetLabels[0].text);
			int gold = GameRun.Me.m_mainPro.m_gold1;

			GameRun.Click("refreshBtn");
			GameRun.Until(() => pvp.m_RefreshLabel.text == "Refreshes today: 1");
			// A refresh costs 20 of gold1.
			Assert.Equal(gold - 20, GameRun.Me.m_mainPro.m_gold1);
			// With one other player, the refreshed list still names that player.
			Assert.Equal("Bob", GameRun.Me.m_PvpPro.m_TargetList[0].name);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void OneTokenFightLostThenThreeTokenFightWonRaisesRank()
	{
		using (GameRun run = new GameRun())
		{
			Player me = Ann(run, 10);
			// Card 104 makes the opponent the stronger side.
			run.Server.AddPlayer("bob", "Bob", 104);
			run.EnterGame();
			OpenPvp();
			long silver = GameRun.Me.m_mainPro.m_silver;
			GameRun.Until(() => GameRun.Me.m_PvpPro.m_Token == 3);

			// Bob's stronger card: one token loses, replayed on the battle scene ...
			GameRun.Click("target0Btn");
			GameRun.Click("oneTokenBtn");
			GameRun.Until(() => GameRun.UI.battleSceneUI != null && GameRun.UI.pvpUI == null);
			// The result is read on the PvP screen, which returns after the battle replay.
			GameRun.Until(() => GameRun.UI.pvpUI != null && GameRun.UI.pvpUI.m_ResultLabel.text == "Defeat.");
			GameRun.Until(() => GameRun.UI.battleSceneUI == null);
			PlayerPropertyPvp pvp = GameRun.Me.m_PvpPro;
			// The loss spent one token, set the target's status to 2 and left rank level 1.
			Assert.Equal(2, pvp.m_Token);
			Assert.Equal(2, pvp.m_TargetList[0].status);
			Assert.Equal(1, pvp.m_RankLevel);
			GameRun.Click("buyTokenBtn");
			// Buying restores the third token that the next fight needs.
			GameRun.Until(() => pvp.m_Token == 3);

			// ... three tokens stimulate the attacker and win.
			GameRun.Click("target0Btn");
			GameRun.Click("threeTokenBtn");
			GameRun.Until(() => GameRun.UI.battleSceneUI != null);
			// 40 is the longer wait limit for this battle; victory pays 100 silver.
			GameRun.Until(() => GameRun.UI.pvpUI != null && GameRun.UI.pvpUI.m_ResultLabel.text == "Victory! +100 silver"
				&& GameRun.Me.m_mainPro.m_silver == silver + 100, 40);
			GameRun.Until(() => GameRun.UI.battleSceneUI == null);
			// All three tokens are spent, status 1 marks the won target, and 30 rank experience
			// comes with rank level 2, also stored on the server.
			Assert.Equal(0, pvp.m_Token);
			Assert.Equal(1, pvp.m_TargetList[0].status);
			Assert.Equal(30, pvp.m_RankExp);
			Assert.Equal(2, pvp.m_RankLevel);
			Assert.Contains("level 2", GameRun.UI.pvpUI.m_RankLabel.text);
			lock (run.Server.Lock)
			{
				Assert.Equal(2, me.Char.rankLv);
				Assert.Equal(0, me.Char.token);
			}
			// The battle manager has left PvP mode after the fight.
			Assert.False(Globals.Instance.BattleManager.isInPVP);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void RankBoardListsPlayersByPvpRank()
	{
		using (GameRun run = new GameRun())
		{
			// Stored rank levels 3, 2 and the default set the expected board order.
			Ann(run, 10).Char.rankLv = 2;
			run.Server.AddPlayer("bob", "Bob", Card).Char.rankLv = 3;
			run.Server.AddPlayer("cid", "Cid", Card);
			run.EnterGame();
			OpenPvp();

			GameRun.Click("rankBtn");
			// Four ItemRank components appear in the rank screen, of which the scroll list holds
			// the three players.
			GameRun.Until(() => GameRun.UI.rankUI != null && GameRun.UI.rankUI.GetComponentsInChildren<ItemRank>().Length == 4);
			Assert.Equal("Your rank: 2", GameRun.UI.rankUI.m_youRank.text);
			string[] names = GameRun.UI.rankUI.CardScrollList.GetComponentsInChildren<ItemRank>().Select(r => r.m_name.text).ToArray();
			Assert.Equal(new[] { "Bob", "Ann", "Cid" }, names);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void DailyPayIsTakenOnce()
	{
		using (GameRun run = new GameRun())
		{
			Player me = Ann(run, 10);
			run.Server.AddPlayer("bob", "Bob", Card);
			run.EnterGame();
			OpenPvp();
			long silver = GameRun.Me.m_mainPro.m_silver;
			int gold2 = GameRun.Me.m_mainPro.m_gold2;

			// Clearing recorded analytics events lets FindLast see only this claim.
			Umeng.Analytics.Events.Clear();
			GameRun.Click("getPayBtn");
			GameRun.Until(() => GameRun.Me.m_mainPro.m_silver == silver + 500);
			// The daily pay gives 500 silver and 1 gold2; the analytics event records the silver.
			Assert.Equal(gold2 + 1, GameRun.Me.m_mainPro.m_gold2);
			lock (Umeng.Analytics.Events)
				Assert.Equal("500", Umeng.Analytics.Events.FindLast(e => e.Name == "GetPVPIncome").Attributes["silver"]);
			// The pay button is gone after the claim.
			Assert.Null(GameRun.Find("getPayBtn"));

			// A second claim the same day changes nothing.
			NetSender.Instance.SendHegemonyGetPay();
			EngineLoop.RunFor(0.5f);
			Assert.Equal(silver + 500, GameRun.Me.m_mainPro.m_silver);
			lock (run.Server.Lock)
			{
				Assert.Equal(silver + 500, me.Char.silver);
			}
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void BuyTokenWithGold()
	{
		using (GameRun run = new GameRun())
		{
			// One stored token, so the screen starts at 1.
			Ann(run, 10, 1);
			run.Server.AddPlayer("bob", "Bob", Card);
			run.EnterGame();
			PVPUI pvp = OpenPvp();
			int gold = GameRun.Me.m_mainPro.m_gold1;
			Assert.Equal("Tokens: 1", pvp.m_TokenLabel.text);

			GameRun.Click("buyTokenBtn");
			GameRun.Until(() => GameRun.Me.m_PvpPro.m_Token == 2);
			// One token costs 10 of gold1.
			Assert.Equal(gold - 10, GameRun.Me.m_mainPro.m_gold1);
			GameRun.Until(() => pvp.m_TokenLabel.text == "Tokens: 2");
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void DeployCardToBarrackGivesItsBonus()
	{
		using (GameRun run = new GameRun())
		{
			Player me = Ann(run, 15);
			run.EnterGame();
			GameRun.Click("beachHeadBtn");
			GameRun.Until(() => GameRun.UI.beachHeadMainUI != null);
			GameRun.Click("barrackBtn");
			GameRun.Until(() => GameRun.UI.beachHeadBuildUI != null);
			GameRun.Click("selectCardBtn");
			GameRun.Until(() => GameRun.UI.beachHeadSelectCard != null);
			GameRun.Click("card0Btn");
			// The [x] prefix marks the selected card in the pick list.
			Assert.Equal("[x] Card 1-1 Lv1", GameRun.UI.beachHeadSelectCard.m_CardLabels[0].text);

			GameRun.Click("confirmBtn");
			// Confirm returns to the build screen once the barrack holds one card.
			GameRun.Until(() => GameRun.UI.beachHeadBuildUI != null && GameRun.Me.m_BeachHeadPro.m_BarrackCards.Count == 1);
			Assert.Equal("Card 1-1 Lv1", GameRun.UI.beachHeadBuildUI.m_CardsLabel.text);
			// One level-1 card gives a bonus of 1.1% to every card.
			Assert.Equal("Bonus to every card: 1.1%", GameRun.UI.beachHeadBuildUI.m_BuffLabel.text);
			lock (run.Server.Lock)
			{
				// The client's barrack list equals the server's stored one.
				Assert.Equal(GameRun.Me.m_BeachHeadPro.m_BarrackCards, me.Char.barrack.values);
			}
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void MineIncomeIsHarvested()
	{
		using (GameRun run = new GameRun())
		{
			Player me = Ann(run, 15);
			// Each mine holds its player's first card and has worked for an hour.
			me.Char.mine.values.Add(me.Char.cards.cards[0].instId);
			me.Pvp.MineSince = Server.NowMs() - 3600 * 1000L;	// an hour of work
			Player bob = run.Server.AddPlayer("bob", "Bob", Card);
			bob.Char.mine.values.Add(bob.Char.cards.cards[0].instId);
			bob.Pvp.MineSince = Server.NowMs() - 3600 * 1000L;
			// The test account holds the other player's base for another hour; the next line moves
			// the hold and harvest start back to when that mine began.
			Hold(me, bob, Server.NowMs() + 3600 * 1000L);
			bob.Pvp.OccupiedAt = bob.Pvp.OccupierHarvestAt = bob.Pvp.MineSince;	// held for that hour
			run.EnterGame();
			long silver = GameRun.Me.m_mainPro.m_silver;
			GameRun.Click("beachHeadBtn");
			GameRun.Until(() => GameRun.UI.beachHeadMainUI != null);
			GameRun.Click("mineBtn");
			// One hour at 100 an hour leaves 100 silver ready.
			GameRun.Until(() => GameRun.UI.beachHeadMineUI != null && GameRun.UI.beachHeadMineUI.m_IncomeLabel.text == "Silver ready: 100 (100 an hour)");

			GameRun.Click("harvestBtn");
			GameRun.Until(() => GameRun.Me.m_mainPro.m_silver == silver + 100 && GameRun.UI.beachHeadMineUI.m_IncomeLabel.text == "Silver ready: 0 (100 an hour)");

			// The holder's share of Bob's mine.
			Assert.Equal("Bob's mine: 30 silver ready", GameRun.UI.beachHeadMineUI.m_CapeLabels[0].text);
			// Harvesting the held mine's share adds 30, so silver ends 130 above the start.
			GameRun.Click("harvestCape0Btn");
			GameRun.Until(() => GameRun.Me.m_mainPro.m_silver == silver + 130 && GameRun.Me.m_BeachHeadPro.m_CapeCollinsons[0].income == 0);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void ConquerABaseThenResistTheHolderOfMine()
	{
		using (GameRun run = new GameRun())
		{
			// Level 15, 3 tokens and card 102 make the account stronger than both others; the
			// third player holds the account's base.
			Player me = Ann(run, 15, 3, 102);
			Player bob = run.Server.AddPlayer("bob", "Bob", Card);
			Player cid = run.Server.AddPlayer("cid", "Cid", Card);
			Hold(cid, me, Server.NowMs() + 3600 * 1000L);
			run.EnterGame();
			GameRun.Click("beachHeadBtn");
			GameRun.Until(() => GameRun.UI.beachHeadMainUI != null);
			GameRun.Click("conquerBtn");
			// Two targets: the two other players.
			GameRun.Until(() => GameRun.UI.beachHeadConquersUI != null && GameRun.Me.m_BeachHeadPro.m_Targets.Count == 2);
			// The row is picked by its name label, so the order of the rows does not matter.
			ItemConquer row = GameRun.UI.beachHeadConquersUI.GetComponentsInChildren<ItemConquer>().First(r => r.NameLabel.text == "Bob");

			// My stronger formation takes Bob's base with one token.
			GameRun.Click(row.name);
			GameRun.Until(() => GameRun.UI.pvpUI != null && GameRun.UI.beachHeadConquersUI == null);
			GameRun.Click("oneTokenBtn");
			// A win opens the occupy screen, with the taken base first in its list.
			GameRun.Until(() => GameRun.UI.beachHeadOccupyUI != null && GameRun.Me.m_BeachHeadPro.m_Occupier != null
				&& GameRun.UI.beachHeadOccupyUI.m_ItemLabels[0].text.StartsWith("Bob Lv1"));
			Assert.Equal("Bob", GameRun.Me.m_BeachHeadPro.m_CapeCollinsons.Single().name);
			// One of the three tokens is spent.
			Assert.Equal(2, GameRun.Me.m_PvpPro.m_Token);

			// Cid holds my base: a token of resistance frees it.
			GameRun.Click("mineTabBtn");
			Assert.Equal("My base is held by Cid.", GameRun.UI.beachHeadOccupyUI.m_TitleLabel.text);
			GameRun.Click("m_ResistBtn");
			GameRun.Until(() => GameRun.UI.pvpUI != null && GameRun.UI.beachHeadOccupyUI == null);
			GameRun.Click("oneTokenBtn");
			GameRun.Until(() => GameRun.Me.m_BeachHeadPro.m_bFree && GameRun.UI.pvpUI == null && GameRun.UI.beachHeadOccupyUI != null
				&& GameRun.UI.beachHeadOccupyUI.m_TitleLabel.text == "My base is free.");
			// The resistance spent another token.
			Assert.Equal(1, GameRun.Me.m_PvpPro.m_Token);
			lock (run.Server.Lock)
			{
				// On the server the account holds the second player's base, nothing holds the
				// account's base, and the former holder lists no bases.
				Assert.Same(me, bob.Pvp.Occupier);
				Assert.Null(me.Pvp.Occupier);
				Assert.Empty(cid.Pvp.Capes);
			}
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void OccupationRunsOutAndFreesTheBase()
	{
		using (GameRun run = new GameRun())
		{
			Player me = Ann(run, 15);
			Player bob = run.Server.AddPlayer("bob", "Bob", Card);
			Hold(bob, me, Server.NowMs() + 3600 * 1000L);
			run.EnterGame();
			GameRun.Click("beachHeadBtn");
			GameRun.Until(() => GameRun.UI.beachHeadMainUI != null && GameRun.UI.beachHeadMainUI.m_StateLabel.text.StartsWith("My base is held by Bob."));
			GameRun.Click("occupyBtn");
			GameRun.Until(() => GameRun.UI.beachHeadOccupyUI != null && GameRun.UI.beachHeadMainUI == null && GameRun.UI.beachHeadOccupyUI.m_TitleLabel.text == "My base is held by Bob.");

			lock (run.Server.Lock)
			{
				// Moving the hold's end into the past under the lock lets the next read of the
				// base find it free.
				me.Pvp.OccupiedUntil = Server.NowMs() - 1;
			}
			GameRun.Click("returnBtn");
			// Returning re-reads the state, and the main beach-head screen shows the base free.
			GameRun.Until(() => GameRun.UI.beachHeadMainUI != null && GameRun.UI.beachHeadOccupyUI == null && GameRun.UI.beachHeadMainUI.m_StateLabel.text.StartsWith("My base is free."));
			GameRun.Click("occupyBtn");
			GameRun.Until(() => GameRun.UI.beachHeadOccupyUI != null && GameRun.Me.m_BeachHeadPro.m_bFree
				&& GameRun.UI.beachHeadOccupyUI.m_TitleLabel.text == "My base is free.");
			lock (run.Server.Lock)
			{
				// The expired hold is also gone from the holder's list.
				Assert.Empty(bob.Pvp.Capes);
			}
			Assert.Empty(EngineLoop.Errors);
		}
	}
}
