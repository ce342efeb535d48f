// Stand-in for the Unity player (host program): does the player's part and no more. It loads the start
// scene (a GameObject with StartUpScene), runs the frame loop in real time, prints the active screen tree
// as text and takes typed commands: show, click <path>, type <path> <text>,
// drag <path> <dx> <dy> [<target path>], wait <seconds>, waitfor <text>, quit. A path is a child path
// from the UI root, or the name of an active object (Name#N: the N-th of that name, in show's order)
// followed by a path below it.
// --server host:port points the login screen at a server stand-in other than the prefab's default.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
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
		Console.WriteLine("Player ready. Commands: show | click <path> | type <path> <text> | drag <path> <dx> <dy> [<target>] | wait <s> | waitfor <text> | quit");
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
			case "drag":
				Drag(cmd.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
				break;
			default:
				Console.WriteLine("unknown command: " + parts[0]);
				break;
		}
		return true;
	}

	// A touch drag as NGUI delivers it to the pressed object: OnPress(true), OnDrag(delta) in steps, then
	// OnPress(false) with UICamera.lastHit on the target (if one is given); Input holds the touch meanwhile.
	static void Drag(string[] args)
	{
		float dx = 0f, dy = 0f;
		GameObject go = args.Length > 3 && float.TryParse(args[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dx)
			&& float.TryParse(args[3], NumberStyles.Float, CultureInfo.InvariantCulture, out dy) ? FindTarget(args[1]) : null;
		GameObject target = args.Length > 4 ? FindTarget(args[4]) : null;
		if (go == null || (args.Length > 4 && target == null))
		{
			Console.WriteLine("no active object to drag: " + string.Join(" ", args, 1, args.Length - 1));
			return;
		}
		const int steps = 5;
		Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f), step = new Vector2(dx, dy) / steps;
		SetTouch(TouchPhase.Began, start);
		go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
		EngineLoop.Frame();
		for (int i = 1; i <= steps; i++)
		{
			SetTouch(TouchPhase.Moved, start + step * i);
			go.SendMessage("OnDrag", step, SendMessageOptions.DontRequireReceiver);
			EngineLoop.Frame();
		}
		UICamera.lastHit = new RaycastHit { collider = target != null ? target.GetComponent<Collider>() : null };
		SetTouch(TouchPhase.Ended, start + step * steps);
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		EngineLoop.Frame();
		Input.touches = new Touch[0];
		RunReal(0.5f, null);
	}

	static void SetTouch(TouchPhase phase, Vector2 position)
	{
		Input.touches = new[] { new Touch { phase = phase, position = position } };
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
		string name = slash < 0 ? path : path.Substring(0, slash);
		int hash = name.LastIndexOf('#'), n;
		if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out n))
			n = 1;
		else
			name = name.Substring(0, hash);
		GameObject go = FindByName(root.transform, name, ref n);
		if (go == null || slash < 0)
			return go;
		t = go.transform.Find(path.Substring(slash + 1));
		return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
	}

	// The n-th active object of that name, in show's order (counts n down).
	static GameObject FindByName(Transform t, string name, ref int n)
	{
		if (!t.gameObject.activeInHierarchy)
			return null;
		if (t.name == name && --n == 0)
			return t.gameObject;
		for (int i = 0; i < t.childCount; i++)
		{
			GameObject found = FindByName(t.GetChild(i), name, ref n);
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
		if (t.GetComponent<UIButtonMessage>() != null || t.GetComponent<UIEventListener>() != null || t.GetComponent<UIButton>() != null || TakesOnClick(t))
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

	// A collider with a component of its own that handles OnClick (as NGUI sends it to what it hits).
	static bool TakesOnClick(Transform t)
	{
		if (t.GetComponent<Collider>() == null)
			return false;
		foreach (MonoBehaviour mb in t.GetComponents<MonoBehaviour>())
			if (mb.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				return true;
		return false;
	}
}
