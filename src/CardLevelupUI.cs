/*
 * Shows a card, the cards chosen to feed it, and what feeding them gives and costs, then sends the
 * feeding request. FoodExp and GainExp add up the exp of the foods, and NewLevel turns that gain
 * into the level reached. FillData redraws the card, the food icons and the labels from the stored
 * cards. NotifyLevelExpChange takes the server's answer for the card, clears the foods and
 * redraws.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Card level-up screen (GUI/CardLevelup/CardLevelupUI): the card to raise (chosen in
/// SelectCardLevelupUI), the cards fed to it (chosen in SelectSacrificeUI), the exp they give, the
/// silver it costs and the level it reaches; confirm sends the feeding to the server.
/// </summary>
public class CardLevelupUI : CommonUI
{
    public const int MaxFoods = 6;
    public const int ExpPerStar = 100;      // a food gives 100 exp a star plus the exp it holds
    /// <summary>
    /// The silver cost is the gained exp times this value, so 550 exp costs 550 silver.
    /// </summary>
    public const int SilverPerExp = 1;

    public UILabel NameLabel;
    public UILabel LevelLabel;
    public UILabel ExpLabel;
    public UILabel GainLabel;
    public UILabel SilverLabel;
    public UILabel TipLabel;
    public GameObject IconSlot;
    public GameObject[] FoodSlots;

    private int m_InstID = -1;
    private List<int> m_CardList = new List<int>();

    public void Init(int instID, List<int> cardList)
    {
        Utility.DebugLog("CardLevelupUI.Init inst:" + instID);
        m_InstID = instID;
        // The passed list is kept, not copied, so the removals FillData makes also change the
        // caller's list; null becomes an empty list.
        m_CardList = cardList != null ? cardList : new List<int>();
        TipLabel.text = string.Empty;
        FillData();
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    public static int FoodExp(CardInfo food)
    {
        CardData cd = Globals.Instance.CardManager.GetCardData(food.id);
        CardExpData ed = Globals.Instance.CardExpManager.GetCardExpData(food.level);
        // Example: a 3-star food, at a level whose total exp is 200 and holding 50 exp, gives 300
        // + 200 + 50 = 550. Missing card or level data adds 0 for that part.
        return (cd != null ? cd.m_StarLevel * ExpPerStar : 0) + (ed != null ? ed.m_TotalExp : 0) + food.exp;
    }

    private PlayerPropertyCard CardPro()
    {
        return Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_CardPro;
    }

    public int GainExp()
    {
        int gain = 0;
        foreach (int inst in m_CardList)
        {
            CardInfo food = CardPro().GetCard(inst);
            // Foods that no longer exist are skipped rather than counted.
            if (food != null)
                gain += FoodExp(food);
        }
        return gain;
    }

    // The level the card reaches with the gain, at most its max level.
    public int NewLevel(CardInfo card, CardData cd, int gain)
    {
        CardExpManager em = Globals.Instance.CardExpManager;
        // When the gain reaches the exp still needed to the max level, the card is capped there
        // and GetLevelByExp is not asked.
        if (card.level >= cd.m_MaxLevel || gain >= em.GetExpBalance(card.level, card.exp, cd.m_MaxLevel, 0))
            return cd.m_MaxLevel;
        return em.GetLevelByExp(card.level, card.exp, gain);
    }

    private void FillData()
    {
        // Foods that no longer exist, and the raised card itself if it is in the list, are dropped
        // before anything is drawn or counted.
        m_CardList.RemoveAll(inst => CardPro().GetCard(inst) == null || inst == m_InstID);
        for (int i = 0; i < FoodSlots.Length; i++)
        {
            for (int c = FoodSlots[i].transform.childCount - 1; c >= 0; c--)
                DestroyImmediate(FoodSlots[i].transform.GetChild(c).gameObject);
            // Only as many foods as there are slots get an icon; the rest still count in the gain.
            CardInfo food = i < m_CardList.Count ? CardPro().GetCard(m_CardList[i]) : null;
            CardData fd = food != null ? Globals.Instance.CardManager.GetCardData(food.id) : null;
            if (fd != null)
                AddIcon(FoodSlots[i], fd, food.diamondLevel);
        }
        for (int c = IconSlot.transform.childCount - 1; c >= 0; c--)
            DestroyImmediate(IconSlot.transform.GetChild(c).gameObject);

        CardInfo card = CardPro().GetCard(m_InstID);
        CardData cd = card != null ? Globals.Instance.CardManager.GetCardData(card.id) : null;
        LangManager lang = Globals.Instance.LangManager;
        // Without a valid card, string 510 is shown and the other labels are blanked.
        if (cd == null)
        {
            NameLabel.text = lang.GetString(510);
            LevelLabel.text = ExpLabel.text = GainLabel.text = SilverLabel.text = string.Empty;
            return;
        }
        AddIcon(IconSlot, cd, card.diamondLevel);
        NameLabel.text = cd.m_CardName;
        int gain = GainExp();
        int newLevel = NewLevel(card, cd, gain);
        CardExpData ed = Globals.Instance.CardExpManager.GetCardExpData(card.level);
        // The arrow and new level appear only when the gain raises the level, as in 12/50 -> 15.
        LevelLabel.text = card.level + "/" + cd.m_MaxLevel + (newLevel > card.level ? " -> " + newLevel : string.Empty);
        ExpLabel.text = card.exp + "/" + (ed != null ? ed.m_LevelupExp : 0);
        GainLabel.text = lang.GetString(511) + " +" + gain + " (" + m_CardList.Count + "/" + MaxFoods + ")";
        SilverLabel.text = lang.GetString(23) + " " + gain * SilverPerExp;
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

    // The server's new level and exp for the card; the stored card changes right after.
    public void NotifyLevelExpChange(int cardInstId, int level, int exp)
    {
        Utility.DebugLog("CardLevelupUI.NotifyLevelExpChange inst:" + cardInstId + " level:" + level + " exp:" + exp);
        // Answers for another card are ignored.
        if (cardInstId != m_InstID)
            return;
        Globals.Instance.DataAnalysisManager.CollectData_CardLevelup();
        // The foods were used up, so the list is emptied before the redraw.
        m_CardList.Clear();
        CardInfo card = CardPro().GetCard(m_InstID);
        if (card != null)
        {
            // Level and exp are written into the stored card so the redraw shows them at once.
            card.level = level;
            card.exp = exp;
        }
        FillData();
        TipLabel.text = Globals.Instance.LangManager.GetString(512);
    }

    public void OnSelectCardClick()
    {
        Globals.Instance.GUIListener.OnSelectCardLevelupUIShow(-1, m_InstID, SelectCardLevelupUI.SelectCardFromType.CardLevelup);
    }

    public void OnAddFoodClick()
    {
        // Without a card to raise, this button opens the card picker instead.
        if (CardPro().GetCard(m_InstID) == null)
        {
            OnSelectCardClick();
            return;
        }
        Globals.Instance.GUIListener.OnSelectSacrificeUIShow(m_InstID, new List<int>(m_CardList));
    }

    public void OnConfirmClick()
    {
        CardInfo card = CardPro().GetCard(m_InstID);
        CardData cd = card != null ? Globals.Instance.CardManager.GetCardData(card.id) : null;
        LangManager lang = Globals.Instance.LangManager;
        if (cd == null)
        {
            TipLabel.text = lang.GetString(510);
            return;
        }
        // Checks run in order: a valid card, a level below the max, at least one food, then enough
        // silver for the cost.
        if (card.level >= cd.m_MaxLevel)
        {
            TipLabel.text = lang.GetString(55);
            return;
        }
        if (m_CardList.Count == 0)
        {
            TipLabel.text = lang.GetString(513);
            return;
        }
        PlayerPropertyMain mainPro = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_mainPro;
        int gain = GainExp();
        if (!mainPro.CheckSilver(gain * SilverPerExp))
            return;
        DataAnalysisManager dam = Globals.Instance.DataAnalysisManager;
        dam.CollectCardLevelupMain(card.id);
        dam.ClearCardLevelupMaterialList();
        // The analytics get the raised card, each food's card id, and the cost with the number of
        // levels gained.
        foreach (int inst in m_CardList)
            dam.CollectCardLevelupMaterial(CardPro().GetCard(inst).id);
        dam.CollectCardLevelupPrice_UpLevel(gain * SilverPerExp, NewLevel(card, cd, gain) - card.level);
        NetSender.Instance.SendCardStrengthCmd(m_InstID, new List<int>(m_CardList));
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
