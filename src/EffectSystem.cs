/*
 * Spawns particle prefabs for an actor and removes each spawned copy after a countdown. The play
 * methods instantiate a prefab, place it and add a ParticleEffect record to m_particles. Update
 * counts each timer down, destroys the copy once its timer is below zero, and drops records whose
 * copy is gone. ClearAllParticle, which also runs on level load, stops emission of every tracked
 * effect, and OnDestroy destroys any copies still present.
 */
using UnityEngine;
using System.Collections.Generic;
public class EffectSystem : MonoBehaviour 
{
	/// <summary>
	/// Describes one spawned copy: its source data, its ParticleSystem and renderer, and the
	/// seconds left before Update destroys it.
	/// </summary>
	public class ParticleEffect{
		public ParticleData m_data;
		public ParticleSystem m_particleSystem;
		public ParticleSystemRenderer m_renderer;
		public GameObject m_particleObject;
		public float m_timer;
	}
	public class ModelEffect
	{
		public ModelData m_data;
		public GameObject m_modelObject;
		public float m_timer;
	}
    Actor m_actor;

    readonly string[] StandardSocketNames = new string[] { "Fx-Feet", "Fx-Mid", "Fx-Top", "Fx-Weapon", "Fx-LHand", "Fx-RHand" };
    
    HashSet<ParticleEffect> m_particles  = new HashSet<ParticleEffect>();

    void OnLevelWasLoaded(int level)
    {
        ClearAllParticle();
    }

    /// <summary>
    /// 清除所有粒子效果
    /// </summary>
    public void ClearParticles()
    {
        // Only stops new emission from this object's child systems. Particles already alive play
        // out, and the tracked records are left as they are.
        ParticleSystem[] ps = this.GetComponentsInChildren<ParticleSystem>();
        foreach(ParticleSystem p in ps)
        {
            p.enableEmission = false;
        }
    }

    //清除异常的特效（战斗中断，掉帧）
    public void ClearAllParticle()
    {
        foreach (ParticleEffect p in m_particles)
        {
            // Setting the timer to zero does not destroy the copy here; Update destroys it once
            // the timer drops below zero on a later frame.
            p.m_timer = 0;
            if (p.m_particleSystem)
            {
                p.m_particleSystem.Clear();
                p.m_particleSystem.enableEmission = false;

                // Child systems are stopped one by one because the setting above covers only the
                // root system.
                ParticleSystem[] ps = p.m_particleObject.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem item in ps)
                {
                    item.enableEmission = false;
                }
            }
        }
   }

    public ParticleEffect PlayParticleEffect_Test(GameObject particle, Vector3 pos, Quaternion rot, bool bFixed)
    {
        if (particle == null)
        {
            return null;
        }
        ParticleEffect effect = new ParticleEffect();
        effect.m_particleObject = Instantiate(particle) as GameObject;
        effect.m_particleSystem = particle.GetComponent<ParticleSystem>();
        effect.m_renderer = particle.GetComponent<ParticleSystemRenderer>();
        // The lifetime is a fixed two seconds, whatever the prefab is.
        effect.m_timer = 2f;
        if (bFixed)
        {
            // With bFixed the copy is parented under the child named "Sprite", and pos and rot are
            // local to it. Otherwise pos is a world position.
            effect.m_particleObject.transform.parent = transform.FindChild("Sprite").transform;

            effect.m_particleObject.transform.localPosition = pos;
            effect.m_particleObject.transform.localRotation =  rot;

        }
        else
        {
            effect.m_particleObject.transform.position = pos;
            effect.m_particleObject.transform.localRotation = rot;
        }
        m_particles.Add(effect);
        return effect;
        }

        public ParticleEffect PlayParticleEffect(ParticleData pd, Vector3 pos, Quaternion rot,bool bFixed)
	{
        if (!pd.particle)
        {
            return null;
            }
		ParticleEffect effect = new ParticleEffect();
		effect.m_data = pd;
        effect.m_particleObject = Instantiate(pd.particle) as GameObject;
        effect.m_particleSystem = effect.m_particleObject.GetComponent<ParticleSystem>();
        effect.m_renderer = effect.m_particleObject.GetComponent<ParticleSystemRenderer>();
        // A duration of zero or less falls back to three seconds; for example, 0 gives 3 and 1.5
        // stays 1.5.
        effect.m_timer = pd.duration <= 0 ? 3f : pd.duration;
            if (!bFixed)
            {
		// If attach is set, pos and rot are used as world values. Otherwise pos is added to this
		// object's position without being rotated: pos (0,1,0) with the actor at (5,0,0) gives
		// (5,1,0) whichever way the actor faces.
		if(effect.m_data.attach)
		{
			effect.m_particleObject.transform.position = pos;
			effect.m_particleObject.transform.rotation = rot;
		}
		else
		{
			effect.m_particleObject.transform.position = pos + transform.position;
			effect.m_particleObject.transform.rotation = rot*transform.rotation;
                }
            }
            else
            {
                effect.m_particleObject.transform.position = pos;
                effect.m_particleObject.transform.rotation = rot;
            }
		m_particles.Add(effect);
		return effect;
	}
	// Use this for initialization
	void Awake () {
        m_actor = GetComponent<Actor>();
	}
		
	void Start () {		
	}
	void Update () 
	{
            // Records are gathered first and removed after the loop, because a HashSet cannot
            // change while it is being enumerated. A destroyed object compares equal to null only
            // from a later frame on, so its record leaves the set one Update after Destroy.
            List<ParticleEffect> delList = new List<ParticleEffect>();
            foreach (ParticleEffect p in m_particles)
                {
                    if (p.m_particleObject == null)
                    {
                        delList.Add(p);
                    }
                    else
                    {
                        p.m_timer -= Time.deltaTime;
                        if (p.m_timer < 0)
                            {
                                Destroy(p.m_particleObject);
                            }
                        }
            }
            foreach (ParticleEffect del in delList)
            {
            m_particles.Remove(del);
        }
	}

    public void OnDestroy()
    {
        // Destroys only the copies still alive; the records themselves go away with this
        // component.
        foreach (ParticleEffect p in m_particles)
            {
                if (p.m_particleObject != null)
                {
                    Destroy(p.m_particleObject);
                }
            }
        }
}
