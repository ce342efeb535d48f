/*
 * Plays the object's clip once and holds its last frame. Just before the end, it spawns
 * nextParticle once as a sibling, sets that particle's size range to 10–15 and calls
 * nextParticalCallback. Once the clip has fully played, it destroys itself half a second later.
 */
using UnityEngine;

public class ParticleAnimEnd : MonoBehaviour
{
    public delegate void NextParticalCallback();
    private string animName;
    public float time;
    public Object nextParticle;//下一个要触发播放的特效
	private GameObject nextClone;
	public NextParticalCallback nextParticalCallback;
    
    void Start()
    {
		animation.clip.wrapMode = WrapMode.ClampForever;
        animName = animation.clip.name;
        animation.Play();
    }

    void Update()
    {
        time = animation[animName].normalizedTime;
        // The 0.02-second margin triggers the spawn just before the clip ends, and a non-null
        // nextClone keeps it to a single spawn.
        if (animation[animName].time >= animation[animName].length - 0.02f && nextParticle != null && nextClone == null)
        {
            nextClone = (GameObject)Instantiate(nextParticle,transform.position,Quaternion.identity);
            nextClone.transform.parent = transform.parent;
            // The spawned prefab needs a legacy ParticleEmitter for these size settings.
            nextClone.particleEmitter.minSize = 10;
            nextClone.particleEmitter.maxSize = 15;
			if(nextParticalCallback != null)
			{
				nextParticalCallback();
			}
        }

        if (animation[animName].normalizedTime >= 1)
        {
            Destroy(gameObject,0.5f);
        }
    }
}
