using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The actor's entry to its skills: finds the skill's data through the shared SkillDataManager and
/// starts it on the actor (Actor.StartSkill makes the runner).
/// </summary>
public class SkillSystem : MonoBehaviour
{
    static SkillDataManager s_SkillDataManager;
    Actor m_actor;

    void Awake()
    {
        m_actor = GetComponent<Actor>();
        GetSkillDataManager();
    }

    //<<<<<<<<开始技能动作(施法者这一方)
    public void SkillStart(int skillId, bool bBottom)
    {
        SkillDataBase data = GetSkillData(skillId);
        if (data != null)
        {
            data.StartSkill(skillId, m_actor, bBottom);
        }
    }

    //<<<<<<<<技能命中目标
    public void SkillStart(int skillId, Actor target, BattleArgs args)
    {
        SkillDataBase data = GetSkillData(skillId);
        if (data != null)
        {
            data.StartSkill(skillId, m_actor, target, args);
        }
        else
        {
            // Without skill data the hit still lands, so the battle goes on.
            SkillRunner.ApplyHit(args);
        }
    }

    SkillDataBase GetSkillData(int skillId)
    {
        if (m_actor == null)
            m_actor = GetComponent<Actor>();
        SkillDataManager sdm = GetSkillDataManager();
        // A skill the bundle lacks is only warned of here; GetSkillData would log it as an error.
        if (!sdm.m_SkillDict.ContainsKey(skillId)
            && Globals.Instance.BundleManager.LoadResource("Skill", skillId.ToString()) == null)
        {
            Utility.DebugLogWarning("Skill resource[" + skillId + "] not exist.");
            return null;
        }
        return sdm.GetSkillData(skillId);
    }

    static SkillDataManager GetSkillDataManager()
    {
        if (s_SkillDataManager == null)
        {
            GameObject go = new GameObject("SkillDataManager");
            s_SkillDataManager = go.AddComponent<SkillDataManager>();
        }
        // The manager makes its cache in Start; a skill asked for before that needs it now.
        if (s_SkillDataManager.m_SkillDict == null)
        {
            s_SkillDataManager.m_SkillDict = new Dictionary<int, SkillDataBase>();
        }
        return s_SkillDataManager;
    }
}
