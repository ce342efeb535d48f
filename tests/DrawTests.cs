/*
 * Exercises the card draw, equipment and item screens. Enter builds the signed-in account's player
 * on the server with chosen silver, gold, items or equipment, then logs in. The tests then drive
 * the screens either with GameRun.Click or with ClickIn, which finds a named active child under a
 * given row and sends it OnClick. OpenDrawList, WaitDrawList, Row and WaitScene wait for the draw
 * list's four rows and for each fresh result scene, so clicks are never sent to a half-built
 * screen. Results are checked on both the client's data and the server's player.
 */
using System;
using System.Collections.Generic;
using GameServer;
using myth;
using UnityEngine;
using Xunit;

// The card draw, equipment and item jobs, each from the main page as the Player shows it, against the server stand-in.
public class DrawTests
{
	const string Passport = "000000_player1";	// the account the anysdk stand-in signs in

	// The signed-in account's player, made on the server with the given state before entering the game.
	static Player Enter(GameRun run, Action<Player> setup)
	{
		// The player is created before login, so entering picks up an existing role. Its starting
		// state is set under the server lock.
		Player p = run.Server.AddPlayer(Passport, "Ann", 101);
		lock (run.Server.Lock)
		{
			setup(p);
		}
		// Called without a name, since the role already exists.
		run.EnterGame();
		return p;
	}

	static void Items(Player p, params int[] idCount)
	{
		// Reads the arguments as id/count pairs: Items(p, 3001, 12, 4001, 3) adds 12 of item 3001
		// and 3 of item 4001. An odd count of arguments indexes past the end and throws.
		for (int i = 0; i < idCount.Length; i += 2)
		{
			p.AddItem(idCount[i], idCount[i + 1]);
		}
	}

	// A White Sword worn by the leader card (instance 1).
	static EquipProto Dressed(Player p)
	{
		EquipProto e = p.AddEquip(2001);
		// The link is set on both sides, on the equipment's owner and in the card's list, so
		// either lookup finds it.
		e.ownerCardInstId = 1;
		p.FindCard(1).equipsInstId.Add(e.instId);
		return e;
	}

	static void ClickIn(Component root, string name)
	{
		Transform t = Find(root.transform, name);
		Assert.True(t != null, "no " + name + " in " + root.name);
		// DontRequireReceiver keeps a target without an OnClick handler from raising an error. The
		// frame afterwards lets the click take effect.
		t.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		EngineLoop.Frame();
	}

