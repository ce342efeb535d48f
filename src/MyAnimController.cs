using UnityEngine;

/// <summary>
/// Plays the actor model's clips ("Move", skill actions) on the Animation found below the actor.
/// </summary>
public class MyAnimController : MonoBehaviour
{
    Animation m_animation;

    public void InitAnim()
    {
        m_animation = GetComponentInChildren<Animation>();
    }

    public void PlayAnim(string name, WrapMode mode)
    {
        if (m_animation == null)
            InitAnim();
        // A model without the clip keeps its current pose.
        if (m_animation == null || m_animation[name] == null)
            return;
        m_animation[name].wrapMode = mode;
        m_animation[name].time = 0;
        m_animation.CrossFade(name);
    }

    public void Stop()
    {
        if (m_animation != null)
            m_animation.Stop();
    }
}
