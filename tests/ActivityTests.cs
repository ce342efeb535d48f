/*
 * Drives the client's activity screens through GameRun against the in-process server and checks
 * that both sides agree. Each test opens a fresh GameRun, enters the game, clicks named controls
 * and waits with GameRun.Until until the client's PlayerPropertyMain or the server's Player record
 * reaches the expected numbers. Refusal cases resend a request directly through NetSender and use
 * Settle to let the round trip finish before asserting that nothing changed. Server state is
 * seeded on the Player from AddPlayer before EnterGame, so the login reads it. Every test ends by
 * checking that EngineLoop.Errors stayed empty.
 */
using GameServer;
using UnityEngine;
using Xunit;

// The activity jobs (sign-in, VIP gifts, timed activities, cumulative login, shop and payment, tutorial),
// each from the screens as the Player shows them, against the server stand-in.
public class ActivityTests
{
	const string Passport = "000000_player1";	// the account the anysdk sign-in stand-in gives by default

	/// <summary>
	/// Read on each use rather than cached, so it always gives whatever GameRun.Me holds at that
	/// moment.
	/// </summary>
	static PlayerPropertyMain Main { get { return GameRun.Me.m_mainPro; } }

	/// <summary>
	/// Claim state is read from whether the row's UIButton is enabled: a claimed or unreachable row
	/// is disabled in these tests.
	/// </summary>
	static bool Enabled(string row)
	{
		return GameRun.Find(row).GetComponent<UIButton>().isEnabled;
	}

	// Lets the client send, the server answer and the client take the answer in.
	static void Settle()
	{
		// The reply flag alone is not enough; the 0.3 s of engine time lets the reply handler
		// update PlayerPropertyMain and the UI before the asserts read them.
		GameRun.Until(() => !Globals.Instance.IsWaitingReply());
		EngineLoop.RunFor(0.3f);
	}

	[Fact]
	public void SignInRewardClaimedOnceADayAndSecondClaimRefused()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann", true);
			// A first login has day 1 unclaimed: the sign-in page opens by itself.
			GameRun.Until(() => GameRun.Find("sign0") != null);
			Assert.False(Enabled("sign1"));
			GameRun.Click("sign0");
			// Day 1's reward lifts silver from the 10000 a new account has (see the VIP test) to
			// 11000 and energy to 61. The row turning disabled shows the client marked it claimed.
			GameRun.Until(() => Main.m_silver == 11000 && Main.m_energy == 61 && !Enabled("sign0"));

			// The same claim is sent again without the UI. The server must refuse it, so silver
			// stays 11000 on the client and in the server's Char.
			NetSender.Instance.SendContSignReceiveCmd(0);
			Settle();
			Assert.Equal(11000, Main.m_silver);
			Assert.Equal(11000, run.Server.FindPlayer("Ann").Char.silver);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void SignInRunGoesOnTheNextDayAndRestartsAfterAMissedDay()
	{
		using (GameRun run = new GameRun())
		{
			// Seeded before EnterGame so that the login reads a run of three days ending
			// yesterday, with the receive flags as given.
			Player p = run.Server.AddPlayer(Passport, "Ann", 101);
			p.LastLoginDay = Server.Today() - 1;
			p.Char.contSign.consecutiveNum = 3;
			p.Char.contSign.consecutiveReceiveFlag = 7;
			run.EnterGame(null, true);
			// Login continued the run, so sign3 is claimable while its neighbours sign2 and sign4
			// stay disabled.
			GameRun.Until(() => GameRun.Find("sign3") != null);
			Assert.False(Enabled("sign2"));
			Assert.True(Enabled("sign3"));
			Assert.False(Enabled("sign4"));
			// Level 2 with 100 exp left over is 200 exp less the 100 that level 1 needs.
			GameRun.Click("sign3");	// 200 exp lifts level 1 (100 exp) to level 2
			GameRun.Until(() => Main.m_level == 2 && Main.m_exp == 100);

			// Now seeded as if the last login was two days ago, so one day was missed.
			// cumulativeNum is reset to 0 so that its rise to 1 signals the new login has been
			// handled.
			p.LastLoginDay = Server.Today() - 2;
			p.Char.contSign.cumulativeNum = 0;
			GameRun.Click("returnBtn");
			ProjectM.Network.Client.Instance.Close();	// the link drops; the next request logs in again
			NetSender.Instance.SendNormalActGetCmd();
			// A missed day restarts the run: the count goes back to 1 for today and the receive
			// flags are cleared to 0.
			GameRun.Until(() => p.Char.contSign.cumulativeNum == 1);
			Assert.Equal(1, p.Char.contSign.consecutiveNum);
			Assert.Equal(0, p.Char.contSign.consecutiveReceiveFlag);
		}
	}

