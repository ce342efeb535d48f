/*
 * Loads seven client configuration tables from protobuf data in the "ClientProto" bundle, wraps
 * each row in a small holder object, and answers game lookups against them. The OtherDataManager
 * constructor runs one Init method per table. Each Init loads a TextAsset, decodes it with
 * ProtoData<T>, and copies the rows in order into a public array, so a row's array index is its
 * position in the file. The getters read these arrays: some index directly by level, while others
 * scan for the first row that meets a threshold.
 */
using System;
using System.Globalization;
using m;
using UnityEngine;

/// <summary>
/// One row of the level-to-gold table; GetGoldsByLevel finds a row by its array position and never
/// reads m_level.
/// </summary>
public class LvGolds
{
    public int m_level;
    public int m_golds;

    public void setData(lvGolds info)
    {
        m_level = info.level;
        m_golds = info.Golds;
    }
}

public class ArmsData
{
    public int m_armID;
    /// <summary>
    /// Always holds 20 entries, one per armType0..armType19 column; GetRestraintState uses only the
    /// sign of an entry.
    /// </summary>
    public float[] m_armType = new float[20];

    public void SetData(armsConfig info)
    {
        m_armID = info.id;
        // Stripping "%" lets a value such as "-25%" parse as -25, and the invariant culture keeps
        // '.' as the decimal separator on any device locale; text that is still not a number
        // throws and aborts the manager's construction.
        m_armType[0] = float.Parse(info.armType0.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[1] = float.Parse(info.armType1.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[2] = float.Parse(info.armType2.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[3] = float.Parse(info.armType3.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[4] = float.Parse(info.armType4.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[5] = float.Parse(info.armType5.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[6] = float.Parse(info.armType6.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[7] = float.Parse(info.armType7.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[8] = float.Parse(info.armType8.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[9] = float.Parse(info.armType9.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[10] = float.Parse(info.armType10.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[11] = float.Parse(info.armType11.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[12] = float.Parse(info.armType12.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[13] = float.Parse(info.armType13.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[14] = float.Parse(info.armType14.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[15] = float.Parse(info.armType15.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[16] = float.Parse(info.armType16.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[17] = float.Parse(info.armType17.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[18] = float.Parse(info.armType18.Replace("%", string.Empty), CultureInfo.InvariantCulture);
        m_armType[19] = float.Parse(info.armType19.Replace("%", string.Empty), CultureInfo.InvariantCulture);
    }
}

public class VipData
{
    public int m_VipLevel;
    public int m_Gold;
    public string m_VipDesc;
    public int m_MaxSlot;

    public void SetData(vipConfig info)
    {
        m_VipLevel = info.vipLvl;
        m_Gold = info.gold;
        m_VipDesc = info.vipDesc;
        m_MaxSlot = info.maxSlot;
    }
}

/// <summary>
/// Shared row type for three cost tables; each SetData overload maps that table's own field names,
/// vipLevel or vipLvl, onto m_VipLevel.
/// </summary>
public class AddValueData
{
    public int m_BuyTimes;
    public int m_VipLevel;
    public int m_BuyPrice;

    public void SetData(tpcostsConfig info)
    {
        m_BuyTimes = info.buyTimes;
        m_VipLevel = info.vipLevel;
        m_BuyPrice = info.buyPrice;
    }

    public void SetData(bagcostsConfig info)
    {
        m_BuyTimes = info.buyTimes;
        m_VipLevel = info.vipLvl;
        m_BuyPrice = info.buyPrice;
    }

    public void SetData(pvpcostsConfig info)
    {
        m_BuyTimes = info.buyTimes;
        m_VipLevel = info.vipLevel;
        m_BuyPrice = info.buyPrice;
    }
}

public class OthersData
{
    public int m_Id;
    public string m_Name;
    public float m_Value;

    public void SetData(othersConfig info)
    {
        m_Id = info.id;
        m_Name = info.name;
        m_Value = info.Value;
    }
}

public class OtherDataManager
{
    public ArmsData[] m_ArmsData;

    public VipData[] m_VipsData;

    public AddValueData[] m_EnergyCostDatas;

    public AddValueData[] m_BagCostDatas;

    public AddValueData[] m_PvpCostDatas;

    public OthersData[] m_OtherDatas;

    public LvGolds[] m_LvGolds;

    /// <summary>
    /// The Init calls read separate tables and share no state, so their order does not matter; an
    /// exception in any one of them stops construction.
    /// </summary>
    public OtherDataManager()
    {

        InitArmsConfig();
        InitVipConfig();
        InitEnergyCostConfig();
        InitBagCostConfig();
        InitPvpCostConfig();
        InitOtherDataConfig();
        InitLvGolds();
    }

    private void InitLvGolds()
    {

        // Every Init follows the same pattern: load the asset, decode its bytes, then build one
        // holder per row in file order.
        TextAsset rs = (TextAsset) Globals.Instance.BundleManager.LoadResource("ClientProto", "lvGolds.protodata");
        ProtoData<lvGolds> lvGoldDatas = new ProtoData<lvGolds>(rs.bytes);
        m_LvGolds = new LvGolds[lvGoldDatas.Count];
        for (int i = 0; i < lvGoldDatas.Count; i++)
        {
            lvGolds info = lvGoldDatas[i];
            LvGolds data = new LvGolds();
            data.setData(info);
            m_LvGolds[i] = data;
        }
    }

    private void InitArmsConfig()
    {
        TextAsset rs = (TextAsset)Globals.Instance.BundleManager.LoadResource("ClientProto", "armsConfig.protodata");
        ProtoData<armsConfig> armsDatas = new ProtoData<armsConfig>(rs.bytes);
        m_ArmsData = new ArmsData[armsDatas.Count];
        for (int i = 0; i < armsDatas.Count; i++)
        {
            armsConfig info = armsDatas[i];
            ArmsData data = new ArmsData();
            data.SetData(info);
            m_ArmsData[i] = data;
        }
    }

    private void InitVipConfig()
    {
        TextAsset rs = (TextAsset)Globals.Instance.BundleManager.LoadResource("ClientProto", "vipConfig.protodata");
        ProtoData<vipConfig> vipsData = new ProtoData<vipConfig>(rs.bytes);
        m_VipsData = new VipData[vipsData.Count];
        for (int i = 0; i < vipsData.Count; i++)
        {
            vipConfig info = vipsData[i];
            VipData data = new VipData();
            data.SetData(info);
            m_VipsData[i] = data;
        }
    }

    private void InitEnergyCostConfig()
    {
        TextAsset rs = (TextAsset)Globals.Instance.BundleManager.LoadResource("ClientProto", "tpcostsConfig.protodata");
        ProtoData<tpcostsConfig> energyCostDatas = new ProtoData<tpcostsConfig>(rs.bytes);
        m_EnergyCostDatas = new AddValueData[energyCostDatas.Count];
        for (int i = 0; i < energyCostDatas.Count; i++)
        {
            tpcostsConfig info = energyCostDatas[i];
            AddValueData data = new AddValueData();
            data.SetData(info);
            m_EnergyCostDatas[i] = data;
        }
    }

    private void InitBagCostConfig()
    {
        TextAsset rs = (TextAsset)Globals.Instance.BundleManager.LoadResource("ClientProto", "bagcostsConfig.protodata");
        ProtoData<bagcostsConfig> bagCostDatas = new ProtoData<bagcostsConfig>(rs.bytes);
        m_BagCostDatas = new AddValueData[bagCostDatas.Count];
        for (int i = 0; i < bagCostDatas.Count; i++)
        {
            bagcostsConfig info = bagCostDatas[i];
            AddValueData data = new AddValueData();
            data.SetData(info);
            m_BagCostDatas[i] = data;
        }
    }

    private void InitPvpCostConfig()
    {
        TextAsset rs = (TextAsset)Globals.Instance.BundleManager.LoadResource("ClientProto", "pvpcostsConfig.protodata");
        ProtoData<pvpcostsConfig> pvpCostDatas = new ProtoData<pvpcostsConfig>(rs.bytes);
        m_PvpCostDatas = new AddValueData[pvpCostDatas.Count];
        for (int i = 0; i < pvpCostDatas.Count; i++)
        {
            pvpcostsConfig info = pvpCostDatas[i];
            AddValueData data = new AddValueData();
            data.SetData(info);
            m_PvpCostDatas[i] = data;
        }
    }

    private void InitOtherDataConfig()
    {
        TextAsset rs = (TextAsset)Globals.Instance.BundleManager.LoadResource("ClientProto", "othersConfig.protodata");
        ProtoData<othersConfig> otherDatas = new ProtoData<othersConfig>(rs.bytes);
        m_OtherDatas = new OthersData[otherDatas.Count];
        for (int i = 0; i < otherDatas.Count; i++)
        {
            othersConfig info = otherDatas[i];
            OthersData data = new OthersData();
            data.SetData(info);
            m_OtherDatas[i] = data;
        }
    }

    public int GetGoldsByLevel(int level)
    {
        // Clamps level to 1..110 and uses level-1 as the index, so the table needs at least 110
        // rows in level order; for example, level 0 reads index 0 and level 150 reads index 109.
        level = level < 1 ? 1 : level;
        level = level > 110 ? 110 : level;
        LvGolds info = m_LvGolds[level-1];
        return info.m_golds;
    }

    /// <summary>
    /// arm_b selects the ArmsData row and arm_t selects a column from 0 to 19; the method returns 0
    /// for a positive value, 1 for a negative value, and -1 for zero, so a stored "25%" gives 0.
    /// </summary>
    public int GetRestraintState(int arm_b, int arm_t)
    {
        float value = m_ArmsData[arm_b].m_armType[arm_t];
        if (value > 0)
        {
            return 0;
        }
        else if (value < 0)
        {
            return 1;
        }
        else return -1;
    }

    public VipData GetVipData(int lvl)
    {
        // Levels outside 0..12 return null; the others index the array directly, so it needs at
        // least 13 rows stored in VIP level order.
        if (lvl < 0 || lvl > 12)
        {
            return null;
        }
        return m_VipsData[lvl];
    }

    /// <summary>
    /// Scans the rows in stored order and returns the row just before the first row whose
    /// m_VipLevel exceeds vipLevel. If no row exceeds it, the last row is returned, and if the
    /// first row already exceeds it, the result is null. With rows at VIP 0, 3 and 6, an input of 4
    /// stops at the row with 6 and returns the row with 3, while an input of 8 returns the row with
    /// 6.
    /// </summary>
    public AddValueData GetEnergyCostData(int vipLevel)
    {
        if (vipLevel < 0 || vipLevel > 12)
        {
            return null;
        }
        AddValueData rs = null;
        int count = m_EnergyCostDatas.Length;
        for (int i = 0; i < count; i++)
        {
            if (m_EnergyCostDatas[i].m_VipLevel > vipLevel)
            {
                if (i > 0)
                {
                    rs = m_EnergyCostDatas[i-1];
                }
                break;
            }
            // Reached only when no earlier row exceeded vipLevel, so the last row is the match.
            if (i == count - 1)
            {
                rs = m_EnergyCostDatas[count - 1];
            }
        }

        return rs;
    }

    /// <summary>
    /// Returns the first row, in stored order, whose m_BuyTimes is at least times, or null if there
    /// is none. With buy times 1, 5 and 10, an input of 3 returns the row with 5 and an input of 11
    /// returns null.
    /// </summary>
    public AddValueData GetEnergyCostDataByTimes(int times)
    {
        int count = m_EnergyCostDatas.Length;
        for (int i = 0; i < count; i++)
        {
            if (m_EnergyCostDatas[i].m_BuyTimes >= times)
            {
                return m_EnergyCostDatas[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Like GetVipData, this indexes by VIP level and needs 13 rows in level order.
    /// </summary>
    public AddValueData GetBagCostData(int vipLevel)
    {
        if (vipLevel < 0 || vipLevel > 12)
        {
            return null;
        }
        return m_BagCostDatas[vipLevel];
    }

    /// <summary>
    /// Same direct indexing by VIP level as GetBagCostData, over the PvP cost table.
    /// </summary>
    public AddValueData GetPvpCostData(int vipLvl)
    {
        if (vipLvl < 0 || vipLvl > 12)
        {
            return null;
        }
        return m_PvpCostDatas[vipLvl];
    }

    /// <summary>
    /// Same first-row-at-or-above search as GetEnergyCostDataByTimes, over the PvP cost rows.
    /// </summary>
    public AddValueData GetPvpCostDataByTimes(int times)
    {
        int count = m_PvpCostDatas.Length;
        for (int i = 0; i < count; i++)
        {
            if (m_PvpCostDatas[i].m_BuyTimes >= times)
            {
                return m_PvpCostDatas[i];
            }
        }

        return null;
    }

    /// <summary>
    /// An index at or past the end of the array returns null instead of throwing.
    /// </summary>
    public OthersData GetOtherData(int index)
    {
        if (index < m_OtherDatas.Length)
        {
            return m_OtherDatas[index];
        }
        return null;
    }
}
