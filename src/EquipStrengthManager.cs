/*
 * Loads equipsExpConfig proto data once, in the constructor, into a dictionary keyed by equipment
 * level. GetEquipStrengthData returns that level's EquipStrengthData, or null when the level is
 * absent.
 */
using System.Collections.Generic;

public class EquipStrengthManager
{
    Dictionary<int, EquipStrengthData> m_EquipStrengthData = new Dictionary<int, EquipStrengthData>();
    public EquipStrengthManager()
    {
        UnityEngine.TextAsset ta = (UnityEngine.TextAsset)Globals.Instance.BundleManager.LoadResource("ClientProto", "equipsExpConfig.protodata");
        ProtoData<m.equipsExpConfig> PD = new ProtoData<m.equipsExpConfig>(ta.bytes);

        for (int index = 0; index < PD.Count; ++index)
        {
            m.equipsExpConfig info = PD[index];
            EquipStrengthData item = new EquipStrengthData();
            item.SetData(info);
            // A repeated level makes Dictionary.Add throw ArgumentException.
            m_EquipStrengthData.Add(item.m_EquipLvl, item);
        }
    }

    public EquipStrengthData GetEquipStrengthData(int level)
    {
        if (m_EquipStrengthData.ContainsKey(level))
        {
            return m_EquipStrengthData[level];
        }
        else
        {
            return null;
        }
    }

}