	static Transform Find(Transform t, string name)
	{
		// Depth-first search returning the first active match. An inactive node with the name is
		// skipped, but its children are still searched.
		if (t.name == name && t.gameObject.activeInHierarchy)
			return t;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform f = Find(t.GetChild(i), name);
			if (f != null)
				return f;
		}
		return null;
	}

	static ItemDrawCard[] OpenDrawList()
	{
		GameRun.Click("drawCardBtn");
		return WaitDrawList();
	}

	static ItemDrawCard[] WaitDrawList()
	{
		// Waits for all four rows and for BtnFuncLocked to clear, so the next click is not
		// ignored.
		GameRun.Until(() => GameRun.UI.drawCardUI != null && GameRun.UI.drawCardUI.GetComponentsInChildren<ItemDrawCard>().Length == 4 && !GameRun.UI.BtnFuncLocked);
		return GameRun.UI.drawCardUI.GetComponentsInChildren<ItemDrawCard>();
	}

	static ItemDrawCard Row(string bagName)
	{
		// Matches by name suffix. "Gold Pack" does not match "Gold Pack 2", which ends in "2". The
		// result is null when no row matches.
		return Array.Find(OpenDrawList(), r => r.NameLabel.text.EndsWith(bagName));
	}

	// Waits for a new draw scene (not the one given) to reveal n results.
	static DrawCardScene WaitScene(int n, DrawCardScene old = null)
	{
		// Comparing with old keeps a previous scene that is still open from passing the wait. The
		// extra second lets the reveal finish.
		GameRun.Until(() => GameRun.UI.drawCardScene != null && GameRun.UI.drawCardScene != old && GameRun.UI.drawCardScene.GetComponentsInChildren<DrawCardInfo>().Length == n);
		EngineLoop.RunFor(1f);
		return GameRun.UI.drawCardScene;
	}

	static void AssertTip(int langId)
	{
		GameRun.Until(() => GameRun.UI.tipsUI != null);
		Assert.Equal(Globals.Instance.LangManager.GetString(langId), GameRun.UI.tipsUI.m_TipLabel.text);
	}

	static SingleCardUI OpenEquipPage()
	{
		GameRun.Click("equipBtn");
		// Waits until at least one card row exists in the picker.
		GameRun.Until(() => GameRun.UI.selectCardLvlup != null && GameRun.UI.selectCardLvlup.GetComponentInChildren<ItemCardLevelup>() != null);
		EngineLoop.RunFor(1.2f);	// a row ignores clicks for a second after it is filled
		// The first row is the leader, the card that Dressed equips.
		GameRun.UI.selectCardLvlup.GetComponentInChildren<ItemCardLevelup>().gameObject.SendMessage("OnClick");
		GameRun.Until(() => GameRun.UI.singleCardUI != null);
		return GameRun.UI.singleCardUI;
	}

	[Fact]
	public void DrawListShowsActivitiesFirstWithDiscountAndFeaturedCardsThenTheOtherBags()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			ItemDrawCard[] rows = OpenDrawList();
			// Substring(8) drops a fixed eight-character lead on each name. Activity bags come
			// first, then the other bags.
			Assert.Equal(new[] { "Gold Pack", "Gold Pack 2", "Silver Pack", "Item Pack" }, Array.ConvertAll(rows, r => r.NameLabel.text.Substring(8)));
			Assert.Equal("218 gold", rows[1].CardLabel.text);	// 248 at 0.88 while the discount is open
			// Six draws at 248 each come to 1488 gold.
			Assert.Equal("6 draws: 1488 gold", rows[0].ContCardLabel.text);
			Assert.Contains(rows[0].GetComponentsInChildren<UISprite>(), s => s.spriteName == "Featured");
			Assert.Contains(rows[1].GetComponentsInChildren<UISprite>(), s => s.spriteName == "Discount");
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void DrawListLinksOpenTheShopAndTheVipGiftsAndReturnGoesBackToTheMainPage()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			OpenDrawList();
			GameRun.Click("vipBtn");
			GameRun.Until(() => GameRun.UI.shopUI != null && GameRun.UI.drawCardUI == null);
			EngineLoop.RunFor(1.1f);	// the draw button ignores a second tap within a second
			OpenDrawList();
			GameRun.Click("rewardBtn");
			GameRun.Until(() => GameRun.UI.activeUI != null && GameRun.UI.drawCardUI == null);
			EngineLoop.RunFor(1.1f);
			OpenDrawList();
			GameRun.Click("returnBtn");
			GameRun.Until(() => GameRun.UI.mainPageUI != null && GameRun.UI.drawCardUI == null);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void SingleSilverDrawTakesThePriceAndAddsACardShownInTheDrawScene()
	{
		using (GameRun run = new GameRun())
		{
			// One silver draw costs 20000: 25000 - 20000 = 5000.
			Player p = Enter(run, pl => pl.Char.silver = 25000);
			ClickIn(Row("Silver Pack"), "drawCardBtn");
			WaitScene(1);
			Assert.Equal(2, GameRun.Me.m_CardPro.m_CardList.Count);
			Assert.Equal(5000, GameRun.Me.m_mainPro.m_silver);
			// Index 0 is the starting leader, so index 1 is the drawn card.
			CardProto drawn = p.Char.cards.cards[1];
			Assert.InRange(Globals.Instance.CardManager.GetCardData(drawn.id).m_StarLevel, 1, 3);
			Assert.Equal(5000, p.Char.silver);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void GoldDrawWithTooLittleGoldShowsTheTipAndSendsNothing()
	{
		using (GameRun run = new GameRun())
		{
			// 200 gold is too little, so the client shows the tip without sending. The server
			// keeps its gold and single card.
			Player p = Enter(run, pl => pl.Char.gold1 = 200);
			ClickIn(Row("Gold Pack"), "drawCardBtn");
			AssertTip(TipsUI.LangBase + (int)TipsUI.TipType.GoldNotEnough);
			EngineLoop.RunFor(1f);
			Assert.Null(GameRun.UI.drawCardScene);
			Assert.Equal(200, p.Char.gold1);
			Assert.Single(p.Char.cards.cards);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void DiscountedGoldDrawIsChargedTheDiscountedPrice()
	{
		using (GameRun run = new GameRun())
		{
			// The discounted 218 takes all 10 of gold2 first, then 208 from gold1: 300 - 208 = 92.
			Player p = Enter(run, pl => { pl.Char.gold1 = 300; pl.Char.gold2 = 10; });
			ClickIn(Row("Gold Pack 2"), "drawCardBtn");
			WaitScene(1);
			Assert.Equal(0, p.Char.gold2);
			Assert.Equal(300 - 208, p.Char.gold1);
			Assert.Equal(92, GameRun.Me.m_mainPro.m_gold1);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void SixDrawSceneOpensACardsDetailsAndASwipeShowsTheNextCard()
	{
		using (GameRun run = new GameRun())
		{
			Player p = Enter(run, pl => pl.Char.silver = 100000);
			// The six-draw button adds six cards to the starting one: 7 in all.
			ClickIn(Row("Silver Pack"), "drawCardContBtn");
			WaitScene(6);
			Assert.Equal(6, GameRun.UI.drawCardScene.GetComponentsInChildren<DrawCardInfo>().Length);
			Assert.Equal(7, p.Char.cards.cards.Count);
			GameRun.Click("CardIcon");
			GameRun.Until(() => GameRun.UI.singleCardUI != null);
			SingleCardUI single = GameRun.UI.singleCardUI;
			EngineLoop.Frame();
			Assert.True(single.DrawCardWnd.activeSelf);
			Assert.Equal(CardName(p.Char.cards.cards[1].id), single.m_NameVal.text);

			GameObject content = single.m_Icon;	// swipe left by 200: the next drawn card
			content.SendMessage("OnPress", true);
			content.SendMessage("OnDrag", new Vector2(-200, 0));
			content.SendMessage("OnPress", false);
			// The swipe moves to the next drawn card, cards[2].
			Assert.Equal(CardName(p.Char.cards.cards[2].id), single.m_NameVal.text);

			GameRun.Click("ReturnBtn");	// back to the draw list
			WaitDrawList();
			Assert.True(GameRun.UI.singleCardUI == null && GameRun.UI.drawCardScene == null);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	static string CardName(int id)
	{
		return Globals.Instance.CardManager.GetCardData(id).m_CardName;
	}

	[Fact]
	public void ItemDrawSceneDrawsAgainFromItsButtonAndACardDrawAgainFromTheDetails()
	{
		using (GameRun run = new GameRun())
		{
			// Two Item Pack draws cost 2 * 248 gold, leaving 104. Two silver draws spend all
			// 40000.
			Player p = Enter(run, pl => { pl.Char.gold1 = 600; pl.Char.silver = 40000; });
			ClickIn(Row("Item Pack"), "drawCardBtn");
			DrawCardScene scene = WaitScene(1);
			// On an item draw, the scene's share button carries language entry 271 and draws again
			// instead of sharing.
			Assert.Equal(Globals.Instance.LangManager.GetString(271), scene.m_ShareBtnStr.text);
			Assert.Single(p.Char.items.items);
			GameRun.Click("m_ShareBtn");
			WaitScene(1, scene);
			Assert.Equal(600 - 2 * 248, p.Char.gold1);
			Assert.Equal(2, Sum(p.Char.items.items));
			GameRun.UI.drawCardScene.GetComponentInChildren<DrawCardInfo>().gameObject.SendMessage("OnClick");	// back to the list
			ClickIn(Array.Find(WaitDrawList(), r => r.NameLabel.text.EndsWith("Silver Pack")), "drawCardBtn");
			scene = WaitScene(1);
			GameRun.Click("CardIcon");
			GameRun.Until(() => GameRun.UI.singleCardUI != null);
			GameRun.Click("DrawCardAgainBtn");
			// The details page's draw-again button draws from the same bag and closes the details.
			WaitScene(1, scene);
			Assert.Equal(3, p.Char.cards.cards.Count);
			Assert.True(GameRun.UI.singleCardUI == null);
			Assert.Equal(0, p.Char.silver);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	static int Sum(List<ItemProto> items)
	{
		int n = 0;
		// Adds up the counts across all item entries, not the number of entries.
		items.ForEach(i => n += i.num);
		return n;
	}

	[Fact]
	public void ShareAFiveStarDrawSendsTheCapturedSceneToTheShareService()
	{
		using (GameRun run = new GameRun())
		{
			// Set on the server before entering, so the Gold Pack draw gives a five-star card that
			// shows the share button.
			run.Server.DrawBagStars[1] = new[] { 5, 6 };
			Enter(run, pl => pl.Char.gold1 = 300);
			// Cleared so the check below sees only this test's share.
			ShareService.Shares.Clear();
			ClickIn(Row("Gold Pack"), "drawCardBtn");
			WaitScene(1);
			Assert.True(GameRun.UI.drawCardScene.m_ShareBtn.gameObject.activeSelf);
			GameRun.Click("m_ShareBtn");
			Assert.Contains(ShareService.Shares, s => s.EndsWith("[share_STAGE_GACHA.png]"));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void CombineFragmentsInTheMaterialBagMakesTheEquipment()
	{
		using (GameRun run = new GameRun())
		{
			// 12 sword shards (3001) and 3 of item 4001, giving the two material rows.
			Player p = Enter(run, pl => Items(pl, 3001, 12, 4001, 3));
			GameRun.Click("equipBtn");
			GameRun.Until(() => GameRun.UI.selectCardLvlup != null);
			GameRun.Click("materialTabBtn");
			GameRun.Until(() => GameRun.UI.equipMaterialUI != null && GameRun.UI.equipMaterialUI.GetComponentsInChildren<ItemEquipDebris>().Length == 2);
			Assert.Equal("2/21", GameRun.UI.equipMaterialUI.TotalCardNumLabel.text);
			// Picks the shard-type row out of the two material rows.
			ItemEquipDebris shards = Array.Find(GameRun.UI.equipMaterialUI.GetComponentsInChildren<ItemEquipDebris>(), r => r.m_Type == ItemEquipDebris.ItemEquipDebirsType.ItemEquipDebris);
			ClickIn(shards, "combineBtn");
			// Combining uses 10 shards: 12 - 10 = 2 are left, on the client and the server alike.
			GameRun.Until(() => GameRun.Me.m_mainPro.GetItemNum(2001) == 1);
			Assert.Equal(2, GameRun.Me.m_mainPro.GetItemNum(3001));
			Assert.Single(GameRun.Me.m_EquipPro.m_EquipList);
			Assert.Equal(2, p.ItemNum(3001));
			EngineLoop.RunFor(0.5f);	// the rows slide in one by one before the tab is switched
			GameRun.Click("equipTabBtn");
			GameRun.Until(() => GameRun.UI.equipMaterialUI.GetComponentInChildren<ItemEquip>() != null && GameRun.UI.equipMaterialUI.GetComponentInChildren<ItemEquip>().lableName.text == "White Sword");
			GameRun.Click("dressTabBtn");	// to the card picker, to dress it
			GameRun.Until(() => GameRun.UI.selectCardLvlup != null && GameRun.UI.equipMaterialUI == null);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// A shard kept at count 0 is listed after the shards the player holds.
	[Fact]
	public void MaterialBagListsAnEmptyShardAfterTheHeldOnes()
	{
		using (GameRun run = new GameRun())
		{
			// Item 3002 is added directly with count 0. It is still listed, after the held shard.
			Enter(run, pl => { Items(pl, 3001, 12); pl.Char.items.items.Add(new ItemProto { id = 3002 }); });
			GameRun.Click("equipBtn");
			GameRun.Until(() => GameRun.UI.selectCardLvlup != null);
			GameRun.Click("materialTabBtn");
			GameRun.Until(() => GameRun.UI.equipMaterialUI != null && GameRun.UI.equipMaterialUI.GetComponentsInChildren<ItemEquipDebris>().Length == 2);
			ItemEquipDebris[] rows = GameRun.UI.equipMaterialUI.GetComponentsInChildren<ItemEquipDebris>();
			GameRun.Until(() => rows[1].labelName.text.Length > 0);	// the rows are filled one by one
			Assert.Equal(new[] { "White Sword shard", "White Armor shard" }, new[] { rows[0].labelName.text, rows[1].labelName.text });
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// A page turned or a tab switched while the rows of the last one still slide in shows the new one alone.
	[Fact]
	public void EquipmentListsTurnedWhileRowsSlideInShowOnlyTheNewPage()
	{
		using (GameRun run = new GameRun())
		{
			// With the starting leader this makes 21 cards. Page 2 of 2 shows a single row.
			Enter(run, pl => { Items(pl, 3001, 12, 4001, 3, 2001, 1); for (int i = 0; i < 20; i++) pl.AddCard(101, 1); });
			GameRun.Click("equipBtn");
			GameRun.Until(() => GameRun.UI.selectCardLvlup != null && GameRun.UI.selectCardLvlup.GetComponentInChildren<ItemCardLevelup>() != null);
			SelectCardLevelupUI cards = GameRun.UI.selectCardLvlup;
			GameRun.Click("RightArrowBtn");
			EngineLoop.RunFor(1f);
			Assert.Equal("2/2", cards.PageLabel.text);
			Assert.Single(cards.PanelScrollList.GetComponentsInChildren<ItemCardLevelup>());

			GameRun.Click("materialTabBtn");
			GameRun.Until(() => GameRun.UI.equipMaterialUI != null);
			// Clicks the equipment tab inside the material screen, switching while the material
			// rows may still be sliding in.
			ClickIn(GameRun.UI.equipMaterialUI, "equipTabBtn");
			EngineLoop.RunFor(1f);
			// Only the 2001 row is listed, and no shard row from the material tab remains.
			Assert.Single(GameRun.UI.equipMaterialUI.GetComponentsInChildren<ItemEquip>());
			Assert.Empty(GameRun.UI.equipMaterialUI.GetComponentsInChildren<ItemEquipDebris>());
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void DressAnEquipmentFromItsSlotOnTheCard()
	{
		using (GameRun run = new GameRun())
		{
			// One unworn White Sword held as item 2001.
			Player p = Enter(run, pl => Items(pl, 2001, 1));
			SingleCardUI single = OpenEquipPage();
			GameRun.Until(() => single.PanelDetailEquip.activeSelf);
			ItemEqupIcon slot = single.EquipItemSlot[0].GetComponent<ItemEqupIcon>();
			// Slot 0 can take the held sword, while slot 2 has nothing available.
			Assert.Equal(ItemEqupIcon.ItemEquipStateType.IEI_CanDress, slot.m_type);
			Assert.Equal(ItemEqupIcon.ItemEquipStateType.IEI_None, single.EquipItemSlot[2].GetComponent<ItemEqupIcon>().m_type);
			GameRun.Click("EquipItemSlot0");
			// Dressing first asks for confirmation through the WarningEquipUp tip.
			AssertTip(TipsUI.LangBase + (int)TipsUI.TipType.WarningEquipUp);
			GameRun.Click("confirmBtn");
			GameRun.Until(() => slot.m_type == ItemEqupIcon.ItemEquipStateType.IEI_Dressed);
			Assert.Equal("1", slot.labellv.text);
			// The item is consumed, and the server records it as worn by card instance 1.
			Assert.Equal(0, GameRun.Me.m_mainPro.GetItemNum(2001));
			EquipProto worn = p.FindEquip(p.FindCard(1).equipsInstId[0]);
			Assert.Equal(2001, worn.id);
			Assert.Equal(1, worn.ownerCardInstId);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void StrengthenOnceThenTenTimesWithTooLittleSilverShowsTheTip()
	{
		using (GameRun run = new GameRun())
		{
			EquipProto e = null;
			// e is captured from inside the setup, so the test can read the server's equipment
			// afterwards.
			Player p = Enter(run, pl => { e = Dressed(pl); pl.Char.silver = 500; });
			OpenEquipPage();
			GameRun.Click("BtnStrength");
			GameRun.Until(() => GameRun.UI.singleCardUI.strengthUI != null);
			// The first strengthen costs 200: 500 - 200 leaves 300. The next step also costs 300,
			// so ten steps need more than is left.
			Assert.Equal("200", GameRun.UI.singleCardUI.strengthUI.labelSilverVal.text);
			GameRun.Click("strengthBtn");
			GameRun.Until(() => GameRun.Me.m_EquipPro.GetEquip(e.instId).m_Level == 2);
			Assert.Equal(300, GameRun.Me.m_mainPro.m_silver);
			Assert.Equal("300", GameRun.UI.singleCardUI.strengthUI.labelSilverVal.text);
			GameRun.Click("strengthTenBtn");
			AssertTip(TipsUI.LangBase + (int)TipsUI.TipType.SilverNotEnough);
			// The refused ten-step request changes nothing on the server.
			Assert.Equal(2, e.level);
			Assert.Equal(300, p.Char.silver);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void RefineWithTwoMaterialsRaisesTheStar()
	{
		using (GameRun run = new GameRun())
		{
			EquipProto e = null;
			Player p = Enter(run, pl => { e = Dressed(pl); Items(pl, 3001, 2); });
			OpenEquipPage();
			GameRun.Click("BtnRefine");
			GameRun.Until(() => GameRun.UI.singleCardUI.refineUI != null && GameRun.UI.singleCardUI.refineUI.GetComponentInChildren<ItemRefineMaterial>() != null);
			EquipRefineUI refine = GameRun.UI.singleCardUI.refineUI;
			// With nothing selected, the tip shows at once, with no wait needed.
			GameRun.Click("refineBtn");	// nothing chosen yet
			Assert.Equal(Globals.Instance.LangManager.GetString(TipSpeedUp.LangBase + (int)TipSpeedUp.TipSpeedupType.PleaseSelectMaterial), GameRun.UI.tipSpeedupUI.m_TipLabel.text);
			ItemRefineMaterial shard = refine.GetComponentInChildren<ItemRefineMaterial>();	// 5 refine exp each
			shard.gameObject.SendMessage("OnClick");
			shard.gameObject.SendMessage("OnClick");
			Assert.Equal("10/10", refine.LabelProgressVal.text);
			GameRun.Click("refineBtn");
			GameRun.Until(() => GameRun.Me.m_EquipPro.GetEquip(e.instId).m_Star == 1);
			// Exactly 10 exp fills the star, so none is carried over.
			Assert.Equal(0, e.starExp);
			Assert.Equal(0, p.ItemNum(3001));
			Assert.Equal(0, GameRun.Me.m_mainPro.GetItemNum(3001));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void ComposeAnItemAfterLookingAtAMaterialsDetail()
	{
		using (GameRun run = new GameRun())
		{
			Player p = Enter(run, pl => Items(pl, 1011, 1, 1012, 1, 1013, 2));
			GameRun.Click("itemBtn");
			// Waits until all ten item boxes are built.
			GameRun.Until(() => GameRun.UI.itemUI != null && GameRun.UI.itemUI.GetComponentsInChildren<ItemBox>().Length == 10);
			ItemBox treasure = GameRun.UI.itemUI.GetComponentsInChildren<ItemBox>()[0];
			Assert.Equal("[ffff00]Treasure 1", treasure.NameLabel.text);
			// Tapping material slot 2 opens the third piece's detail panel.
			ClickIn(treasure, "MatSlots2");
			ItemCrackInfoUI crack = GameRun.UI.itemUI.m_ItemCrackInfoUI;
			Assert.True(crack.gameObject.activeSelf);
			Assert.Equal("Treasure 1 piece 3", crack.m_CrackName.text);
			GameRun.Click("crackReturnBtn");
			GameRun.Until(() => !crack.gameObject.activeSelf);
			ClickIn(treasure, "ComposeBtn");
			// Composing uses one of each piece: 1013 goes from 2 to 1, 1011 from 1 to 0, and one
			// 1001 is made.
			GameRun.Until(() => Array.Exists(GameRun.UI.itemUI.GetComponentsInChildren<ItemBox>(), b => b.curItemNumLabel.text == "[ffffff]Owned: [ffff00]1[ffffff]"));
			Assert.Equal(1, GameRun.Me.m_mainPro.GetItemNum(1001));
			Assert.Equal(1, p.ItemNum(1013));
			Assert.Equal(0, p.ItemNum(1011));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void ItemScreenLinksOpenCardTransformAndCardBreakdown()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			GameRun.Click("itemBtn");
			GameRun.Until(() => GameRun.UI.itemUI != null);
			EngineLoop.RunFor(1.1f);	// the transform link ignores taps for a second after opening
			GameRun.Click("transBtn");
			GameRun.Until(() => GameRun.UI.cardZhuanUI != null && GameRun.UI.itemUI == null);
			GameRun.Click("itemBtn");
			GameRun.Until(() => GameRun.UI.itemUI != null);
			GameRun.Click("explodeBtn");
			// The explode link opens the card bag directly and closes the item screen.
			GameRun.Until(() => GameRun.UI.cardBagUI != null && GameRun.UI.itemUI == null);
			Assert.Empty(EngineLoop.Errors);
		}
	}
}
