/*
 * Computes nine-stat equipment bonuses in the fixed order att, hp, cri, ten, hit, dod, res1, res2,
 * cure. Each stat is (base + (level - 1) * growth) * star coefficient, truncated to int. One entry
 * point sums the stats of the equipment a player card wears. Another sums, at max level, the
 * equipment listed in the first diamondLevel colour slots of a card's static slot data. A third
 * adds the two sums together.
 */
using System.Collections.Generic;

public class EquipHelper
{
    /// <summary>
    /// 加上星级系数
    /// </summary>
    public static List<int> GetSingleEquipEffect(int equipID, int equipLv, int equipDiamondStar = 0)
    {
        // GetEquipData returns null for an unknown id, and GetSingleEquipEffectEx then
        // dereferences it and throws NullReferenceException.
        EquipData edata = Globals.Instance.EquipManager.GetEquipData(equipID);
        return GetSingleEquipEffectEx(edata, equipLv, equipDiamondStar);
    }

    public static List<int> GetSingleEquipEffectEx(EquipData edata, int equipLv, int equipDiamondStar)
    {
        List<int> equipEffect = new List<int>();

        float buildCoefficient = 1;
        // A star of 0, or any value outside 1..5, keeps the coefficient at 1.
        switch (equipDiamondStar)
        {
            case 0:
                buildCoefficient = 1;
                break;
            case 1:
                buildCoefficient = edata.m_build1Coefficient;
                break;
            case 2:
                buildCoefficient = edata.m_build2Coefficient;
                break;
            case 3:
                buildCoefficient = edata.m_build3Coefficient;
                break;
            case 4:
                buildCoefficient = edata.m_build4Coefficient;
                break;
            case 5:
                buildCoefficient = edata.m_build5Coefficient;
                break;
        }

        // Example: base 100, factor 10, level 5, coefficient 1.5 gives (100 + 40) * 1.5 = 210. The
        // int cast truncates toward zero.
        int attack = (int)((edata.m_BaseAttack + (equipLv - 1) * edata.m_AttackFactor) * buildCoefficient);
        equipEffect.Add(attack);
        int hp = (int)((edata.m_BaseLife + (equipLv - 1) * edata.m_LifeFactor) * buildCoefficient);
        equipEffect.Add(hp);

        int cri = (int)((edata.m_CRI + (equipLv - 1) * edata.m_CRIGrow) * buildCoefficient);
        equipEffect.Add(cri);

        int ten = (int)((edata.m_TEN + (equipLv - 1) * edata.m_TENGrow) * buildCoefficient);
        equipEffect.Add(ten);

        int hit = (int)((edata.m_Hit + (equipLv - 1) * edata.m_HitGrow) * buildCoefficient);
        equipEffect.Add(hit);

        int dod = (int)((edata.m_DOD + (equipLv - 1) * edata.m_DODGrow) * buildCoefficient);
        equipEffect.Add(dod);

        int damResPBase = (int)((edata.m_damResPBase + (equipLv - 1) * edata.m_damResPGrow) * buildCoefficient);
        equipEffect.Add(damResPBase);

        int damResMBase = (int)((edata.m_damResMBase + (equipLv - 1) * edata.m_damResMGrow) * buildCoefficient);
        equipEffect.Add(damResMBase);

        int cureUpBase = (int)((edata.m_cureUpBase + (equipLv - 1) * edata.m_cureUpGrow) * buildCoefficient);
        equipEffect.Add(cureUpBase);


        return equipEffect;

    }
    /// <summary>
    /// 计算这张卡已安装的装备效果
    /// 顺序为att,hp,cri,ten,hit,dod,res1,res2,cure
    /// </summary>
    public static List<int> GetCardDressedEquipsEffect(int cardInstId)
    {
        List<int> result = new List<int>();

        Actor actor = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyCard CardPro = actor.m_property.m_CardPro;
        PlayerPropertyEquip EquipPro = actor.m_property.m_EquipPro;

        // GetCard's result is not checked here, so the foreach below dereferences it directly.
        CardInfo card = CardPro.GetCard(cardInstId);

        // Nine zeros are added first so that each equipment's stats can be added in place by
        // index.
        int effectCount = 9;
        for (int i = 0; i < effectCount; ++i)
        {
            result.Add(0);
        }
        // 先算已安装装备的效果
        foreach (int instId in card.equipsInstId)
        {
            // Instance ids with no matching equipment are skipped.
            EquipInfo eq = EquipPro.GetEquip(instId);
            if (eq != null)
            {
                List<int> eqEffect = GetSingleEquipEffect(eq.m_Id, eq.m_Level, eq.m_Star);
                for (int i = 0; i < effectCount && i < eqEffect.Count; ++i)
                {
                    result[i] += eqEffect[i];
                }
            }
        }
        return result;
    }

