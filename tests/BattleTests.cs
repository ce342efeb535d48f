/*
 * Plays the stage battle screens end to end against the in-process server. OpenStage and
 * EnterAlone walk from the main page to the helper list and into the battle scene, and
 * UntilDefeatPrompt waits for a lost fight's revive prompt. Tests then compare the client's
 * PlayerPropertyMain and BattleSceneUI with the server's Player and Char records for rewards,
 * energy, formation, progress locks and resumption after a restart. The last test runs the
 * server's Fight rules directly, with no client.
 */
using System.Collections.Generic;
using GameServer;
using myth;
using UnityEngine;
using Xunit;

// The stage battle jobs, from the stage list as the Player shows it, against the server stand-in.
public class BattleTests
{
	static PlayerPropertyMain Main { get { return GameRun.Me.m_mainPro; } }

	/// <summary>
	/// Null when no battle scene is open, which tests use to check that a battle has ended or never
	/// began.
	/// </summary>
	static BattleSceneUI Scene { get { return GameRun.UI.battleSceneUI; } }

	// Main page → battle list → section 1 → a stage, up to its helper list.
	static void OpenStage(int stageId)
	{
		GameRun.Click("battleBtn");
		GameRun.Until(() => GameRun.Find("section1") != null);
		GameRun.Click("section1");
		GameRun.Click("stage" + stageId);
		// Ends on the helper list, where callers pick a helper or noHelperBtn.
		GameRun.Until(() => GameRun.Find("noHelperBtn") != null);
	}

	static void EnterAlone(int stageId)
	{
		OpenStage(stageId);
		GameRun.Click("noHelperBtn");
		GameRun.Until(() => Scene != null);
	}

	static void UntilDefeatPrompt()
	{
		// The longer wait argument leaves time for the fight to play out until it is lost.
		GameRun.Until(() => GameRun.Find("reviveBtn") != null, 200);
	}

	[Fact]
	public void StageListLocksStagesPastProgress()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			GameRun.Click("battleBtn");
			GameRun.Until(() => GameRun.Find("section2") != null);
			// An m_State of 1 marks a locked row and 0 an open one, for sections and stages alike.
			Assert.Equal(1, GameRun.Find("section2").GetComponent<ItemMu>().m_State);
			GameRun.Click("section2");
			// Clicking a locked row does nothing: section2 shows no stage5, and stage2 opens no
			// helper list.
			Assert.Null(GameRun.Find("stage5"));

			GameRun.Click("section1");
			Assert.Equal(0, GameRun.Find("stage1").GetComponent<ItemBattle>().m_State);
			Assert.Equal(1, GameRun.Find("stage2").GetComponent<ItemBattle>().m_State);
			GameRun.Click("stage2");
			Assert.Null(GameRun.Find("noHelperBtn"));

