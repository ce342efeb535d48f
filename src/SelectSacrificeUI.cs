using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Choice of the cards to feed to a card (GUI/CardLevelup/SelectSacrificeUI). Confirm and return
/// both go back to the level-up screen with the chosen list; the choosing comes with the card work.
/// </summary>
public class SelectSacrificeUI : CommonUI
{
    private int m_InstID = -1;
    private List<int> m_CardList = new List<int>();

    public void Init(int instID, List<int> cardList)
    {
        Utility.DebugLog("SelectSacrificeUI.Init inst:" + instID);
        m_InstID = instID;
        m_CardList = cardList != null ? cardList : new List<int>();
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void OnConfirmClick()
    {
        Globals.Instance.GUIListener.OnCardLevelupUIShow(m_InstID, m_CardList);
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnCardLevelupUIShow(m_InstID, m_CardList);
    }
}
