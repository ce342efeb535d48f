/*
 * Places emitNum particles at equal gaps around the edges of a recH × recV rectangle centred on
 * this object and shifted by bias, then destroys the object after delay seconds. It works like
 * RectParticle, except that lives are 0.1 to 0.5 seconds and sizes are fixed at 10 to 25 instead
 * of coming from fields.
 */
using UnityEngine;

public class RectParticle_Box : MonoBehaviour {

    public Vector2 bias;
    public float recH = 100;
    public float recV = 50;
    public int emitNum = 50;
    public float delay = 1.5f;

    private ParticleEmitter emitter;
    private float t;
    private float interval;
    private Transform myTransform;
    private Particle[] particles;
    private int leftEnd, topEnd, rightEnd;

    void Awake()
    {
        myTransform = transform;
    }
	// Use this for initialization
	void Start () {
        emitter = particleEmitter;
        emitter.emit = false;

        // The gap is the perimeter divided by the count; with defaults, 300 / 50 gives 6 units.
        interval = (recH + recV) * 2 / emitNum;
        emitter.Emit(emitNum);
        particles = emitter.particles;

        // Defaults give leftEnd = 8, topEnd = 24 and rightEnd = 32.
        leftEnd = Mathf.FloorToInt(recV / interval);//2/4
        topEnd = Mathf.FloorToInt((leftEnd) + recH / interval);//6/8
        // Both vertical sides have the same height, so the right edge also gets leftEnd particles.
        rightEnd = leftEnd + topEnd;//8/12
        for (int index = 0; index < emitNum; index++)
        {
            // The path goes up the left side, along the top, down the right side and back along
            // the bottom. Any indices left over by the floors go to the bottom edge.
            if (index >= 0 && index < leftEnd)//左边
            {
                particles[index].position = myTransform.position + new Vector3(-recH / 2, -recV / 2 + index * interval, 0) + new Vector3(bias.x, bias.y, 0);
            }
            else if (index >= leftEnd && index < topEnd)//上边
            {
                particles[index].position = myTransform.position + new Vector3(-recH / 2 + (index - (leftEnd)) * interval, recV / 2, 0) + new Vector3(bias.x, bias.y, 0);
            }
            else if (index >= topEnd && index < rightEnd)//右边
            {
                particles[index].position = myTransform.position + new Vector3(recH / 2, recV / 2 - (index - (topEnd)) * interval, 0) + new Vector3(bias.x, bias.y, 0);
            }
            else if (index >= rightEnd && index < emitNum)//下边
            {
                particles[index].position = myTransform.position + new Vector3(recH / 2 - ((index - (rightEnd))) * interval, -recV / 2, 0) + new Vector3(bias.x, bias.y, 0);
            }

            // Lives of 0.1 to 0.5 seconds fade the outline long before the default delay of 1.5
            // seconds.
            particles[index].energy = Random.Range(0.1f, 0.5f);

            particles[index].size = Random.Range(10f, 25f);
        }

        emitter.particles = particles;

        Destroy(gameObject, delay);
	}	
}
