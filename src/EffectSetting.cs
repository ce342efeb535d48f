/*
 * Defines the serializable records that a skill prefab holds. SkillDataBase bundles action,
 * particle, model, soul, sound and hit data, creates a runner component on a given object and
 * passes skill starts on to the caster Actor. SkillDataBase_LinearProjectile adds projectile
 * settings, its own runner type and a speed that grows each frame up to a cap. SkillDataManager
 * loads a skill prefab by ID on first request and caches its SkillDataBase under that ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class SoulParticleData
{
    public GameObject particle;
    public Transform emitTrans;
    public Transform target;
    public bool start = true;
}

[Serializable]
public class ParticleData
{    
    public GameObject particle;
    public float time;
    public float duration;
    public bool attach;
    public Vector3 bias;
    public MassSkillType skillType;
}
[Serializable]
public class ModelData
{    
    public GameObject model;
    public float time;
    public float duration;
    public string socketName = string.Empty;
    public bool attach;
    public bool tremble;
    public float scope;
    public float interval;
    public float lastTime;
}
[Serializable]
public class ActionData
{
    public int randNum;
    public string actionName = string.Empty;
}
[Serializable]
public class HitInfo
{
	public int[] m_hitEffects;
}
[AddComponentMenu("M/SkillDatabase/SkillDataBase")]
public class SkillDataBase : MonoBehaviour
{
    public ActionData m_Action;
    public ParticleData[] m_ActionParticle = new ParticleData[0];
    public ParticleData[] m_HitParticle = new ParticleData[0];
    public ModelData[] m_ModelEffect = new ModelData[0];
    public SoulParticleData[] m_SoulEffect = new SoulParticleData[0];
    public AudioClip start_Clip;
    public AudioClip end_Clip;
    public HitInfo[] m_hitInfo = new HitInfo[0];
    /// <summary>
    /// Subclasses override this to attach their own runner type; the base adds a plain SkillRunner
    /// to obj.
    /// </summary>
    public virtual SkillRunner CreateRunner(GameObject obj)
    {
        return obj.AddComponent<SkillRunner>();
    }

    // Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void StartSkill(int id, Actor caster, Actor target, BattleArgs arg)
    {
        // Only hands this data object to the caster, which does all the work.
        caster.StartSkill(id, this, target, arg);
    }

    public void StartSkill(int id, Actor caster, bool bBottom)
    {
        caster.StartSkill(id, this, bBottom);
    }
}
[AddComponentMenu("M/SkillDatabase/LinearProjectile")]
public class SkillDataBase_LinearProjectile : SkillDataBase
{
    public ParticleData[] m_projectileParticle;
    public ParticleData m_projectileHit;
    public AudioClip m_ProjectileClip;
    public AudioClip m_ProjectileHitClip;
    public float m_initVelocity;
    public float m_acceleration;
    public float m_maxVelocity;//s/t

    public override SkillRunner CreateRunner(GameObject obj)
    {
        return obj.AddComponent<SkillRunner_LinearProjectile>();
    }

    /// <summary>
    /// Adds one frame of acceleration, then caps the result at m_maxVelocity. For example, with
    /// acceleration 10 and deltaTime 0.02, a speed of 4.9 becomes 5.1, and a cap of 5 returns 5.
    /// There is no lower bound.
    /// </summary>
    public float CalcVelocity(float currentVel)
    {
        currentVel += m_acceleration * Time.deltaTime;
        currentVel = (currentVel > m_maxVelocity) ? m_maxVelocity : currentVel;
        return currentVel;
    }

}

public class SkillDataManager : MonoBehaviour
{
    /// <summary>
    /// Created in Start, so GetSkillData needs Start to have run first.
    /// </summary>
    public Dictionary<int, SkillDataBase> m_SkillDict;
    // Use this for initialization
    void Start()
    {
        m_SkillDict = new Dictionary<int, SkillDataBase>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public SkillDataBase GetSkillData(int skillID)
    {
        SkillDataBase retSkillDataBase = null;
        if (!m_SkillDict.TryGetValue(skillID, out retSkillDataBase))
        {
            string skillFile = string.Format("{0:0000}_SkillPrefab", skillID);
            if(skillID >= 10000)
            {
                skillFile = string.Format("{0:00000}_SkillPrefab", skillID);
            }
            GameObject go = null;
            // The resource is looked up in the "Skill" group under the plain decimal ID, for
            // example 42 as "42".
            go = Globals.Instance.BundleManager.LoadResource("Skill", skillID.ToString()) as GameObject;
            if (go == null){
                Utility.DebugLogError("Skill resource["+skillID+"] not exist.", this);
                return null;
            }
            retSkillDataBase = go.GetComponent<SkillDataBase>();
            // A prefab without a SkillDataBase is returned as null and not cached, so every later
            // request loads it again. A missing resource likewise logs an error and returns null
            // on every call.
            if (retSkillDataBase != null)
            {
                this.m_SkillDict.Add(skillID, retSkillDataBase);
            }
        }
        return retSkillDataBase;
    }
}
