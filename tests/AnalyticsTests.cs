using System.Collections.Generic;
using Umeng;
using UnityEngine;
using Xunit;

// Analytics as the jobs reach it, the SDK bridge, the effect prefabs and the NGUI inventory example.
public class AnalyticsTests
{
	static UmengEvent Last(string name)
	{
		lock (Analytics.Events) return Analytics.Events.FindLast(e => e.Name == name);
	}

	static int Count(string name)
	{
		lock (Analytics.Events) return Analytics.Events.FindAll(e => e.Name == name).Count;
	}

	[Fact]
	public void LoginRecordsUmengStartAndUserInfo()
	{
		using (GameRun run = new GameRun())
		{
			Analytics.Events.Clear();
			run.EnterGame("Ann");
			Assert.Equal("000000", Last("StartWithAppKeyAndChannelId").Attributes["channelId"]);
			PlayerPropertyMain me = GameRun.Me.m_mainPro;
			UmengEvent user = Last("GA.SetUserInfo");
			Assert.Equal(me.m_id.ToString(), user.Attributes["userId"]);
			Assert.Equal("standalone", user.Attributes["platform"]);
			Assert.Equal(me.m_level.ToString(), Last("GA.SetUserLevel").Attributes["level"]);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// Stage 1 alone: lost, revived for gold (each defeat), won to the balance, then the main page again.
	[Fact]
	public void BattleRecordsLevelKeysAndReviveCountOnNextMainPage()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ben");
			Analytics.Events.Clear();
			GameRun.Click("battleBtn");
			GameRun.Until(() => GameRun.Find("section1") != null);
			GameRun.Click("section1");
			GameRun.Click("stage1");
			GameRun.Until(() => GameRun.Find("noHelperBtn") != null);
			GameRun.Click("noHelperBtn");
			GameRun.Until(() => GameRun.Find("reviveBtn") != null, 200);
			Assert.Equal("10001", Last("GA.StartLevel").Attributes["level"]);
			GameRun.Click("reviveBtn");
			GameRun.Until(() => GameRun.UI.battleResultUI != null && GameRun.Find("confirmBtn") != null, 200);
			GameRun.Click("confirmBtn");
			GameRun.Until(() => GameRun.UI.battleBalanceUI != null && GameRun.UI.levelupUI != null);
			Assert.Equal("10001", Last("GA.FinishLevel").Attributes["level"]);
			Assert.Equal(1, Count("GA.StartLevel"));	// not again when the revive replays the scene
			Assert.Null(Last("BattleRevive"));

			GameRun.Click("confirmBtn");
			GameRun.Until(() => GameRun.Find("stage2") != null);
			GameRun.Click("mainPageBtn");
			GameRun.Until(() => GameRun.UI.mainPageUI != null && Last("BattleRevive") != null);
			Assert.Equal("1", Last("BattleRevive").Attributes["label"]);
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
			lock (run.Server.Lock) p.Char.silver = 100000;
			run.EnterGame();
			Analytics.Events.Clear();
			GameRun.Click("drawCardBtn");
			GameRun.Until(() => GameRun.UI.drawCardUI != null && GameRun.UI.drawCardUI.GetComponentsInChildren<ItemDrawCard>().Length == 4 && !GameRun.UI.BtnFuncLocked);
			ItemDrawCard row = System.Array.Find(GameRun.UI.drawCardUI.GetComponentsInChildren<ItemDrawCard>(), r => r.NameLabel.text.EndsWith("Silver Pack"));
			row.transform.Find("drawCardContBtn").gameObject.SendMessage("OnClick");
			GameRun.Until(() => Last("GACHACard") != null);
			string cards = "";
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
			GameRun.Until(() => GameRun.UI.loginUI.serviceBtnLabel.text.Contains("Server 1"));
			SDKPortal.InitSDK();
			SDKPortal.OnMessage("{\"type\":\"login\",\"subtype\":\"success\",\"value\":\"{\\\"uid\\\":\\\"u7\\\",\\\"channel\\\":\\\"hw\\\"}\"}");
			GameRun.Click("enterGameBtn");
			GameRun.Until(() => GameRun.UI.selectRoleUI != null);
			GameRun.UI.selectRoleUI.GetComponentInChildren<UIInput>().text = "Dee";
			GameRun.Click("confirmBtn");
			GameRun.Until(() => GameRun.UI.mainPageUI != null && Globals.Instance.ServerIsConnect == 2);
			Assert.Equal("Dee", run.Server.GetPlayer("hw_u7").Name);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	static EffectSystem Caster()
	{
		EngineLoop.Reset();
		return new GameObject("caster").AddComponent<EffectSystem>();
	}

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
		Assert.Equal(30, burst.m_particleObject.GetComponent<ParticleEmitter>().particleCount);
		EngineLoop.RunFor(0.2f);
		Assert.True(burst.m_particleObject != null);
		EngineLoop.RunFor(0.35f);
		Assert.True(burst.m_particleObject == null);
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
		EngineLoop.Frame();
		Assert.Equal(42, fresh.GetComponentInChildren<ParticleEmitter>().particleCount);
		Assert.False(fx[3].m_particleObject.GetComponent<ParticleEmitter>().emit);
		EngineLoop.RunFor(0.7f);
		Assert.NotNull(GameObject.Find("Burst(Clone)"));
		Assert.True(fx[3].m_particleObject.GetComponent<ParticleEmitter>().emit);
		EngineLoop.RunFor(1.3f);
		bool[] alive = fx.ConvertAll(f => f.m_particleObject != null).ToArray();
		Assert.Equal(new bool[] { true, false, false, false, true, false }, alive);
		Assert.Null(fresh.GetComponentInChildren<RectParticle_Box>());
		Assert.True(fresh.GetComponent<Animation>().IsPlaying("CardFresh"));
		Assert.Equal(2, banners.GetComponentsInChildren<DelayAnim>().Length);
		EngineLoop.RunFor(3f);
		Assert.Equal(LightShadows.Hard, lightning.GetComponent<Light>().shadows);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void NguiExampleEquipsItsItemThenARandomOne()
	{
		EngineLoop.Reset();
		GameObject character = Object.Instantiate(Resources.Load("GUI/Examples/Character")) as GameObject;
		EngineLoop.Frame();
		EngineLoop.Frame();
		InvEquipment equipment = character.GetComponent<InvEquipment>();
		Assert.Equal("Sword", equipment.GetItem(InvBaseItem.Slot.Weapon).baseItem.name);
		Assert.EndsWith(" Sword", GameRun.Find("weaponSlot").GetComponentInChildren<UILabel>().text);

		InvGameItem[] before = (InvGameItem[])equipment.equippedItems.Clone();
		GameRun.Click("randomBtn");
		EngineLoop.Frame();
		int changed = 0;
		for (int i = 0; i < before.Length; i++)
		{
			InvGameItem item = equipment.equippedItems[i];
			if (item == before[i])
				continue;
			changed++;
			Assert.Equal(i + 1, (int)item.baseItem.slot);
			string slot = item.baseItem.slot.ToString().ToLower() + "Slot";
			Assert.Equal(item.name, GameRun.Find(slot).GetComponentInChildren<UILabel>().text);
		}
		Assert.Equal(1, changed);
		Assert.Empty(EngineLoop.Errors);
	}
}