    /// <summary>
    /// 算装备和钻石合计的强化加成
    /// </summary>
    public static int[] GetCardDiamondAndEquipAllEffect(int cardInstId)
    {
        Actor actor = Globals.Instance.PlayerManager.GetMainPlayer();
        PlayerPropertyCard CardPro = actor.m_property.m_CardPro;
        PlayerPropertyEquip EquipPro = actor.m_property.m_EquipPro;

        CardInfo card = CardPro.GetCard(cardInstId);

        // Without a matching card, the result is nine zeros.
        int[] effects = new int[9];
        if (card != null)
        {
            List<int> equipsEffect = GetCardDressedEquipsEffect(cardInstId);

            int[] diamonds = GetCardDiamondAccuEffect(card.id, card.diamondLevel);

            // Sums the two lists index by index, stopping at the shortest length or 9.
            for (int i = 0; i < diamonds.Length && i < equipsEffect.Count && i < 9; i++)
            {
                effects[i] = diamonds[i] + equipsEffect[i];
            }
        }
        return effects;
    }

    /// <summary>
    /// 从0到diamondLevel的效果累加
    /// 顺序为att,hp,cri,ten,hit,dod,res1,res2,cure
    /// </summary>
    public static int[] GetCardDiamondAccuEffect(int cardStaticId, int diamondLevel)
    {
        int[] result = new int[9];
        // A diamond level of 0 or below returns nine zeros without reading slot data.
        if (diamondLevel <= 0)
        {
            return result;
        }

        CardSlotData wholeslotData = Globals.Instance.CardManager.GetCardSlotData(cardStaticId);
        if (wholeslotData != null)
        {
            // Slots are ordered white, green, blue, purple, orange, red. A diamond level of n sums
            // the first n of them, capped at 6; a level of 2, for example, covers white and green.
            EquipSlotData[] slots = new EquipSlotData[6];

            slots[0] = wholeslotData.m_WhiteSlot;
            slots[1] = wholeslotData.m_GreenSlot;
            slots[2] = wholeslotData.m_BlueSlot;
            slots[3] = wholeslotData.m_PurpleSlot;
            slots[4] = wholeslotData.m_OrangeSlot;
            slots[5] = wholeslotData.m_RedSlot;

             
            for (int l = 0; l < 6 && l < diamondLevel; l++)
            {
                EquipSlotData slotData = slots[l];
                if (slotData.slot != null)
                {
                    foreach (int equipId in slotData.slot)
                    {
                        // An id of -1 marks an empty slot position.
                        if (equipId != -1)
                        {
                            EquipData equipData = Globals.Instance.EquipManager.GetEquipData(equipId);

                            if (equipData != null)
                            {
                                // Each listed item counts at its maximum level with no star bonus.
                                List<int> equipEffect = GetSingleEquipEffectEx(equipData, equipData.m_MaxLvl, 0);

                                for (int i = 0; i < 9 && i < equipEffect.Count; ++i)
                                {
                                    result[i] += equipEffect[i];
                                }
                              
                            }

                        }
                    }
                }
            }
        }
        return result;
    }
}
