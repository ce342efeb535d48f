/*
 * Loops the object's clip at animSpeed, starting from animStartTime instead of from zero.
 * DelayAnimStarter sets both fields when it adds this component.
 */
using UnityEngine;

public class DelayAnim : MonoBehaviour {

    public float animStartTime;
    public float animSpeed = 1f;

    void Start()
    {
        animation.Stop();
        animation.playAutomatically = false;//重要

        animation[animation.clip.name].wrapMode = WrapMode.Loop;
        animation[animation.clip.name].speed = animSpeed;

        animation[animation.clip.name].time = animStartTime;
        animation.Play();
    }
}
