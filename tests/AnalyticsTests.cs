/*
 * Checks what the game's jobs report to Umeng analytics by reading the Analytics.Events log. Tests
 * clear the log at the point after which their events matter, drive the screens, then search the
 * log by event name. Some counters (revives, energy bought, PVP tokens and refreshes) are reported
 * only when the main page shows next, so those tests return to the main page before reading them.
 * The file also plays effect prefabs through EffectSystem on EngineLoop time and checks how long
 * they live. It also loads NGUI's inventory example and checks its equip and random-item
 * behaviour.
 */
using System.Collections.Generic;
using Umeng;
using UnityEngine;
using Xunit;

// Analytics as the jobs reach it, the SDK bridge, the effect prefabs and the NGUI inventory example.
public class AnalyticsTests
{
	/// <summary>
	/// Returns the most recent record with that name, or null when there is none; the null case is
	/// what the Assert.Null checks rely on. The list is locked while it is searched, so an addition
	/// during the search cannot disturb it.
	/// </summary>
	static UmengEvent Last(string name)
	{
		lock (Analytics.Events) return Analytics.Events.FindLast(e => e.Name == name);
	}

	/// <summary>
	/// Counts the records with that name under the same lock.
	/// </summary>
	static int Count(string name)
	{
		lock (Analytics.Events) return Analytics.Events.FindAll(e => e.Name == name).Count;
	}

