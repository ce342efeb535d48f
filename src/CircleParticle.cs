/*
 * Places a single burst of emitNum particles evenly on a circle of the given radius around this
 * object in the XY plane, shifted by bias, then destroys the object after delay seconds. Awake
 * works out the angle step that Start uses to place each particle.
 */
using UnityEngine;

public class CircleParticle : MonoBehaviour {

    public Vector2 bias;
    public int emitNum = 50;
    public float radius = 50;
    public float size = 50;
    public float delay = 1.5f;
    private ParticleEmitter emitter;
    private Transform myTransform;
    private Particle[] particles;
    private float angleInterval;

    void Awake()
    {
        myTransform = transform;
        // With the default 50 particles the step is 2π/50, about 0.126 radians.
        angleInterval = 2 * Mathf.PI / emitNum;
    }

	// Use this for initialization
	void Start () {
        emitter = particleEmitter;
        emitter.emit = false;

        emitter.Emit(emitNum);
        particles = emitter.particles;
        for (int index = 0; index < emitNum; index++)
        {
            // Particle index i sits at angle i × angleInterval, so the points go exactly once
            // around the circle.
            particles[index].position = myTransform.position + radius * new Vector3(Mathf.Cos(index * angleInterval), Mathf.Sin(index * angleInterval), 0) + new Vector3(bias.x, bias.y, 0);
            particles[index].energy = Random.Range(0.5f, 1f);

            particles[index].size = size;
        }

        emitter.particles = particles;

        Destroy(gameObject, delay);
	}
}
