using UnityEngine;

/// <summary>
/// Put on a card head icon (with a collider); a tap opens the card's info view.
/// </summary>
public class CardHeadInfo : MonoBehaviour
{
    public string m_HeadIcon = string.Empty;
    public int m_CardID = 0;
    public int m_Level = 1;
    public int m_CardInstID = -1;
    public int m_DiamondStar = 0;

    void OnClick()
    {
        GUIListener gl = Globals.Instance.GUIListener;
        gl.OnSingleCardUIShow(true, SingleCardUI.ShowCardType.SCT_CardInfoOnly);
        if (gl.singleCardUI == null)
            return;

        if (m_CardID <= 0 && !string.IsNullOrEmpty(m_HeadIcon))
        {
            gl.singleCardUI.Init(m_HeadIcon);
            return;
        }
        gl.singleCardUI.Init(m_CardID, m_Level, m_DiamondStar);
        if (m_CardInstID > 0)
        {
            gl.singleCardUI.InitEquipInfo(m_CardInstID);
        }
        Utility.DebugLog("CardHeadInfo click card:" + m_CardID + " level:" + m_Level, this);
    }
}