	[Fact]
	public void LoginRecordsUmengStartAndUserInfo()
	{
		using (GameRun run = new GameRun())
		{
			// Cleared before login because this test checks the records that login itself makes.
			Analytics.Events.Clear();
			run.EnterGame("Ann");
			Assert.Equal("000000", Last("StartWithAppKeyAndChannelId").Attributes["channelId"]);
			PlayerPropertyMain me = GameRun.Me.m_mainPro;
			UmengEvent user = Last("GA.SetUserInfo");
			// The user id, platform and level must match the logged-in client's own data.
			Assert.Equal(me.m_id.ToString(), user.Attributes["userId"]);
			Assert.Equal("standalone", user.Attributes["platform"]);
			Assert.Equal(me.m_level.ToString(), Last("GA.SetUserLevel").Attributes["level"]);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// Stage 1 alone: lost, revived for gold (each defeat), won to the balance, then the main page again.
	[Fact]
	public void BattleRecordsLevelKeysStageResultAndReviveCountOnNextMainPage()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ben");
			// Cleared after login so that only the battle's records are searched.
			Analytics.Events.Clear();
			GameRun.Click("battleBtn");
			GameRun.Until(() => GameRun.Find("section1") != null);
			GameRun.Click("section1");
			GameRun.Click("stage1");
			GameRun.Until(() => GameRun.Find("noHelperBtn") != null);
			GameRun.Click("noHelperBtn");
			// The longer wait argument leaves time for the fight to play out until it is lost.
			GameRun.Until(() => GameRun.Find("reviveBtn") != null, 200);
			// "10001" is the level key logged for stage 1 when it starts.
			Assert.Equal("10001", Last("GA.StartLevel").Attributes["level"]);
			GameRun.Click("reviveBtn");
			GameRun.Until(() => GameRun.UI.battleResultUI != null && GameRun.Find("confirmBtn") != null, 200);
			GameRun.Click("confirmBtn");
			GameRun.Until(() => GameRun.UI.battleBalanceUI != null && GameRun.UI.levelupUI != null);
			Assert.Equal("10001", Last("GA.FinishLevel").Attributes["level"]);
			UmengEvent stage = Last("NormalBattle");	// stage id 1 -> won (1), with the balance's rewards
			Assert.Equal(new[] { "1", "100", "0", "1011:1_", "" }, new[] { stage.Attributes["1"], stage.Attributes["rewardSilver"],
				stage.Attributes["rewardGold"], stage.Attributes["rewardItem"], stage.Attributes["rewardCardID"] });
			Assert.Equal(1, Count("GA.StartLevel"));	// not again when the revive replays the scene
			// No revive record exists yet, because the count is held until the next main page.
			Assert.Null(Last("BattleRevive"));

			GameRun.Click("confirmBtn");
			GameRun.Until(() => GameRun.Find("stage2") != null);
			GameRun.Click("mainPageBtn");
			// Showing the main page sends the revive count, with label "1" for the single revive.
			GameRun.Until(() => GameRun.UI.mainPageUI != null && Last("BattleRevive") != null);
			Assert.Equal("1", Last("BattleRevive").Attributes["label"]);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// Energy bought for gold is counted and reported, with its cost, when the main page shows next.
	[Fact]
	public void BuyEnergyReportedOnNextMainPage()
	{
		using (GameRun run = new GameRun())
		{
			// The seeded account has 10 energy.
			run.Server.AddPlayer("000000_player1", "Ann", 101).Char.energy = 10;
			run.EnterGame();
			Analytics.Events.Clear();
			GameRun.Click("m_BtnAddEnergy");
			GameRun.Click("confirmBtn");
			// After the purchase the client counts 1, but nothing has been recorded yet.
			GameRun.Until(() => GameRun.Me.m_mainPro.m_EnergyInfo.count == 1);
			Assert.Null(Last("BuyEnergy"));
			// Leaving the main page for the friend page and coming back is what triggers the
			// report.
			GameRun.Click("socialBtn");
			GameRun.Until(() => GameRun.UI.friendUI != null);
			GameRun.Click("mainPageBtn");
			GameRun.Until(() => Last("BuyEnergy") != null);
			Assert.Equal("1", Last("BuyEnergy").Attributes["times"]);
			// One purchase is reported with its cost of 20 gold.
			Assert.Equal("20", Last("BuyEnergy").Attributes["coatGold"]);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// A paid list refresh, a one-token fight lost to Bob and a token bought; the counts go out with the next main page.
	[Fact]
	public void PvpRecordsFightTargetAndResultThenTokenAndRefreshCounts()
	{
		using (GameRun run = new GameRun())
		{
			PvpTests.Ann(run, 10);
			// Bob is the only other player, so he is the opponent in the first target row.
			GameServer.Player bob = run.Server.AddPlayer("bob", "Bob", 102);
			run.EnterGame();
			Analytics.Events.Clear();
			PVPUI pvp = PvpTests.OpenPvp();
			// The token count reaching 3 shows that the PVP data has arrived before any clicks.
			GameRun.Until(() => GameRun.Me.m_PvpPro.m_Token == 3);
			GameRun.Click("refreshBtn");
			// The label counts one paid refresh for today.
			GameRun.Until(() => pvp.m_RefreshLabel.text == "Refreshes today: 1");
			GameRun.Click("target0Btn");
			GameRun.Click("oneTokenBtn");
			// The lost fight logs Bob's cid with result "0".
			GameRun.Until(() => Last("NormalPVP") != null, 40);
			Assert.Equal(bob.Char.cid.ToString(), Last("NormalPVP").Attributes["cid"]);
			Assert.Equal("0", Last("NormalPVP").Attributes["result"]);
			// Waits for the return to the PVP page before buying a token.
			GameRun.Until(() => GameRun.UI.pvpUI != null && GameRun.UI.battleSceneUI == null);
			GameRun.Click("buyTokenBtn");
			// The spent token is bought back, restoring the count to 3.
			GameRun.Until(() => GameRun.Me.m_PvpPro.m_Token == 3);
			// Leaving the PVP page sends the counters: one token bought and one refresh. No
			// StrengthenPVP record appears because none happened.
			GameRun.Click("returnBtn");
			GameRun.Until(() => Last("BuyPVPCoin") != null);
			Assert.Equal("1", Last("BuyPVPCoin").Attributes["label"]);
			Assert.Equal("1", Last("RefreshPVPList_NoneAllwin").Attributes["label"]);
			Assert.Null(Last("StrengthenPVP"));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// Bob's base conquered with a token, then my base freed from its holder Cid.
	[Fact]
	public void BeachHeadRecordsConquestAndResistanceWithTargetAndResult()
	{
		using (GameRun run = new GameRun())
		{
			GameServer.Player me = PvpTests.Ann(run, 15, 3, 102);
			GameServer.Player bob = run.Server.AddPlayer("bob", "Bob", 101);
			GameServer.Player cid = run.Server.AddPlayer("cid", "Cid", 101);
			// Cid holds Ann's base until one hour after the server's current time, given in
			// milliseconds.
			PvpTests.Hold(cid, me, GameServer.Server.NowMs() + 3600 * 1000L);
			run.EnterGame();
			Analytics.Events.Clear();
			GameRun.Click("beachHeadBtn");
			GameRun.Until(() => GameRun.UI.beachHeadMainUI != null);
			GameRun.Click("conquerBtn");
			// The conquer list holds two targets, Bob and Cid.
			GameRun.Until(() => GameRun.UI.beachHeadConquersUI != null && GameRun.Me.m_BeachHeadPro.m_Targets.Count == 2);
			// The row is found by its label, so the test does not depend on the order of the two
			// targets.
			ItemConquer row = System.Array.Find(GameRun.UI.beachHeadConquersUI.GetComponentsInChildren<ItemConquer>(), r => r.NameLabel.text == "Bob");
			GameRun.Click(row.name);
			GameRun.Until(() => GameRun.UI.pvpUI != null);
			GameRun.Click("oneTokenBtn");
			GameRun.Until(() => GameRun.UI.beachHeadOccupyUI != null && Last("BeachHeadConquer") != null);
			Assert.Equal(bob.Char.cid.ToString(), Last("BeachHeadConquer").Attributes["cid"]);
			// Result "1" here is a won fight, whereas the lost PVP fight in the previous test
			// logged "0".
			Assert.Equal("1", Last("BeachHeadConquer").Attributes["result"]);

			// The mine tab shows Ann's own held base, whose resist button starts the fight against
			// its holder.
			GameRun.Click("mineTabBtn");
			GameRun.Click("m_ResistBtn");
			GameRun.Until(() => GameRun.UI.pvpUI != null);
			GameRun.Click("oneTokenBtn");
			GameRun.Until(() => Last("BeachHeadFreedom") != null);
			Assert.Equal(cid.Char.cid.ToString(), Last("BeachHeadFreedom").Attributes["cid"]);
			Assert.Equal("1", Last("BeachHeadFreedom").Attributes["result"]);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// The leader fed two cards, a max-level card 301 transformed with its copy, two cards exploded.
	[Fact]
	public void CardsRecordLevelupTransformAndExplode()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			// CardTests.Give adds cards and returns their ids: two food cards, the 301 given with
			// 40 to transform plus a second 301 as its copy, and a 401 and a 102 to explode.
			int food1 = CardTests.Give(run, 102), food2 = CardTests.Give(run, 103);
			int card = CardTests.Give(run, 301, 40);
			CardTests.Give(run, 301, 2);
			int stoneCard = CardTests.Give(run, 401), plain = CardTests.Give(run, 102, 3);
			Analytics.Events.Clear();

			CardTests.LevelUpLeaderWith(food1, food2);	// the leader is card 101
			GameRun.Click("confirmBtn");
			GameRun.Until(() => Last("LevelupCard") != null);
			UmengEvent up = Last("LevelupCard");
			// The attributes are main card 101, each food card as id followed by ":1:", 200 silver
			// spent, and upLevel "2".
			Assert.Equal(new[] { "101", "102:1:103:1:", "200", "2" },
				new[] { up.Attributes["main"], up.Attributes["costCard"], up.Attributes["costSilver"], up.Attributes["upLevel"] });

			GameRun.Click("mainPageBtn");
			// Waits for the main page's buttons to unlock before clicking the next one.
			GameRun.Until(() => GameRun.UI.mainPageUI != null && !GameRun.UI.BtnFuncLocked);
			GameRun.Click("heroBtn");
			GameRun.Until(() => GameRun.Find("card" + card) != null);
			GameRun.Click("card" + card);
			GameRun.Until(() => GameRun.UI.singleCardUI != null);
			GameRun.Click("BtnCardZhuan");
			GameRun.Until(() => GameRun.UI.cardZhuanUI != null);
			GameRun.Click("confirmBtn");
			GameRun.Until(() => Last("TransCard") != null);
			Assert.Equal("301", Last("TransCard").Attributes["main"]);
			// The copy used up appears in costCard as "301:".
			Assert.Equal("301:", Last("TransCard").Attributes["costCard"]);

			// The explode bag is opened directly rather than through a button.
			GameRun.UI.OnCardBagUIShow(CardBagUI.BagType.BT_ExplodeCard, false);
			GameRun.Until(() => GameRun.Find("card" + plain) != null);
			GameRun.Click("card" + stoneCard);
			GameRun.Click("card" + plain);
			GameRun.Click("card" + plain);	// unselected ...
			GameRun.Click("card" + plain);	// ... and selected again
			GameRun.Click("confirmBtn");
			GameRun.Until(() => Last("SellCard") != null);
			// Each selected card appears once, in selection order: toggling plain off and on again
			// does not repeat it.
			Assert.Equal("401:1:102:1:", Last("SellCard").Attributes["label"]);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// A follow from the after-battle prompt and one by id: each path's pending id is reported and cleared when the follow comes back.
	[Fact]
	public void FollowsFromThePromptAndByIdAreReportedOnTheServersReply()
	{
		using (GameRun run = new GameRun())
		{
			GameServer.Player alice = run.Server.AddPlayer("p-alice", "Alice", 102);
			GameServer.Player cid = run.Server.AddPlayer("p-cid", "Cid", 102);
			run.EnterGame("Bob");
			Analytics.Events.Clear();
			// Opens the follow prompt directly with Alice's brief info.
			GameRun.UI.OnAddConcernUIShow(new BriefPlayersInfo { id = alice.Char.cid, name = "Alice", level = 1, leaderCardID = 102, leaderCardLevel = 1 });
			GameRun.Until(() => GameRun.UI.addConcernUI != null);
			GameRun.Click("confirmBtn");
			GameRun.Until(() => GameRun.Me.m_FriendPro.IsConcern(alice.Char.cid));
			Assert.Equal(alice.Char.cid.ToString(), Last("InviteFriendAfterBattle").Attributes["label"]);
			// The pending key is still present, but it is back at 0 once the follow reply has been
			// handled.
			Assert.True(PlayerPrefs.HasKey("KD_INVITE_FRIEND_AFTER_BATTLE"));
			Assert.Equal(0, PlayerPrefs.GetInt("KD_INVITE_FRIEND_AFTER_BATTLE"));

			GameRun.Click("socialBtn");
			GameRun.Until(() => GameRun.UI.friendUI != null);
			GameRun.Click("addConcernBtn");
			GameRun.UI.friendUI.m_IdInput.text = cid.Char.cid.ToString();
			GameRun.Click("followIdBtn");
			GameRun.Until(() => GameRun.Me.m_FriendPro.IsConcern(cid.Char.cid));
			Assert.Equal(cid.Char.cid.ToString(), Last("InviteFriendByID").Attributes["label"]);
			Assert.True(PlayerPrefs.HasKey("KD_INVITE_FRIEND_BY_ID"));
			Assert.Equal(0, PlayerPrefs.GetInt("KD_INVITE_FRIEND_BY_ID"));
			// The list path was never used, so its key never appears.
			Assert.False(PlayerPrefs.HasKey("KD_INVITE_FRIEND_BY_LIST"));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// A six draw from the Silver Pack row of the draw list: the drawn card ids each followed by "_", "2" for a multi-draw.
	[Fact]
	public void DrawRecordsGachaCardWithCardsAndDrawType()
	{
		using (GameRun run = new GameRun())
		{
			GameServer.Player p = run.Server.AddPlayer("000000_player1", "Cid", 101);	// the account the anysdk stand-in signs in
			// Written under run.Server.Lock, the same lock the test holds when it reads the cards
			// back.
			lock (run.Server.Lock) p.Char.silver = 100000;
			run.EnterGame();
			Analytics.Events.Clear();
			GameRun.Click("drawCardBtn");
			// Waits for the four pack rows and for the buttons to unlock before picking a row.
			GameRun.Until(() => GameRun.UI.drawCardUI != null && GameRun.UI.drawCardUI.GetComponentsInChildren<ItemDrawCard>().Length == 4 && !GameRun.UI.BtnFuncLocked);
			ItemDrawCard row = System.Array.Find(GameRun.UI.drawCardUI.GetComponentsInChildren<ItemDrawCard>(), r => r.NameLabel.text.EndsWith("Silver Pack"));
			// The row's drawCardContBtn is sent NGUI's OnClick message directly.
			row.transform.Find("drawCardContBtn").gameObject.SendMessage("OnClick");
			GameRun.Until(() => Last("GACHACard") != null);
			string cards = "";
			// The six cards after the first in the server's bag, each followed by "_", are what
			// the draw must have logged.
			lock (run.Server.Lock) p.Char.cards.cards.GetRange(1, 6).ForEach(c => cards += c.id + "_");
			UmengEvent e = Last("GACHACard");
			Assert.Equal(cards, e.Attributes["cardBagID"]);
			Assert.Equal("2", e.Attributes["type"]);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void SdkPortalRelaysLoginMessageToLoginUi()
	{
		using (GameRun run = new GameRun())
		{
			// Waits until the server list has loaded.
			GameRun.Until(() => GameRun.UI.loginUI.serviceBtnLabel.text.Contains("Server 1"));
			SDKPortal.InitSDK();
			// A login-success message whose value is itself JSON, carrying uid "u7" and channel
			// "hw".
			SDKPortal.OnMessage("{\"type\":\"login\",\"subtype\":\"success\",\"value\":\"{\\\"uid\\\":\\\"u7\\\",\\\"channel\\\":\\\"hw\\\"}\"}");
			GameRun.Click("enterGameBtn");
			GameRun.Until(() => GameRun.UI.selectRoleUI != null);
			GameRun.UI.selectRoleUI.GetComponentInChildren<UIInput>().text = "Dee";
			GameRun.Click("confirmBtn");
			GameRun.Until(() => GameRun.UI.mainPageUI != null && Globals.Instance.ServerIsConnect == 2);
			// The server account is named channel, "_", uid, giving "hw_u7", the same shape as
			// "000000_player1".
			Assert.Equal("Dee", run.Server.GetPlayer("hw_u7").Name);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	/// <summary>
	/// Resets the engine loop and creates a fresh object carrying the EffectSystem that plays the
	/// effects.
	/// </summary>
	static EffectSystem Caster()
	{
		EngineLoop.Reset();
		return new GameObject("caster").AddComponent<EffectSystem>();
	}

	/// <summary>
	/// Loads a prefab by resource path and plays it at the origin with a 5 s duration.
	/// </summary>
	static EffectSystem.ParticleEffect Play(EffectSystem es, string path)
	{
		ParticleData pd = new ParticleData();
		pd.particle = Resources.Load(path) as GameObject;
		pd.duration = 5f;
		return es.PlayParticleEffect(pd, Vector3.zero, Quaternion.identity, false);
	}

	[Fact]
	public void DestroyDelayEffectGoesAfterItsDelayOnceItsParticlesDie()
	{
		EffectSystem.ParticleEffect burst = Play(Caster(), "Effect/Burst");
		EngineLoop.RunFor(0.25f);
		// At 0.25 s Burst has its 30 particles. The object is still there at 0.45 s and gone by
		// 0.8 s, once the particles have died and its delay has passed.
		Assert.Equal(30, burst.m_particleObject.GetComponent<ParticleEmitter>().particleCount);
		EngineLoop.RunFor(0.2f);
		Assert.True(burst.m_particleObject != null);
		EngineLoop.RunFor(0.35f);
		Assert.True(burst.m_particleObject == null);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void EffectWithoutParticleSystemGoesWhenItsTimeRunsOut()
	{
		EffectSystem.ParticleEffect flash = Play(Caster(), "Effect/Lightning");
		// Lightning has no particle system, so only its 5 s duration ends it; 5.1 s is just past
		// that.
		EngineLoop.RunFor(5.1f);
		Assert.True(flash.m_particleObject == null);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void EffectPrefabsRunTheirTimingWithoutErrors()
	{
		EffectSystem es = Caster();
		List<EffectSystem.ParticleEffect> fx = new List<EffectSystem.ParticleEffect>();
		foreach (string p in new string[] { "Effect/Spark", "Effect/Ring", "Effect/Frame", "Effect/Delayed", "Effect/Gather", "Effect/Chain" })
			fx.Add(Play(es, p));
		GameObject fresh = Object.Instantiate(Resources.Load("UIEffect/CardFresh")) as GameObject;
		GameObject lightning = Object.Instantiate(Resources.Load("Effect/Lightning")) as GameObject;
		GameObject banners = Object.Instantiate(Resources.Load("Effect/Banners")) as GameObject;
		// One frame lets Unity run the new objects' Start and first Update.
		EngineLoop.Frame();
		Assert.Equal(42, fresh.GetComponentInChildren<ParticleEmitter>().particleCount);
		// Effect/Delayed, at index 3, starts with emission off.
		Assert.False(fx[3].m_particleObject.GetComponent<ParticleEmitter>().emit);
		EngineLoop.RunFor(0.7f);
		// After 0.7 s the chain has spawned a Burst, and Delayed has started emitting.
		Assert.NotNull(GameObject.Find("Burst(Clone)"));
		// The chain sizes the effect it spawned.
		Assert.Equal(10f, GameObject.Find("Burst(Clone)").GetComponent<ParticleEmitter>().minSize);
		Assert.True(fx[3].m_particleObject.GetComponent<ParticleEmitter>().emit);
		EngineLoop.RunFor(1.3f);
		// At 2 s in total only Spark and Gather remain; Ring, Frame, Delayed and Chain have ended.
		bool[] alive = fx.ConvertAll(f => f.m_particleObject != null).ToArray();
		Assert.Equal(new bool[] { true, false, false, false, true, false }, alive);
		// CardFresh's RectParticle_Box child is gone while its animation still plays.
		Assert.Null(fresh.GetComponentInChildren<RectParticle_Box>());
		Assert.True(fresh.GetComponent<Animation>().IsPlaying("CardFresh"));
		Assert.Equal(2, banners.GetComponentsInChildren<DelayAnim>().Length);
		EngineLoop.RunFor(3f);
		// Three more seconds pass, and then Lightning's light has hard shadows.
		Assert.Equal(LightShadows.Hard, lightning.GetComponent<Light>().shadows);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void NguiExampleEquipsItsItemThenARandomOne()
	{
		EngineLoop.Reset();
		GameObject character = Object.Instantiate(Resources.Load("GUI/Examples/Character")) as GameObject;
		// Two frames let the example's components start and fill their slots.
		EngineLoop.Frame();
		EngineLoop.Frame();
		InvEquipment equipment = character.GetComponent<InvEquipment>();
		Assert.Equal("Sword", equipment.GetItem(InvBaseItem.Slot.Weapon).baseItem.name);
		Assert.EndsWith(" Sword", GameRun.Find("weaponSlot").GetComponentInChildren<UILabel>().text);

		// Array.Clone makes a shallow copy, which keeps the old item references to compare
		// against.
		InvGameItem[] before = (InvGameItem[])equipment.equippedItems.Clone();
		GameRun.Click("randomBtn");
		EngineLoop.Frame();
		int changed = 0;
		for (int i = 0; i < before.Length; i++)
		{
			InvGameItem item = equipment.equippedItems[i];
			// This is a reference comparison, so only a slot given a new item counts as changed.
			if (item == before[i])
				continue;
			changed++;
			// A slot's enum value is its array index plus one.
			Assert.Equal(i + 1, (int)item.baseItem.slot);
			// Each slot's label object is named after the slot in lower case plus "Slot", e.g.
			// Weapon gives weaponSlot.
			string slot = item.baseItem.slot.ToString().ToLower() + "Slot";
			Assert.Equal(item.name, GameRun.Find(slot).GetComponentInChildren<UILabel>().text);
		}
		// The random button changed exactly one slot.
		Assert.Equal(1, changed);
		Assert.Empty(EngineLoop.Errors);
	}
}
