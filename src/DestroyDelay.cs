/*
 * Emits a single burst of emitNum particles. From delay seconds on, it checks each frame and
 * destroys the object once no particle has any energy left.
 */
using UnityEngine;

public class DestroyDelay : MonoBehaviour {

    public int emitNum = 50;
    public float delay = 1.5f;
    private ParticleEmitter emitter;
    private float t;
    private Particle[] particles;

    void Start()
    {
        emitter = particleEmitter;
        emitter.emit = false;

        emitter.Emit(emitNum);
       
    }

    void Update()
    {
        if (t < delay)
        {
            t += Time.deltaTime;
        }
        else
        {
            emitter.emit = false;
            particles = emitter.particles;
            bool isOver = true;
            // One live particle is enough to keep the object; the scan stops at the first one it
            // finds.
            for (int index = 0; index < particles.Length; index++)
            {
                if (particles[index].energy > 0)
                {
                    isOver = false;
                    break;
                }
            }

            if (isOver)
            {
                Destroy(gameObject);
            }

        }
    }
}
