/*
 * Stand-in for the iTween plug-in, written for this project from what src/ calls. It is not the
 * plug-in itself: MoveTo, MoveBy and RotateBy tweens with easing, looping, pausing and stopping.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One running tween, attached to the object it animates. Static calls create and control them.
/// </summary>
public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only thirteen curves are defined here. iTween's own EaseType also has others, such as
	/// easeInCubic, easeInCirc, spring, easeOutBounce, easeInOutElastic and punch, and this stub
	/// has no value for any of them.
	/// </summary>
	public enum EaseType
	{
		linear,
		easeInQuad, easeOutQuad, easeInOutQuad,
		easeInSine, easeOutSine, easeInOutSine,
		easeInExpo, easeOutExpo, easeInOutExpo,
		easeInBack, easeOutBack, easeInOutBack
	}

	public enum LoopType { none, loop, pingPong }

	enum Kind { MoveTo, MoveBy, RotateBy }

	Kind kind;
	Hashtable args;
	float time = 1f, delay, elapsed;
	bool begun, reverse, isLocal, unscaled, orientToPath;
	EaseType ease = EaseType.easeOutExpo;
	LoopType loop = LoopType.none;
	Space space = Space.Self;
	Vector3[] path;
	float[] lengths;
	object lookTarget;
	Vector3 amount;
	Vector3 appliedOffset;
	Quaternion appliedRotation = Quaternion.identity;

	/// <summary>Pairs up alternating keys and values into a table.</summary>
	public static Hashtable Hash(params object[] keysAndValues)
	{
		var table = new Hashtable();
		if (keysAndValues.Length % 2 != 0)
		{
			Debug.LogError("iTween.Hash needs an even number of arguments");
			return table;
		}
		for (int i = 0; i < keysAndValues.Length; i += 2)
			table[keysAndValues[i]] = keysAndValues[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
	public static void RotateBy(GameObject target, Hashtable args) { Launch(target, args, Kind.RotateBy); }

	public static void Pause(GameObject target) { foreach (iTween t in target.GetComponents<iTween>()) t.enabled = false; }
	public static void Resume(GameObject target) { foreach (iTween t in target.GetComponents<iTween>()) t.enabled = true; }
	public static void Stop(GameObject target) { foreach (iTween t in target.GetComponents<iTween>()) Destroy(t); }

	static void Launch(GameObject target, Hashtable raw, Kind kind)
	{
		if (!target) return;
		// Keys are matched without regard to case ("easeType" and "easetype" are the same key).
		var a = new Hashtable();
		if (raw != null)
			foreach (DictionaryEntry e in raw)
				a[e.Key.ToString().ToLowerInvariant()] = e.Value;
		// A new tween replaces running tweens of the same kind on the object.
		foreach (iTween old in target.GetComponents<iTween>())
			if (old.kind == kind) Destroy(old);
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = a;
		if (a.Contains("time")) t.time = Num(a["time"]);
		if (a.Contains("delay")) t.delay = Num(a["delay"]);
		if (a.Contains("easetype")) t.ease = ParseEnum<EaseType>(a["easetype"], t.ease);
		if (a.Contains("looptype")) t.loop = ParseEnum<LoopType>(a["looptype"], t.loop);
		if (a.Contains("space")) t.space = ParseEnum<Space>(a["space"], t.space);
		t.isLocal = Flag(a, "islocal");
		t.unscaled = Flag(a, "ignoretimescale");
		t.orientToPath = Flag(a, "orienttopath");
		t.lookTarget = a["looktarget"];
	}

	static float Num(object o) { return Convert.ToSingle(o); }

	static bool Flag(Hashtable a, string key) { return a.Contains(key) && Convert.ToBoolean(a[key]); }

	static T ParseEnum<T>(object o, T fallback) where T : struct
	{
		if (o is T) return (T)o;
		T parsed;
		if (o is string && Enum.TryParse((string)o, true, out parsed)) return parsed;
		if (o != null && !(o is string)) return (T)Enum.ToObject(typeof(T), Convert.ToInt32(o));
		Debug.LogWarning("iTween: unknown value " + o + " for " + typeof(T).Name);
		return fallback;
	}

	void Update()
	{
		float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f) return;
			dt = -delay;
			delay = 0f;
		}
		if (!begun) Begin();
		elapsed += dt;
		while (time > 0f && elapsed >= time)
		{
			Apply(reverse ? 0f : 1f);
			if (loop == LoopType.none)
			{
				Finish();
				return;
			}
			elapsed -= time;
			if (loop == LoopType.pingPong) reverse = !reverse;
			else Apply(0f);
		}
		if (time <= 0f)
		{
			Apply(1f);
			Finish();
			return;
		}
		float p = elapsed / time;
		Apply(reverse ? 1f - p : p);
	}

	/// <summary>Reads start values when the delay has run out, as the object stands then.</summary>
	void Begin()
	{
		begun = true;
		if (kind == Kind.MoveTo)
		{
			var nodes = new List<Vector3>();
			Vector3 start = isLocal ? transform.localPosition : transform.position;
			nodes.Add(start);
			object p = args["globalpath"] ?? args["path"];
			bool worldNodes = args.Contains("globalpath") || !isLocal;
			if (p is Vector3[]) AddNodes(nodes, (Vector3[])p, worldNodes);
			else if (p is Transform[])
				foreach (Transform tr in (Transform[])p) AddNodes(nodes, new[] { tr.position }, true);
			else
			{
				object pos = args["position"];
				Vector3 end = pos is Transform ? ToSpace(((Transform)pos).position, true) : pos is Vector3 ? (Vector3)pos : start;
				if (args.Contains("x")) end.x = Num(args["x"]);
				if (args.Contains("y")) end.y = Num(args["y"]);
				if (args.Contains("z")) end.z = Num(args["z"]);
				nodes.Add(end);
			}
			path = nodes.ToArray();
			lengths = new float[path.Length];
			for (int i = 1; i < path.Length; i++)
				lengths[i] = lengths[i - 1] + Vector3.Distance(path[i - 1], path[i]);
		}
		else
		{
			if (args["amount"] is Vector3) amount = (Vector3)args["amount"];
			if (args.Contains("x")) amount.x = Num(args["x"]);
			if (args.Contains("y")) amount.y = Num(args["y"]);
			if (args.Contains("z")) amount.z = Num(args["z"]);
			if (kind == Kind.RotateBy) amount *= 360f;
		}
		if (args.Contains("speed"))
		{
			float distance = kind == Kind.MoveTo ? lengths[lengths.Length - 1] : amount.magnitude;
			float speed = Num(args["speed"]);
			time = speed > 0f ? distance / speed : 0f;
		}
	}

	void AddNodes(List<Vector3> nodes, Vector3[] points, bool world)
	{
		foreach (Vector3 v in points)
		{
			Vector3 n = ToSpace(v, world);
			// The first node is skipped when the object already stands on it.
			if (nodes.Count == 1 && n == nodes[0]) continue;
			nodes.Add(n);
		}
	}

	/// <summary>Turns a point into the space the tween moves in (world, or the parent's when local).</summary>
	Vector3 ToSpace(Vector3 v, bool world)
	{
		if (!isLocal || !world) return v;
		return transform.parent ? transform.parent.InverseTransformPoint(v) : v;
	}

	void Apply(float percent)
	{
		float e = Ease(ease, percent);
		switch (kind)
		{
			case Kind.MoveTo:
				Vector3 pos = PathPoint(e);
				if (isLocal) transform.localPosition = pos;
				else transform.position = pos;
				if (orientToPath)
				{
					float span = lengths[lengths.Length - 1];
					float step = span > 0f ? 0.01f * (reverse ? -1f : 1f) : 0f;
					Vector3 dir = PathPoint(e + step) - pos;
					if (isLocal && transform.parent) dir = transform.parent.TransformDirection(dir);
					if (dir.sqrMagnitude > 1e-10f) transform.rotation = Quaternion.LookRotation(dir);
				}
				else if (lookTarget is Transform && (Transform)lookTarget)
					transform.LookAt((Transform)lookTarget);
				else if (lookTarget is Vector3)
					transform.LookAt((Vector3)lookTarget);
				break;
			case Kind.MoveBy:
				Vector3 offset = amount * e;
				transform.Translate(offset - appliedOffset, space);
				appliedOffset = offset;
				break;
			case Kind.RotateBy:
				Quaternion rot = Quaternion.Euler(amount * e);
				Quaternion delta = Quaternion.Inverse(appliedRotation);
				if (space == Space.Self) transform.localRotation = transform.localRotation * delta * rot;
				else transform.rotation = rot * delta * transform.rotation;
				appliedRotation = rot;
				break;
		}
	}

	/// <summary>The point at fraction f of the path's length; beyond 0..1 it carries on along the end segments.</summary>
	Vector3 PathPoint(float f)
	{
		// Straight lines join the nodes in this stub, so a MoveTo along a path runs corner to
		// corner. iTween's own MoveTo with a path follows a Catmull-Rom spline through the nodes.
		int last = path.Length - 1;
		if (last == 0) return path[0];
		float d = f * lengths[last];
		int i = 1;
		while (i < last && lengths[i] < d) i++;
		float seg = lengths[i] - lengths[i - 1];
		float t = seg > 0f ? (d - lengths[i - 1]) / seg : 1f;
		return Vector3.LerpUnclamped(path[i - 1], path[i], t);
	}

	void Finish()
	{
		enabled = false;
		if (args.Contains("oncomplete"))
		{
			GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
			receiver.SendMessage(args["oncomplete"].ToString(), args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
		Destroy(this);
	}

	/// <summary>Maps linear progress t to eased progress; Out and InOut curves are built from the In curve.</summary>
	static float Ease(EaseType type, float t)
	{
		if (type == EaseType.linear) return t;
		string name = type.ToString();
		Func<float, float> eIn;
		if (name.EndsWith("Quad")) eIn = x => x * x;
		else if (name.EndsWith("Sine")) eIn = x => 1f - Mathf.Cos(x * Mathf.PI / 2f);
		else if (name.EndsWith("Expo")) eIn = x => x <= 0f ? 0f : Mathf.Pow(2f, 10f * (x - 1f));
		else
		{
			const float s = 1.70158f;
			eIn = x => x * x * ((s + 1f) * x - s);
		}
		if (name.StartsWith("easeInOut")) return t < 0.5f ? eIn(2f * t) / 2f : 1f - eIn(2f - 2f * t) / 2f;
		if (name.StartsWith("easeOut")) return 1f - eIn(1f - t);
		return eIn(t);
	}
}

/// <summary>A path made of node transforms, read by the path triggers.</summary>
public class iTweenGlobalPath : MonoBehaviour
{
	public List<Transform> nodes = new List<Transform>();
}
