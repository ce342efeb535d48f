/*
 * Lists the player's cards twenty to a page and acts on a chosen row according to the bag type. It
 * can open the card's detail screen, put the card into the formation as leader or member through a
 * sandbox change request, or collect cards with their item or silver gains for an explode request.
 * FillData rebuilds the sorted list and the page's rows, and the row callbacks OnSelectCard and
 * OnExplodeSelect update m_Selected and m_Gains. Refresh runs while the bag is registered with the
 * main player; it either leaves the bag after a formation change or redraws it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Card bag screen (GUI/CardBagUI), opened for a purpose: the hero list (a row opens the card's
/// details), choosing the main card or a member of the formation from a main-page slot, or choosing
/// cards to explode into items. Rows are 20 a page; the bag redraws on OT_CardBagUI notices.
/// </summary>
public class CardBagUI : CommonUI, IObserver
{
    public enum BagType
    {
        BT_Jiangxin,
        BT_SelectMainCard,
        BT_SelectMember,
        BT_ExplodeCard,
    }

    public const int PageSize = 20;
    public const int SandboxSlots = 6;

    public GameObject PanelScrollList;
    public GameObject ItemJiangxinCardPrefab;
    public GameObject ItemExplodeCardPrefab;
    public GameObject ExplodeWnd;
    public UILabel TitleLabel;
    public UILabel PageLabel;
    public UILabel TotalCardNumLabel;
    public UILabel ExplodeGetLabel;
    public UILabel TipLabel;

    private BagType m_BagType = BagType.BT_Jiangxin;
    private int m_Page = 0;
    private int m_TotalPage = 1;
    /// <summary>
    /// Set when this bag sends a formation change, so the next Refresh treats that notice as the
    /// answer rather than as a plain redraw.
    /// </summary>
    private bool m_bWaitSandbox = false;
    private bool m_bNewGuide = false;
    private List<CardInfo> m_Cards = new List<CardInfo>();
    private List<int> m_Selected = new List<int>();
    // explode gains: item id -> count (0 = silver)
    private Dictionary<int, int> m_Gains = new Dictionary<int, int>();

    public void Init(BagType type, int page, bool bNewGuide)
    {
        Utility.DebugLog("CardBagUI.Init type:" + type + " page:" + page + " newGuide:" + bNewGuide);
        m_BagType = type;
        m_Page = page;
        m_bNewGuide = bNewGuide;
        TipLabel.text = string.Empty;
        // Selection, gains and the analytics sell list start empty each time the bag opens, so
        // nothing carries over from a previous visit.
        m_Selected.Clear();
        m_Gains.Clear();
        Globals.Instance.DataAnalysisManager.ClearSellCardList();
        // Registering makes Refresh run on the main player's notices; OnDestroy undoes it.
        Globals.Instance.PlayerManager.GetMainPlayer().Register(this);
        ExplodeWnd.SetActiveRecursively(type == BagType.BT_ExplodeCard);
        TitleLabel.text = Globals.Instance.LangManager.GetString(500 + (int)type);
        FillData();
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    void OnDestroy()
    {
        // Each link is checked because at teardown the globals or the player may already be gone.
        if (Globals.Instance != null && Globals.Instance.PlayerManager != null && Globals.Instance.PlayerManager.GetMainPlayer() != null)
        {
            Globals.Instance.PlayerManager.GetMainPlayer().Unregister(this);
        }
    }

    public new ObserverType GetType()
    {
        return ObserverType.OT_CardBagUI;
    }

    // A formation change this bag asked for brings the main page back (in the tutorial, its next
    // step); other notices redraw the list.
    public void Refresh(IObservable obs, int refreshEvent)
    {
        if (m_bWaitSandbox)
        {
            m_bWaitSandbox = false;
            if (m_bNewGuide && Globals.Instance.GUIListener.newGuideUI != null)
            {
                Globals.Instance.GUIListener.newGuideUI.OnStep();
                return;
            }
            Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
            return;
        }
        // Cards that no longer exist, for example after an explode, leave the selection before the
        // list is rebuilt.
        m_Selected.RemoveAll(inst => Me().m_CardPro.GetCard(inst) == null);
        FillData();
    }

    private PropertyManager Me()
    {
        return Globals.Instance.PlayerManager.GetMainPlayer().m_property;
    }

    // 0: in the formation, 1: locked in a beach-head building, 2: free
    private int CardState(CardInfo card)
    {
        // The formation is checked first, so a card that is both in the formation and in a
        // building reports 0.
        if (Me().m_mainPro.HasCard(card.instId))
            return 0;
        if (Me().m_BeachHeadPro.HasCardInBuild(card.instId))
            return 1;
        return 2;
    }

    // Formation cards first (leader first), then by star, level and id, highest first.
    private int Compare(CardInfo a, CardInfo b)
    {
        SandboxInfo sb = Me().m_mainPro.m_SandboxInfo;
        // The leader's card is the one in the leader's slot. When that slot is empty the value is
        // -1, so no card matches.
        long leader = sb.slots.ContainsKey(sb.leader) ? sb.slots[sb.leader] : -1;
        // Each step returns a negative value to put a first, and a tie falls through to the next
        // key. The last key puts the lower instance id first.
        int ret = (b.instId == leader ? 1 : 0) - (a.instId == leader ? 1 : 0);
        if (ret == 0)
            ret = (CardState(a) == 0 ? 0 : 1) - (CardState(b) == 0 ? 0 : 1);
        CardData ca = Globals.Instance.CardManager.GetCardData(a.id);
        CardData cb = Globals.Instance.CardManager.GetCardData(b.id);
        if (ret == 0 && ca != null && cb != null)
            ret = cb.m_StarLevel - ca.m_StarLevel;
        if (ret == 0)
            ret = b.level - a.level;
        if (ret == 0)
            ret = a.instId - b.instId;
        return ret;
    }

    private void FillData()
    {
        m_Cards.Clear();
        foreach (KeyValuePair<int, CardInfo> pair in Me().m_CardPro.m_CardList)
        {
            CardData cd = Globals.Instance.CardManager.GetCardData(pair.Value.id);
            // special cards (id 100000 and up) cannot be exploded
            if (cd == null || (m_BagType == BagType.BT_ExplodeCard && cd.m_CardID >= 100000))
                continue;
            m_Cards.Add(pair.Value);
        }
        m_Cards.Sort(Compare);

        // Pages round up: 41 cards give (41 + 19) / 20 = 3 pages, and an empty bag still has one
        // page, so the label reads 1/1.
        m_TotalPage = m_Cards.Count == 0 ? 1 : (m_Cards.Count + PageSize - 1) / PageSize;
        // The page is pulled back to the last one when the list shrinks, for example after cards
        // are exploded.
        if (m_Page > m_TotalPage - 1)
            m_Page = m_TotalPage - 1;
        PageLabel.text = (m_Page + 1) + "/" + m_TotalPage;
        // the bag holds the VIP slots plus the base slots of the player's level, as the card picker shows
        PlayerPropertyMain mainPro = Me().m_mainPro;
        // Level data is looked up by level minus one. If it or the VIP data is missing, the label
        // shows the card count alone.
        LevelData levelData = Globals.Instance.LevelManager.GetLevelData(mainPro.m_level - 1);
        VipData vipData = Globals.Instance.OtherDataManager.GetVipData(mainPro.m_VipInfo.level);
        TotalCardNumLabel.text = Me().m_CardPro.m_CardList.Count + (vipData != null && levelData != null ? "/" + (vipData.m_MaxSlot + levelData.baseSlots) : string.Empty);
        transform.Find("leftArrowBtn").gameObject.SetActiveRecursively(m_Page > 0);
        transform.Find("rightArrowBtn").gameObject.SetActiveRecursively(m_Page + 1 < m_TotalPage);

        // Rows are destroyed from the last child down with DestroyImmediate, so each removal takes
        // effect at once and the remaining indexes stay valid.
        for (int i = PanelScrollList.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(PanelScrollList.transform.GetChild(i).gameObject);
        }
        // i walks the sorted list from the page's first card, and j is the row on the page; each
        // row sits 110 units below the one before.
        for (int i = m_Page * PageSize, j = 0; i < m_Cards.Count && j < PageSize; i++, j++)
        {
            AddRow(m_Cards[i], j);
        }
        ShowGains();
    }

    private void AddRow(CardInfo card, int index)
    {
        CardData cd = Globals.Instance.CardManager.GetCardData(card.id);
        bool bExplode = m_BagType == BagType.BT_ExplodeCard;
        GameObject go = Instantiate(bExplode ? ItemExplodeCardPrefab : ItemJiangxinCardPrefab) as GameObject;
        go.name = "card" + card.instId;
        go.transform.parent = PanelScrollList.transform;
        go.transform.localPosition = new Vector3(0, -index * 110, 0);
        go.transform.localScale = Vector3.one;
        if (bExplode)
        {
            ItemExplodeCardInfo row = go.GetComponent<ItemExplodeCardInfo>();
            // Explode rows get the card's state and whether it is already selected, so a redraw
            // keeps their checked look.
            row.SetData(cd, card.level, card.instId, CardState(card), m_Selected.Contains(card.instId), card.diamondLevel);
            row.m_OnCardSelect = OnExplodeSelect;
            return;
        }
        go.GetComponent<ItemJiangxinCard>().InitData(cd, card.level, card.instId, card.diamondLevel);
        SelectCardSlotInfo info = go.AddComponent<SelectCardSlotInfo>();
        info.id = card.instId;
        info.m_CardID = card.id;
        info.m_OnSelectCard = OnSelectCard;
        // NGUI delivers clicks only to objects with a collider, so one is added when the prefab
        // has none.
        if (go.GetComponent<BoxCollider>() == null)
            go.AddComponent<BoxCollider>();
    }

    private void OnSelectCard(int instID, int cardID, int finalID, int slot)
    {
        if (m_BagType == BagType.BT_Jiangxin)
        {
            CardInfo card = Me().m_CardPro.GetCard(instID);
            GUIListener gl = Globals.Instance.GUIListener;
            gl.OnSingleCardUIShow(true, SingleCardUI.ShowCardType.SCT_Equip);
            gl.singleCardUI.Init(card.id, card.level, card.diamondLevel);
            gl.singleCardUI.InitEquipInfo(instID);
            gl.singleCardUI.SetPanelDetailPage(0);
            return;
        }

        SandboxInfo sb = Me().m_mainPro.m_SandboxInfo;
        // The change is made on a copy of the slot map, and that copy is sent to the server; the
        // stored sandbox info is not edited here.
        Dictionary<int, long> slots = new Dictionary<int, long>(sb.slots);
        int cardSlot = -1;
        // cardSlot ends as the slot holding this card, or -1 when the card is not in the
        // formation.
        foreach (KeyValuePair<int, long> pair in slots)
        {
            if (pair.Value == instID)
                cardSlot = pair.Key;
        }
        if (m_BagType == BagType.BT_SelectMainCard)
        {
            // Choosing the current leader changes nothing and just leaves the bag.
            if (cardSlot == sb.leader)
            {
                OnReturnBtnClick();
                return;
            }
            // a member chosen as leader changes place with the old leader
            if (cardSlot != -1)
            {
                // Example: leader slot 0 holds A and slot 3 holds B, so choosing B puts A in slot
                // 3 and B in slot 0. With no leader card, B's old slot is emptied. A card from
                // outside the formation simply takes the leader slot.
                if (slots.ContainsKey(sb.leader))
                    slots[cardSlot] = slots[sb.leader];
                else
                    slots.Remove(cardSlot);
            }
            slots[sb.leader] = instID;
        }
        else
        {
            // The leader cannot be removed or added as a member here; choosing it just leaves the
            // bag.
            if (cardSlot == sb.leader)
            {
                OnReturnBtnClick();
                return;
            }
            if (cardSlot != -1)
            {
                // a member chosen again leaves the formation
                slots.Remove(cardSlot);
            }
            else
            {
                int free = -1;
                // The first free slot from 0 to 5 is taken, skipping the leader and friend slots.
                // When none is free, tip 505 is shown and nothing is sent.
                for (int i = 0; i < SandboxSlots && free == -1; i++)
                {
                    if (i != sb.leader && i != sb.friend && !slots.ContainsKey(i))
                        free = i;
                }
                if (free == -1)
                {
                    TipLabel.text = Globals.Instance.LangManager.GetString(505);
                    return;
                }
                slots[free] = instID;
            }
        }
        // The flag is set before sending so that the Refresh following the change returns to the
        // main page.
        m_bWaitSandbox = true;
        NetSender.Instance.SendSandboxChangeCmd(slots, sb.leader, sb.friend, false);
    }

    private void OnExplodeSelect(int instID, bool bAdd, int itemid, int itemprice)
    {
        CardInfo card = Me().m_CardPro.GetCard(instID);
        CardData cd = card != null ? Globals.Instance.CardManager.GetCardData(card.id) : null;
        if (cd == null)
            return;
        // a card with no item to give back is worth its price in silver (item id 0)
        int num = itemid != 0 ? itemprice : cd.m_BasePrice + card.level * cd.m_PriceFactor;
        // Example for the silver case: base price 100, level 10 and factor 5 give 150 silver. A
        // repeated add returns before the gains change, so a card's value is never counted twice.
        if (bAdd && !m_Selected.Contains(instID))
            m_Selected.Add(instID);
        else if (!bAdd)
            m_Selected.Remove(instID);
        else
            return;
        Globals.Instance.DataAnalysisManager.CollectSellCardID(card.id, bAdd);
        TipLabel.text = string.Empty;
        int old = m_Gains.ContainsKey(itemid) ? m_Gains[itemid] : 0;
        m_Gains[itemid] = old + (bAdd ? num : -num);
        // A total that falls back to zero is dropped, so the label never shows x0.
        if (m_Gains[itemid] == 0)
            m_Gains.Remove(itemid);
        ShowGains();
    }

    private void ShowGains()
    {
        if (m_BagType != BagType.BT_ExplodeCard)
            return;
        // The label shows string 504 with the number chosen, then each gain by item name, using
        // string 23 for item id 0.
        string s = Globals.Instance.LangManager.GetString(504) + " " + m_Selected.Count;
        foreach (KeyValuePair<int, int> pair in m_Gains)
        {
            ItemData item = pair.Key != 0 ? Globals.Instance.ItemManager.GetItemData(pair.Key) : null;
            s += "  " + (item != null ? item.m_itemName : Globals.Instance.LangManager.GetString(23)) + " x" + pair.Value;
        }
        ExplodeGetLabel.text = s;
    }

    public void OnExplodeConfirmClick()
    {
        if (m_Selected.Count == 0)
        {
            TipLabel.text = Globals.Instance.LangManager.GetString(506);
            return;
        }
        // The server gets a copy of the selection. Selection and gains are cleared at once, while
        // the rows keep their look until the next FillData.
        NetSender.Instance.SendExplodeCardCmd(new List<int>(m_Selected));
        Globals.Instance.DataAnalysisManager.CollectData(DataAnalysisManager.DataAnalysisType.SellCard);
        m_Selected.Clear();
        m_Gains.Clear();
    }

    public void OnLeftArrowBtnClick()
    {
        if (m_Page > 0)
        {
            m_Page--;
            FillData();
        }
    }

    public void OnRightArrowBtnClick()
    {
        if (m_Page + 1 < m_TotalPage)
        {
            m_Page++;
            FillData();
        }
    }

    public void OnReturnBtnClick()
    {
        if (m_BagType == BagType.BT_ExplodeCard)
        {
            Globals.Instance.GUIListener.OnItemUIShow();
            return;
        }
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
