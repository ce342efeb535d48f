/*
 * Lists the main player's cards as food for the card with instance m_InstID and keeps the chosen
 * instance ids in m_Selected. Init copies the incoming list into the selection, and FillData
 * builds one row per eligible card. Row clicks come back through OnCardSelect, which enforces the
 * MaxFoods cap, and ShowExp rewrites the total exp label after each change. Both exits reopen the
 * level-up screen, passing either the edited selection or the untouched incoming list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Choice of the cards to feed to a card (GUI/CardLevelup/SelectSacrificeUI): every other card not in
/// the formation nor locked, as a checkable row with the exp it gives, at most CardLevelupUI.MaxFoods.
/// Confirm goes back to the level-up screen with the chosen list, return with the list it came with.
/// </summary>
public class SelectSacrificeUI : CommonUI
{
    public GameObject PanelScrollList;
    public GameObject ItemPrefab;
    public UILabel ExpLabel;
    public UILabel TipLabel;

    private int m_InstID = -1;
    /// <summary>
    /// The list received from Init, kept unchanged so the return button can hand it back.
    /// </summary>
    private List<int> m_CardList = new List<int>();
    /// <summary>
    /// A separate copy of m_CardList that the checkboxes edit; it starts with the cards already
    /// chosen.
    /// </summary>
    private List<int> m_Selected = new List<int>();

    public void Init(int instID, List<int> cardList)
    {
        Utility.DebugLog("SelectSacrificeUI.Init inst:" + instID);
        m_InstID = instID;
        // A null list is treated as no cards chosen.
        m_CardList = cardList != null ? cardList : new List<int>();
        m_Selected = new List<int>(m_CardList);
        TipLabel.text = string.Empty;
        FillData();
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    private void FillData()
    {
        PropertyManager me = Globals.Instance.PlayerManager.GetMainPlayer().m_property;
        List<CardInfo> cards = new List<CardInfo>();
        foreach (KeyValuePair<int, CardInfo> pair in me.m_CardPro.m_CardList)
        {
            CardData cd = Globals.Instance.CardManager.GetCardData(pair.Value.id);
            // Leaves out the card being levelled, cards whose data is missing, and cards whose
            // m_CardID is 100000 or higher.
            if (pair.Key != m_InstID && cd != null && cd.m_CardID < 100000)
                cards.Add(pair.Value);
        }
        // lowest star and level first: the usual food
        cards.Sort(delegate(CardInfo a, CardInfo b)
        {
            // Ties on star level fall back to level and then to instance id, so the order is the
            // same on every rebuild; of two 1-star cards at levels 5 and 3, the level 3 card comes
            // first.
            int ret = Globals.Instance.CardManager.GetCardData(a.id).m_StarLevel - Globals.Instance.CardManager.GetCardData(b.id).m_StarLevel;
            return ret != 0 ? ret : (a.level != b.level ? a.level - b.level : a.instId - b.instId);
        });
        for (int i = 0; i < cards.Count; i++)
        {
            CardInfo card = cards[i];
            GameObject go = Instantiate(ItemPrefab) as GameObject;
            go.name = "card" + card.instId;
            go.transform.parent = PanelScrollList.transform;
            go.transform.localPosition = new Vector3(0, -i * 110, 0);
            go.transform.localScale = Vector3.one;
            // The state passed to the row is 0 when the card is in m_mainPro, 1 when it is in a
            // build of m_BeachHeadPro, and 2 otherwise; when both hold, the m_mainPro check wins.
            int state = me.m_mainPro.HasCard(card.instId) ? 0 : (me.m_BeachHeadPro.HasCardInBuild(card.instId) ? 1 : 2);
            ItemExplodeCardInfo row = go.GetComponent<ItemExplodeCardInfo>();
            // The checkbox starts ticked for cards already in the selection.
            row.SetData(Globals.Instance.CardManager.GetCardData(card.id), card.level, card.instId, state, m_Selected.Contains(card.instId), card.diamondLevel);
            row.YouCanGetlabel.text = Globals.Instance.LangManager.GetString(511);
            row.PriceLabel.text = "+" + CardLevelupUI.FoodExp(card);
            row.m_OnCardSelect = OnCardSelect;
        }
        ShowExp();
    }

    private void OnCardSelect(int instID, bool bAdd, int itemid, int itemprice)
    {
        // Adding past the cap is undone on the row itself: its checkbox is found by the name set
        // in FillData ("card" + instID) and cleared, a tip is shown, and m_Selected stays as it
        // was.
        if (bAdd && m_Selected.Count >= CardLevelupUI.MaxFoods)
        {
            PanelScrollList.transform.Find("card" + instID).GetComponent<ItemExplodeCardInfo>().checkBox.isChecked = false;
            TipLabel.text = Globals.Instance.LangManager.GetString(514);
            return;
        }
        if (bAdd)
            m_Selected.Add(instID);
        else
            m_Selected.Remove(instID);
        ShowExp();
    }

    private void ShowExp()
    {
        int gain = 0;
        PlayerPropertyCard cardPro = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_CardPro;
        foreach (int inst in m_Selected)
            gain += CardLevelupUI.FoodExp(cardPro.GetCard(inst));
        // For example, two chosen cards worth 30 and 50 exp show text 511 followed by " +80 (2/"
        // and the MaxFoods value.
        ExpLabel.text = Globals.Instance.LangManager.GetString(511) + " +" + gain + " (" + m_Selected.Count + "/" + CardLevelupUI.MaxFoods + ")";
    }

    public void OnConfirmClick()
    {
        Globals.Instance.GUIListener.OnCardLevelupUIShow(m_InstID, m_Selected);
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnCardLevelupUIShow(m_InstID, m_CardList);
    }
}
