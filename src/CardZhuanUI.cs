/*
 * Shows a card, the card it transforms into, and the cards and items the transform needs with how
 * many the player has, then sends the transform request. FillData works out everything from stored
 * data on each call. That includes m_Sacrifices, the card instances to be consumed, and
 * m_bMatEnough, whether every need is met. OnConfirmClick sends only when that flag and the level
 * check pass, and Refresh redraws and shows string 520.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Card transform screen (GUI/CardLevelup/CardZhuanUI): the card (chosen in SelectCardLevelupUI), the
/// card it becomes and what that needs: copies of a card (the lowest one of that id is taken, as
/// PlayerPropertyCard.GetCardNum picks it) or items. Confirm sends the transform; the server's
/// S2C_CARD_TRANSFORM redraws the screen through the OT_CardTransform notice.
/// </summary>
public class CardZhuanUI : CommonUI, IObserver
{
    public UILabel NameLabel;
    public UILabel LevelLabel;
    public UILabel TargetLabel;
    public UILabel NeedLabel;
    public UILabel TipLabel;
    public GameObject IconSlot;
    public GameObject TargetIconSlot;

    private int m_InstID = -1;
    private List<int> m_Sacrifices = new List<int>();
    private bool m_bMatEnough = false;

    public void Init(int instID)
    {
        Utility.DebugLog("CardZhuanUI.Init inst:" + instID);
        m_InstID = instID;
        TipLabel.text = string.Empty;
        Globals.Instance.PlayerManager.GetMainPlayer().Register(this);
        FillData();
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    void OnDestroy()
    {
        if (Globals.Instance != null && Globals.Instance.PlayerManager != null && Globals.Instance.PlayerManager.GetMainPlayer() != null)
        {
            Globals.Instance.PlayerManager.GetMainPlayer().Unregister(this);
        }
    }

    public new ObserverType GetType()
    {
        return ObserverType.OT_CardTransform;
    }

    public void Refresh(IObservable obs, int refreshEvent)
    {
        FillData();
        TipLabel.text = Globals.Instance.LangManager.GetString(520);
    }

    private void FillData()
    {
        PropertyManager me = Globals.Instance.PlayerManager.GetMainPlayer().m_property;
        LangManager lang = Globals.Instance.LangManager;
        CardManager cm = Globals.Instance.CardManager;
        ClearSlot(IconSlot);
        ClearSlot(TargetIconSlot);
        // State is reset first, so any early return below leaves nothing to sacrifice and the
        // materials marked short.
        m_Sacrifices.Clear();
        m_bMatEnough = false;
        LevelLabel.text = TargetLabel.text = NeedLabel.text = string.Empty;

        CardInfo card = me.m_CardPro.GetCard(m_InstID);
        CardData cd = card != null ? cm.GetCardData(card.id) : null;
        if (cd == null)
        {
            NameLabel.text = lang.GetString(510);
            return;
        }
        AddIcon(IconSlot, cd, card.diamondLevel);
        NameLabel.text = cd.m_CardName;
        LevelLabel.text = card.level + "/" + cd.m_MaxLevel;
        CardData target = cm.GetCardData(cd.m_ZhuanTargetID);
        // A card whose target has no data shows string 56 and no needs.
        if (target == null)
        {
            TargetLabel.text = lang.GetString(56);
            return;
        }
        AddIcon(TargetIconSlot, target, card.diamondLevel);
        TargetLabel.text = target.m_CardName;

        // The flag starts true and each need ANDs its own check into it, so one short need makes
        // it false.
        m_bMatEnough = true;
        foreach (KeyValuePair<int, int> need in cd.m_NeedCards)
        {
            CardData needCd = cm.GetCardData(need.Key);
            // GetCardNum names one copy (the lowest); the other copies are taken in order
            int first;
            // have is the count GetCardNum reports for that card id, given the card being
            // transformed. first is the instance it names, or 0 when none.
            int have = me.m_CardPro.GetCardNum(need.Key, m_InstID, out first);
            List<int> copies = new List<int>();
            if (first != 0)
                copies.Add(first);
            // The rest are filled in the card list's enumeration order until the needed number is
            // reached, skipping the transformed card and copies already taken.
            foreach (KeyValuePair<int, CardInfo> pair in me.m_CardPro.m_CardList)
            {
                if (copies.Count < need.Value && pair.Value.id == need.Key && pair.Key != m_InstID && !copies.Contains(pair.Key))
                    copies.Add(pair.Key);
            }
            // The named copy is added before the count check, so the list can exceed the need, as
            // with a need of 0; the extra is cut.
            if (copies.Count > need.Value)
                copies.RemoveRange(need.Value, copies.Count - need.Value);
            m_Sacrifices.AddRange(copies);
            m_bMatEnough &= have >= need.Value;
            // Each need adds its name with have/need to the label, falling back to the id when the
            // card data is missing.
            NeedLabel.text += (needCd != null ? needCd.m_CardName : need.Key.ToString()) + " " + have + "/" + need.Value + " ";
        }
        foreach (KeyValuePair<int, int> need in cd.m_NeedItems)
        {
            ItemData item = Globals.Instance.ItemManager.GetItemData(need.Key);
            int have = me.m_mainPro.GetItemNum(need.Key);
            // Item needs are checked against the player's item count in the same way.
            m_bMatEnough &= have >= need.Value;
            NeedLabel.text += (item != null ? item.m_itemName : need.Key.ToString()) + " " + have + "/" + need.Value + " ";
        }
    }

    private void ClearSlot(GameObject slot)
    {
        // Children are destroyed from the last one down, so each removal takes effect at once and
        // the remaining indexes stay valid.
        for (int c = slot.transform.childCount - 1; c >= 0; c--)
            DestroyImmediate(slot.transform.GetChild(c).gameObject);
    }

    private void AddIcon(GameObject slot, CardData cd, int diamondLevel)
    {
        GameObject go = Globals.Instance.IconManager.GetHeadIcon(cd.m_CardIcon, cd.m_StarLevel, diamondLevel);
        if (go != null)
        {
            go.transform.parent = slot.transform;
            go.transform.localPosition = Vector3.zero;
        }
    }

    public void OnSelectCardClick()
    {
        Globals.Instance.GUIListener.OnSelectCardLevelupUIShow(-1, m_InstID, SelectCardLevelupUI.SelectCardFromType.CardZhuan);
    }

    public void OnConfirmClick()
    {
        CardInfo card = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_CardPro.GetCard(m_InstID);
        CardData cd = card != null ? Globals.Instance.CardManager.GetCardData(card.id) : null;
        LangManager lang = Globals.Instance.LangManager;
        // Checks run in order: a valid card, a transform target (-1 opens the max-transform tip),
        // the card at its max level, then enough materials.
        if (cd == null)
        {
            TipLabel.text = lang.GetString(510);
        }
        else if (cd.m_ZhuanTargetID == -1)
        {
            Globals.Instance.GUIListener.OnTipsUIShow(TipsUI.TipType.CardMaxTransform, null);
        }
        else if (card.level < cd.m_MaxLevel)
        {
            TipLabel.text = lang.GetString(63) + " " + card.level + "/" + cd.m_MaxLevel;
        }
        else if (!m_bMatEnough)
        {
            TipLabel.text = lang.GetString(15);
        }
        else
        {
            DataAnalysisManager dam = Globals.Instance.DataAnalysisManager;
            dam.CollectCardTransfromMain(card.id);
            dam.ClearCardTransfromMaterialList();
            // The analytics get the card, each sacrificed card's id and each needed item id before
            // the request is sent with a copy of the sacrifices.
            foreach (int inst in m_Sacrifices)
                dam.CollectCardTransfromMaterial(Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_CardPro.GetCard(inst).id);
            foreach (KeyValuePair<int, int> need in cd.m_NeedItems)
                dam.CollectCardTransfromItem(need.Key);
            NetSender.Instance.SendCardTransformCmd(m_InstID, new List<int>(m_Sacrifices));
        }
    }

    public void OnReturnBtnClick()
    {
        GUIListener gl = Globals.Instance.GUIListener;
        // When this screen was reached from level-up, the flag is cleared and level-up reopens on
        // the same card with no foods.
        if (gl.isFromLevelup2Transfrom)
        {
            gl.isFromLevelup2Transfrom = false;
            gl.OnCardLevelupUIShow(m_InstID, null);
            return;
        }
        gl.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
