// Stand-in for the Unity player (host program): does the player's part and no more. It loads the start
// scene (a GameObject with StartUpScene), runs the frame loop in real time, prints the active screen tree
// as text and takes typed commands: show, click <path>, type <path> <text>, wait <seconds>,
// waitfor <text>, quit. A path is a child path from the UI root, or the name of an active object
// followed by a path below it.
// --server host:port points the login screen at a server stand-in other than the prefab's default.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;
using System.Threading;
using UnityEngine;

public static class PlayerHost
{
	static readonly BlockingCollection<string> s_Commands = new BlockingCollection<string>();

	public static int Main(string[] args)
	{
		bool verbose = Array.IndexOf(args, "--verbose") >= 0;
		UnityEngine.Debug.Quiet = !verbose;
		GameObject scene = new GameObject("StartUpScene");
		scene.AddComponent<StartUpScene>();
		int at = Array.IndexOf(args, "--server");
		if (at >= 0 && at + 1 < args.Length)
			Globals.Instance.GUIListener.loginUI.url = args[at + 1];
		var reader = new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
				s_Commands.Add(line);
			s_Commands.Add("quit");
		});
		reader.IsBackground = true;
		reader.Start();
		Console.WriteLine("Player ready. Commands: show | click <path> | type <path> <text> | wait <s> | waitfor <text> | quit");
		while (true)
		{
			string cmd;
			if (s_Commands.TryTake(out cmd, 33))
			{
				if (!Run(cmd.Trim()))
					return 0;
			}
			else
				EngineLoop.Frame();
		}
	}

	static bool Run(string cmd)
	{
		if (cmd.Length == 0)
			return true;
		string[] parts = cmd.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		switch (parts[0])
		{
			case "quit":
				return false;
			case "show":
				Console.Write(Show());
				break;
			case "wait":
				RunReal(parts.Length > 1 ? float.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 1f, null);
				break;
			case "waitfor":
			{
				string text = cmd.Substring(8).Trim();
				Console.WriteLine(RunReal(30f, () => Show().Contains(text)) ? "seen: " + text : "not seen: " + text);
				break;
			}
			case "click":
			{
				GameObject go = parts.Length > 1 ? FindTarget(cmd.Substring(6).Trim()) : null;
				if (go == null)
					Console.WriteLine("no active object: " + cmd.Substring(5).Trim());
				else
				{
					go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
					RunReal(0.5f, null);
				}
				break;
			}
			case "type":
			{
				GameObject go = parts.Length > 2 ? FindTarget(parts[1]) : null;
				UIInput input = go != null ? go.GetComponentInChildren<UIInput>() : null;
				if (input == null)
					Console.WriteLine("no input: " + (parts.Length > 1 ? parts[1] : ""));
				else
					input.text = parts[2];
				break;
			}
			default:
				Console.WriteLine("unknown command: " + parts[0]);
				break;
		}
		return true;
	}

	// Runs frames at the player's pace for the given seconds, or until the condition holds.
	static bool RunReal(float seconds, Func<bool> until)
	{
		Stopwatch sw = Stopwatch.StartNew();
		while (sw.Elapsed.TotalSeconds < seconds)
		{
			if (until != null && until())
				return true;
			EngineLoop.Frame();
			Thread.Sleep(15);
		}
		return until != null && until();
	}

	static GameObject Root()
	{
		return GameObject.Find("UI Root");
	}

	static GameObject FindTarget(string path)
	{
		GameObject root = Root();
		if (root == null)
			return null;
		Transform t = root.transform.Find(path);
		if (t != null && t.gameObject.activeInHierarchy)
			return t.gameObject;
		int slash = path.IndexOf('/');
		GameObject go = FindByName(root.transform, slash < 0 ? path : path.Substring(0, slash));
		if (go == null || slash < 0)
			return go;
		t = go.transform.Find(path.Substring(slash + 1));
		return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
	}

	static GameObject FindByName(Transform t, string name)
	{
		if (!t.gameObject.activeInHierarchy)
			return null;
		if (t.name == name)
			return t.gameObject;
		for (int i = 0; i < t.childCount; i++)
		{
			GameObject found = FindByName(t.GetChild(i), name);
			if (found != null)
				return found;
		}
		return null;
	}

	static string Show()
	{
		StringBuilder sb = new StringBuilder();
		GameObject root = Root();
		if (root != null)
			Print(root.transform, 0, sb);
		return sb.ToString();
	}

	// Prints an active object when it or something below it shows a text, an input or a button.
	static bool Print(Transform t, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeInHierarchy)
			return false;
		StringBuilder line = new StringBuilder();
		UILabel label = t.GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(label.text))
			line.Append(" \"").Append(label.text.Replace("\n", " / ")).Append('"');
		UIInput input = t.GetComponent<UIInput>();
		if (input != null)
			line.Append(" [input: ").Append(input.text).Append(']');
		if (t.GetComponent<UIButtonMessage>() != null || t.GetComponent<UIEventListener>() != null || t.GetComponent<UIButton>() != null)
		{
			UIButton button = t.GetComponent<UIButton>();
			line.Append(button != null && !button.isEnabled ? " [button, disabled]" : " [button]");
		}
		StringBuilder below = new StringBuilder();
		for (int i = 0; i < t.childCount; i++)
			Print(t.GetChild(i), depth + 1, below);
		if (line.Length == 0 && below.Length == 0)
			return false;
		sb.Append(new string(' ', depth * 2)).Append(t.name).Append(line).Append('\n').Append(below);
		return true;
	}
}
