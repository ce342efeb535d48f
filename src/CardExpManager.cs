/*
 * Loads card level rows from the CardExpConfig proto data into a dictionary keyed by level, then
 * answers lookups and experience arithmetic over them. GetExpBalance turns two
 * level-and-experience points into the total experience between them. GetLevelByExp works the
 * other way, walking per-level costs forward from a start level until a balance is used up. Both
 * treat m_LevelupExp as the experience needed to leave a level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using m;

public class CardExpManager
{
    Dictionary<int, CardExpData> m_CardExpData = new Dictionary<int, CardExpData>();
    public CardExpManager()
    {
        UnityEngine.TextAsset ta = (UnityEngine.TextAsset)Globals.Instance.BundleManager.LoadResource("ClientProto", "CardExpConfig.protodata");
        ProtoData<m.CardExpConfig> protoData = new ProtoData<m.CardExpConfig>(ta.bytes);

        for (int index = 0; index < protoData.Count; ++index)
        {
            m.CardExpConfig info = protoData[index];
            CardExpData item = new CardExpData();
            item.SetData(info);
            // Dictionary.Add throws ArgumentException if two rows share a level.
            m_CardExpData.Add(item.m_Level, item);
        }
    }
    public CardExpData GetCardExpData(int level)
    {
        if (m_CardExpData.ContainsKey(level))
        {
            return m_CardExpData[level];
        }
        else
        {
            return null;
        }
    }

    //lvl1<lvl2
    public int GetExpBalance(int lvl1, int exp1, int lvl2, int exp2)
    {
        // The bound is the number of loaded rows, so a level above that count returns 0 rather
        // than reaching the lookups below.
        if (lvl1 > m_CardExpData.Count || lvl2 > m_CardExpData.Count)
        {
            return 0;
        }
        int expAdd = 0;
        if (lvl1 == lvl2)
        {
            expAdd = exp2 - exp1;
        }
        else
        {
            // The loop sums the costs of levels lvl1 to lvl2-1. With costs 100 and 150 for levels
            // 2 and 3, (2, 30) to (4, 10) gives 250 - 30 + 10 = 230.
            for (int i = lvl1; i < lvl2; i++)
            {
                expAdd = expAdd + m_CardExpData[i].m_LevelupExp;
            }
            expAdd = expAdd - exp1 + exp2;
        }
        return expAdd;
    }
    public int GetLevelByExp(int lvl, int exp, int expBalance)
    {
        int newLvl = lvl;
        int levelupExp = m_CardExpData[lvl].m_LevelupExp;
        if (levelupExp > exp + expBalance)
        {
            return newLvl;
        }
        else
        {
            // Example: lvl 1, exp 20, cost 100, balance 200. The balance drops to 120 at level 2,
            // and a level-2 cost of 150 takes it to -30, so the result is 2.
            expBalance = expBalance - (levelupExp - exp);
            int next = lvl + 1;
            // Stops once the remaining balance is negative, so a balance that lands
            // exactly on a level cost counts that level. Reading past the last level throws
            // KeyNotFoundException.
            while (expBalance >= 0)
            {
                expBalance = expBalance - m_CardExpData[next].m_LevelupExp;
                newLvl++;
                next++;
            }
        }
        return newLvl;
    }
}
