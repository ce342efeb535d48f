using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The floating texts ("Silver+30" ...): each shown popup stays in m_Elements for its lifetime
/// (ElementProperty's default, 2 s of game time).
/// </summary>
public class PopupNumberManager : MonoBehaviour
{
	public class PopupElement
	{
		public ElementProperty.ElePos m_Pos;
		public string m_Text;
		public float m_TimeLeft;
	}

	public List<PopupElement> m_Elements = new List<PopupElement>();
	public string m_LastText = string.Empty;

	public void AddElement(ElementProperty.ElePos pos, string text)
	{
		PopupElement ele = new PopupElement();
		ele.m_Pos = pos;
		ele.m_Text = text;
		ele.m_TimeLeft = new ElementProperty().fLivingTime;
		m_Elements.Add(ele);
		m_LastText = text;
		Utility.DebugLog("Popup (" + pos + "): " + text);
	}

	void Update()
	{
		for (int i = m_Elements.Count - 1; i >= 0; i--)
		{
			m_Elements[i].m_TimeLeft -= Time.deltaTime;
			if (m_Elements[i].m_TimeLeft <= 0f)
			{
				m_Elements.RemoveAt(i);
			}
		}
	}
}
