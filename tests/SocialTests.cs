/*
 * Drives the social screens end to end. Each test opens a GameRun, may add other players to the
 * in-process server, and enters the game as Bob. It then clicks buttons by name and waits with
 * GameRun.Until until the UI or the stored state changes. Finally it checks the client lists, the
 * server's records for Bob and the others, and that EngineLoop.Errors stayed empty. The small
 * helpers return null rather than failing when a row is missing, so the same call can wait for a
 * row to appear or to disappear.
 */
using System.Collections.Generic;
using GameServer;
using UnityEngine;
using Xunit;

// The Social jobs (friends, chat, mail, rankings), each from the screens as the Player shows them,
// against the server stand-in with other players stored in it.
public class SocialTests
{
	/// <summary>
	/// Reads the friend data of the signed-in player, so it only holds after run.EnterGame.
	/// </summary>
	static PlayerPropertyFriend Friends { get { return GameRun.Me.m_FriendPro; } }

	// Clicks a button inside one object (rows repeat their button names).
	static void ClickIn(GameObject root, string path)
	{
		// The path is searched below root only, so a button name shared by every row resolves to
		// this row's button; a button that is found but inactive fails the assert as well.
		Transform t = root.transform.Find(path);
		Assert.True(t != null && t.gameObject.activeInHierarchy, "no active " + path + " in " + root.name);
		// DontRequireReceiver lets an object without an OnClick handler pass silently; the frame
		// after it lets the handlers' effects land before the caller checks.
		t.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		EngineLoop.Frame();
	}

	static GameObject Row(GameObject list, string name)
	{
		Transform t = list.transform.Find(name);
		return t != null ? t.gameObject : null;
	}

	/// <summary>
	/// Sets the text directly, with no key events, as the screens only read the field when a send
	/// button is clicked.
	/// </summary>
	static void Type(UIInput input, string text)
	{
		input.text = text;
	}

