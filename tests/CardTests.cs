/*
 * Drives the card jobs end to end: each test opens a GameRun, enters the game, seeds or reads the
 * in-process server's player, clicks through the screens and asserts on both the client's card and
 * main data and the server's records. Give is the shared way to add a card. It adds the card on
 * the server, pushes it to every connection and returns only once the client holds it, so later
 * clicks find its "card"+instId row. Each wait uses GameRun.Until on a client-visible condition
 * before asserting. In this file server state is touched only inside run.Server.Lock. Every test
 * ends by requiring EngineLoop.Errors to be empty.
 */
using System.Collections.Generic;
using GameServer;
using myth;
using ProjectM.Network;
using UnityEngine;
using Xunit;

// The card jobs (bag, formation, level-up, transform, explode, diamond upgrade), each from the main
// page as the Player shows it, against the server stand-in in-process.
public class CardTests
{
	// The role's first card (card 101, level 1) is its leader.
	static int Leader()
	{
		// Reads the client's own copy of the formation: the slot at the leader index holds the
		// leader's instance id. It reflects only what the client last received, so callers read it
		// after their waits.
		SandboxInfo sb = GameRun.Me.m_mainPro.m_SandboxInfo;
		return (int)sb.slots[sb.leader];
	}

	// The server gives the player a card and pushes it, as it does for a won card.
	internal static int Give(GameRun run, int cardId, int level = 1, int diamondLevel = 0)
	{
		// Declared outside the lock so the wait below can use the instId after the lock is
		// released.
		CardProto card;
		lock (run.Server.Lock)
		{
			// Assumes the signed-in role is the server's first player.
			Player p = run.Server.Players[0];
			card = p.AddCard(cardId, level);
			// Set before sending so the pushed card already carries the diamond level.
			card.diamondLevel = diamondLevel;
			foreach (Connection c in run.Server.Online)
				c.Send(MessageTypeDefine.S2C_CARD_ADD, card);
		}
		// Without this wait, a click on the new card's row could run before the client has built
		// it.
		GameRun.Until(() => GameRun.Me.m_CardPro.GetCard(card.instId) != null);
		return card.instId;
	}

	static void ClickRow(string name)
	{
		EngineLoop.RunFor(1.1f);	// rows ignore clicks for a second after they are made
		GameRun.Click(name);
	}

	// Main page → level-up screen: the leader chosen, then the two foods picked.
	internal static void LevelUpLeaderWith(int food1, int food2)
	{
		// Starts from the main page's level-up button. The card picker opens first, then the food
		// picker, and both close back onto the same level-up screen.
		GameRun.Click("levelupBtn");
		GameRun.Until(() => GameRun.UI.cardLvlup != null);
		GameRun.Click("selectCardBtn");
		GameRun.Until(() => GameRun.Find("ItemCardLevelup(Clone)") != null);
		ClickRow("ItemCardLevelup(Clone)");	// the formation's cards come first: the leader
		GameRun.Until(() => GameRun.UI.cardLvlup != null);
		GameRun.Click("addFoodBtn");
		// Only food2's row is awaited; its presence is taken to mean the food list is filled
		// before both foods are clicked.
		GameRun.Until(() => GameRun.Find("card" + food2) != null);
		GameRun.Click("card" + food1);
		GameRun.Click("card" + food2);
		GameRun.Click("confirmBtn");
		// Returns once the food picker has closed and the level-up screen remains, so the caller
		// can read its labels or confirm.
		GameRun.Until(() => GameRun.UI.cardLvlup != null && GameRun.UI.selectSacrificeUI == null);
	}

	static UILabel Label(Component screen, string field)
	{
		// Fetches a UILabel field of the screen by name through reflection. GetField finds only
		// public instance fields, and an unknown name makes GetValue fail.
		return (UILabel)screen.GetType().GetField(field).GetValue(screen);
	}

	[Fact]
	public void HeroListRowOpensTheCardDetails()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			// Card 204 at level 7; its details below show "Card 2-4" and the level over the
			// maximum as "7/30".
			int other = Give(run, 204, 7);
			GameRun.Click("heroBtn");
			GameRun.Until(() => GameRun.Find("card" + other) != null);
			// The hero list shows the formation's leader as well as the new card.
			Assert.NotNull(GameRun.Find("card" + Leader()));

