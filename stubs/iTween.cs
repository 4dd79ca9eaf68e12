// Stand-in for the iTween plug-in: a plain replacement. A tween is a component of its object, runs only
// while that object is active, interpolates linearly over the frames (easing is drawing) and calls its
// onupdate and oncomplete methods by name. A new tween of the same kind replaces the running one.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInBack, easeOutBack, easeInOutCubic, easeOutCubic, easeOutBounce }
	public enum LoopType { none, loop, pingPong }

	string kind;
	Hashtable args;
	float delay, duration, elapsed;
	bool begun, forward = true;
	Vector3 from, to;
	float valueFrom, valueTo;

	public static Hashtable Hash(params object[] pairs)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < pairs.Length; i += 2) table[pairs[i].ToString().ToLowerInvariant()] = pairs[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "move", args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "scale", args); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, "value", args); }

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.components.OfType<iTween>().ToArray()) tween.Finish();
	}

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween tween in target.components.OfType<iTween>().ToArray())
			if (name.Equals(tween.args["name"])) tween.Finish();
	}

	static void Launch(GameObject target, string kind, Hashtable args)
	{
		foreach (iTween running in target.components.OfType<iTween>().ToArray())
			if (running.kind == kind) running.Finish();
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		// Only the time argument sets the length here, and the speed argument that iTween also
		// accepts is ignored.
		tween.delay = Number(args["delay"], 0f);
		tween.duration = Number(args["time"], 1f);
	}

	static float Number(object value, float fallback) { return value == null ? fallback : Convert.ToSingle(value); }

	bool Local { get { return args["islocal"] is bool local && local; } }

	void Begin()
	{
		begun = true;
		Transform t = transform;
		if (kind == "move") from = Local ? t.localPosition : t.position;
		else if (kind == "scale") from = t.localScale;
		else { valueFrom = Number(args["from"], 0f); valueTo = Number(args["to"], 1f); }
		to = new Vector3(Number(args["x"], from.x), Number(args["y"], from.y), Number(args["z"], from.z));
	}

	void Update()
	{
		if (delay > 0f) { delay -= Time.deltaTime; if (delay > 1e-5f) return; }
		if (!begun) Begin();
		elapsed += Time.deltaTime;
		float p = duration <= 0f ? 1f : Math.Min(elapsed / duration, 1f);
		float share = forward ? p : 1f - p;
		Apply(share);
		if (p < 1f) return;
		// A looptype of loop is not handled in this stub: the tween ends and calls oncomplete,
		// while iTween starts a looping tween over again.
		if ("pingPong".Equals(args["looptype"]?.ToString())) { forward = !forward; elapsed = 0f; return; }
		Finish();
		object target = args["oncompletetarget"] ?? gameObject;
		if (args["oncomplete"] != null) SendTo(target, args["oncomplete"].ToString(), null);
	}

	void Apply(float share)
	{
		if (kind == "value")
		{
			float value = valueFrom + (valueTo - valueFrom) * share;
			if (args["onupdate"] != null) SendTo(args["onupdatetarget"] ?? gameObject, args["onupdate"].ToString(), value);
			return;
		}
		Vector3 v = from + (to - from) * share;
		if (kind == "scale") transform.localScale = v;
		else if (Local) transform.localPosition = v;
		else transform.position = v;
	}

	static void SendTo(object target, string method, object arg)
	{
		GameObject go = target as GameObject ?? (target as Component)?.gameObject;
		foreach (Component c in go.components.ToArray())
			if (c is MonoBehaviour && !(c is iTween)) Engine.Send(c, method, arg);
	}

	void Finish()
	{
		destroyed = true;
		gameObject.components.Remove(this);
	}
}
