// Stand-in for Unity's built-in components (legacy Animation, particles, renderers, Camera, Light, colliders, Rigidbody,
// audio): they hold their state and advance simple timers; nothing is drawn, simulated or heard.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Animation : Behaviour, IEnumerable, EngineLoop.ITick
	{
		public AnimationClip clip;
		[SerializeField] AnimationClip[] m_clips = new AnimationClip[0];
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		public bool animatePhysics;
		public AnimationCullingType cullingType;
		[NonSerialized] List<AnimationState> m_states;
		Component EngineLoop.ITick.Owner { get { return this; } }

		// The clips this component holds (the inspector's list); the default clip is added too.
		public AnimationClip[] clips { get { return m_clips; } set { m_clips = value ?? new AnimationClip[0]; m_states = null; } }
		List<AnimationState> States
		{
			get
			{
				if (m_states == null)
				{
					m_states = new List<AnimationState>();
					foreach (AnimationClip c in m_clips) if (c != null) Add(c, c.name);
					if (clip != null && Find(clip.name) == null) Add(clip, clip.name);
				}
				return m_states;
			}
		}
		AnimationState Find(string n) { return m_states.Find(s => s.name == n); }
		void Add(AnimationClip c, string n) { m_states.RemoveAll(s => s.name == n); m_states.Add(new AnimationState { m_owner = this, clip = c, name = n }); }

		public AnimationState this[string name] { get { List<AnimationState> l = States; if (clip != null && Find(clip.name) == null) Add(clip, clip.name); return Find(name); } }
		public bool isPlaying { get { return States.Exists(s => s.m_playing); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.m_playing; }
		public int GetClipCount() { return States.Count; }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }
		public void AddClip(AnimationClip c, string newName) { if (c != null) { List<AnimationState> l = States; Add(c, newName); } }
		public void RemoveClip(string name) { States.RemoveAll(s => s.name == name); }
		public void RemoveClip(AnimationClip c) { States.RemoveAll(s => s.clip == c); }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState st = this[name];
			if (st == null) return false;
			foreach (AnimationState s in States) if (s != st && (mode == PlayMode.StopAll || s.layer == st.layer)) s.Stop();
			st.m_playing = true; st.weight = 1f;
			if (!EngineLoop.s_tickers.Contains(this)) EngineLoop.s_tickers.Add(this);
			return true;
		}
		/// <summary>
		/// Switches at once, like Play, with no fade: fadeLength is ignored, while Unity fades in
		/// over that time.
		/// </summary>
		public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(name, mode); }
		public void Blend(string name, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			AnimationState st = this[name];
			if (st == null) return;
			// The weight jumps to targetWeight at once; Unity blends toward it over fadeLength.
			st.m_playing = true; st.weight = targetWeight;
			if (!EngineLoop.s_tickers.Contains(this)) EngineLoop.s_tickers.Add(this);
		}
		/// <summary>
		/// Plays at once instead of queueing after the others finish, and returns the state itself.
		/// Unity queues a copy of the state and returns that copy.
		/// </summary>
		public AnimationState PlayQueued(string name, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) { Play(name, mode); return this[name]; }
		public AnimationState CrossFadeQueued(string name, float fadeLength = 0.3f, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer) { return PlayQueued(name, queue, mode); }
		public void Stop() { foreach (AnimationState s in States) s.Stop(); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.Stop(); }
		public void Rewind() { foreach (AnimationState s in States) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
		/// <summary>
		/// Empty here; Unity samples the current animation state onto the transforms.
		/// </summary>
		public void Sample() { }
		public IEnumerator GetEnumerator() { return States.ToArray().GetEnumerator(); }
		internal override void EngineAwake() { if (playAutomatically && clip != null) Play(); }

		bool EngineLoop.ITick.Tick(float dt)
		{
			bool any = false;
			foreach (AnimationState s in States)
			{
				if (!s.m_playing) continue;
				s.time += dt * s.speed;
				WrapMode w = s.wrapMode;
				if ((w == WrapMode.Once || w == WrapMode.Default) && s.time >= s.length) s.Stop();
				else any = true;
			}
			return any;
		}
	}

	public sealed class AnimationState : TrackedReference
	{
		internal Animation m_owner;
		internal bool m_playing;
		WrapMode? m_wrap;
		public string name { get; set; }
		public AnimationClip clip { get; internal set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public int layer { get; set; }
		public bool enabled { get { return m_playing; } set { m_playing = value; } }
		public AnimationBlendMode blendMode { get; set; }
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { return length > 0f ? time / length : 1f; } set { time = value * length; } }
		public float normalizedSpeed { get { return length > 0f ? speed / length : speed; } set { speed = value * length; } }
		public WrapMode wrapMode
		{
			get { return m_wrap ?? (clip != null && clip.wrapMode != WrapMode.Default ? clip.wrapMode : m_owner != null ? m_owner.wrapMode : WrapMode.Default); }
			set { m_wrap = value; }
		}
		/// <summary>
		/// Mixing transforms are ignored here, while Unity limits the state to the given bones.
		/// </summary>
		public void AddMixingTransform(Transform mix, bool recursive = true) { }
		public void RemoveMixingTransform(Transform mix) { }
		internal void Stop() { m_playing = false; time = 0f; }
	}

	public class TrackedReference { }

	public struct Particle
	{
		public Vector3 position { get; set; }
		public Vector3 velocity { get; set; }
		public float energy { get; set; }
		public float startEnergy { get; set; }
		public float size { get; set; }
		public float rotation { get; set; }
		public float angularVelocity { get; set; }
		public Color color { get; set; }
	}

	// Legacy emitter: particles are emitted only by Emit(); each loses energy with time and is removed when it runs out.
	public class ParticleEmitter : Component, EngineLoop.ITick
	{
		[NonSerialized] List<Particle> m_particles = new List<Particle>();
		public bool enabled = true, emit = true, useWorldSpace = true, rndRotation;
		public float minSize = 0.1f, maxSize = 0.1f, minEnergy = 3f, maxEnergy = 3f, minEmission = 50f, maxEmission = 50f;
		public float emitterVelocityScale = 0.05f, angularVelocity, rndAngularVelocity;
		public Vector3 worldVelocity, localVelocity, rndVelocity;
		Component EngineLoop.ITick.Owner { get { return this; } }
		public Particle[] particles { get { return m_particles.ToArray(); } set { m_particles = new List<Particle>(value ?? new Particle[0]); Track(); } }
		public int particleCount { get { return m_particles.Count; } }
		void Track() { if (!EngineLoop.s_tickers.Contains(this)) EngineLoop.s_tickers.Add(this); }
		public void Emit() { Emit(Mathf.RoundToInt(Random.Range(minEmission, maxEmission))); }
		public void Emit(int count)
		{
			Vector3 p = useWorldSpace && transform != null ? transform.position : Vector3.zero;
			for (int i = 0; i < count; i++)
			{
				float e = Random.Range(minEnergy, maxEnergy);
				Emit(p, worldVelocity + localVelocity, Random.Range(minSize, maxSize), e, Color.white);
			}
		}
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { Emit(pos, velocity, size, energy, color, 0f, 0f); }
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color, float rotation, float angularVelocity)
		{
			m_particles.Add(new Particle { position = pos, velocity = velocity, size = size, energy = energy, startEnergy = energy, color = color, rotation = rotation, angularVelocity = angularVelocity });
			Track();
		}
		public void ClearParticles() { m_particles.Clear(); }
		public void Simulate(float deltaTime) { ((EngineLoop.ITick)this).Tick(deltaTime); }
		bool EngineLoop.ITick.Tick(float dt)
		{
			for (int i = m_particles.Count - 1; i >= 0; i--)
			{
				Particle p = m_particles[i];
				p.energy -= dt;
				p.position += p.velocity * dt;
				if (p.energy <= 0f) m_particles.RemoveAt(i); else m_particles[i] = p;
			}
			return m_particles.Count > 0;
		}
	}


	public sealed class ParticleAnimator : Component
	{
		public bool doesAnimateColor = true, autodestruct;
		public Color[] colorAnimation = new Color[5];
		public Vector3 worldRotationAxis, localRotationAxis, rndForce, force;
		public float sizeGrow, damping = 1f;
	}

	public class ParticleSystem : Component, EngineLoop.ITick
	{
		[NonSerialized] bool m_playing, m_paused;
		public float duration = 5f, startDelay, startLifetime = 5f, startSpeed = 5f, startSize = 1f, startRotation, gravityModifier, emissionRate = 10f, playbackSpeed = 1f;
		public bool loop = true, playOnAwake = true, enableEmission = true;
		public Color startColor = Color.white;
		public int maxParticles = 1000;
		public float time { get; set; }
		public int particleCount { get; private set; }
		public bool isPlaying { get { return m_playing && !m_paused; } }
		public bool isStopped { get { return !m_playing; } }
		public bool isPaused { get { return m_paused; } }
		Component EngineLoop.ITick.Owner { get { return this; } }
		IEnumerable<ParticleSystem> Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem s in Systems(withChildren))
			{
				s.m_playing = true; s.m_paused = false;
				if (!EngineLoop.s_tickers.Contains(s)) EngineLoop.s_tickers.Add(s);
			}
		}
		public void Stop(bool withChildren = true) { foreach (ParticleSystem s in Systems(withChildren)) { s.m_playing = false; s.m_paused = false; s.time = 0f; } }
		public void Pause(bool withChildren = true) { foreach (ParticleSystem s in Systems(withChildren)) s.m_paused = true; }
		public void Clear(bool withChildren = true) { foreach (ParticleSystem s in Systems(withChildren)) s.particleCount = 0; }
		public void Emit(int count) { particleCount = Math.Min(maxParticles, particleCount + count); }
		public bool IsAlive(bool withChildren = true) { foreach (ParticleSystem s in Systems(withChildren)) if (s.m_playing || s.particleCount > 0) return true; return false; }
		/// <summary>
		/// Only time is set; no particles are advanced or spawned, unlike Unity, which
		/// fast-forwards the simulation.
		/// </summary>
		public void Simulate(float t, bool withChildren = true, bool restart = true) { time = t; }
		internal override void EngineAwake() { if (playOnAwake) Play(false); }
		bool EngineLoop.ITick.Tick(float dt)
		{
			if (!m_playing || m_paused) return m_playing;
			time += dt * playbackSpeed;
			if (time >= duration) { if (loop) time -= duration; else { m_playing = false; particleCount = 0; time = 0f; } }
			return m_playing;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true, castShadows, receiveShadows;
		[SerializeField] Material[] m_materials = new Material[0];
		public int sortingOrder, lightmapIndex = -1;
		public string sortingLayerName = "Default";
		public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
		/// <summary>
		/// Always zero size at the object's position, while Unity gives the world bounds of the
		/// rendered mesh.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Material sharedMaterial { get { return m_materials.Length > 0 ? m_materials[0] : null; } set { m_materials = new[] { value }; } }
		public Material[] sharedMaterials { get { return m_materials; } set { m_materials = value ?? new Material[0]; } }
		public Material material
		{
			// The shared material itself is returned and changed in place here. Unity instantiates
			// a copy for this renderer on first access, so the shared one stays untouched.
			get { if (sharedMaterial == null) sharedMaterial = new Material { name = "Default-Material" }; return sharedMaterial; }
			set { sharedMaterial = value; }
		}
		/// <summary>
		/// The shared array is returned, with no per-renderer copies as Unity makes.
		/// </summary>
		public Material[] materials { get { return m_materials; } set { m_materials = value ?? new Material[0]; } }
	}
	public class MeshRenderer : Renderer { }
	public class ParticleRenderer : Renderer { public float lengthScale, velocityScale, cameraVelocityScale, maxParticleSize = 0.25f; public int uvAnimationXTile = 1, uvAnimationYTile = 1; public float uvAnimationCycles = 1f; }
	public class ParticleSystemRenderer : Renderer { public float lengthScale = 2f, velocityScale, cameraVelocityScale, maxParticleSize = 0.5f; }

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f, orthographicSize = 5f, nearClipPlane = 0.3f, farClipPlane = 1000f, depth;
		public bool orthographic, useOcclusionCulling = true, hdr;
		public int cullingMask = -1, eventMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
		public static Camera main { get { foreach (Camera c in allCameras) if (c.CompareTag("MainCamera")) return c; return null; } }
		/// <summary>
		/// Always the main camera here, while Unity gives the camera that is rendering at the time
		/// of the call.
		/// </summary>
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return Array.FindAll(FindObjectsOfType<Camera>(), c => c.enabled); } }
		public static int allCamerasCount { get { return allCameras.Length; } }
		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); } }
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }
		/// <summary>
		/// The setter ignores the value; Unity uses a set aspect until ResetAspect.
		/// </summary>
		public float aspect { get { return pixelHeight > 0f ? pixelWidth / pixelHeight : 1f; } set { } }
		// Views are mapped as an orthographic camera looking down +z, of half height orthographicSize.
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			return new Vector3(l.x / (2f * orthographicSize * aspect) + 0.5f, l.y / (2f * orthographicSize) + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) { return transform.TransformPoint(new Vector3((v.x - 0.5f) * 2f * orthographicSize * aspect, (v.y - 0.5f) * 2f * orthographicSize, v.z)); }
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Ray ScreenPointToRay(Vector3 s) { return new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, nearClipPlane)), transform.forward); }
		public Ray ViewportPointToRay(Vector3 v) { return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward); }
		public void Render() { }
		public void ResetAspect() { }
	}

	public sealed class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f, range = 10f, spotAngle = 30f, shadowStrength = 1f, shadowBias = 0.05f;
		public LightShadows shadows = LightShadows.None;
		public int cullingMask = -1;
		public LightRenderMode renderMode;
	}

	public class Collider : Component
	{
		public bool enabled = true, isTrigger;
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		/// <summary>
		/// Always a miss with an empty hit here, while Unity casts the ray against this collider.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		/// <summary>
		/// Returns the point unchanged, while Unity clamps it to the collider's bounds.
		/// </summary>
		public Vector3 ClosestPointOnBounds(Vector3 position) { return position; }
	}
	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
	}
	public class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }
	public class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f, height = 2f; public int direction = 1; }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity, centerOfMass;
		public float mass = 1f, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic, freezeRotation, detectCollisions = true;
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		/// <summary>
		/// Forces and torques are ignored, since nothing is simulated here.
		/// </summary>
		public void AddForce(Vector3 force) { }
		public void AddTorque(Vector3 torque) { }
		public void MovePosition(Vector3 p) { position = p; }
		public void MoveRotation(Quaternion r) { rotation = r; }
		public void Sleep() { }
		public void WakeUp() { }
		public bool IsSleeping() { return false; }
	}

	public sealed class AudioSource : Behaviour, EngineLoop.ITick
	{
		[NonSerialized] bool m_playing;
		public AudioClip clip;
		public float volume = 1f, pitch = 1f, pan, panLevel = 1f, spatialBlend, minDistance = 1f, maxDistance = 500f, dopplerLevel = 1f;
		public bool loop, mute, playOnAwake = true, ignoreListenerVolume, bypassEffects;
		public int priority = 128;
		public AudioRolloffMode rolloffMode;
		public float time { get; set; }
		public bool isPlaying { get { return m_playing; } }
		Component EngineLoop.ITick.Owner { get { return this; } }
		public void Play() { m_playing = clip != null; time = 0f; if (m_playing && !EngineLoop.s_tickers.Contains(this)) EngineLoop.s_tickers.Add(this); }
		/// <summary>
		/// The delay is ignored and the clip starts at once, unlike Unity.
		/// </summary>
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { Play(); }
		public void Stop() { m_playing = false; time = 0f; }
		public void Pause() { m_playing = false; }
		/// <summary>
		/// Nothing plays here, and isPlaying stays unchanged.
		/// </summary>
		public void PlayOneShot(AudioClip c, float volumeScale = 1f) { }
		public static void PlayClipAtPoint(AudioClip c, Vector3 position, float volume = 1f) { }
		internal override void EngineAwake() { if (playOnAwake && clip != null) Play(); }
		bool EngineLoop.ITick.Tick(float dt)
		{
			if (!m_playing) return false;
			time += dt * Mathf.Abs(pitch);
			if (clip != null && time >= clip.length) { if (loop) time -= clip.length; else Stop(); }
			return m_playing;
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

}
