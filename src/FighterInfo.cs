/// <summary>
/// One fighter of a battle: slot id 0-5 own side, 6-11 enemy side.
/// </summary>
public class FighterInfo
{
    public int id;

    public int cardID;

    public bool isBoss;

    public int maxhp;

    public void SetData(myth.FighterProto info)
    {
        id = info.id;
        cardID = info.cardId;
        isBoss = info.isBoss;
        maxhp = info.maxHp;
    }
}
