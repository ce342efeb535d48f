using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The string table, read from the text asset "Language": one line per id, "id&lt;TAB&gt;text",
/// where "\n" in the text stands for a line break and {0}, {1}.. for the arguments.
/// </summary>
public class LangManager
{
	private Dictionary<int, string> m_Strings = new Dictionary<int, string>();

	public LangManager()
	{
		TextAsset txt = Resources.Load("Language", typeof(TextAsset)) as TextAsset;
		if (txt == null)
		{
			Utility.DebugLogError("LangManager: Language table missing");
			return;
		}
		string[] lines = txt.text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			string line = lines[i].TrimEnd('\r');
			int tab = line.IndexOf('\t');
			int id;
			if (tab <= 0 || !int.TryParse(line.Substring(0, tab), out id))
			{
				continue;
			}
			m_Strings[id] = line.Substring(tab + 1).Replace("\\n", "\n");
		}
	}

	public string GetString(int id)
	{
		string str;
		if (m_Strings.TryGetValue(id, out str))
		{
			return str;
		}
		Utility.DebugLogWarning("LangManager: no string " + id);
		return id.ToString();
	}

	public string GetStringWithArgs(int id, params string[] args)
	{
		string str = GetString(id);
		if (args != null)
		{
			for (int i = 0; i < args.Length; i++)
			{
				str = str.Replace("{" + i + "}", args[i] ?? string.Empty);
			}
		}
		return str;
	}
}
