using UnityEngine;

/// <summary>
/// Card bag screen (GUI/CardBagUI), opened for a purpose: team setup, choosing the main card or a
/// member, or choosing cards to explode. The card lists come with the card work.
/// </summary>
public class CardBagUI : CommonUI
{
    public enum BagType
    {
        BT_Jiangxin,
        BT_SelectMainCard,
        BT_SelectMember,
        BT_ExplodeCard,
    }

    private BagType m_BagType = BagType.BT_Jiangxin;
    private int m_Page = 0;

    public void Init(BagType type, int page, bool bNewGuide)
    {
        Utility.DebugLog("CardBagUI.Init type:" + type + " page:" + page + " newGuide:" + bNewGuide);
        m_BagType = type;
        m_Page = page;
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
