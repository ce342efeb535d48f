/*
 * Emits one particle at this object's position raised by biasY and keeps it at that spot.
 */
using UnityEngine;

public class ParticleEmitOnce : MonoBehaviour {

    public float biasY;

	// Use this for initialization
    void Start()
    {
        EmitOnce();
    }

    public void EmitOnce()
    {
        Destroy(GetComponent<ParticleAnimator>());//一定要有
        particleEmitter.emit = false;
        // The particle is placed using the object's world position while positions are local. The
        // object is then moved to the origin with zero rotation, so without a parent and at unit
        // scale the stored position shows at that same world point.
        particleEmitter.useWorldSpace = false;
        particleEmitter.Emit(1);
        Particle[] particles;

        particles = particleEmitter.particles;

        for (int i = 0; i < particles.Length; ++i)
        {//position相对于自己
            particles[i].position = transform.position + new Vector3(0, biasY, 0);
        }

        particleEmitter.particles = particles;

        transform.position = Vector3.zero;
        transform.eulerAngles = Vector3.zero;
    }
}
