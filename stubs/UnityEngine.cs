// Stand-in for the Unity engine's object model and player loop (UnityEngine): a plain replacement,
// not the engine. Objects, components, lifecycle messages, coroutines, invokes, Instantiate, prefabs,
// scenes and simulated frames at 60 a second; only the members the game's scripts and the player call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		public string name = "";
		internal bool destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		public static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<Component[]>();
			Engine.building++;
			GameObject copy = Engine.CopyTree(source, map, pairs);
			foreach (Component[] pair in pairs) Engine.CopyFields(pair[0], pair[1], map);
			Engine.building--;
			Engine.AwakenTree(copy);
			return map[original];
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.kept = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Engine.objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is T t) return t;
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool asset;
		internal bool kept;
		readonly Transform ownTransform;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			// Every object gets a RectTransform here, where Unity gives an object made by this
			// constructor a plain Transform.
			ownTransform = new RectTransform { gameObject = this };
			components.Add(ownTransform);
			Engine.objects.Add(this);
		}

		public Transform transform { get { return ownTransform; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			// Neither OnEnable nor OnDisable is sent here, unlike Unity, which sends them when an
			// object turns active or inactive.
			if (value) Engine.AwakenTree(this);
			else Engine.StopTree(this);
		}

		/// <summary>The active object of that name.</summary>
		public static GameObject Find(string name)
		{
			// Only a plain name is matched, and the last such object made wins; Unity also reads a
			// name with slashes as a path through the hierarchy.
			return Engine.objects.LastOrDefault(go => go.name == name && go.activeInHierarchy);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			Engine.FillStrings(c);
			if (Engine.building == 0 && !asset && activeInHierarchy) Engine.Awaken(c);
			return c;
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

		/// <summary>
		/// Children are searched whether they are active or not, unlike Unity, whose
		/// GetComponentInChildren without arguments skips inactive objects.
		/// </summary>
		public T GetComponentInChildren<T>()
		{
			T found = GetComponent<T>();
			if (found != null) return found;
			foreach (Transform child in transform.children)
			{
				found = child.gameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		/// <summary>
		/// Inactive children are included, unlike Unity's GetComponentsInChildren without
		/// arguments, which leaves them out.
		/// </summary>
		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>(GetComponents<T>());
			foreach (Transform child in transform.children) found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}
	}

	public class Component : Object
	{
		internal GameObject owner;
		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		public new string name { get { return owner.name; } set { owner.name = value; } }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Setting enabled sends no OnEnable or OnDisable here, unlike Unity.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine(this, routine);
			Engine.coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine co in Engine.coroutines.ToArray())
				if (co.owner == this) co.done = true;
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Engine.now + time, rate = repeatRate });
		}

		public bool IsInvoking(string methodName) { return Engine.invokes.Exists(i => i.owner == this && i.method == methodName); }
		public void CancelInvoke() { Engine.invokes.RemoveAll(i => i.owner == this); }
		public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		internal bool done;
		Coroutine waitingOn;
		double resumeAt;
		int resumeFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

		internal void Step()
		{
			if (done || (waitingOn != null && !waitingOn.done) || Engine.now + 1e-6 < resumeAt || Engine.frameCount < resumeFrame) return;
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Engine.Report(e); more = false; }
			if (done) return;
			if (!more) { done = true; return; }
			object current = routine.Current;
			waitingOn = null;
			resumeAt = 0;
			resumeFrame = 0;
			if (current is WaitForSeconds wait) resumeAt = Engine.now + wait.seconds;
			else if (current is Coroutine co) waitingOn = co;
			else if (current is IEnumerator nested) waitingOn = owner.StartCoroutine(nested);
			else resumeFrame = Engine.frameCount + 1;
		}
	}

	/// <summary>The player's loop: scene objects, frames, timers and the calls by name.</summary>
	public static class Engine
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public double due; public float rate; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static int building;
		internal static double now;
		internal static int frameCount;
		public static bool quit;

		static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		/// <summary>Runs frames for the given simulated seconds, or until the game quits.</summary>
		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds * 60f);
			for (int i = 0; i < frames && !quit; i++) Frame();
		}

		public static void Frame()
		{
			frameCount++;
			now += Time.deltaTime;
			List<MonoBehaviour> live = LiveBehaviours();
			foreach (MonoBehaviour mb in live)
				if (!mb.started && Alive(mb)) { mb.started = true; Send(mb, "Start"); }
			foreach (MonoBehaviour mb in live) if (Alive(mb)) Send(mb, "FixedUpdate");
			// LateUpdate is never sent in this stub, and FixedUpdate runs once per frame; Unity
			// sends LateUpdate after Update and runs FixedUpdate by its own fixed step.
			foreach (MonoBehaviour mb in live) if (Alive(mb)) Send(mb, "Update");
			foreach (Invocation inv in invokes.Where(i => i.due <= now + 1e-6).OrderBy(i => i.due).ToList())
			{
				if (!invokes.Contains(inv)) continue;
				if (inv.rate < 0) invokes.Remove(inv);
				else inv.due += inv.rate;
				if (inv.owner.gameObject.activeInHierarchy) Send(inv.owner, inv.method);
			}
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner.destroyed) co.done = true;
				else co.Step();
			coroutines.RemoveAll(c => c.done);
			invokes.RemoveAll(i => i.owner.destroyed);
			Input.keysUp.Clear();
		}

		/// <summary>Destroys every object, kept ones too, and starts time again (for tests).</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) Destroy(go);
			objects.Clear();
			coroutines.Clear();
			invokes.Clear();
			NotificationCenter.DefaultCenter.Clear();
			Input.keysUp.Clear();
			now = 0;
			frameCount = 0;
			quit = false;
		}

		/// <summary>The scene's root objects, those kept across loads left out.</summary>
		public static List<GameObject> SceneRoots()
		{
			return objects.Where(go => go.transform.parent == null && !go.kept).ToList();
		}

		/// <summary>Turns an object tree into an asset (a prefab): outside every scene, no messages.</summary>
		public static GameObject MakeAsset(GameObject root)
		{
			objects.Remove(root);
			root.asset = true;
			foreach (Transform child in root.transform.children) MakeAsset(child.gameObject);
			return root;
		}

		/// <summary>Builds objects as saved in a scene or prefab: Awake waits until the build ends.</summary>
		public static void Build(Action builder)
		{
			building++;
			try { builder(); }
			finally { building--; }
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null) AwakenTree(go);
		}

		/// <summary>
		/// Destruction takes effect at once and sends no OnDestroy, unlike Unity's Object.Destroy,
		/// which waits until the end of the frame.
		/// </summary>
		public static void Destroy(GameObject go)
		{
			foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			objects.Remove(go);
		}

		internal static void UnloadScene()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && !go.kept) Destroy(go);
			coroutines.RemoveAll(c => c.owner.destroyed);
			invokes.RemoveAll(i => i.owner.destroyed);
		}

		static List<MonoBehaviour> LiveBehaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb && mb.awoken) list.Add(mb);
			return list;
		}

		static bool Alive(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

		internal static void Awaken(Component c)
		{
			if (c is MonoBehaviour mb && !mb.awoken)
			{
				mb.awoken = true;
				Send(mb, "Awake");
			}
		}

		internal static void AwakenTree(GameObject go)
		{
			if (building > 0 || go.asset || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) if (go.activeInHierarchy) Awaken(c);
			foreach (Transform child in go.transform.children.ToArray()) AwakenTree(child.gameObject);
		}

		internal static void StopTree(GameObject go)
		{
			foreach (Component c in go.components)
				if (c is MonoBehaviour mb) mb.StopAllCoroutines();
			foreach (Transform child in go.transform.children) StopTree(child.gameObject);
		}

		/// <summary>Calls a method by name, private or inherited, with no parameter or with the argument.</summary>
		public static bool Send(object target, string method, object arg = null)
		{
			MethodInfo info = Find(target.GetType(), method, arg);
			if (info == null) return false;
			try { info.Invoke(target, info.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Report(e.InnerException); }
			return true;
		}

		static MethodInfo Find(Type type, string name, object arg)
		{
			string key = type.FullName + ":" + name + ":" + (arg == null ? "" : arg.GetType().FullName);
			if (methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				MethodInfo[] candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name).ToArray();
				found = candidates.FirstOrDefault(m => arg != null && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg))
					?? candidates.FirstOrDefault(m => m.GetParameters().Length == 0)
					?? candidates.FirstOrDefault(m => m.GetParameters().Length == 1 && arg == null && !m.GetParameters()[0].ParameterType.IsValueType);
			}
			methods[key] = found;
			return found;
		}

		internal static void Report(Exception e)
		{
			Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
		}

		internal static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<Component[]> pairs)
		{
			// The copy keeps the source's name, where Unity's Instantiate adds "(Clone)" to it.
			var copy = new GameObject(source.name) { tag = source.tag, active = source.active };
			map[source] = copy;
			map[source.transform] = copy.transform;
			pairs.Add(new Component[] { source.transform, copy.transform });
			foreach (Component c in source.components.Skip(1))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
				pairs.Add(new[] { c, n });
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map, pairs).transform.SetParent(copy.transform, false);
			return copy;
		}

		static IEnumerable<FieldInfo> SerialisedFields(Type type)
		{
			for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly)
						yield return f;
		}

		internal static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in SerialisedFields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map));
			FillStrings(to);
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
			if (value is UnityEvent e) return e.CopyWith(target => target is Object t && map.TryGetValue(t, out Object c) ? c : target);
			if (value is Array a)
			{
				Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var n = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) n.Add(Remap(item, map));
				return n;
			}
			// Other values, plain serialisable classes among them, are shared by reference with
			// the original, where Unity gives the copy its own copy of such fields.
			return value;
		}

		/// <summary>Serialised string fields that hold null start as "", as the engine's do.</summary>
		internal static void FillStrings(Component c)
		{
			foreach (FieldInfo f in SerialisedFields(c.GetType()))
				if (f.FieldType == typeof(string) && f.GetValue(c) == null) f.SetValue(c, "");
		}
	}
}