			// Tapping a row in the hero list opens the single-card details for that instance,
			// recorded in m_cardInstID.
			GameRun.Click("card" + other);
			GameRun.Until(() => GameRun.UI.singleCardUI != null);
			Assert.Equal("Card 2-4", GameRun.UI.singleCardUI.m_NameVal.text);
			Assert.Equal("7/30", GameRun.UI.singleCardUI.m_MaxLevel.text);
			Assert.Empty(EngineLoop.Errors);
			Assert.Equal(other, GameRun.UI.singleCardUI.m_cardInstID);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void LeaderAndMemberChangedFromTheMainPageSlots()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			// Captured before the swap so the test can check that the old leader left the
			// formation.
			int oldLeader = Leader();
			int leader = Give(run, 301, 5);
			int member = Give(run, 202, 3);

			// Slot 0 is the leader's place. Tapping it opens the card bag, and picking a card
			// closes the bag back onto the main page.
			GameRun.Click("m_Slots0");
			GameRun.Until(() => GameRun.Find("card" + leader) != null);
			GameRun.Click("card" + leader);
			GameRun.Until(() => GameRun.UI.mainPageUI != null && GameRun.UI.cardBagUI == null);
			Assert.Equal(leader, Leader());
			// Replacing the leader drops the old one from the formation rather than moving it to
			// another slot.
			Assert.False(GameRun.Me.m_mainPro.HasCard(oldLeader));

			GameRun.Click("m_Slots1");
			GameRun.Until(() => GameRun.Find("card" + member) != null);
			GameRun.Click("card" + member);
			GameRun.Until(() => GameRun.UI.mainPageUI != null && GameRun.UI.cardBagUI == null);
			Assert.True(GameRun.Me.m_mainPro.HasCard(member));
			Assert.Equal(member, GameRun.UI.mainPageUI.m_Slots[1].GetComponent<MainPageSlot>().m_InstID);
			Assert.Equal(leader, GameRun.UI.mainPageUI.m_Slots[0].GetComponent<MainPageSlot>().m_InstID);
			lock (run.Server.Lock)
				Assert.Equal(2, run.Server.Players[0].Char.sandbox.slots.values.Count);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void LevelUpACardWithTwoFoods()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			int card = Leader();
			int food1 = Give(run, 102), food2 = Give(run, 203);	// 100 + 200 exp: exactly levels 1 to 4 (50 + 100 + 150)

			LevelUpLeaderWith(food1, food2);
			CardLevelupUI ui = GameRun.UI.cardLvlup;
			// "1/20 -> 4" means the current level over the maximum, then the level the foods
			// reach.
			Assert.Equal("1/20 -> 4", ui.LevelLabel.text);
			// The charge equals the fed exp: 100 + 200 gives 300 silver.
			Assert.Equal("Silver 300", ui.SilverLabel.text);

			GameRun.Click("confirmBtn");
			// The role starts with 10000 silver, so 10000 - 300 = 9700. The wait covers both the
			// food's removal and the charge.
			GameRun.Until(() => GameRun.Me.m_CardPro.GetCard(food2) == null && GameRun.Me.m_mainPro.m_silver == 9700);
			Assert.Equal(4, GameRun.Me.m_CardPro.GetCard(card).level);
			// No exp is left over, because 300 exp exactly covers the steps from level 1 to 4 (50
			// + 100 + 150).
			Assert.Equal(0, GameRun.Me.m_CardPro.GetCard(card).exp);
			Assert.Null(GameRun.Me.m_CardPro.GetCard(food1));
			Assert.Equal("4/20", ui.LevelLabel.text);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void LevelUpWithTooLittleSilverIsRefused()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			int card = Leader();
			int food = Give(run, 201, 10);	// 200 + 2250 exp: 2450 silver
			lock (run.Server.Lock)
			{
				// The silver is changed on the server and pushed, so the client's own check
				// compares 2000 with the 2450 needed.
				run.Server.Players[0].Char.silver = 2000;
				foreach (Connection c in run.Server.Online)
					c.Send(MessageTypeDefine.S2C_ACCOUNT_SILVER_CHANGE, new IntValueProto { value = 2000 });
			}
			GameRun.Until(() => GameRun.Me.m_mainPro.m_silver == 2000);

