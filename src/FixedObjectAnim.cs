/*
 * Drives a child Animation component through a fixed set of three clips. Init must run first: it
 * caches the component and sets each existing clip to layer 0 and ClampForever. The coroutines
 * then raise Die to layer 2 or Move to layer 1, restart it from time 0, cross-fade to it and yield
 * each frame until its time reaches its length.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 角色动画类，用于管理角色所有动画
/// </summary>
public class FixedObjectAnim : MonoBehaviour
{
    string[] m_anim;
    Animation m_animation;

    [HideInInspector]
    public bool bPress = false;

    void Awake()
    {

    }
    // Use this for initialization
    void Start()
    {
    }

    public void Init()
    {
        m_animation = GetComponentInChildren<Animation>();

        // The play methods index this array: 0 is Die and 2 is Move.
        m_anim = new string[] { "Die", "Idle1", "Move"};

        foreach (string name in m_anim)
        {
            // A missing clip is skipped here, but PlayDieAnim or PlayMoveAnim would then get a
            // null state and throw.
            if (m_animation[name] == null)
            {
                continue;
            }
            m_animation[name].layer = 0;
            m_animation[name].wrapMode = WrapMode.ClampForever;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public IEnumerator PlayDieAnim()
    {
        AnimationState dieState = m_animation[m_anim[0]];
        dieState.layer = 2;
        dieState.time = 0;
        m_animation.CrossFade(m_anim[0]);
        while (dieState.time < dieState.length)
        {
            yield return 0;
        }
    }

    public IEnumerator PlayMoveAnim()
    {
        AnimationState state = m_animation[m_anim[2]];
        state.layer = 1;
        state.time = 0;
        m_animation.CrossFade(m_anim[2]);
        while (state.time < state.length)
        {
            yield return 0;
        }
    }

}
