/*
 * Parses every row of equipsDataConfig proto data into EquipData objects and keeps them in a
 * dictionary keyed by equipment id, built once in the EquipManager constructor. EquipData mirrors
 * a config row, holding the base and growth values and star coefficients used by the stat formulas
 * in EquipHelper. It also turns the string origin type and id columns into ints.
 */
using UnityEngine;
using System.Collections.Generic;
using m;

public class EquipData
{
    public int m_Id;
    public string m_EquipName; //装备名字
    public string m_EquipIcon;
    public int m_ColorLvl;
    public int m_MaxLvl;
    /// <summary>
    /// The value at level 1. m_AttackFactor is added for each level above 1, and the other stat
    /// pairs below follow the same pattern.
    /// </summary>
    public float m_BaseAttack;
    public float m_AttackFactor;

    public float m_BaseLife;
    public float m_LifeFactor;
    public float m_CRI;
    public float m_CRIGrow;
    public float m_TEN;
    public float m_TENGrow;
    public float m_Hit;
    public float m_HitGrow;
    public float m_DOD;
    public float m_DODGrow;
    public float m_damResPBase;
    public float m_damResPGrow;
    public float m_damResMBase;
    public float m_damResMGrow;
    public float m_cureUpBase;
    public float m_cureUpGrow;


    /// <summary>
    /// GetSingleEquipEffectEx picks m_build1Coefficient to m_build5Coefficient by star count 1..5
    /// and multiplies every stat by it.
    /// </summary>
    public float m_build1Coefficient;//1格装备系数
    public int m_build1Exp;
    public float m_build2Coefficient;
    public int m_build2Exp;
    public float m_build3Coefficient;
    public int m_build3Exp;
    public float m_build4Coefficient;
    public int m_build4Exp;
    public float m_build5Coefficient;
    public int m_build5Exp;

    public float m_EquipGrow;
    public string m_extractionItem;
    public int m_extractionLvl;

    public int m_weights;

    public string m_OriginName1;
    public int m_OriginType1;
    public int m_OriginID1;

    public string m_OriginName2;
    public int m_OriginType2;
    public int m_OriginID2;

    public EquipData()
    {
    }
    /// <summary>
    /// Copies one config row into the fields. Nothing else sets them.
    /// </summary>
    public void Parse(m.equipsDataConfig info)
    {
        m_Id = info.id;
        m_EquipName = info.EquipName;
        m_EquipIcon = info.EquipIcon;
        m_ColorLvl = info.ColorLvl;

        //---升级
        m_MaxLvl = info.maxLvl;
        m_BaseAttack = info.baseattack;
        m_AttackFactor = info.attackfactor;

        m_EquipGrow = info.EquipsGrow;
        m_extractionItem = info.ExtractionItem;
        m_extractionLvl = info.ExtractionLvl;
    
        m_BaseLife = info.baselife;
        m_LifeFactor = info.lifefactor;
        m_CRI = info.cri;
        m_CRIGrow = info.CRIGrow;
        m_TEN = info.ten;
        m_TENGrow = info.TENGrow;
        m_Hit = info.hit;
        m_HitGrow = info.HITGrow;
        m_DOD = info.dod;
        m_DODGrow = info.DODGrow;
        m_damResPBase = info.damResPBase;
        m_damResPGrow = info.damResPGrow;
        m_damResMBase = info.damResMBase;
        m_damResMGrow = info.damResMGrow;
        m_cureUpBase = info.cureUpBase;
        m_cureUpGrow = info.cureUpGrow;
       
        m_weights = info.Weights;

        m_build1Coefficient = info.Build1Coefficient;
        m_build1Exp = info.Build1Exp;
        m_build2Coefficient = info.Build2Coefficient;
        m_build2Exp = info.Build2Exp;
        m_build3Coefficient = info.Build3Coefficient;
        m_build3Exp = info.Build3Exp;
        m_build4Coefficient = info.Build4Coefficient;
        m_build4Exp = info.Build4Exp;
        m_build5Coefficient = info.Build5Coefficient;
        m_build5Exp = info.Build5Exp;

        m_OriginName1 = info.originName1;
        // An empty origin string leaves the field at 0. Non-numeric text makes int.Parse throw
        // FormatException.
        if (info.originType1.Length > 0)
        {
            m_OriginType1 = int.Parse(info.originType1);
        }

        if (info.originId1.Length > 0)
        {
            m_OriginID1 = int.Parse(info.originId1);
        }

        m_OriginName2 = info.originName2;

        if (info.originType2.Length > 0)
        {
            m_OriginType2 = int.Parse(info.originType2);
        }

        if (info.originId2.Length > 0)
        {
            m_OriginID2 = int.Parse(info.originId2);
        }
    }
}

public class EquipManager 
{
    /// <summary>
    /// The dictionary is pre-sized to 500 entries. It still grows past that if needed.
    /// </summary>
    Dictionary<int, EquipData> m_EquipData = new Dictionary<int, EquipData>(500);

    public EquipManager()
    {
        InitEquipData();
    }

    void InitEquipData()
    {
        UnityEngine.TextAsset ta = (UnityEngine.TextAsset)Globals.Instance.BundleManager.LoadResource("ClientProto", "equipsDataConfig.protodata");

        ProtoData<m.equipsDataConfig> PD = new ProtoData<m.equipsDataConfig>(ta.bytes);

        for (int index = 0; index < PD.Count; ++index)
        {
            m.equipsDataConfig info = PD[index];
            EquipData item = new EquipData();
            item.Parse(info);
            // A duplicate equipment id makes Dictionary.Add throw ArgumentException during
            // construction.
            m_EquipData.Add(item.m_Id, item);
        }
    }

    public EquipData GetEquipData(int equipId)
    {
        if (m_EquipData.ContainsKey(equipId))
        {
            return m_EquipData[equipId];
        }
        else
        {
            return null;
        }
    }
}
