using UnityEngine;
using System.Collections;

/// <summary>
/// A skill whose hit flies from the caster to the target first, speeding up as
/// SkillDataBase_LinearProjectile.CalcVelocity says; the hit lands on arrival.
/// </summary>
public class SkillRunner_LinearProjectile : SkillRunner
{
    const float MAX_FLY_TIME = 3f;

    protected override IEnumerator DoHit()
    {
        m_Running++;
        SkillDataBase_LinearProjectile data = m_data as SkillDataBase_LinearProjectile;
        if (data != null && m_target != null)
        {
            ParticleData pd = (data.m_projectileParticle != null && data.m_projectileParticle.Length > 0) ? data.m_projectileParticle[0] : null;
            GameObject obj = (pd != null && pd.particle != null) ? Instantiate(pd.particle) as GameObject : new GameObject("Projectile");
            obj.transform.position = m_actor.transform.position + (pd != null ? pd.bias : Vector3.zero);

            float vel = data.m_initVelocity;
            float flyTime = 0;
            while (m_target != null && flyTime < MAX_FLY_TIME)
            {
                Vector3 to = m_target.transform.position - obj.transform.position;
                vel = data.CalcVelocity(vel);
                float step = vel * Time.deltaTime;
                // A speed of zero or less never arrives, so it lands at once.
                if (step <= 0 || to.magnitude <= step)
                    break;
                obj.transform.position += to.normalized * step;
                flyTime += Time.deltaTime;
                yield return 0;
            }
            Destroy(obj);
            PlayParticle(data.m_projectileHit, m_target);
        }
        yield return StartCoroutine(base.DoHit());
        m_Running--;
    }
}
