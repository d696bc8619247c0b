// Stand-in for iTween: each tween is an iTween component on the tweened object that advances with scaled
// Time.deltaTime in Update, eases, and on completion sends "oncomplete" to "oncompletetarget" (or the object) and
// removes itself; PutOnPath places an object at a fraction of the length of a waypoint polyline. Not the real library.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only three ease types exist in this stub, unlike iTween, which offers many more such as
	/// easeInOutQuad or easeOutBounce.
	/// </summary>
	public enum EaseType { linear, spring, easeOutExpo }

	enum Kind { MoveTo, MoveBy, ScaleTo, ScaleFrom, PunchScale, ShakePosition, ShakeRotation }

	Kind kind;
	Hashtable args;
	float time = 1f, elapsed, last;
	EaseType ease = EaseType.easeOutExpo;
	Vector3 from, to, offset;
	Vector3[] path;

	public static Hashtable Hash(params object[] args)
	{
		var h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	public static void MoveTo(GameObject target, Hashtable args) => Launch(target, Kind.MoveTo, args);
	public static void MoveBy(GameObject target, Hashtable args) => Launch(target, Kind.MoveBy, args);
	public static void MoveBy(GameObject target, Vector3 amount, float time) => MoveBy(target, Hash("amount", amount, "time", time));
	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, Kind.ScaleTo, args);
	public static void ScaleFrom(GameObject target, Hashtable args) => Launch(target, Kind.ScaleFrom, args);
	public static void PunchScale(GameObject target, Hashtable args) => Launch(target, Kind.PunchScale, args);
	public static void ShakePosition(GameObject target, Vector3 amount, float time) => Launch(target, Kind.ShakePosition, Hash("amount", amount, "time", time));
	public static void ShakeRotation(GameObject target, Vector3 amount, float time) => Launch(target, Kind.ShakeRotation, Hash("amount", amount, "time", time));

	public static void PutOnPath(GameObject target, Transform[] path, float percent) =>
		target.transform.position = PointOnPath(Array.ConvertAll(path, t => t.position), percent);

	/// <summary>
	/// Waypoints are joined by straight segments here, both for MoveTo with a path and for
	/// PutOnPath. iTween instead places the object on a smooth curve drawn through the waypoints.
	/// </summary>
	static Vector3 PointOnPath(Vector3[] p, float percent)
	{
		float total = 0;
		for (int i = 1; i < p.Length; i++)
			total += Vector3.Distance(p[i - 1], p[i]);
		float d = Mathf.Clamp01(percent) * total;
		for (int i = 1; i < p.Length; i++)
		{
			float seg = Vector3.Distance(p[i - 1], p[i]);
			if (d <= seg && seg > 0)
				return Vector3.Lerp(p[i - 1], p[i], d / seg);
			d -= seg;
		}
		return p[p.Length - 1];
	}

	/// <summary>
	/// Only time, easetype and the oncomplete keys are read, so keys such as delay, looptype or
	/// islocal have no effect, unlike iTween, which honours them.
	/// </summary>
	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		var tw = target.AddComponent<iTween>();
		tw.kind = kind;
		tw.args = args;
		if (args["time"] != null)
			tw.time = Num(args["time"]);
		if (args["easetype"] is EaseType e)
			tw.ease = e;
		tw.Begin();
	}

	static float Num(object o) => o is float f ? f : Convert.ToSingle(o);

	Vector3 Axes(Vector3 v)
	{
		if (args["x"] != null)
			v.x = Num(args["x"]);
		if (args["y"] != null)
			v.y = Num(args["y"]);
		return v;
	}

	static int Channel(Kind k) => k == Kind.MoveTo ? 1 : k == Kind.ScaleTo || k == Kind.ScaleFrom || k == Kind.PunchScale ? 2 : 0;

	void Begin()
	{
		foreach (var other in GetComponents<iTween>())
			if (other != this && Channel(other.kind) == Channel(kind) && Channel(kind) > 0)
			{
				other.enabled = false;
				Destroy(other);
			}
		var scale = transform.localScale;
		switch (kind)
		{
			case Kind.MoveTo:
				from = transform.position;
				if (args["path"] is Vector3[] p)
				{
					path = new Vector3[p.Length + 1];
					path[0] = from;
					p.CopyTo(path, 1);
				}
				else
					to = Axes(args["position"] != null ? (Vector3)args["position"] : from);
				break;
			case Kind.ScaleTo:
				from = scale;
				to = Axes(args["scale"] != null ? (Vector3)args["scale"] : scale);
				break;
			case Kind.ScaleFrom:
				to = scale;
				from = Axes(args["scale"] != null ? (Vector3)args["scale"] : scale);
				transform.localScale = from;
				break;
			case Kind.PunchScale:
				from = scale;
				to = Axes(args["amount"] != null ? (Vector3)args["amount"] : Vector3.zero);
				break;
			default:
				to = Axes(args["amount"] != null ? (Vector3)args["amount"] : Vector3.zero);
				break;
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = time <= 0 ? 1f : Mathf.Clamp01(elapsed / time);
		Apply(t, Ease(ease, t));
		if (t < 1f)
			return;
		Destroy(this);
		if (args["oncomplete"] is string method && method.Length > 0)
		{
			var target = args["oncompletetarget"] as GameObject ?? gameObject;
			target.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
		}
	}

	void Apply(float t, float e)
	{
		float fade = 1f - t;
		switch (kind)
		{
			case Kind.MoveTo:
				transform.position = path != null ? PointOnPath(path, e) : from + (to - from) * e;
				break;
			case Kind.MoveBy:
				transform.position += transform.rotation * (to * (e - last));
				break;
			case Kind.ScaleTo:
			case Kind.ScaleFrom:
				transform.localScale = from + (to - from) * e;
				break;
			case Kind.PunchScale:
				transform.localScale = from + to * (MathF.Sin(t * MathF.PI * 4f) * fade * fade);
				break;
			case Kind.ShakePosition:
				var shake = Random(to) * fade;
				transform.position += shake - offset;
				offset = shake;
				break;
			case Kind.ShakeRotation:
				var turn = Random(to) * fade;
				transform.localRotation = transform.localRotation * Quaternion.Inverse(Quaternion.Euler(offset)) * Quaternion.Euler(turn);
				offset = turn;
				break;
		}
		last = e;
	}

	static Vector3 Random(Vector3 a) =>
		new Vector3(UnityEngine.Random.Range(-a.x, a.x), UnityEngine.Random.Range(-a.y, a.y), UnityEngine.Random.Range(-a.z, a.z));

	static float Ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.linear: return t;
			case EaseType.spring: return 1f - MathF.Exp(-6f * t) * MathF.Cos(3f * MathF.PI * t) * (1f - t);
			default: return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
		}
	}
}