			// Enters the level-up screen through the hero list and the details page's level-up
			// button, not through LevelUpLeaderWith's route.
			GameRun.Click("heroBtn");
			GameRun.Until(() => GameRun.Find("card" + card) != null);
			GameRun.Click("card" + card);
			GameRun.Until(() => GameRun.UI.singleCardUI != null);
			GameRun.Click("BtnCardLvUp");
			GameRun.Until(() => GameRun.UI.cardLvlup != null && GameRun.UI.singleCardUI == null);
			GameRun.Click("addFoodBtn");
			GameRun.Until(() => GameRun.Find("card" + food) != null);
			GameRun.Click("card" + food);
			GameRun.Click("confirmBtn");
			GameRun.Until(() => GameRun.UI.cardLvlup != null && GameRun.UI.selectSacrificeUI == null);
			GameRun.Click("confirmBtn");
			// The refusal appears as a tip carrying the SilverNotEnough text.
			GameRun.Until(() => GameRun.UI.tipsUI != null);
			Assert.Equal(Globals.Instance.LangManager.GetString(TipsUI.LangBase + (int)TipsUI.TipType.SilverNotEnough), GameRun.UI.tipsUI.m_TipLabel.text);
			// Gives any stray reply time to land before checking that the food stayed and the
			// server's level is still 1.
			EngineLoop.RunFor(0.5f);
			Assert.NotNull(GameRun.Me.m_CardPro.GetCard(food));
			lock (run.Server.Lock)
				Assert.Equal(1, run.Server.Players[0].FindCard(card).level);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void TransformACardWithTheCopyItNeeds()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			int card = Give(run, 301, 40);	// max level; its row needs one more card 301
			int used = Give(run, 301);	// the lowest copy, but in the formation: not offered
			int copy = Give(run, 301, 2);	// the lowest free copy
			int shiny = Give(run, 301, 2, 1);	// as low, but of a higher diamond level
			// Placing used in formation slot 1 keeps it out of the copies the transform may
			// consume.
			GameRun.Click("m_Slots1");
			GameRun.Until(() => GameRun.Find("card" + used) != null);
			GameRun.Click("card" + used);
			GameRun.Until(() => GameRun.UI.mainPageUI != null && GameRun.UI.cardBagUI == null);

			GameRun.Click("heroBtn");
			GameRun.Until(() => GameRun.Find("card" + card) != null);
			GameRun.Click("card" + card);
			GameRun.Until(() => GameRun.UI.singleCardUI != null);
			GameRun.Click("BtnCardZhuan");
			GameRun.Until(() => GameRun.UI.cardZhuanUI != null && GameRun.UI.singleCardUI == null);
			// The target is the transformed form of card 301, whose name carries the "T1" suffix.
			Assert.Equal("Card 3-1 T1", GameRun.UI.cardZhuanUI.TargetLabel.text);
			Assert.Equal("Card 3-1 3/1 ", GameRun.UI.cardZhuanUI.NeedLabel.text);

			GameRun.Click("confirmBtn");
			// The transformed card keeps its instance id and only its card id changes, from 301 to
			// 311.
			GameRun.Until(() => GameRun.Me.m_CardPro.GetCard(card).id == 311);
			// One more frame lets the screen redraw its labels for the new card.
			EngineLoop.Frame();
			// Only the lowest free copy was consumed. The formation copy and the copy with a
			// higher diamond level remain.
			Assert.Null(GameRun.Me.m_CardPro.GetCard(copy));
			Assert.NotNull(GameRun.Me.m_CardPro.GetCard(used));
			Assert.NotNull(GameRun.Me.m_CardPro.GetCard(shiny));
			Assert.Equal("Card 3-1 T1", GameRun.UI.cardZhuanUI.NameLabel.text);
			Assert.Equal(Globals.Instance.LangManager.GetString(56), GameRun.UI.cardZhuanUI.TargetLabel.text);
			// The server agrees the instance now has card id 311.
			lock (run.Server.Lock)
				Assert.Equal(311, run.Server.Players[0].FindCard(card).id);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void ExplodeCardsIntoItemsAndSilver()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			int stoneCard = Give(run, 401);		// needs 2 stones (item 900): gives 1 back
			int plain = Give(run, 102, 3);		// needs no item: gives its price, 100 + 3 * 10 silver

