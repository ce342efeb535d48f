using UnityEngine;

/// <summary>
/// The floating texts ("Silver+30" ...): each shows as a label under the UI root's Anchor, drawn
/// above the screens, for its lifetime (ElementProperty's default, 2 s of game time).
/// </summary>
public class PopupNumberManager : MonoBehaviour
{
	public void AddElement(ElementProperty.ElePos pos, string text)
	{
		UILabel label = NGUITools.AddWidget<UILabel>(GameObject.Find("Anchor"));
		label.name = "Popup";
		label.text = text;
		Utility.DebugLog("Popup (" + pos + "): " + text);
		Destroy(label.gameObject, new ElementProperty().fLivingTime);
	}
}
