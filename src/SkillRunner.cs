using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays one skill of m_actor. NotifyStartSkill plays the action (clip and action particles); a
/// runner made with a target plays the hit particles on it and then applies m_BattleArgs to the
/// battle scene's blood bar. The runner's object is destroyed when both are done.
/// </summary>
public class SkillRunner : MonoBehaviour
{
    public SkillDataBase m_data;
    public Actor m_actor;
    public Actor m_target;
    public int m_id;
    public BattleArgs m_BattleArgs;

    protected bool m_bBottom;
    protected int m_Running = 0;
    bool m_bStarted = false;
    bool m_bDone = false;

    // Fields are set by Actor.StartSkill after AddComponent, so the hit starts here, not in Awake.
    void Start()
    {
        if (m_target != null)
        {
            StartCoroutine(DoHit());
        }
        m_bStarted = true;
    }

    void Update()
    {
        if (m_bStarted && m_Running == 0 && !m_bDone)
        {
            m_bDone = true;
            Destroy(gameObject);
        }
    }

    public void NotifyStartSkill(bool bBottom)
    {
        m_bBottom = bBottom;
        StartCoroutine(DoAction());
    }

    protected virtual IEnumerator DoAction()
    {
        m_Running++;
        ActionData act = m_data.m_Action;
        if (act != null && !string.IsNullOrEmpty(act.actionName) && m_actor.m_animController != null)
        {
            m_actor.m_animController.PlayAnim(act.actionName, WrapMode.Once);
        }
        yield return StartCoroutine(PlayParticles(m_data.m_ActionParticle, m_actor));
        m_Running--;
    }

    protected virtual IEnumerator DoHit()
    {
        m_Running++;
        yield return StartCoroutine(PlayParticles(m_data.m_HitParticle, m_target));
        ApplyHit(m_BattleArgs);
        m_Running--;
    }

    //<<<<<<<<按时间顺序播放粒子
    protected IEnumerator PlayParticles(ParticleData[] list, Actor where)
    {
        if (list == null)
            yield break;
        List<ParticleData> sorted = new List<ParticleData>();
        foreach (ParticleData pd in list)
        {
            if (pd != null)
                sorted.Add(pd);
        }
        sorted.Sort((a, b) => a.time.CompareTo(b.time));
        float time = 0;
        foreach (ParticleData pd in sorted)
        {
            if (pd.time > time)
            {
                yield return new WaitForSeconds(pd.time - time);
                time = pd.time;
            }
            PlayParticle(pd, where);
        }
    }

    protected EffectSystem.ParticleEffect PlayParticle(ParticleData pd, Actor where)
    {
        if (pd == null || where == null || where.m_effectSystem == null)
            return null;
        // EffectSystem adds the actor's position to an effect that is not attached.
        Vector3 pos = pd.attach ? where.transform.position + pd.bias : pd.bias;
        EffectSystem.ParticleEffect pe = where.m_effectSystem.PlayParticleEffect(pd, pos, Quaternion.identity, false);
        if (pe != null && pd.attach)
        {
            pe.m_particleObject.transform.parent = where.transform;
        }
        return pe;
    }

    //<<<<<<<<命中: 刷新目标血条
    public static void ApplyHit(BattleArgs args)
    {
        if (args == null)
            return;
        GUIListener gl = Globals.Instance.GUIListener;
        if (gl != null && gl.battleSceneUI != null)
        {
            gl.battleSceneUI.SetBloodbar(args.slot, args.hp, args.reward);
        }
    }
}
