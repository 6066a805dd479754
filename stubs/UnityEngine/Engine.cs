// Stand-in for the Unity 5 player loop (not Unity): scenes, frames, Start/Update, coroutines, triggers, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal List<Coroutine> routines = new List<Coroutine>();
		public static void print(object message) => Debug.Log(message);

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine c = new Coroutine { routine = routine };
			routines.Add(c);
			c.Advance();
			return c;
		}
	}

	public class Coroutine
	{
		internal IEnumerator routine;
		internal float wakeAt;
		internal int wakeFrame;
		internal bool done;
		internal void Advance()
		{
			try
			{
				done = !routine.MoveNext();
				wakeFrame = Time.frameCount + 1;
				// Only WaitForSeconds delays a coroutine here; any other yielded value, a nested
				// Coroutine included, resumes next frame, whereas Unity waits for a yielded
				// Coroutine to finish.
				if (routine.Current is WaitForSeconds w) wakeAt = Time.time + w.seconds;
			}
			catch (Exception e) { done = true; Debug.LogException(e); }
		}
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		public static float deltaTime = 1f / 30, smoothDeltaTime = 1f / 30, timeScale = 1, time;
		public static int frameCount;
	}

	public static class Engine
	{
		public static List<GameObject> Roots = new List<GameObject>();
		internal static List<(Object obj, float at)> doomed = new List<(Object, float)>();
		static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		internal static string pendingLevel;
		public static int loadedLevel;

		public static void AddScene(string name, Action build) => scenes.Add((name, build));

		public static void LoadScene(string nameOrIndex)
		{
			int i = scenes.FindIndex(s => s.name == nameOrIndex);
			if (i < 0) i = int.Parse(nameOrIndex);
			Clear();
			loadedLevel = i;
			scenes[i].build();
		}

		public static void Clear()
		{
			foreach (GameObject g in Roots.ToList()) Kill(g);
			Roots.Clear();
			doomed.Clear();
			touching.Clear();
		}

		public static IEnumerable<GameObject> Tree(GameObject g) =>
			new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));

		public static IEnumerable<GameObject> All() =>
			Roots.ToList().SelectMany(Tree).Where(g => !g.destroyed && g.activeInHierarchy);

		static MethodInfo Method(Type t, string name)
		{
			if (methods.TryGetValue((t, name), out MethodInfo m)) return m;
			for (Type b = t; b != null && m == null; b = b.BaseType)
				m = b.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
			return methods[(t, name)] = m;
		}

		// Calls a script's message method (Start, Update, OnTriggerEnter...) if it has one; a throw is logged.
		public static void Send(Component c, string name, params object[] args)
		{
			MethodInfo m = Method(c.GetType(), name);
			if (m == null) return;
			try { m.Invoke(c, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		static bool Live(Behaviour b) => !b.destroyed && b.isActiveAndEnabled;

		public static void Step()
		{
			Time.frameCount++;
			// Time.time grows by deltaTime and ignores timeScale, unlike Unity, where scaled time
			// stops at timeScale 0.
			Time.time += Time.deltaTime;
			List<Behaviour> all = All().SelectMany(g => g.comps).OfType<Behaviour>().ToList();
			foreach (MonoBehaviour b in all.OfType<MonoBehaviour>())
				if (!b.started && Live(b)) { b.started = true; Send(b, "Start"); }
			// FixedUpdate runs exactly once per frame and LateUpdate is never sent, whereas Unity
			// runs FixedUpdate on its own fixed timestep and calls LateUpdate after Update.
			foreach (string phase in new[] { "FixedUpdate", "Update" })
				foreach (Behaviour b in all)
					if (Live(b) && (!(b is MonoBehaviour mb) || mb.started)) Send(b, phase);
			foreach (MonoBehaviour b in all.OfType<MonoBehaviour>())
				foreach (Coroutine c in b.routines.ToList())
					if (!b.destroyed && b.gameObject.activeInHierarchy && !c.done && Time.frameCount >= c.wakeFrame && Time.time >= c.wakeAt - 1e-4f) c.Advance();
			all.OfType<MonoBehaviour>().ToList().ForEach(b => b.routines.RemoveAll(c => c.done));
			Triggers();
			foreach (var d in doomed.Where(d => d.at <= Time.time + 1e-4f).ToList())
			{
				doomed.Remove(d);
				if (d.obj is GameObject g) Kill(g);
				else if (d.obj is Component c && !(c is Transform)) { c.gameObject.comps.Remove(c); c.destroyed = true; }
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		static void Kill(GameObject g)
		{
			if (g.destroyed) return;
			if (g.transform._parent != null) g.transform._parent.children.Remove(g.transform);
			else Roots.Remove(g);
			foreach (GameObject x in Tree(g).ToList())
			{
				x.destroyed = true;
				x.comps.ForEach(c => c.destroyed = true);
			}
		}

		static void Triggers()
		{
			List<Collider> cols = All().SelectMany(g => g.comps).OfType<Collider>().Where(c => c.enabled).ToList();
			var now = new HashSet<(Collider, Collider)>();
			foreach (Collider t in cols.Where(c => c.isTrigger))
				foreach (Collider o in cols)
					if (o.gameObject != t.gameObject && t.bounds.Intersects(o.bounds)) now.Add((t, o));
			foreach (var p in now.Where(p => !touching.Contains(p))) Touch(p, "OnTriggerEnter");
			foreach (var p in touching.Where(p => !now.Contains(p) && !p.Item1.destroyed && !p.Item2.destroyed && p.Item1.gameObject.activeInHierarchy && p.Item2.gameObject.activeInHierarchy)) Touch(p, "OnTriggerExit");
			touching = now;
		}

		static void Touch((Collider t, Collider o) p, string message)
		{
			p.t.gameObject.comps.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, message, p.o));
			p.o.gameObject.comps.OfType<MonoBehaviour>().ToList().ForEach(b => Send(b, message, p.t));
		}

		// Instantiate: clones the whole hierarchy; references among the original's own objects point into the clone.
		internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject src = original is Component oc ? oc.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree(src, map);
			copy.name = src.name + "(Clone)";
			Roots.Add(copy);
			foreach (var pair in map.ToList())
				if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
			copy.transform._parent = null;
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			return map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name, false) { tag = src.tag, layer = src.layer, activeSelf = src.activeSelf };
			map[src] = g;
			g.comps.Clear();
			foreach (Component c in src.comps)
			{
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = g;
				g.comps.Add(n);
				map[c] = n;
				if (n is Transform t) g.transform = t;
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject c = CloneTree(child.gameObject, map);
				c.transform._parent = g.transform;
				g.transform.children.Add(c.transform);
			}
			return g;
		}

		static readonly string[] own = { "gameObject", "_parent", "children", "started", "routines", "destroyed" };

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool engine = t.Assembly == typeof(Engine).Assembly;
					// Private script fields are skipped even when marked SerializeField, and
					// dictionaries are carried over, unlike Unity, which copies serialized fields
					// only.
					if (own.Contains(f.Name) || !engine && !f.IsPublic) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			switch (v)
			{
				case Object o: return map.TryGetValue(o, out Object c) ? c : o;
				case Events.UnityEventBase e: return e.Clone();
				case Array a:
					Array b = (Array)a.Clone();
					for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map), i);
					return b;
				case IDictionary d:
					IDictionary n = (IDictionary)Activator.CreateInstance(v.GetType());
					foreach (DictionaryEntry e in d) n[e.Key] = e.Value;
					return n;
				default: return v;
			}
		}
	}
}
