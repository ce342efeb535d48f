using System;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

// One run of the program as the Player joins it: a fresh engine, the start scene, the server stand-in
// in-process on free loopback ports, and the login screen pointed at it.
public sealed class GameRun : IDisposable
{
	public readonly Server Server;

	public GameRun(bool withServer = true, string uid = "player1")
	{
		string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(data);
		ProjectM.Network.Client.Instance.Close();
		EngineLoop.Reset();
		// The prefs of this run start empty: set after the last run's objects are gone.
		Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
		Environment.SetEnvironmentVariable("ANYSDK_UID", uid);
		PlayerPrefs.Reload();
		Server = new Server(new ServerOptions { HttpPort = 0, GamePort = 0, Log = s => { } });
		if (withServer)
			Server.Start();
		new GameObject("StartUpScene").AddComponent<StartUpScene>();
		Globals.Instance.GUIListener.loginUI.url = "127.0.0.1:" + (withServer ? Server.HttpPort : FreePort());
	}

	public static int FreePort()
	{
		var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
		l.Start();
		int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		return port;
	}

	public static GUIListener UI { get { return Globals.Instance.GUIListener; } }

	public static PropertyManager Me { get { return Globals.Instance.PlayerManager.GetMainPlayer().m_property; } }

	// Runs frames until the condition holds, within the given game time. Each frame also lets a little
	// real time pass, as a player's frames do, so that messages the server pushes unasked arrive.
	public static void Until(Func<bool> cond, float seconds = 20f)
	{
		bool ok = cond();
		for (int i = 0; !ok && i < seconds / EngineLoop.FrameStep; i++)
		{
			System.Threading.Thread.Sleep(1);
			EngineLoop.Frame();
			ok = cond();
		}
		Assert.True(ok, "condition not reached in time" + (EngineLoop.Errors.Count > 0 ? "; first error: " + EngineLoop.Errors[0] : ""));
	}

	// A click as NGUI sends it: OnClick to the named active object of the screen tree.
	public static void Click(string name)
	{
		int slash = name.IndexOf('/');
		GameObject go = Find(slash < 0 ? name : name.Substring(0, slash));
		if (go != null && slash >= 0)
		{
			Transform child = go.transform.Find(name.Substring(slash + 1));
			go = child != null ? child.gameObject : null;
		}
		Assert.True(go != null, "no active object " + name);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		EngineLoop.Frame();
	}

	public static GameObject Find(string name)
	{
		foreach (GameObject root in EngineLoop.Roots())
		{
			GameObject go = FindIn(root.transform, name);
			if (go != null)
				return go;
		}
		return null;
	}

	static GameObject FindIn(Transform t, string name)
	{
		if (!t.gameObject.activeInHierarchy)
			return null;
		if (t.name == name)
			return t.gameObject;
		for (int i = 0; i < t.childCount; i++)
		{
			GameObject go = FindIn(t.GetChild(i), name);
			if (go != null)
				return go;
		}
		return null;
	}

	// Logs in through the SDK sign-in and the enter-game button; a new account creates a role. The
	// sign-in page that a first login of the day opens is left for the main page unless kept.
	public void EnterGame(string roleName = null, bool keepSignIn = false)
	{
		Until(() => UI.loginUI != null && UI.loginUI.serviceBtnLabel.text.Contains("Server 1"));
		Click("enterGameBtn");
		if (roleName != null)
		{
			Until(() => UI.selectRoleUI != null);
			UI.selectRoleUI.GetComponentInChildren<UIInput>().text = roleName;
			Click("confirmBtn");
		}
		Until(() => UI.mainPageUI != null && Globals.Instance.ServerIsConnect == 2);
		if (!keepSignIn && EngineLoop.RunUntil(() => UI.activeUI != null, 1f))
		{
			Until(() => UI.GlobalObj is ActiveUI && !UI.BtnFuncLocked);
			EngineLoop.RunFor(1f);
			Click("mainPageBtn");
			Until(() => UI.mainPageUI != null && UI.activeUI == null && !UI.BtnFuncLocked);
		}
	}

	// Quits the program and starts it again on the same device against the same server.
	public void Restart()
	{
		ProjectM.Network.Client.Instance.Close();
		EngineLoop.Reset();
		new GameObject("StartUpScene").AddComponent<StartUpScene>();
		Globals.Instance.GUIListener.loginUI.url = "127.0.0.1:" + Server.HttpPort;
	}

	public void Dispose()
	{
		ProjectM.Network.Client.Instance.Close();
		EngineLoop.Reset();
		Server.Stop();
	}
}
