using System.Collections.Generic;
using GameServer;
using UnityEngine;
using Xunit;

// The Social jobs (friends, chat, mail, rankings), each from the screens as the Player shows them,
// against the server stand-in with other players stored in it.
public class SocialTests
{
	static PlayerPropertyFriend Friends { get { return GameRun.Me.m_FriendPro; } }

	// Clicks a button inside one object (rows repeat their button names).
	static void ClickIn(GameObject root, string path)
	{
		Transform t = root.transform.Find(path);
		Assert.True(t != null && t.gameObject.activeInHierarchy, "no active " + path + " in " + root.name);
		t.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		EngineLoop.Frame();
	}

	static GameObject Row(GameObject list, string name)
	{
		Transform t = list.transform.Find(name);
		return t != null ? t.gameObject : null;
	}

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
			GameRun.Until(() => Row(social.m_ScrollList, "Alice") != null);

			ClickIn(Row(social.m_ScrollList, "Alice"), "AddConcernWnd/concernBtn");
			GameRun.Until(() => Friends.IsConcern(alice.Char.cid) && Row(social.m_ScrollList, "Alice") == null);
			Assert.Equal("Followed.", social.m_TipLabel.text);
			GameRun.Click("myConcernBtn");
			GameRun.Until(() => Row(social.m_ScrollList, "Alice") != null);
			Assert.Contains(alice.Char.cid, run.Server.FindPlayer("Bob").Follows);
			Assert.Equal("Bob", alice.Notes[0].name);
			Assert.Empty(EngineLoop.Errors);
		}
	}
}
