/// <summary>
/// Whom a skill particle covers: one target or the whole enemy side.
/// </summary>
public enum MassSkillType
{
    MST_Single = 0,
    MST_Mass = 1,
}
