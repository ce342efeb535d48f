/*
 * Builds the grid in one pass over CardManager's collectable cards. Each card gets a cell with its
 * head icon, and an owned label when the player has that card, while the count label is kept up to
 * date. Ownership is found by comparing template ids, not instance ids.
 */
using UnityEngine;

/// <summary>
/// Card collection screen (GUI/AllCardHeadUI): a head icon for every collectable card of
/// CardManager (m_CollectableCards), in rows of PerRow; the cards the player owns carry an "Owned"
/// label, and m_CountLabel shows owned/total.
/// </summary>
public class AllCardHeadUI : CommonUI
{
    public const int PerRow = 5;
    public const int LangOwned = 420;

    public GameObject m_Grid;
    public UILabel m_CountLabel;
    /// <summary>
    /// Spacing in local units between cells, both across and down.
    /// </summary>
    public float m_CellSize = 110f;

    public void Init()
    {
        Utility.DebugLog("AllCardHeadUI.Init");
        PlayerPropertyCard cardPro = Globals.Instance.PlayerManager.GetMainPlayer().m_property.m_CardPro;
        var cards = Globals.Instance.CardManager.m_CollectableCards;
        int owned = 0;
        for (int i = 0; i < cards.Count; ++i)
        {
            CardData cd = cards[i];
            GameObject cell = NGUITools.AddChild(m_Grid);
            cell.name = "Card" + cd.m_CardID;
            // Column is i % PerRow and row is i / PerRow. Card 7 with a cell size of 110 goes to
            // column 2, row 1, at (220, −110).
            cell.transform.localPosition = new Vector3((i % PerRow) * m_CellSize, -(i / PerRow) * m_CellSize, 0);
            GameObject head = Globals.Instance.IconManager.GetHeadIcon(cd.m_CardIcon, cd.m_StarLevel);
            if (head != null)
            {
                head.transform.parent = cell.transform;
                head.transform.localPosition = Vector3.zero;
            }
            if (Owns(cardPro, cd.m_CardID))
            {
                UILabel mark = NGUITools.AddWidget<UILabel>(cell);
                mark.name = "Owned";
                mark.text = Globals.Instance.LangManager.GetString(LangOwned);
                ++owned;
            }
        }
        // Example: 12 owned out of 40 collectable cards shows "12/40".
        m_CountLabel.text = owned + "/" + cards.Count;
        // Buttons are unlocked only after all cells exist.
        Globals.Instance.GUIListener.BtnFuncLocked = false;
    }

    /// <summary>
    /// A linear scan over the player's cards, comparing the template id (info.id); a single owned
    /// copy is enough.
    /// </summary>
    private static bool Owns(PlayerPropertyCard cardPro, int cardId)
    {
        foreach (CardInfo info in cardPro.m_CardList.Values)
        {
            if (info.id == cardId)
            {
                return true;
            }
        }
        return false;
    }

    public void OnReturnBtnClick()
    {
        Globals.Instance.GUIListener.OnMainPageShow(UIMainPage.MainPageType.MPT_MainPage, false);
    }
}
