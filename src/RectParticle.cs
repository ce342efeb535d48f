/*
 * Places emitNum particles evenly along the edges of a recH × recV rectangle centred on this
 * object and shifted by bias. Each particle gets a short random life and a random size, and the
 * object is destroyed after delay seconds. The spacing is the perimeter divided by the count, and
 * index ranges assign particles to the left, top, right and bottom edges in turn.
 */
using UnityEngine;

public class RectParticle : MonoBehaviour {

    public Vector2 bias;
    public float recH = 100;
    public float recV = 50;
    public int emitNum = 50;
    public float delay = 1.5f;
    public float minSize = 8;
    public float maxSize = 30;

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

        // The perimeter divided by the number of particles gives one fixed gap between neighbours.
        interval = (recH + recV) * 2 / emitNum;
        emitter.Emit(emitNum);
        particles = emitter.particles;

        // With spacing 6: leftEnd = floor(50/6) = 8, topEnd = 8 + floor(100/6) = 24, rightEnd = 8 +
        // 24 = 32.
        leftEnd = Mathf.FloorToInt(recV / interval);//2/4
        topEnd = Mathf.FloorToInt((leftEnd) + recH / interval);//6/8
        // The right edge is as tall as the left, so it gets another leftEnd particles.
        rightEnd = leftEnd + topEnd;//8/12
        for (int index = 0; index < emitNum; index++)
        {
            // The left edge runs bottom to top, the top edge left to right, the right edge top to
            // bottom and the bottom edge right to left, which makes the walk clockwise. The floors
            // can shorten a side by one, and every index left over lands on the bottom edge.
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

            // Lives of 0.1 to 0.6 seconds end well before the object is destroyed at the default
            // delay of 1.5 seconds.
            particles[index].energy = Random.Range(0.1f, 0.6f);

            // Each particle gets its own random size between minSize and maxSize.
            particles[index].size = Random.Range(minSize, maxSize);
        }

        emitter.particles = particles;

        Destroy(gameObject, delay);
	}	
}
