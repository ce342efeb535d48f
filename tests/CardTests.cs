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
		SandboxInfo sb = GameRun.Me.m_mainPro.m_SandboxInfo;
		return (int)sb.slots[sb.leader];
	}

	// The server gives the player a card and pushes it, as it does for a won card.
	static int Give(GameRun run, int cardId, int level = 1)
	{
		CardProto card;
		lock (run.Server.Lock)
		{
			Player p = run.Server.Players[0];
			card = p.AddCard(cardId, level);
			foreach (Connection c in run.Server.Online)
				c.Send(MessageTypeDefine.S2C_CARD_ADD, card);
		}
		GameRun.Until(() => GameRun.Me.m_CardPro.GetCard(card.instId) != null);
		return card.instId;
	}

	static void ClickRow(string name)
	{
		EngineLoop.RunFor(1.1f);	// rows ignore clicks for a second after they are made
		GameRun.Click(name);
	}

	static UILabel Label(Component screen, string field)
	{
		return (UILabel)screen.GetType().GetField(field).GetValue(screen);
	}

	[Fact]
	public void HeroListRowOpensTheCardDetails()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Ann");
			int other = Give(run, 204, 7);
			GameRun.Click("heroBtn");
			GameRun.Until(() => GameRun.Find("card" + other) != null);
			Assert.NotNull(GameRun.Find("card" + Leader()));

			GameRun.Click("card" + other);
			GameRun.Until(() => GameRun.UI.singleCardUI != null);
			Assert.Equal("Card 2-4", GameRun.UI.singleCardUI.m_NameVal.text);
			Assert.Equal("7/30", GameRun.UI.singleCardUI.m_MaxLevel.text);
			Assert.Empty(EngineLoop.Errors);
			Assert.Equal(other, GameRun.UI.singleCardUI.m_cardInstID);
			Assert.Empty(EngineLoop.Errors);
		}
	}
}
