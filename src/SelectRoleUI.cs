/*
 * Keeps the starting cards and a cursor into them. Init rebuilds the list from the card table,
 * resets the cursor to 0 and shows that card. The arrow buttons and SelectCard move the cursor,
 * and each move refreshes the label through ShowCard. OnConfirmClick checks the typed name and the
 * list, then sends the name and the selected card.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Character creation (GUI/Login/SelectRoleUI), opened when the account has no character yet. The
/// player picks a starting card and types a name; confirm sends both to the server. The starting
/// cards: for each card type (m_CardTypeID), the first card with star level 1 to 3 in the table
/// order of CardManager.m_CollectableCards, listed in that order. If the server refuses the name,
/// NetReceiver.CreateCharError calls OnNameTaken.
/// </summary>
public class SelectRoleUI : MonoBehaviour
{
    public enum UIType
    {
        SelectCard,
    }

    public const int LangEnterName = 350;
    public const int LangNameTaken = 351;
    public const int LangNoCard = 352;

    public UIInput m_NameInput;
    public UILabel m_CardLabel;
    public UILabel m_TipLabel;

    private UIType m_UIType = UIType.SelectCard;
    private List<int> m_CardIDs = new List<int>();
    private int m_CardIndex = 0;

    public void Init(UIType type)
    {
        m_UIType = type;
        m_CardIDs = GetStartCards();
        m_CardIndex = 0;
        m_TipLabel.text = string.Empty;
        ShowCard();
    }

    /// <summary>
    /// The types list holds the card types already taken, so later cards of the same type are
    /// skipped. Example: rows A (type 5, star 2), B (type 5, star 1), C (type 7, star 4) give [A],
    /// since C is outside the star range.
    /// </summary>
    public static List<int> GetStartCards()
    {
        List<int> cards = new List<int>();
        List<int> types = new List<int>();
        foreach (CardData data in Globals.Instance.CardManager.m_CollectableCards)
        {
            if (data.m_StarLevel >= 1 && data.m_StarLevel <= 3 && !types.Contains(data.m_CardTypeID))
            {
                types.Add(data.m_CardTypeID);
                cards.Add(data.m_CardID);
            }
        }
        return cards;
    }

    public int GetSelectedCardID()
    {
        // An empty list gives 0 rather than indexing past its end.
        return m_CardIDs.Count > 0 ? m_CardIDs[m_CardIndex] : 0;
    }

    public void SelectCard(int index)
    {
        // An out-of-range index is ignored, which keeps m_CardIndex valid.
        if (index >= 0 && index < m_CardIDs.Count)
        {
            m_CardIndex = index;
            ShowCard();
        }
    }

    public void OnPrevCardClick()
    {
        if (m_CardIDs.Count > 0)
        {
            // Count is added before the modulo because C# % keeps the sign. For example, index 0
            // of 3 gives (0+3-1)%3 = 2, the last card.
            SelectCard((m_CardIndex + m_CardIDs.Count - 1) % m_CardIDs.Count);
        }
    }

    public void OnNextCardClick()
    {
        if (m_CardIDs.Count > 0)
        {
            SelectCard((m_CardIndex + 1) % m_CardIDs.Count);
        }
    }

    public void OnConfirmClick()
    {
        // A name of only spaces trims to empty. The name is checked before the card list, so its
        // tip shows first.
        string name = m_NameInput.text != null ? m_NameInput.text.Trim() : string.Empty;
        if (name.Length == 0)
        {
            ShowTip(LangEnterName);
            return;
        }
        if (m_CardIDs.Count == 0)
        {
            ShowTip(LangNoCard);
            return;
        }
        m_TipLabel.text = string.Empty;
        Utility.DebugLog("SendCreateCharInfo name:" + name + " card:" + GetSelectedCardID());
        NetSender.Instance.SendCreateCharInfo(name, GetSelectedCardID());
    }

    public void OnNameTaken()
    {
        ShowTip(LangNameTaken);
    }

    private void ShowCard()
    {
        int cardID = GetSelectedCardID();
        CardData data = Globals.Instance.CardManager.GetCardData(cardID);
        // A card id not found in the table clears the label.
        m_CardLabel.text = data != null ? data.m_CardName + " (" + data.m_CardTypeDesc + ")" : string.Empty;
        Utility.DebugLog("SelectRoleUI card " + (m_CardIndex + 1) + "/" + m_CardIDs.Count + ": " + cardID + " " + m_CardLabel.text);
    }

    private void ShowTip(int langID)
    {
        m_TipLabel.text = Globals.Instance.LangManager.GetString(langID);
        Utility.DebugLog("SelectRoleUI tip: " + m_TipLabel.text);
    }
}
