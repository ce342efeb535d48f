/// <summary>
/// One beach-head conquer target as a row of BeachHeadConquersUI shows it.
/// </summary>
public class BeachHeadTargetInfo
{
    public int id;

    public string name;

    public int level;

    //<<<<<<<<天梯等级(从1开始)
    public int rank;

    public int leaderCardID;

    public int leaderCardLevel;

    public bool hasKing;
}
