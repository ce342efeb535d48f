// Stands in for the iTween plug-in: each call adds an iTween component to the target that moves, scales or
// shakes it over game time (Time.deltaTime), after "delay", for "time" seconds with "easetype", then sends
// "oncomplete" (with "oncompleteparams") to "oncompletetarget" or the target. Loops as "looptype" says.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
		easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint,
		easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
		easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce,
		easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
	}
	public enum LoopType { none, loop, pingPong }

	public string type;      // "move", "scale", "shake"
	public bool from;
	Hashtable args;
	float time = 1f, delay, elapsed;
	bool isLocal, started, reverse;
	EaseType ease = EaseType.easeOutExpo;
	LoopType loop = LoopType.none;
	Vector3 start, end;

	public static Hashtable Hash (params object[] args)
	{
		Hashtable h = new Hashtable(args.Length / 2);
		// An odd trailing argument is dropped silently here, whereas iTween's own Hash logs an
		// error and returns null.
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo (GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
	public static void MoveTo (GameObject target, Hashtable args) { Launch(target, args, "move", false); }
	public static void MoveFrom (GameObject target, Hashtable args) { Launch(target, args, "move", true); }
	public static void ScaleTo (GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
	public static void ScaleTo (GameObject target, Hashtable args) { Launch(target, args, "scale", false); }
	public static void ScaleFrom (GameObject target, Hashtable args) { Launch(target, args, "scale", true); }
	public static void ShakePosition (GameObject target, Vector3 amount, float time) { Launch(target, Hash("amount", amount, "time", time), "shake", false); }

	/// <summary>Stops and removes every tween on target.</summary>
	public static void Stop (GameObject target)
	{
		if (target == null) return;
		foreach (iTween t in target.GetComponents<iTween>()) { t.enabled = false; Destroy(t); }
	}

	static void Launch (GameObject target, Hashtable args, string type, bool from)
	{
		if (target == null) return;
		iTween t = target.AddComponent<iTween>();
		t.type = type;
		t.from = from;
		t.args = args ?? new Hashtable();
		// Only time, delay, islocal, easetype and looptype are read. Other keys that iTween
		// honours, such as speed or ignoretimescale, are ignored, so the length always comes from
		// time and progress always follows the scaled Time.deltaTime.
		if (t.args.Contains("time")) t.time = Convert.ToSingle(t.args["time"]);
		if (t.args.Contains("delay")) t.delay = Convert.ToSingle(t.args["delay"]);
		if (t.args.Contains("islocal")) t.isLocal = (bool)t.args["islocal"];
		object e = t.args["easetype"];
		if (e is EaseType) t.ease = (EaseType)e;
		else if (e is string) t.ease = (EaseType)Enum.Parse(typeof(EaseType), (string)e, true);
		object l = t.args["looptype"];
		if (l is LoopType) t.loop = (LoopType)l;
		else if (l is string) t.loop = (LoopType)Enum.Parse(typeof(LoopType), (string)l, true);
	}

	Vector3 Current
	{
		get
		{
			if (type == "scale") return transform.localScale;
			return isLocal ? transform.localPosition : transform.position;
		}
		set
		{
			if (type == "scale") transform.localScale = value;
			else if (isLocal) transform.localPosition = value;
			else transform.position = value;
		}
	}

	Vector3 Target (Vector3 cur)
	{
		string key = (type == "scale") ? "scale" : "position";
		object v = args[key];
		Vector3 r = cur;
		if (v is Vector3) r = (Vector3)v;
		else if (v is Transform) r = (type == "scale") ? ((Transform)v).localScale : (isLocal ? ((Transform)v).localPosition : ((Transform)v).position);
		if (args.Contains("x")) r.x = Convert.ToSingle(args["x"]);
		if (args.Contains("y")) r.y = Convert.ToSingle(args["y"]);
		if (args.Contains("z")) r.z = Convert.ToSingle(args["z"]);
		return r;
	}

	void Begin ()
	{
		started = true;
		foreach (iTween other in GetComponents<iTween>())
			if (other != this && other.started && other.type == type) { other.enabled = false; Destroy(other); }
		start = Current;
		if (type == "shake") end = args["amount"] is Vector3 ? (Vector3)args["amount"] : Vector3.zero;
		else
		{
			end = Target(start);
			if (from) { Vector3 s = start; start = end; end = s; Current = start; }
		}
		Call("onstart");
	}

	void Update ()
	{
		if (!started)
		{
			delay -= Time.deltaTime;
			if (delay > 0f) return;
			Begin();
		}
		elapsed += Time.deltaTime;
		float p = (time <= 0f) ? 1f : Mathf.Clamp01(elapsed / time);
		Apply(reverse ? 1f - p : p);
		Call("onupdate");
		if (p < 1f) return;

		Call("oncomplete");
		if (loop == LoopType.none || type == "shake") { enabled = false; Destroy(this); return; }
		elapsed = 0f;
		if (loop == LoopType.pingPong) reverse = !reverse;
	}

	void Apply (float p)
	{
		if (type == "shake")
		{
			float k = 1f - p;
			Current = (p >= 1f) ? start : start + new Vector3(
				UnityEngine.Random.Range(-end.x, end.x) * k, UnityEngine.Random.Range(-end.y, end.y) * k, UnityEngine.Random.Range(-end.z, end.z) * k);
			return;
		}
		float f = Ease(ease, p);
		Current = start + (end - start) * f;
	}

	void Call (string key)
	{
		string method = args[key] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject target = args[key + "target"] as GameObject;
		if (target == null) target = gameObject;
		object param = args[key + "params"];
		if (param == null) target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Eased fraction of the way for p in 0..1 (0 at 0, 1 at 1; overshoots for spring/back/elastic).</summary>
	static float Ease (EaseType e, float p)
	{
		string n = e.ToString();
		bool isIn = n.StartsWith("easeIn") && !n.StartsWith("easeInOut"), isInOut = n.StartsWith("easeInOut");
		Func<float, float> f; // the ease-in curve
		if (n.EndsWith("Quad")) f = t => t * t;
		else if (n.EndsWith("Cubic")) f = t => t * t * t;
		else if (n.EndsWith("Quart")) f = t => t * t * t * t;
		else if (n.EndsWith("Quint")) f = t => t * t * t * t * t;
		else if (n.EndsWith("Sine")) f = t => 1f - Mathf.Cos(t * Mathf.PI / 2f);
		else if (n.EndsWith("Expo")) f = t => (t <= 0f) ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
		else if (n.EndsWith("Circ")) f = t => 1f - Mathf.Sqrt(1f - t * t);
		else if (n.EndsWith("Back")) f = t => t * t * (2.70158f * t - 1.70158f);
		else if (n.EndsWith("Elastic")) f = t => (t <= 0f || t >= 1f) ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
		else if (n.EndsWith("Bounce")) f = t => 1f - Bounce(1f - t);
		else if (e == EaseType.spring)
			return (Mathf.Sin(p * Mathf.PI * (0.2f + 2.5f * p * p * p)) * Mathf.Pow(1f - p, 2.2f) + p) * (1f + 1.2f * (1f - p));
		else if (e == EaseType.punch)
			return (p <= 0f || p >= 1f) ? 0f : Mathf.Pow(2f, -10f * p) * Mathf.Sin((p - 0.075f) * 2f * Mathf.PI / 0.3f);
		else return p;
		if (isIn) return f(p);
		if (!isInOut) return 1f - f(1f - p);
		return (p < 0.5f) ? f(2f * p) / 2f : 1f - f(2f - 2f * p) / 2f;
	}

	static float Bounce (float t)
	{
		if (t < 1f / 2.75f) return 7.5625f * t * t;
		if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
		if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
		t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
	}
}
