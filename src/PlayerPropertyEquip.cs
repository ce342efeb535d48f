/*
 * Mirrors the player's equipment as EquipInfo records keyed by instance id, each built by copying
 * the fields of an EquipProto. InitData replaces the whole set, while the add, remove, level and
 * star handlers act on single entries and ignore ids they do not hold. GetEquip returns null for
 * an unknown id, and the card property's equipment lookup checks for that null.
 */
using UnityEngine;
using System.Collections.Generic;


public class EquipInfo
{
	//<<<<<<<Equip属性
    public int m_Experience;

    public int m_Id;

    public int m_InstId;

    public int m_Level;

    public int m_OwnerCardInstId;

    public int m_Star;

    public int m_StarExp;

    public EquipInfo()
	{
	}
	
    public void SetInfo(myth.EquipProto info)
	{
		m_Experience = info.experience;
		m_Id = info.id;
		m_InstId = info.instId;
		m_Level = info.level;
		m_OwnerCardInstId = info.ownerCardInstId;
		m_Star = info.star;
		m_StarExp = info.starExp;
	}
}

public class PlayerPropertyEquip : MonoBehaviour
{
	//<<<<<<<equip集合
    public Dictionary<int,EquipInfo> m_EquipList = new Dictionary<int, EquipInfo>();

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

    #region 消息返回
    public void InitData(myth.EquipsProto info)
    {
        // Cleared before filling, so ids absent from the new list are dropped; a repeated instId
        // in the proto makes Dictionary.Add throw.
        m_EquipList.Clear();
        for (int i = 0, imax = info.equips.Count; i < imax; i++)
        {
            EquipInfo equip = new EquipInfo();
            equip.SetInfo(info.equips[i]);
            m_EquipList.Add(info.equips[i].instId, equip);
        }
    }
    public void AddEquip(myth.EquipProto proto)
    {
        // An equipment item already held is ignored, so a repeated add does not overwrite its
        // current level or star values.
        if (!m_EquipList.ContainsKey(proto.instId))
        {
            EquipInfo equip = new EquipInfo();
            equip.SetInfo(proto);
            m_EquipList.Add(equip.m_InstId, equip);
        }
    }
    public void RemoveEquip(int id)
    {
        if (m_EquipList.ContainsKey(id))
            m_EquipList.Remove(id);
    }

    public EquipInfo GetEquip(int instId)
    {
        if (m_EquipList.ContainsKey(instId))
            return m_EquipList[instId];
        return null;
    }
    
    //等级经验变化
    public void EquipLevelExpChange(myth.EquipLevelExperienceProto info)
    {
        if (m_EquipList.ContainsKey(info.equipInstId))
        {
            m_EquipList[info.equipInstId].m_Level = info.level;
            m_EquipList[info.equipInstId].m_Experience = info.experience;
        }
    }
    //星星等级经验变化
    public void EquipStarExpChange(myth.EquipStarExperienceProto info)
    {
        if (m_EquipList.ContainsKey(info.equipInstId))
        {
            m_EquipList[info.equipInstId].m_Star = info.star;
            m_EquipList[info.equipInstId].m_StarExp = info.starExp;
        }
    }

    #endregion

}
