using System.Collections.Generic;

/// <summary>
/// One card the player owns, as the server last sent it; kept in PlayerPropertyCard.m_CardList by instId.
/// </summary>
public class CardInfo
{
    public int instId;

    public int id;

    public int level;

    public int exp;

    public int diamondLevel;

    //<<<<<<<<穿在身上的装备
    public List<int> equipsInstId = new List<int>();

    public void SetInfo(myth.CardProto info)
    {
        instId = info.instId;
        id = info.id;
        level = info.level;
        exp = info.experience;
        diamondLevel = info.diamondLevel;
        equipsInstId.Clear();
        equipsInstId.AddRange(info.equipsInstId);
    }
}