			// ItemUI's explode button opens the bag so (the item screen is the items work's)
			GameRun.UI.OnCardBagUIShow(CardBagUI.BagType.BT_ExplodeCard, false);
			GameRun.Until(() => GameRun.Find("card" + plain) != null);
			// The leader is in the formation, so the tap does not add it to the selection.
			GameRun.Click("card" + Leader());	// in the formation: not selectable
			GameRun.Click("card" + stoneCard);
			GameRun.Click("card" + plain);
			GameRun.Click("confirmBtn");
			// Only the plain card pays silver: 10000 + (100 + 3 * 10) = 10130.
			GameRun.Until(() => GameRun.Me.m_CardPro.GetCard(plain) == null && GameRun.Me.m_mainPro.m_silver == 10130);
			Assert.Null(GameRun.Me.m_CardPro.GetCard(stoneCard));
			Assert.NotNull(GameRun.Me.m_CardPro.GetCard(Leader()));
			// The stone card returns one item 900 instead of silver.
			Assert.Equal(1, GameRun.Me.m_mainPro.GetItemNum(900));
			// One frame lets the bag drop the exploded rows while the leader's row stays.
			EngineLoop.Frame();
			Assert.Null(GameRun.Find("card" + plain));
			Assert.NotNull(GameRun.Find("card" + Leader()));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void DiamondUpgradeRefusedWhileSlotsAreNotAtMax()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			int card = Leader();
			GameRun.Click("heroBtn");
			GameRun.Until(() => GameRun.Find("card" + card) != null);
			GameRun.Click("card" + card);
			GameRun.Until(() => GameRun.UI.singleCardUI != null);
			// The right switch shows the equipment panel, where the diamond button sits.
			GameRun.Click("switchRightBtn");
			Assert.True(GameRun.UI.singleCardUI.PanelDetailEquip.activeSelf);

			// The refusal comes as a speed-up tip with the CanNotUpDiamond text, not a plain tip,
			// and the diamond level stays 0.
			GameRun.Click("BtnAbsorb");
			GameRun.Until(() => GameRun.UI.tipSpeedupUI != null);
			Assert.Equal(Globals.Instance.LangManager.GetString(TipSpeedUp.LangBase + (int)TipSpeedUp.TipSpeedupType.CanNotUpDiamond), GameRun.UI.tipSpeedupUI.m_TipLabel.text);
			Assert.Null(GameRun.UI.tipsUI);
			Assert.Equal(0, GameRun.Me.m_CardPro.GetCard(card).diamondLevel);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// The server keeps the formation's cards from being fed or exploded, and still answers so the
	// client takes its next request.
	[Fact]
	public void FormationCardsCannotBeFedOrExplodedAndTheRefusalIsAnswered()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			int card = Give(run, 102);
			// Requests are sent straight through NetSender, bypassing the screens that would
			// refuse these selections, so only the server's checks apply.
			NetSender.Instance.SendCardStrengthCmd(card, new List<int> { Leader() });
			// Each request waits for its reply before the next is sent, because the client drops a
			// request while one is still pending.
			GameRun.Until(() => !Globals.Instance.IsWaitingReply());
			NetSender.Instance.SendExplodeCardCmd(new List<int> { Leader() });
			GameRun.Until(() => !Globals.Instance.IsWaitingReply());
			Assert.NotNull(GameRun.Me.m_CardPro.GetCard(Leader()));
			lock (run.Server.Lock)
				Assert.Equal(2, run.Server.Players[0].Char.cards.cards.Count);
			Assert.Equal(1, GameRun.Me.m_CardPro.GetCard(card).level);
			// The silver is untouched at the starting 10000 and the card stays at level 1, so
			// neither refused job charged or applied anything.
			Assert.Equal(10000, GameRun.Me.m_mainPro.m_silver);
			Assert.Empty(EngineLoop.Errors);
		}
	}
}
