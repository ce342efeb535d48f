using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Card level-up screen (GUI/CardLevelup/CardLevelupUI): the card to raise and the cards fed to it.
/// The feeding comes with the card work.
/// </summary>
public class CardLevelupUI : CommonUI
{
    private int m_InstID = -1;
    private List<int> m_CardList = new List<int>();

    public void Init(int instID, List<int> cardList)
    {
        Utility.DebugLog("CardLevelupUI.Init inst:" + instID);
        m_InstID = instID;
        m_CardList = cardList != null ? cardList : new List<int>();
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void NotifyLevelExpChange(int cardInstId, int level, int exp)
    {
        Utility.DebugLog("CardLevelupUI.NotifyLevelExpChange inst:" + cardInstId + " level:" + level + " exp:" + exp);
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
