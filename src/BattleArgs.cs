/// <summary>
/// What one hit does to its target; the skill runner applies it when the hit lands.
/// </summary>
public class BattleArgs
{
    //<<<<<<<<血量变化，伤害为负
    public int changeHp;

    public int type;

    //<<<<<<<<目标位置 0-11
    public int slot;

    //<<<<<<<<目标当前血量
    public int hp;

    public myth.RewardItemProto reward;

    public bool bCure;

    public int hitPoint;
}
