// Stand-in for the Unity engine (UnityEngine): the world behind the API (object lists, messages by name,
// activation, coroutines, invokes, box triggers, destroy, Instantiate, scene loads, the frame loop). Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class Invocation
	{
		public MonoBehaviour mb;
		public string method;
		public double at;
		public float rate;
	}

	internal static class World
	{
		internal static readonly List<GameObject> objects = new List<GameObject>(), assets = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Collider> colliders = new List<Collider>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		internal static readonly Dictionary<string, Func<Object>> loaders = new Dictionary<string, Func<Object>>();
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
		static List<MonoBehaviour> starts = new List<MonoBehaviour>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static int defer, frame, pendingLoad = -1;
		internal static double time, levelStart;
		internal static float dt, timeScale = 1f;
		internal static string levelName = "";
		internal static bool quit, inFrame;
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// Messages
		static readonly Dictionary<(Type, string, bool), (MethodInfo m, Type arg)> methods = new Dictionary<(Type, string, bool), (MethodInfo, Type)>();

		static (MethodInfo m, Type arg) Method(Type type, string name, bool withArg)
		{
			if (methods.TryGetValue((type, name, withArg), out var found)) return found;
			for (var t = type; found.m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				var m = t.GetMethods(Members).Where(x => x.Name == name && !x.IsGenericMethodDefinition && x.GetParameters().Length <= 1)
					.OrderBy(x => x.GetParameters().Length == (withArg ? 1 : 0) ? 0 : 1).FirstOrDefault();
				if (m != null) found = (m, m.GetParameters().FirstOrDefault()?.ParameterType);
			}
			return methods[(type, name, withArg)] = found;
		}

		internal static bool Call(MonoBehaviour mb, string name, object arg, bool withArg, out object result)
		{
			result = null;
			var (m, at) = Method(mb.GetType(), name, withArg);
			if (m == null) return false;
			try
			{
				object[] args = at == null ? null : new[] { arg ?? (at.IsValueType ? Activator.CreateInstance(at) : null) };
				result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
				if (result is IEnumerator e) result = StartRoutine(mb, e);
			}
			catch (Exception e) { Debug.LogException(e); }
			return true;
		}

		static void Msg(MonoBehaviour mb, string name) => Call(mb, name, null, false, out _);

		internal static bool Send(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (var c in go.comps.ToArray())
				if (c is MonoBehaviour mb && !mb.dead) any |= Call(mb, name, value, value != null, out _);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
			return any;
		}

		static void Phase(string name)
		{
			foreach (var mb in behaviours.ToArray())
				if (mb.live && mb.started && !mb.dead) Msg(mb, name);
		}

		// Activation
		internal static void Attach(GameObject go, Component c)
		{
			c.go = go;
			go.comps.Add(c);
			if (go.asset) return;
			if (c is MonoBehaviour mb) behaviours.Add(mb);
			if (c is Collider col) colliders.Add(col);
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.dead || mb.go.asset || !mb.go.activeInHierarchy) return;
			if (!mb.awoken) { mb.awoken = true; Msg(mb, "Awake"); }
			if (mb.enabled && !mb.live && !mb.dead && mb.go.activeInHierarchy)
			{
				mb.live = true;
				if (!mb.started) starts.Add(mb);
				Msg(mb, "OnEnable");
			}
		}

		static void Sleep(MonoBehaviour mb)
		{
			StopRoutines(mb, r => true);
			if (mb.live) { mb.live = false; Msg(mb, "OnDisable"); }
		}

		static void Activate(GameObject go)
		{
			if (go.dead || go.asset || !go.activeInHierarchy) return;
			foreach (var c in go.comps.ToArray()) if (c is MonoBehaviour mb) Wake(mb);
			foreach (var ch in go.transform.children.ToArray()) Activate(ch.gameObject);
		}

		static void Each(GameObject go, Action<MonoBehaviour> f)
		{
			foreach (var c in go.comps.ToArray()) if (c is MonoBehaviour mb && !mb.dead) f(mb);
			foreach (var ch in go.transform.children.ToArray()) Each(ch.gameObject, f);
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (now == was) return;
			if (!now) Each(go, Sleep);
			else if (defer == 0) Activate(go);
		}

		internal static void EnabledChanged(MonoBehaviour mb)
		{
			if (mb.enabled) { if (defer == 0) Wake(mb); }
			else if (mb.live) { mb.live = false; Msg(mb, "OnDisable"); }
		}

		static void EndDefer()
		{
			if (--defer == 0)
				foreach (var g in objects.ToArray()) if (g.transform._parent == null) Activate(g);
		}

		internal static void MakeAsset(GameObject go)
		{
			if (go.asset) return;
			Each(go, Sleep);
			foreach (var t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.asset = true;
			Sweep();
			assets.Add(go);
		}

		// Destroy
		internal static void Destroy(Object obj, float t)
		{
			if (Object.Alive(obj)) doomed.Add((obj, time + t));
		}

		internal static void Kill(Object obj, bool messages)
		{
			if (!Object.Alive(obj)) return;
			if (obj is GameObject go)
			{
				if (messages)
				{
					Each(go, Sleep);
					Each(go, mb => { if (mb.awoken) Msg(mb, "OnDestroy"); });
				}
				go.transform._parent?.children.Remove(go.transform);
				Bury(go);
			}
			else if (obj is Component c)
			{
				// A Transform is skipped here without any message; Unity refuses to destroy a
				// Transform component and logs an error.
				if (c is Transform) return;
				if (messages && c is MonoBehaviour mb) { Sleep(mb); if (mb.awoken) Msg(mb, "OnDestroy"); }
				c.go.comps.Remove(c);
				c.dead = true;
			}
			else obj.dead = true;
			Sweep();
		}

		static void Bury(GameObject go)
		{
			go.dead = true;
			foreach (var c in go.comps) c.dead = true;
			foreach (var ch in go.transform.children) Bury(ch.gameObject);
		}

		static void Sweep()
		{
			objects.RemoveAll(g => g.dead || g.asset);
			assets.RemoveAll(g => g.dead);
			behaviours.RemoveAll(m => m.dead || m.go.asset);
			colliders.RemoveAll(c => c.dead || c.go.asset);
			invokes.RemoveAll(i => i.mb.dead);
			foreach (var r in routines) if (r.owner.dead) r.done = true;
			routines.RemoveAll(r => r.done);
		}

		static void DestroyDue()
		{
			for (int n = 0; n < 100; n++)
			{
				var due = doomed.Where(d => time >= d.at - 1e-6).ToList();
				if (due.Count == 0) return;
				doomed.RemoveAll(due.Contains);
				foreach (var d in due) Kill(d.obj, true);
			}
		}

		// Instantiate
		internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null)
			{
				var o = original.ShallowCopy();
				o.name = original.name + "(Clone)";
				return o;
			}
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			defer++;
			try
			{
				root = CopyTree(src, map);
				foreach (var p in map.ToArray())
					if (p.Key is Component c && c is not Transform) CopyFields(c, (Component)p.Value, map);
				root.name = src.name + "(Clone)";
				root.transform.localPosition = pos ?? src.transform.position;
				root.transform.localRotation = rot ?? src.transform.rotation;
			}
			finally { defer--; }
			if (defer == 0) Activate(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject s, Dictionary<Object, Object> map)
		{
			var g = new GameObject(s.name) { tag = s.tag, layer = s.layer, selfActive = s.selfActive };
			map[s] = g;
			map[s.transform] = g.transform;
			g.transform.localPosition = s.transform.localPosition;
			g.transform.localRotation = s.transform.localRotation;
			g.transform.localScale = s.transform.localScale;
			foreach (var c in s.comps)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)n)._enabled = b._enabled;
				Attach(g, n);
				map[c] = n;
			}
			foreach (var ch in s.transform.children)
			{
				var t = CopyTree(ch.gameObject, map).transform;
				t._parent = g.transform;
				g.transform.children.Add(t);
			}
			return g;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		// Engine types copy all their state; game scripts copy what the engine serializes (public or [SerializeField]).
		static FieldInfo[] Fields(Type t)
		{
			if (!fieldCache.TryGetValue(t, out var fs))
			{
				bool engine = t.Assembly == typeof(World).Assembly;
				fs = fieldCache[t] = t.GetFields(Members).Where(f => !f.IsLiteral && !f.IsDefined(typeof(NonSerializedAttribute))
					&& !typeof(Delegate).IsAssignableFrom(f.FieldType)
					&& (engine || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)))))).ToArray();
			}
			return fs;
		}

		static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
		{
			for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in Fields(t)) f.SetValue(d, Remap(f.GetValue(s), map));
		}

		static object Remap(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case Object o:
					return map.TryGetValue(o, out var n) ? n : o;
				case Array a when a.Rank == 1:
					var r = (Array)a.Clone();
					var et = a.GetType().GetElementType();
					if (typeof(Object).IsAssignableFrom(et) || et == typeof(object))
						for (int i = 0; i < r.Length; i++) r.SetValue(Remap(a.GetValue(i), map), i);
					return r;
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var nl = (IList)Activator.CreateInstance(v.GetType());
					foreach (var x in l) nl.Add(Remap(x, map));
					return nl;
				// Other reference values, such as instances of plain serializable classes or
				// dictionaries, end up shared between the original and the clone; Unity's
				// serializer gives the clone its own copies of serializable class fields.
				default:
					return v;
			}
		}

		// Finding
		internal static IEnumerable<Object> FindAll(Type type)
		{
			foreach (var g in objects.ToArray())
			{
				if (g.dead || !g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.comps.ToArray()) if (!c.dead && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static GameObject Find(string name)
		{
			if (!name.Contains('/')) return objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
			var parts = name.TrimStart('/').Split('/', 2);
			foreach (var g in objects.OrderBy(g => g.transform._parent == null ? 0 : 1).ToArray())
			{
				if (g.name != parts[0] || (name[0] == '/' && g.transform._parent != null)) continue;
				var t = parts.Length > 1 ? g.transform.Find(parts[1]) : g.transform;
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		// Coroutines
		internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator e)
		{
			var r = new Coroutine { owner = mb };
			if (e == null) { r.done = true; return r; }
			if (mb.dead || !mb.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				r.done = true;
				return r;
			}
			r.stack.Push(e);
			routines.Add(r);
			Step(r);
			return r;
		}

		static void Step(Coroutine r)
		{
			r.wait = null;
			while (r.stack.Count > 0)
			{
				object y;
				try
				{
					var e = r.stack.Peek();
					bool more = e.MoveNext();
					if (r.done) return;
					if (!more) { r.stack.Pop(); continue; }
					y = e.Current;
				}
				catch (Exception ex) { Debug.LogException(ex); break; }
				if (y is IEnumerator sub) { r.stack.Push(sub); continue; }
				r.wait = y;
				r.frame = inFrame ? frame : frame - 1;
				if (y is WaitForSeconds w) r.until = time + w.seconds;
				return;
			}
			r.done = true;
			routines.Remove(r);
		}

		internal static void StopRoutines(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			foreach (var r in routines.Where(r => r.owner == mb && which(r)).ToList()) { r.done = true; routines.Remove(r); }
		}

		static void Resume(bool endOfFrame)
		{
			foreach (var r in routines.ToArray())
			{
				if (r.done || (r.wait is WaitForEndOfFrame) != endOfFrame) continue;
				if (!endOfFrame && r.frame >= frame) continue;
				if (r.wait is WaitForSeconds && time < r.until - 1e-6) continue;
				if (r.wait is Coroutine c && !c.done) continue;
				if (r.wait is WWW w) w.Wait();
				Step(r);
			}
		}

		// Invokes
		internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float rate)
			=> invokes.Add(new Invocation { mb = mb, method = name, at = time + delay, rate = rate });

		static void RunInvokes()
		{
			foreach (var i in invokes.ToArray())
			{
				if (time < i.at - 1e-6 || !invokes.Contains(i)) continue;
				if (i.rate > 0f) i.at += i.rate;
				else if (i.rate == 0f) i.at = time + dt;
				else invokes.Remove(i);
				if (!i.mb.dead && !Call(i.mb, i.method, null, false, out _))
					Debug.LogError("Trying to Invoke method: " + i.mb.GetType().Name + "." + i.method + " couldn't be called.");
			}
		}

		// Box triggers
		static void Triggers()
		{
			var cs = colliders.Where(c => !c.dead && c.enabled && c.go.activeInHierarchy).ToArray();
			var min = new Vector3[cs.Length];
			var max = new Vector3[cs.Length];
			for (int i = 0; i < cs.Length; i++) cs[i].Box(out min[i], out max[i]);
			var now = new HashSet<(Collider, Collider)>();
			var events = new List<(Collider a, Collider b, string msg)>();
			for (int i = 0; i < cs.Length; i++)
				for (int j = i + 1; j < cs.Length; j++)
				{
					if (!cs[i].isTrigger && !cs[j].isTrigger || cs[i].go == cs[j].go) continue;
					if (min[i].x > max[j].x || min[j].x > max[i].x || min[i].y > max[j].y || min[j].y > max[i].y
						|| min[i].z > max[j].z || min[j].z > max[i].z) continue;
					now.Add((cs[i], cs[j]));
					events.Add((cs[i], cs[j], touching.Contains((cs[i], cs[j])) ? "OnTriggerStay" : "OnTriggerEnter"));
				}
			// Pairs that no longer overlap are simply dropped, so this stub never sends
			// OnTriggerExit, which Unity sends when two colliders stop touching; the overlap test
			// here is also a plain box check that needs no Rigidbody, unlike Unity's physics.
			touching = now;
			foreach (var (a, b, msg) in events)
			{
				SendTrigger(a, b, msg);
				SendTrigger(b, a, msg);
			}
		}

		static void SendTrigger(Collider self, Collider other, string msg)
		{
			bool ok(Collider c) => !c.dead && c.enabled && c.go.activeInHierarchy;
			if (!ok(self) || !ok(other)) return;
			foreach (var c in self.go.comps.ToArray())
				if (c is MonoBehaviour mb && mb.awoken && !mb.dead && self.go.activeInHierarchy) Call(mb, msg, other, true, out _);
		}

		// Scenes and resources
		internal static void LoadNow(int index)
		{
			foreach (var g in objects.ToArray()) if (!g.dead && g.transform._parent == null && !g.keep) Kill(g, true);
			levelName = scenes[index].name;
			levelStart = time;
			defer++;
			try { scenes[index].build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { EndDefer(); }
			foreach (var mb in behaviours.ToArray()) if (mb.live && !mb.dead) Call(mb, "OnLevelWasLoaded", index, true, out _);
			DestroyDue();
		}

		internal static Object LoadResource(string name)
		{
			if (loaded.TryGetValue(name, out var o) && Object.Alive(o)) return o;
			if (!loaders.TryGetValue(name, out var load)) return null;
			defer++;
			try
			{
				o = load();
				if (o is GameObject g) MakeAsset(g.transform.root.gameObject);
			}
			finally { EndDefer(); }
			return loaded[name] = o;
		}

		internal static void Quit()
		{
			if (quit) return;
			quit = true;
			foreach (var mb in behaviours.ToArray()) if (mb.live && !mb.dead) Msg(mb, "OnApplicationQuit");
		}

		// The frame
		internal static void Frame()
		{
			inFrame = true;
			Input.Begin();
			dt = EngineHost.FrameTime * timeScale;
			if (frame > 0) time += dt;
			var s = starts;
			starts = new List<MonoBehaviour>();
			foreach (var mb in s)
				if (mb.live && !mb.started && !mb.dead) { mb.started = true; Msg(mb, "Start"); }
			if (timeScale > 0f)
			{
				// FixedUpdate and the trigger pass run exactly once per frame, and only when
				// timeScale is above zero, with the same dt as Update; Unity runs FixedUpdate on a
				// fixed timestep, zero or several times per frame, and gives it fixedDeltaTime.
				Phase("FixedUpdate");
				Triggers();
			}
			Phase("Update");
			RunInvokes();
			Resume(false);
			Phase("LateUpdate");
			GuiState.BeginFrame();
			Phase("OnGUI");
			GuiState.EndFrame();
			Resume(true);
			DestroyDue();
			if (pendingLoad >= 0)
			{
				int i = pendingLoad;
				pendingLoad = -1;
				LoadNow(i);
			}
			Input.End();
			frame++;
			inFrame = false;
		}

		internal static void Reset()
		{
			foreach (var g in objects.Concat(assets).ToArray()) Bury(g);
			Sweep();
			routines.Clear();
			invokes.Clear();
			doomed.Clear();
			starts.Clear();
			touching.Clear();
			scenes.Clear();
			loaders.Clear();
			loaded.Clear();
			defer = frame = 0;
			pendingLoad = -1;
			levelName = "";
			time = levelStart = 0;
			timeScale = 1f;
			dt = 0f;
			quit = inFrame = false;
			Input.Clear();
			GuiState.Reset();
			PlayerPrefs.Load();
			Random.Reseed();
		}
	}
}
