// Stand-in for iTween (the tweening library), written from how the game's scripts call it: a tween
// is an iTween component added on its target and stepped each frame in Update with Time.deltaTime.
// Keys (any case): x, y, z, position, scale, time or speed, delay, islocal, path (Vector3[]),
// easetype, from/to (ValueTo: float), onupdate (+ onupdatetarget), oncomplete (+ oncompletetarget,
// oncompleteparams). Callbacks go through SendMessage, so private handlers are reached.
// A new tween of the same kind on a target replaces the running one; Stop never calls oncomplete.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInOutQuad, easeOutQuad }

	string kind;
	Hashtable args;
	float time, delay, elapsed, pathLength;
	EaseType ease;
	bool local, begun, done;
	Vector3 from, to;
	Vector3[] path;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, "shakeposition", args); }
	public static void ShakeScale(GameObject target, Hashtable args) { Launch(target, "shakescale", args); }

	/// <summary>Removes every tween on the target without calling oncomplete.</summary>
	public static void Stop(GameObject target)
	{
		foreach (iTween t in target.GetComponents<iTween>()) t.Remove();
	}

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		Hashtable a = new Hashtable();
		foreach (DictionaryEntry e in args) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
		foreach (iTween old in target.GetComponents<iTween>())
			if (old.kind == kind && (kind != "value" || Equals(old.args["onupdate"], a["onupdate"]))) old.Remove();
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = a;
		t.time = a.ContainsKey("time") ? F(a["time"]) : 1f;
		t.delay = a.ContainsKey("delay") ? F(a["delay"]) : 0f;
		t.ease = a.ContainsKey("easetype") ? (EaseType)a["easetype"] : EaseType.linear;
		t.local = a.ContainsKey("islocal") && (bool)a["islocal"];
	}

	static float F(object o) { return System.Convert.ToSingle(o); }

	void Remove()
	{
		done = true;
		if (begun && kind.StartsWith("shake")) Set(from);
		Destroy(this);
	}

	Vector3 Get()
	{
		if (kind == "move" || kind == "shakeposition") return local ? transform.localPosition : transform.position;
		return transform.localScale;
	}

	void Set(Vector3 v)
	{
		if (kind == "shakescale" || kind == "scale") transform.localScale = v;
		else if (local) transform.localPosition = v;
		else transform.position = v;
	}

	// Start values are read when the tween begins (after its delay), from where the target is then.
	void Begin()
	{
		begun = true;
		if (kind == "value")
		{
			from = new Vector3(F(args["from"]), 0, 0);
			to = new Vector3(F(args["to"]), 0, 0);
			return;
		}
		from = to = Get();
		if (kind.StartsWith("shake")) return;
		if (args.ContainsKey("position")) to = (Vector3)args["position"];
		if (args.ContainsKey("scale")) to = (Vector3)args["scale"];
		if (args.ContainsKey("x")) to.x = F(args["x"]);
		if (args.ContainsKey("y")) to.y = F(args["y"]);
		if (args.ContainsKey("z")) to.z = F(args["z"]);
		float length = Vector3.Distance(from, to);
		if (kind == "move" && args["path"] is Vector3[] points)
		{
			path = new Vector3[points.Length + 1];
			path[0] = from;
			points.CopyTo(path, 1);
			for (int i = 1; i < path.Length; i++) pathLength += Vector3.Distance(path[i - 1], path[i]);
			length = pathLength;
		}
		if (args.ContainsKey("speed")) time = length / F(args["speed"]);
	}

	void Update()
	{
		if (done) return;
		elapsed += Time.deltaTime;
		if (elapsed < delay) return;
		if (!begun) Begin();
		float t = time > 0 ? Mathf.Clamp01((elapsed - delay) / time) : 1f;
		Step(t);
		if (t >= 1f) Complete();
	}

	void Step(float t)
	{
		float e = Ease(t);
		if (kind == "value")
		{
			float v = from.x + (to.x - from.x) * e;
			GameObject receiver = args["onupdatetarget"] as GameObject ?? gameObject;
			if (args["onupdate"] is string method) receiver.SendMessage(method, v);
		}
		else if (kind.StartsWith("shake"))
		{
			Vector3 amount = new Vector3(args.ContainsKey("x") ? F(args["x"]) : 0, args.ContainsKey("y") ? F(args["y"]) : 0, args.ContainsKey("z") ? F(args["z"]) : 0);
			// The offset shrinks towards the end; the last step puts the target back where it was.
			float k = 1f - t;
			Set(t >= 1f ? from : from + new Vector3(Random.Range(-amount.x, amount.x) * k, Random.Range(-amount.y, amount.y) * k, Random.Range(-amount.z, amount.z) * k));
		}
		else if (path != null) Set(OnPath(e));
		else Set(from + (to - from) * e);
	}

	Vector3 OnPath(float e)
	{
		float d = e * pathLength;
		for (int i = 1; i < path.Length; i++)
		{
			float seg = Vector3.Distance(path[i - 1], path[i]);
			if (d <= seg && seg > 0) return path[i - 1] + (path[i] - path[i - 1]) * (d / seg);
			d -= seg;
		}
		return path[path.Length - 1];
	}

	float Ease(float t)
	{
		switch (ease)
		{
			case EaseType.easeOutQuad: return t * (2f - t);
			case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			default: return t;
		}
	}

	void Complete()
	{
		done = true;
		Destroy(this);
		if (!(args["oncomplete"] is string method)) return;
		GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
		if (receiver == null) return;
		if (args.ContainsKey("oncompleteparams")) receiver.SendMessage(method, args["oncompleteparams"]);
		else receiver.SendMessage(method);
	}
}