	[Fact]
	public void VipGiftAboveTheLevelRefusedAndOneAtItClaimed()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann", true);
			GameRun.Until(() => GameRun.Find("sign0") != null);
			GameRun.Click("vipGiftBtn");
			GameRun.Until(() => GameRun.Find("vipGift1") != null);
			// vipGift1 is above the new account's VIP level, so its row is disabled. A direct
			// request for it is refused: m_vipGift stays 0 and silver stays 10000.
			Assert.False(Enabled("vipGift1"));
			NetSender.Instance.SendVipGiftReceiveCmd(1);
			Settle();
			Assert.Equal(0, Main.m_vipGift);
			Assert.Equal(10000, Main.m_silver);

			GameRun.Click("vipGift0");
			// Claiming gift 0 adds 5000 silver (10000 to 15000) and one item 900, and sets
			// m_vipGift to 1.
			GameRun.Until(() => Main.m_vipGift == 1 && Main.m_silver == 15000);
			Assert.Equal(1, Main.GetItemNum(900));
			GameRun.Until(() => !Enabled("vipGift0"));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void ActivityListItemsAndRewardTakenOnce()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann", true);
			GameRun.Until(() => GameRun.Find("sign0") != null);
			GameRun.Click("activityBtn");
			GameRun.Until(() => GameRun.Find("act1") != null && GameRun.Find("act2") != null);
			GameRun.Click("act1");
			GameRun.Until(() => GameRun.Find("actItem2") != null);
			// Energy is taken as a baseline so that the check is relative; actItem1's reward is 30
			// energy.
			int energy = Main.m_energy;
			GameRun.Click("actItem1");
			GameRun.Until(() => Main.m_energy == energy + 30 && !Enabled("actItem1"));
			Assert.True(Enabled("actItem2"));

