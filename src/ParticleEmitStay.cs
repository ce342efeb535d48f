/*
 * Emits num particles at random points within maxRadius of this object and pulls them toward its
 * centre while speed runs down to zero. After that, each particle falls under gravity, bounces on
 * a floor biasY below the starting height and fades out over fallTime seconds. The particles array
 * is edited and written back to the emitter each frame. fallSpeeds and onces hold each particle's
 * velocity and whether it has bounced yet.
 */
using UnityEngine;

//设定一个特殊的空间性的粒子效果，设定范围，这样不管max等于什么，都不会冲出这个范围

public class ParticleEmitStay : MonoBehaviour {

    public float maxRadius = 5;
    public int num = 100;
    public float speed = 1;
    public float stayTime = 2;

    public Vector3 gravity = new Vector3(0, -9.8f, 0);
    public float fallTime = 2;
    public float biasY = -3;
    public Vector2 randomXZ = new Vector2(1, 1);//下落时x和z偏移的程度

    private Particle[] particles;
    private int i;
    private Transform myTransform;
    /// <summary>
    /// Holds each particle's fall velocity, which starts at zero when the array is created.
    /// </summary>
    private Vector3[] fallSpeeds;
    private float floorY;
    /// <summary>
    /// True until a particle's first bounce, which is the only one that gets a random sideways
    /// kick.
    /// </summary>
    private bool[] onces;

    void Awake()
    {
        myTransform = transform;
        // The floor is fixed here in Awake; moving the object afterwards does not move the floor.
        floorY = myTransform.position.y + biasY;
    }

	// Use this for initialization
	void Start () {
        particleEmitter.emit = false;

        particleEmitter.minEnergy = 1;
        // Pinning energy at 1 means the fall phase, which drains deltaTime/fallTime per frame,
        // empties it in exactly fallTime seconds.
        particleEmitter.maxEnergy = 1;//1照顾particle ninja
        particleEmitter.useWorldSpace = true; 

        particleEmitter.Emit(num);
        particles = particleEmitter.particles; 

        //设置位置
        i = 0;
        while (i < particles.Length)
        {
            particles[i].position = myTransform.position + Random.insideUnitSphere * maxRadius;
            i++;
        }
        particleEmitter.particles = particles;

        //下落速度
        fallSpeeds = new Vector3[num];

        onces = new bool[num];
        i = 0;
        while(i < num)
        {
            onces[i] = true;
            i++;
        }
    }

	// Update is called once per frame
    void Update()
    {
        if (speed > 0)//聚集成你原来放的地方
        {
            i = 0;
            while (i < particles.Length)
            {
                // Particles within about 0.45 units of the centre (the square root of 0.2) stop
                // moving, so they don't jitter around it.
                if ((myTransform.position - particles[i].position).sqrMagnitude > 0.2f)
                {
                    particles[i].position += (myTransform.position - particles[i].position).normalized * Time.deltaTime * speed;
                }
                i++;
            }
            particleEmitter.particles = particles;
            // With the default speed 1 and stayTime 2, speed falls by deltaTime/2 each frame and
            // reaches zero after 2 seconds, so the pull slows down as it goes.
            speed -= Time.deltaTime / stayTime;
        }
        else//下落，并且随机弹跳
        {
            speed = 0;
            i = 0;
            while (i < particles.Length)
            {
                fallSpeeds[i] += gravity * Time.deltaTime;
                if (particles[i].position.y < floorY)
                {
                    // Snapping up to floorY before reversing the velocity stops the particle from
                    // sinking further below the floor.
                    particles[i].position = new Vector3(particles[i].position.x, floorY, particles[i].position.z);

                    if (onces[i])
                    {
                        // The first bounce keeps half the vertical speed and adds a random
                        // horizontal speed of up to ±randomXZ/2; later bounces keep 35%. For
                        // example, hitting at −8 sends it back up at 4, and the next hit at about
                        // −4 gives 1.4.
                        fallSpeeds[i] = new Vector3((Random.value - 0.5f) * randomXZ.x, -fallSpeeds[i].y * 0.5f, (Random.value - 0.5f) * randomXZ.y);
                        onces[i] = false;
                    }
                    else
                    {
                        fallSpeeds[i] = new Vector3(fallSpeeds[i].x, -fallSpeeds[i].y * 0.35f, fallSpeeds[i].z);
                    }                    
                }

                particles[i].position = particles[i].position + Time.deltaTime * fallSpeeds[i];
                particles[i].energy -= Time.deltaTime / fallTime;
                //渐变透明
                Color color = particles[i].color;
                // Alpha drops at the same rate as energy, so from full both reach zero after
                // fallTime seconds.
                particles[i].color = new Color(color.r, color.g, color.b, color.a - Time.deltaTime / fallTime);
                
                i++;
            }
            particleEmitter.particles = particles;
        }        
    }
}