			GameRun.Click("bossBtn");
			// On the boss tab, section 1 is locked as well for a new account.
			Assert.Equal(1, GameRun.Find("section1").GetComponent<ItemMu>().m_State);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void WonStageOfThreeBattlesReachesBalanceWithRewardsAndLevelup()
	{
		using (GameRun run = new GameRun())
		{
			GameServer.Player helper = run.Server.AddPlayer("helper", "Hal", 101);
			run.EnterGame("Ann");
			// The server offers its helpers on entering the game.
			OpenStage(1);
			// The helper is picked from the offered list by its cid.
			GameRun.Click("helper" + helper.Char.cid);
			GameRun.Until(() => GameRun.UI.battleResultUI != null && GameRun.Find("confirmBtn") != null, 200);
			// The result screen comes after the third battle, the stage's last.
			Assert.Equal(3, Scene.getStageStateProto().currentBattleId);
			GameRun.Click("confirmBtn");
			GameRun.Until(() => GameRun.UI.battleBalanceUI != null && GameRun.UI.levelupUI != null);
			Assert.Equal("Silver +100", GameRun.UI.battleBalanceUI.m_SilverLabel.text);
			Assert.Equal("Items: 1", GameRun.UI.battleBalanceUI.m_ItemLabel.text);
			// 100 silver on 10000 gives 10100, and the experience takes the account to level 2
			// with 20 exp over. Progress moves on to stage 2.
			GameRun.Until(() => Main.m_StageInfo.currentNormalStageID == 2);
			Assert.Equal(2, Main.m_level);
			Assert.Equal(10100, Main.m_silver);
			Assert.Equal(20, Main.m_exp);

			GameRun.Click("confirmBtn");
			// After the balance, the follow prompt opens and is cancelled here.
			GameRun.Until(() => GameRun.UI.addConcernUI != null && GameRun.UI.addConcernUI.m_OnAddConcernUIShow != null);
			GameRun.Click("cancelBtn");
			GameRun.Until(() => GameRun.Find("stage2") != null);
			Assert.Equal(0, GameRun.Find("stage2").GetComponent<ItemBattle>().m_State);
			// The server holds no stage in progress once the stage is finished.
			Assert.Null(run.Server.FindPlayer("Ann").Stage);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void LostFightRevivedForGoldThenWon()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			EnterAlone(1);
			UntilDefeatPrompt();
			// The first battle is lost, and reviving costs 5 gold.
			Assert.Equal(1, Scene.getStageStateProto().currentBattleId);
			Assert.Equal("Revive for 5 gold?", GameRun.UI.battleResultUI.m_InfoLabel.text);

			GameRun.Click("reviveBtn");
			GameRun.Until(() => Scene.getStageStateProto().currentBattleId == 2, 200);
			// 100 gold less 5 leaves 95, and the revived stage has moved on to battle 2.
			Assert.Equal(95, Main.m_gold1);
			Assert.True(GameRun.UI.battleResultUI == null);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void LeaveAfterDefeatReturnsToStageList()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			EnterAlone(1);
			UntilDefeatPrompt();
			GameRun.Click("leaveBtn");
			GameRun.Until(() => GameRun.Find("stage1") != null && Scene == null);
			// Leaving clears the server's stage. Energy 46 is 5 below the 51 that a refused entry
			// leaves untouched (see ServerRefusesAStagePastProgress), so that is the cost of
			// entering stage 1.
			Assert.Null(run.Server.FindPlayer("Ann").Stage);
			Assert.Equal(46, Main.m_energy);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void FormationSwapIsSentBeforeTheFight()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			EnterAlone(1);
			// This button brings up StartBattleBtn, leaving time to rearrange the formation before
			// the fight.
			GameRun.Click("m_autoStartBattleBtn");
			GameRun.Until(() => GameRun.Find("StartBattleBtn") != null);

			// NGUI's drag of the card in slot 0 onto slot 2: press, drag, release over slot 2.
			GameObject card = Scene.bottleSlots[0].transform.Find("ActorProto").gameObject;
			// The drop target is given through UICamera.lastHit, set to slot 2's collider before
			// the release.
			UICamera.lastHit = new RaycastHit { collider = Scene.bottleSlots[2].transform.Find("ActorProto").GetComponent<Collider>() };
			card.SendMessage("OnPress", true);
			card.SendMessage("OnDrag", new Vector2(5, 0));
			card.SendMessage("OnDrag", new Vector2(100, 0));
			card.SendMessage("OnPress", false);
			GameRun.Click("StartBattleBtn");
			GameRun.Until(() => Main.m_SandboxInfo.slots.ContainsKey(2));

			// The server stores a single slot with id 2, and that card becomes the leader.
			SandboxProto stored = run.Server.FindPlayer("Ann").Char.sandbox;
			Assert.Single(stored.slots.values);
			Assert.Equal(2, stored.slots.values[0].id);
			Assert.Equal(2, Main.m_SandboxInfo.leader);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void AutoBattleIsRefusedUnderLevel15()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			EnterAlone(1);
			GameRun.Click("m_autoBattleBtn");
			GameRun.Until(() => GameRun.UI.tipsUI != null);
			// The request is refused with a tip, and auto battle stays off.
			Assert.Equal("Auto battle needs a higher VIP level.", GameRun.UI.tipsUI.m_TipLabel.text);
			Assert.False(Globals.Instance.AutoBattleManager.isEnableAutoBattle());
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void SpeedTiersFollowLevelAndVip()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			EnterAlone(1);
			GameRun.Click("SpeedBtn");
			// At VIP 0 the only tier is 2x: the next click returns to 1x and brings up the
			// TipSpeedUp prompt.
			Assert.Equal(2f, Time.timeScale);
			GameRun.Click("SpeedBtn");
			Assert.Equal(1f, Time.timeScale);
			Assert.NotNull(GameObject.Find("TipSpeedUp(Clone)"));

			// The VIP level is set on the client only; the speed button reads it from there.
			Main.m_VipInfo.level = 1;
			GameRun.Click("SpeedBtn");
			GameRun.Click("SpeedBtn");
			GameRun.Click("SpeedBtn");
			// At VIP 1 each click steps up by one (2x, 3x, 4x), and the next click wraps back to
			// 1x.
			Assert.Equal(4f, Time.timeScale);
			GameRun.Click("SpeedBtn");
			Assert.Equal(1f, Time.timeScale);
			Main.m_VipInfo.level = 6;
			for (int i = 0; i < 4; i++)
				GameRun.Click("SpeedBtn");
			// At VIP 6 four clicks reach 5x.
			Assert.Equal(5f, Time.timeScale);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void LoginDuringAStageResumesIt()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			EnterAlone(1);
			UntilDefeatPrompt();

			// The restarted client logs in to the same server, which still holds the stage left in
			// the middle of the fight.
			run.Restart();
			GameRun.Until(() => GameRun.UI.loginUI != null && GameRun.UI.loginUI.serviceBtnLabel.text.Contains("Server 1"));
			GameRun.Click("enterGameBtn");
			// Login reopens the battle scene at the defeat prompt, at stage 1, battle 1.
			GameRun.Until(() => Scene != null && GameRun.Find("reviveBtn") != null);
			Assert.Equal(1, Scene.getStageStateProto().stageId);
			Assert.Equal(1, Scene.getStageStateProto().currentBattleId);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void ActivityStageEnteredFromActiveRow()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			// What an activity row of ActiveUI does: the helper list for activity 7, item 0.
			GameRun.UI.OnBattleUIShowFromActive(7, 0);
			GameRun.Until(() => GameRun.Find("noHelperBtn") != null);
			GameRun.Click("noHelperBtn");
			GameRun.Until(() => Scene != null && Scene.getStageStateProto() != null);
			// Activity 7, item 0, enters stage 201 of type 2. It costs 8 energy (51 to 43), and
			// the server records activity 7 on the stage.
			Assert.Equal(2, Scene.getStageStateProto().stageType);
			Assert.Equal(201, Scene.getStageStateProto().stageId);
			Assert.Equal(43, Main.m_energy);
			Assert.Equal(7, run.Server.FindPlayer("Ann").Stage.ActivityId);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// An elite stage entered twice yesterday opens again today: entering the game clears the counts.
	[Fact]
	public void EliteStageEnteredTwiceYesterdayOpensToday()
	{
		using (GameRun run = new GameRun())
		{
			StagesProto st = run.Server.AddPlayer("000000_player1", "Ann", 101).Char.stages;
			st.currentBigStageId = 101;
			// Two entries of stage 101 are recorded on yesterday's date.
			st.lastBigStageDay = Server.Today() - 1;
			st.lastBigStages.Add(new VariableValueProto { id = 101, value = 2 });
			run.EnterGame();
			GameRun.Click("battleBtn");
			GameRun.Until(() => GameRun.Find("bossBtn") != null);
			GameRun.Click("bossBtn");
			GameRun.Click("section1");
			GameRun.Click("stage101");
			GameRun.Until(() => GameRun.Find("noHelperBtn") != null);
			GameRun.Click("noHelperBtn");
			// Entering the game reset the count, and this entry made it 1, leaving 1 of 2 for
			// today.
			GameRun.Until(() => Scene != null && Main.GetBigStageLeftTimes(101) == 1);
			Assert.Equal(1, st.lastBigStages[0].value);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// The server keeps the lock too: a request for a stage past the progress enters nothing.
	[Fact]
	public void ServerRefusesAStagePastProgress()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			// Stage 2 is past the new account's progress; the request is sent without going
			// through the locked row.
			NetSender.Instance.SendEnterStageCmd(2, false, 0, false);
			GameRun.Until(() => !Globals.Instance.IsWaitingReply());
			EngineLoop.RunFor(0.5f);
			// Nothing was entered: there is no scene and no server stage, and energy is still 51.
			Assert.True(Scene == null);
			Assert.Null(run.Server.FindPlayer("Ann").Stage);
			Assert.Equal(51, Main.m_energy);
		}
	}

	// The fight rules: a card of the second side changes into its transform card at half health,
	// and a cure card heals its weakest hurt ally instead of attacking.
	[Fact]
	public void FightChangesCardAtHalfHealthAndCuresTheWeakestAlly()
	{
		// A Fight built from the server's resource path and run with no client.
		Fight fight = new Fight(new ServerOptions().ResourcesPath);
		Fighter curer = fight.Make(1, 103, 1, false);
		List<Fighter> fighters = new List<Fighter> { fight.Make(0, 601, 1, false), curer, fight.Make(6, 301, 1, true) };
		BattleResultProto r = fight.Run(fighters);

		// Side 0 wins, some round changes card 301 into 311, and in round 0 the curer, actor 1,
		// cures actor 0 instead of attacking.
		Assert.Equal(0, r.winner);
		BattleRoundProto changed = r.rounds.Find(x => x.changeCards.Count > 0);
		Assert.Equal(311, changed.changeCards[0].toCardId);
		BattleActionProto cure = r.rounds[0].actions.Find(a => a.startSkill.actorId == 1);
		Assert.True(cure.isCure);
		Assert.Equal(0, cure.effects[0].actorId);
	}
}