	[Fact]
	public void FollowSuggestedPlayerThenSeeThemInFollowList()
	{
		using (GameRun run = new GameRun())
		{
			Player alice = run.Server.AddPlayer("p-alice", "Alice", 102);
			run.EnterGame("Bob");
			GameRun.Click("socialBtn");
			GameRun.Until(() => GameRun.UI.friendUI != null);
			GameRun.Click("addConcernBtn");
			SocialUI social = GameRun.UI.friendUI;
			// Suggestion rows are named after the player, so the row for Alice shows she was
			// offered to follow.
			GameRun.Until(() => Row(social.m_ScrollList, "Alice") != null);

			ClickIn(Row(social.m_ScrollList, "Alice"), "AddConcernWnd/concernBtn");
			// Waits for both effects, the follow recorded on the client and Alice's row leaving
			// the suggestion list, before the tip is read.
			GameRun.Until(() => Friends.IsConcern(alice.Char.cid) && Row(social.m_ScrollList, "Alice") == null);
			Assert.Equal("Followed.", social.m_TipLabel.text);
			GameRun.Click("myConcernBtn");
			GameRun.Until(() => Row(social.m_ScrollList, "Alice") != null);
			Assert.Contains(alice.Char.cid, run.Server.FindPlayer("Bob").Follows);
			// The server leaves Alice a note naming Bob as the follower.
			Assert.Equal("Bob", alice.Notes[0].name);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void FollowingOneselfByIdIsRefused()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Bob");
			GameRun.Click("socialBtn");
			GameRun.Until(() => GameRun.UI.friendUI != null);
			GameRun.Click("addConcernBtn");
			SocialUI social = GameRun.UI.friendUI;
			// Bob's own id is typed into the follow-by-id box.
			Type(social.m_IdInput, GameRun.Me.m_mainPro.m_id.ToString());
			GameRun.Click("followIdBtn");
			GameRun.Until(() => social.m_TipLabel.text == "You cannot follow this player.");
			// A refused follow leaves both the server's follow list and the client's list empty.
			Assert.Empty(run.Server.FindPlayer("Bob").Follows);
			Assert.Empty(Friends.m_ConcernList);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void FollowFromTheAfterBattlePromptThenUnfollowFromDetail()
	{
		using (GameRun run = new GameRun())
		{
			Player alice = run.Server.AddPlayer("p-alice", "Alice", 102);
			run.EnterGame("Bob");
			// Alice's brief info as the after-battle prompt receives it, with leader card 102 at
			// level 1 to match how she was added.
			BriefPlayersInfo helper = new BriefPlayersInfo { id = alice.Char.cid, name = "Alice", level = 1, leaderCardID = 102, leaderCardLevel = 1 };
			GameRun.UI.OnAddConcernUIShow(helper);
			GameRun.Until(() => GameRun.UI.addConcernUI != null);
			bool shown = true;
			// Replaces the prompt's callback so the test sees it close; shown starts true, so the
			// wait below needs a false call.
			GameRun.UI.addConcernUI.m_OnAddConcernUIShow = b => shown = b;
			Assert.Equal("Alice", GameRun.UI.addConcernUI.m_NameLabel.text);
			GameRun.Click("confirmBtn");
			GameRun.Until(() => !shown && Friends.IsConcern(alice.Char.cid));

			GameRun.Click("socialBtn");
			GameRun.Until(() => GameRun.UI.friendUI != null && Row(GameRun.UI.friendUI.m_ScrollList, "Alice") != null);
			ClickIn(Row(GameRun.UI.friendUI.m_ScrollList, "Alice"), "checkBtn");
			GameRun.Until(() => GameRun.UI.friendDetailUI != null);
			Assert.Equal("Alice", GameRun.UI.friendDetailUI.m_NameVal.text);
			Assert.Equal("0/0", GameRun.UI.friendDetailUI.m_MaxZhuan.text);	// a 1-star card has no rebirth
			GameRun.Click("removeBtn");
			// Removing closes the detail screen and returns to the friend list.
			GameRun.Until(() => GameRun.UI.friendDetailUI == null && GameRun.UI.friendUI != null);
			Assert.False(Friends.IsConcern(alice.Char.cid));
			Assert.Empty(run.Server.FindPlayer("Bob").Follows);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void FollowBackFromTheNoteOfAPlayerWhoFollowedMe()
	{
		using (GameRun run = new GameRun())
		{
			Player alice = run.Server.AddPlayer("p-alice", "Alice", 102);
			run.EnterGame("Bob");
			Player bob = run.Server.FindPlayer("Bob");
			// A follow made on the server side, from Alice to Bob, reaches Bob's client as one
			// message.
			run.Server.Follow(alice, bob.Char.cid);
			GameRun.Until(() => Friends.m_MsgList.Count == 1);
			GameRun.Click("socialBtn");
			GameRun.Until(() => GameRun.UI.friendUI != null);
			Assert.Equal("1", GameRun.UI.friendUI.m_MsgNumLabel.text);
			GameRun.Click("messageBtn");
			GameRun.Until(() => GameRun.UI.socialMsgUI != null && Row(GameRun.UI.socialMsgUI.m_ScrollList, "Alice") != null);
			GameObject row = Row(GameRun.UI.socialMsgUI.m_ScrollList, "Alice");
			// Exactly one message row carries Alice's name, so the follow produced no duplicate.
			Assert.Single(GameRun.UI.socialMsgUI.m_ScrollList.GetComponentsInChildren<ItemSocialMessage>(), item => item.name == "Alice");
			Assert.Equal("Alice followed you. Follow back?", row.GetComponent<ItemSocialMessage>().DescLabel.text);
			ClickIn(row, "concernBtn");
			// Following back makes Alice a friend rather than only a follow, and the answered
			// message row goes away.
			GameRun.Until(() => Friends.IsFriend(alice.Char.cid) && Row(GameRun.UI.socialMsgUI.m_ScrollList, "Alice") == null);
			Assert.Empty(Friends.m_MsgList);
			// Bob's server-side notes empty out once the note is answered.
			GameRun.Until(() => bob.Notes.Count == 0);
			Assert.Contains(alice.Char.cid, bob.Follows);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void WorldChatReachesTheListAndTheTicker()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Bob");
			GameRun.Click("talkBtn");
			GameRun.Until(() => GameRun.UI.talkUI != null);
			TalkUI talk = GameRun.UI.talkUI;
			Type(talk.worldInput, "hello world");
			GameRun.Click("worldSendBtn");
			// One row in the world list means the sent line came back once.
			GameRun.Until(() => talk.WorldScrollList.transform.childCount == 1);
			// The list row holds only the colored text, while the main screen ticker adds the
			// sender's name in its own color.
			Assert.Equal("[ffffff]hello world", talk.WorldScrollList.GetComponentInChildren<ItemTalkMsg>().MsgLabel.text);
			Assert.Equal("[ff0000]Bob: [ffffff]hello world", GameRun.UI.mainInfoUI.worldTalkLabel.text);
			// The input box is cleared after sending.
			Assert.Equal("", talk.worldInput.text);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void PrivateChatWithTheSecondPlayer()
	{
		using (GameRun run = new GameRun())
		{
			Player alice = run.Server.AddPlayer("p-alice", "Alice", 102);
			run.EnterGame("Bob");
			// Alice sends "hi Bob" through the server's Talk call addressed to Bob's cid; the
			// unread count on the main screen reaching 1 shows it arrived.
			run.Server.Talk(alice, 2, run.Server.FindPlayer("Bob").Char.cid, "hi Bob");
			GameRun.Until(() => GameRun.UI.mainInfoUI.m_TalkNum.text == "1");
			GameRun.Click("talkBtn");
			GameRun.Until(() => GameRun.UI.talkUI != null && GameRun.UI.talkUI.PrivateScrollList.transform.childCount == 1);
			TalkUI talk = GameRun.UI.talkUI;
			// Opening chat selects Alice's private conversation, and reading it resets the unread
			// count to zero.
			Assert.Equal(alice.Char.cid, talk.privateTalkID);
			Assert.Equal(0, Globals.Instance.TalkMsgManager.getUnreadNum());
			Type(talk.privateInput, "hi Alice");
			GameRun.Click("privateSendBtn");
			GameRun.Until(() => talk.PrivateScrollList.transform.childCount == 2);
			List<myth.S2CTalkProto> talks = Globals.Instance.TalkMsgManager.getPrivateMsgListWithId(alice.Char.cid);
			// Index 0 is Alice's message, so index 1 is Bob's reply.
			Assert.Equal("hi Alice", talks[1].msg);
			Assert.Equal("Alice", talks[1].recvPlayerName);
			// Private lines stay out of the world list.
			Assert.Empty(Globals.Instance.TalkMsgManager.worldTalkMsgList);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	/// <summary>
	/// Finds a mail row by its title label, or null so callers can wait on it.
	/// </summary>
	static GameObject MailRow(string title)
	{
		foreach (ItemActive row in GameRun.UI.mailUI.PanelScroll.GetComponentsInChildren<ItemActive>())
			if (row.m_TitleLabel.text == title)
				return row.gameObject;
		return null;
	}

	/// <summary>
	/// Expects exactly the two mails every new player holds, "Welcome" and "Server notice", then
	/// opens Welcome and waits for its detail.
	/// </summary>
	static void OpenWelcomeMail()
	{
		GameRun.Click("mailBtn");
		GameRun.Until(() => GameRun.UI.mailUI != null && MailRow("Welcome") != null && MailRow("Server notice") != null);
		Assert.Equal("2", GameRun.UI.mailUI.TotalMailNumLabel.text);
		MailRow("Welcome").SendMessage("OnClick");
		GameRun.Until(() => GameRun.UI.mailUI.MailTitle.text == "Welcome");
	}

	[Fact]
	public void ReadClaimAndDeleteAMail()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Bob");
			Player bob = run.Server.FindPlayer("Bob");
			// Bob's currencies before the claim, so the gain can be checked exactly.
			int gold = GameRun.Me.m_mainPro.m_gold2;
			long silver = GameRun.Me.m_mainPro.m_silver;
			GameRun.Until(() => GameRun.UI.mainInfoUI.m_MailNum.text == "2");
			OpenWelcomeMail();
			MailUI mail = GameRun.UI.mailUI;
			Assert.Equal("[fff000]2", mail.ItemSlots[0].GetComponentInChildren<UILabel>().text);
			Assert.Equal("[fff000]50", mail.ItemSlots[1].GetComponentInChildren<UILabel>().text);
			Assert.Equal("Claim", mail.BtnSprite.spriteName);
			// Opening one of the two unread mails lowers the main screen count from 2 to 1.
			Assert.Equal("1", GameRun.UI.mainInfoUI.m_MailNum.text);

			GameRun.Click("btnGetReword");
			GameRun.Until(() => mail.BtnSprite.spriteName == "Claimed");
			// The claim button is disabled afterwards, so a reward cannot be claimed twice.
			Assert.False(mail.btnGetReword.isEnabled);
			Assert.Equal(gold + 50, GameRun.Me.m_mainPro.m_gold2);
			Assert.Equal(silver + 2000, GameRun.Me.m_mainPro.m_silver);
			// The claim reaches the server too: Bob's stored item 900 now counts 2.
			Assert.Equal(2, bob.Char.items.items.Find(i => i.id == 900).num);

			GameRun.Click("deleteBtn");
			GameRun.Until(() => GameRun.UI.mailUI.TotalMailNumLabel.text == "1" && MailRow("Server notice") != null);
			// No confirmation comes up, since the reward was already claimed.
			Assert.Null(GameRun.UI.tipsUI);
			Assert.Null(MailRow("Welcome"));
			Assert.Single(bob.Mails);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void DeletingAMailWithAnUnclaimedRewardAsksFirst()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Bob");
			Player bob = run.Server.FindPlayer("Bob");
			OpenWelcomeMail();
			GameRun.Click("deleteBtn");
			// Deleting a mail that still holds an unclaimed reward brings up a confirmation first.
			GameRun.Until(() => GameRun.UI.tipsUI != null);
			Assert.Equal("This mail still holds rewards. Delete it anyway?", GameRun.UI.tipsUI.m_TipLabel.text);
			// Nothing is deleted on the server before the confirm.
			Assert.Equal(2, bob.Mails.Count);
			GameRun.Click("confirmBtn");
			GameRun.Until(() => bob.Mails.Count == 1 && MailRow("Server notice") != null);
			// Checks that the one mail left has Status 0.
			Assert.Equal(1, bob.Mails[0].Status == 0 ? 1 : 0);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	/// <summary>
	/// Rows with an empty title are left out, so only filled rows count as mails.
	/// </summary>
	static List<string> MailTitles()
	{
		List<string> titles = new List<string>();
		foreach (ItemActive row in GameRun.UI.mailUI.PanelScroll.GetComponentsInChildren<ItemActive>())
			if (!string.IsNullOrEmpty(row.m_TitleLabel.text))
				titles.Add(row.m_TitleLabel.text);
		return titles;
	}

	// Ten mails a page, together each mail once; a drag past the clip edge (NGUI's OnDragFinish) turns the page,
	// and a second drag while the page still loads loads it once.
	[Fact]
	public void GrantedMailsArePagedByTen()
	{
		using (GameRun run = new GameRun())
		{
			run.EnterGame("Bob");
			Player bob = run.Server.FindPlayer("Bob");
			// Eleven granted mails plus the two every player starts with make 13 unread.
			for (int i = 0; i < 11; i++)
				run.Server.GrantMail(bob, "Grant " + i, "A gift.", null);
			GameRun.Until(() => GameRun.UI.mainInfoUI.m_MailNum.text == "13");
			GameRun.Click("mailBtn");
			GameRun.Until(() => GameRun.UI.mailUI != null && MailTitles().Count == 10);
			MailUI mail = GameRun.UI.mailUI;
			List<string> titles = MailTitles();
			// 13 mails at ten a page give two pages.
			Assert.Equal("1/2", mail.PageLabel.text);
			Assert.True(mail.RightArrow.activeSelf);
			UIPanel panel = mail.DragPanel.GetComponent<UIPanel>();
			for (int i = 0; i < 2; i++)
			{
				// Moving the clip range's x to 200 stands for dragging past the edge; the loop
				// repeats it to check a second drag during loading.
				panel.clipRange = new Vector4(200, 0, panel.clipRange.z, panel.clipRange.w);
				mail.gameObject.SendMessage("OnDragFinish");
				EngineLoop.RunFor(0.1f);
			}
			// Page 2 must hold exactly three rows; the page loading twice would fail this count.
			GameRun.Until(() => mail.PageLabel.text == "2/2" && mail.PanelScroll.transform.childCount == 3 && MailTitles().Count == 3);
			Assert.False(mail.RightArrow.activeSelf);
			titles.AddRange(MailTitles());
			// The 13 titles are all different, so 13 distinct across both pages means no mail was
			// repeated or lost.
			Assert.Equal(13, new HashSet<string>(titles).Count);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	/// <summary>
	/// Names in display order, top row first.
	/// </summary>
	static List<string> RankNames()
	{
		List<string> names = new List<string>();
		foreach (ItemRank row in GameRun.UI.mainrankUI.CardScrollList.GetComponentsInChildren<ItemRank>())
			names.Add(row.m_name.text);
		return names;
	}

	[Fact]
	public void EachRankingBoardListsThePlayersInOrderWithTheOwnRank()
	{
		using (GameRun run = new GameRun())
		{
			Player alice = run.Server.AddPlayer("p-alice", "Alice", 102);
			Player carl = run.Server.AddPlayer("p-carl", "Carl", 101);
			// The stats are chosen so each board orders the three players differently: by level,
			// Alice 5 and Carl 3 stand above Bob.
			alice.Char.lv = 5; alice.Char.vip.level = 2; alice.Char.rankLv = 2;
			carl.Char.lv = 3; carl.Char.rankLv = 3; carl.LeaderCard.level = 10;
			run.EnterGame("Bob");
			GameRun.Click("mainRankBtn");
			GameRun.Until(() => GameRun.UI.mainrankUI != null && RankNames().Count == 3);
			MainRankUI rank = GameRun.UI.mainrankUI;
			Assert.Equal(new[] { "Alice", "Carl", "Bob" }, RankNames());
			Assert.Equal("Level ranking: 3", rank.m_youRank.text);

			// Bob's rankLv is raised to 5 while holding run.Server.Lock, which puts him first on
			// the ladder board.
			lock (run.Server.Lock)
				run.Server.FindPlayer("Bob").Char.rankLv = 5;
			// Each entry holds the board's button, the expected own-rank text, and the expected
			// names from top to bottom.
			string[][] boards = {
				new[] { "BtnBattle", "Power ranking: 3", "Carl", "Alice", "Bob" },
				new[] { "BtnVip", "VIP ranking: 3", "Alice", "Carl", "Bob" },
				new[] { "BtnPvp", "Ladder ranking: 1", "Bob", "Carl", "Alice" } };
			foreach (string[] b in boards)
			{
				GameRun.Click(b[0]);
				// Also waits for the first name, since the previous board's three rows may still
				// show when the label changes.
				GameRun.Until(() => rank.m_youRank.text == b[1] && RankNames().Count == 3 && RankNames()[0] == b[2]);
				Assert.Equal(new[] { b[2], b[3], b[4] }, RankNames());
			}
			// The last board clicked stays pressed.
			Assert.True(rank.BtnPvp.isPressed);
			Assert.Empty(EngineLoop.Errors);
		}
	}
}
