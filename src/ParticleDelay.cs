/*
 * Holds back a legacy emitter for delayTime seconds, then starts it and destroys the object after
 * maxEnergy seconds, the longest a particle can live. If there is no emitter, it destroys the
 * object as soon as the delay has passed.
 */
using UnityEngine;

public class ParticleDelay:MonoBehaviour
{
    public float delayTime;

    private float t;

    void Awake()
    {
        if(delayTime > 0 && particleEmitter)
        {
            particleEmitter.emit = false;
        }
    }

    void Update()
    {
        // A negative delayTime turns the behaviour off; zero starts everything on the first
        // Update.
        if (delayTime >= 0)
        {
            if (t < delayTime)
            {
                t += Time.deltaTime;
            }
            else
            {
                if(particleEmitter)
                {
                    particleEmitter.emit = true;
                    Destroy(gameObject, particleEmitter.maxEnergy);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