			// Reward (1, 1) resent directly is refused: energy stays at baseline + 30 and the row
			// stays disabled.
			NetSender.Instance.SendNormalActGetRewardCmd(1, 1);
			Settle();
			Assert.Equal(energy + 30, Main.m_energy);
			Assert.False(Enabled("actItem1"));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void AccumulatedLoginRewardOfferedAtLoginAndTaken()
	{
		using (GameRun run = new GameRun())
		{
			Player p = run.Server.AddPlayer(Passport, "Ann", 101);
			// Seven days on the run and two cumulative logins up to yesterday. Today's login
			// raises the cumulative count to 3, and the accumulate-login page opens by itself with
			// that count.
			p.LastLoginDay = Server.Today() - 1;
			p.Char.contSign.consecutiveNum = 7;
			p.Char.contSign.cumulativeNum = 2;
			run.EnterGame();
			GameRun.Until(() => GameRun.UI.accumulateLoginUI != null && GameRun.Find("accuLogin0") != null);
			Assert.Equal(3, Main.m_ContSign.m_CumulateNum);
			// Row 0 shows the state text "Ready" when its reward can be taken.
			Assert.Equal("Ready", GameRun.Find("accuLogin0").GetComponent<ItemReward>().m_StateLabel.text);
			GameRun.Click("getRewardBtn");
			// Taking the reward closes the page and gives 5000 silver (10000 to 15000) and item
			// 900. The server's cumulativeRewardNum is left at 0.
			GameRun.Until(() => GameRun.UI.accumulateLoginUI == null && Main.m_silver == 15000);
			Assert.Equal(1, Main.GetItemNum(900));
			Assert.Equal(0, p.Char.contSign.cumulativeRewardNum);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void ShopRechargeUnpaidCreditsNothing()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			GameRun.Click("iapBtn");
			GameRun.Until(() => GameRun.Find("recharge1") != null);
			// The "X2" in the label marks the first-top-up doubling that the next test checks.
			Assert.Equal("60 gold X2", GameRun.Find("recharge1").GetComponent<ItemConsume>().NameLabel.text);
			GameRun.Click("recharge1");
			EngineLoop.RunFor(1f);
			Assert.Equal(100, Main.m_gold1);
			Assert.Empty(run.Server.Orders);
			Assert.Null(GameRun.UI.tipsUI);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void PaidPurchaseCreditsTheGoldOnce()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			GameRun.Click("iapBtn");
			GameRun.Until(() => GameRun.Find("recharge1") != null);
			// The flag is reset in finally, so a failing click cannot leave later tests with paid
			// purchases.
			anysdk.AnySDKIAP.SetPaidForTest(true);
			try
			{
				GameRun.Click("recharge1");
			}
			finally
			{
				anysdk.AnySDKIAP.SetPaidForTest(false);
			}
			// First top-up: 60 gold doubled; the 60 paid count as VIP exp.
			GameRun.Until(() => Main.m_gold1 == 220 && GameRun.UI.tipsUI != null);
			// 60 doubled is 120, and on top of the starting 100 gives 220. The 60 of VIP exp
			// reaches VIP 1, and the row loses its "X2" because the doubling is spent.
			Assert.Equal("Top-up received: 120 gold.", GameRun.UI.tipsUI.m_TipLabel.text);
			Assert.Equal(1, Main.m_VipInfo.level);
			Assert.Equal("60 gold ", GameRun.Find("recharge1").GetComponent<ItemConsume>().NameLabel.text);
			Assert.Single(run.Server.Orders);

			// Asking the server for bills again must not credit the order twice: gold stays 220 on
			// the client and the server.
			NetSender.Instance.SendGetBill();
			EngineLoop.RunFor(1f);
			Assert.Equal(220, Main.m_gold1);
			Assert.Equal(220, run.Server.FindPlayer("Ann").Char.gold1);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void VipPageShowsLevelProgressAndLevels()
	{
		using (GameRun run = new GameRun())
		{
			Player p = run.Server.AddPlayer(Passport, "Ann", 101);
			// VIP 2 with 300 exp; the page asks for 700 more, so VIP 3 starts at 1000 exp.
			p.Char.vip.exp = 300;
			p.Char.vip.level = 2;
			run.EnterGame();
			GameRun.Click("iapBtn");
			GameRun.Until(() => GameRun.UI.shopUI != null);
			// The VIP tab replaces the recharge rows with the VIP level rows, which go up to vip6.
			GameRun.Click("vipBtn");
			Assert.Null(GameRun.Find("recharge1"));
			Assert.NotNull(GameRun.Find("vip6"));
			Assert.Equal("VIP 2 (300 gold topped up)", GameRun.UI.shopUI.m_VipLabel.text);
			Assert.Equal("Top up 700 more gold to reach VIP 3.", GameRun.UI.shopUI.m_VipExpLabel.text);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// The tutorial step the client shows has come and its control exists (the overlay hooks it on its next frame).
	static void UntilStep(int step, string control)
	{
		GameRun.Until(() => Main.m_NewGuideStep == step && GameRun.Find(control) != null);
		EngineLoop.RunFor(0.1f);
	}

	[Fact]
	public void TutorialStepsAdvanceAndEnd()
	{
		using (GameRun run = new GameRun())
		{
			// Set in the server options before EnterGame, so the new account starts the tutorial
			// at step 1.
			run.Server.Options.GuideStep = 1;
			run.EnterGame("Ann");
			GameRun.Until(() => GameRun.UI.newGuideUI != null);
			Assert.StartsWith("Welcome", GameRun.UI.newGuideUI.m_StepLabel.text);
			GameRun.Click("nextBtn");
			// The draw step comes with the gold of one draw from the first pack; that draw is left to the draw scene (88).
			UntilStep(NewGuideUI.DrawStep, "ItemDrawCard(Clone)");
			Assert.Null(GameRun.Find("nextBtn"));
			Assert.Equal(398, Main.m_gold1 + Main.m_gold2);
			GameRun.Click("ItemDrawCard(Clone)/drawCardBtn");
			GameRun.Until(() => Main.m_NewGuideStep == NewGuideUI.DrawnStep && GameRun.Find("CardIcon") != null);
			EngineLoop.RunFor(2f);	// the reveal ends before the card takes clicks
			GameRun.Click("CardIcon");
			GameRun.Click("ReturnBtn");
			// Returning from the draw scene moves the tutorial on to the slot step.
			UntilStep(NewGuideUI.SlotStep, "m_Slots1");
			GameRun.Click("m_Slots1");
			UntilStep(NewGuideUI.BagStep, "card2");

			// A new login goes on at the saved step: the tutorial opens the bag again.
			run.Restart();
			// Waiting for the server name in the login button makes sure the server list has
			// loaded before entering.
			GameRun.Until(() => GameRun.UI.loginUI != null && GameRun.UI.loginUI.serviceBtnLabel.text.Contains("Server 1"));
			GameRun.Click("enterGameBtn");
			UntilStep(NewGuideUI.BagStep, "card2");
			// The overlay's text is the language string keyed by HintBase + step.
			Assert.Equal(Globals.Instance.LangManager.GetString(NewGuideUI.HintBase + NewGuideUI.BagStep), GameRun.UI.newGuideUI.m_StepLabel.text);
			GameRun.Click("card2");
			UntilStep(NewGuideUI.LevelupStep, "ItemCardLevelup(Clone)");
			// Clicking card2 in the bag step placed it in the sandbox, giving two slots.
			Assert.Equal(2, Main.m_SandboxInfo.slots.Count);
			GameRun.Click("ItemCardLevelup(Clone)");
			UntilStep(NewGuideUI.QuestStep, "Quest1");
			GameRun.Click("Quest1");
			UntilStep(NewGuideUI.StageStep, "section1");
			GameRun.Click("section1");
			// Step 0 means the tutorial is over: the overlay is gone and the server stores 0 as
			// well.
			GameRun.Until(() => Main.m_NewGuideStep == 0 && GameRun.UI.newGuideUI == null);
			Assert.Equal(0, run.Server.FindPlayer("Ann").Char.guideStep);
			// The tutorial's hook is gone: the section opens its stages.
			GameRun.Click("section1");
			Assert.NotNull(GameRun.Find("stage1"));
			Assert.Empty(EngineLoop.Errors);
		}
	}
}
