/*
 * Lets the player pick up to five cards for one beach-head building or the mine, and sends the
 * matching deploy request. Init builds a sorted list of the cards on offer and starts the
 * selection from the building's current cards. Show draws one page of that list, the row handlers
 * toggle cards by their position on the page, and the page buttons move through the list. Return
 * goes back to the mine or building screen the picker was opened from.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Choice of the cards to deploy in a beach-head building or the mine
/// (GUI/BeachHead/BeachHeadSelectCard): a page of the cards not placed elsewhere, each row toggles
/// its card; confirm sends the building's deploy request.
/// </summary>
public class BeachHeadSelectCard : CommonUI
{
    public const int MaxCards = 5;

    public UILabel m_TitleLabel;
    public UILabel[] m_CardLabels;

    private BeachHeadBuildUI.BuildType m_BuildType = BeachHeadBuildUI.BuildType.BT_Training;
    private int m_Page = 0;
    private List<int> m_Cards = new List<int>();
    private List<int> m_Selected = new List<int>();

    public void Init(BeachHeadBuildUI.BuildType type, int page)
    {
        Utility.DebugLog("BeachHeadSelectCard.Init " + type + " page:" + page);
        m_BuildType = type;
        m_Page = page;
        PropertyManager pm = Globals.Instance.PlayerManager.GetMainPlayer().m_property;
        PlayerPropertyBeachHead bh = pm.m_BeachHeadPro;
        List<int> own = bh.GetBuildCards(type);
        // The selection is a copy, so toggling rows leaves the building's own card list untouched.
        m_Selected = new List<int>(own);
        m_Cards.Clear();
        foreach (KeyValuePair<int, CardInfo> pair in pm.m_CardPro.m_CardList)
        {
            // Cards already placed in another building are not offered.
            if (own.Contains(pair.Key) || !bh.HasCardInBuild(pair.Key))
            {
                m_Cards.Add(pair.Key);
            }
        }
        // Sorting by instance id keeps each card on the same page and row between redraws.
        m_Cards.Sort();
        Show();
    }

    private void Show()
    {
        PlayerPropertyCard cardPro = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_CardPro;
        // The building's name comes from string 720 plus the build type's value, shown with the
        // selected count against MaxCards.
        m_TitleLabel.text = BeachHeadBaseUI.Lang(728, Globals.Instance.LangManager.GetString(720 + (int)m_BuildType),
            m_Selected.Count.ToString(), MaxCards.ToString());
        for (int i = 0; i < m_CardLabels.Length; i++)
        {
            // A row's list index is the page times the row count, plus the row. With five labels,
            // row 3 of page 2 is index 13.
            int index = m_Page * m_CardLabels.Length + i;
            if (index >= m_Cards.Count)
            {
                m_CardLabels[i].text = "";
                continue;
            }
            int instId = m_Cards[index];
            CardInfo info = cardPro.GetCard(instId);
            CardData data = Globals.Instance.CardManager.GetCardData(info.id);
            m_CardLabels[i].text = (m_Selected.Contains(instId) ? "[x] " : "[ ] ")
                + (data != null ? data.m_CardName : info.id.ToString()) + " Lv" + info.level;
        }
    }

    public void OnCard0Click() { OnCardClick(0); }
    public void OnCard1Click() { OnCardClick(1); }
    public void OnCard2Click() { OnCardClick(2); }
    public void OnCard3Click() { OnCardClick(3); }
    public void OnCard4Click() { OnCardClick(4); }

    private void OnCardClick(int row)
    {
        int index = m_Page * m_CardLabels.Length + row;
        if (index >= m_Cards.Count)
        {
            return;
        }
        int instId = m_Cards[index];
        // Removing a card is always allowed. Adding past MaxCards is ignored, though the page
        // still redraws.
        if (m_Selected.Contains(instId))
        {
            m_Selected.Remove(instId);
        }
        else if (m_Selected.Count < MaxCards)
        {
            m_Selected.Add(instId);
        }
        Show();
    }

    public void OnNextPageClick()
    {
        // The next page exists only if its first index is inside the list. With five rows and 12
        // cards, pages 0, 1 and 2 are reachable, and page 2 shows two cards.
        if ((m_Page + 1) * m_CardLabels.Length < m_Cards.Count)
        {
            m_Page++;
            Show();
        }
    }

    public void OnPrevPageClick()
    {
        if (m_Page > 0)
        {
            m_Page--;
            Show();
        }
    }

    public void OnConfirmClick()
    {
        // The request gets a copy of the selection. A build type not listed here sends nothing.
        List<int> cards = new List<int>(m_Selected);
        switch (m_BuildType)
        {
            case BeachHeadBuildUI.BuildType.BT_Training: NetSender.Instance.SendWallDeploy(cards); break;
            case BeachHeadBuildUI.BuildType.BT_Barrack: NetSender.Instance.SendBarrackDeploy(cards); break;
            case BeachHeadBuildUI.BuildType.BT_Ordnance: NetSender.Instance.SendOrdnanceDeploy(cards); break;
            case BeachHeadBuildUI.BuildType.BT_Council: NetSender.Instance.SendCouncilDeploy(cards); break;
            case BeachHeadBuildUI.BuildType.BT_Mine: NetSender.Instance.SendMineDeploy(cards); break;
        }
    }

    public void OnReturnBtnClick()
    {
        if (m_BuildType == BeachHeadBuildUI.BuildType.BT_Mine)
        {
            Globals.Instance.GUIListener.OnBeachHeadMineUIShow();
        }
        else
        {
            Globals.Instance.GUIListener.OnBeachHeadBuildUIShow(m_BuildType);
        }
    }
}
