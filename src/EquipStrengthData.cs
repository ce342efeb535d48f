/// <summary>
/// Holds one level's per-colour upgrade cost, filled by SetData from the equipsExpConfig row's
/// WhiteEquipExp to PurpleEquipExp columns.
/// </summary>
public class EquipStrengthData
{
    public int m_WhiteEquipSilver;//白装等级增加一级，消耗的银两
    public int m_GreenEquipSilver;//绿装等级提升一级，消耗的银两
    public int m_BlueEquipSilver;//蓝装等级提升一级，消耗的银两
    public int m_PurpleEquipSilver;//紫装等级提升一级，消耗的银两
    public int m_EquipLvl;

    public EquipStrengthData()
    {
    }
    public void SetData(m.equipsExpConfig info)
    {
        m_WhiteEquipSilver = info.WhiteEquipExp;
        m_GreenEquipSilver = info.GreenEquipExp;
        m_BlueEquipSilver = info.BlueEquipExp;
        m_PurpleEquipSilver = info.PurpleEquipExp;
        m_EquipLvl = info.equiplevel;
    }
}
