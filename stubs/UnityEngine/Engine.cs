// Stand-in for the Unity engine's player loop (not a Unity API): scenes and prefabs from the host's tables, serialized-field
// filling, messages by reflection, coroutines, destroys, and a frame loop with a fixed step. Used by host/ and tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FixedStep = 1f / 30;
		public static Dictionary<string, Action> Scenes { get; } = new Dictionary<string, Action>();
		public static Dictionary<string, Func<GameObject>> Prefabs { get; } = new Dictionary<string, Func<GameObject>>();
		public static Dictionary<string, int> ArrayLengths { get; } = new Dictionary<string, int>();
		/// <summary>"TypeName.fieldName" of serialized fields that the scenes leave empty: the engine does not fill them.</summary>
		public static HashSet<string> EmptyFields { get; } = new HashSet<string>();
		public static string SceneName { get; private set; }
		public static event Action<string> SceneLoaded;
		public static bool QuitRequested { get; set; }
		/// <summary>Exceptions thrown by game code in messages and coroutines (Unity logs them and goes on).</summary>
		public static List<Exception> Errors { get; } = new List<Exception>();

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static int assetDepth, defer;
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<MonoBehaviour> starting = new List<MonoBehaviour>();
		static readonly List<(Object obj, float time)> doomed = new List<(Object, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static (string name, AsyncOperation op, int frame)? pendingLoad;

		// ---- frames ----
		public static void Frame()
		{
			Time.frameCount++;
			// Every Frame advances Time.time by the same scaled step (1/30 s at timeScale 1),
			// where Unity measures real elapsed time per frame and may run several fixed steps, or
			// none, in one frame.
			Time.deltaTime = FixedStep * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (var m in starting.ToArray())
			{
				starting.Remove(m);
				if (!Object.Alive(m) || m.started || !m.isActiveAndEnabled) continue;
				m.started = true;
				if (Send(m, "Start", null) is IEnumerator e) StartRoutine(m, e);
			}
			Resume(0);
			// Only Update is broadcast: FixedUpdate and LateUpdate methods on scripts are never
			// called here, though Unity calls both (FixedUpdate once per fixed step).
			Broadcast("Update"); Resume(1);
			Resume(2);
			foreach (var d in doomed.Where(d => d.time <= Time.time + 1e-4f).ToList()) { doomed.Remove(d); DestroyNow(d.obj); }
			if (pendingLoad is var (name, op, frame))
			{
				if (op == null || Time.frameCount > frame) { pendingLoad = null; LoadScene(name); if (op != null) { op.progress = 1; op.isDone = true; } }
				else op.progress = 0.9f;
			}
			Input.EndFrame();
		}

		public static void Run(float seconds) { for (int i = (int)Math.Round(seconds / FixedStep); i > 0; i--) Frame(); }
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			for (float t = 0; t < maxSeconds; t += FixedStep) { if (condition()) return true; Frame(); }
			return condition();
		}

		/// <summary>The app goes to the background (true) or comes back (false).</summary>
		public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused, false);

		static void Broadcast(string message, object arg = null, bool startedOnly = true)
		{
			foreach (var g in objects.ToArray())
				foreach (var c in g.components.ToArray())
					if (c is MonoBehaviour m && (m.started || !startedOnly) && m.on && !m.destroyed && g.activeInHierarchy && Method(m.GetType(), message) != null)
						Send(m, message, arg);
		}

		// ---- scenes ----
		internal static void RequestLoad(string name, AsyncOperation op) => pendingLoad = (name, op, Time.frameCount);

		public static void LoadScene(string name)
		{
			if (!Scenes.TryGetValue(name, out var build)) throw new ArgumentException("Engine.Scenes has no scene " + name);
			foreach (var g in objects.Where(g => g.transform.parentT == null && !g.keep).ToList()) DestroyNow(g);
			SceneName = name;
			int start = objects.Count;
			defer++;
			try { build(); } finally { defer--; }
			var roots = objects.Skip(start).Where(g => g.transform.parentT == null).ToList();
			foreach (var r in roots) FillTree(r);
			foreach (var r in roots) WakeTree(r);
			SceneLoaded?.Invoke(name);
		}

		internal static GameObject BuildAsset(Func<GameObject> build)
		{
			GameObject root;
			assetDepth++;
			try { root = build(); } finally { assetDepth--; }
			FillTree(root);
			return root;
		}

		public static void Reset()
		{
			foreach (var g in objects.Where(g => g.transform.parentT == null).ToList()) DestroyNow(g);
			objects.Clear(); routines.Clear(); starting.Clear(); doomed.Clear(); Errors.Clear();
			pendingLoad = null; SceneName = null; QuitRequested = false; Application.lastOpenedURL = null;
			Time.time = 0; Time.frameCount = 0; Time.timeScale = 1; Time.deltaTime = FixedStep;
			Input.Reset(); PlayerPrefs.Reset(); Resources.Reset(); TouchScreenKeyboard.Reset(); Caching.CleanCache();
		}

		// ---- objects ----
		internal static void Register(GameObject g) { if (!g.asset) objects.Add(g); }

		internal static List<GameObject> Tree(GameObject g)
		{
			var list = new List<GameObject> { g };
			for (int i = 0; i < list.Count; i++) list.AddRange(list[i].transform.children.Select(t => t.gameObject));
			return list;
		}

		internal static IEnumerable<Object> Find(Type type, bool includeInactive)
		{
			for (int i = 0; i < objects.Count; i++)
			{
				var g = objects[i];
				if (g.destroyed || !(includeInactive || g.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(g)) yield return g;
				foreach (var c in g.components) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}

		internal static void Wake(Component c)
		{
			if (defer > 0 || c.destroyed || !c.go.activeInHierarchy) return;
			if (!c.awoken)
			{
				c.awoken = true;
				Send(c, "Awake", null);
				if (c.destroyed || !c.go.activeInHierarchy) return;
			}
			if (c is Behaviour b && b.on && !b.enabledNow)
			{
				b.enabledNow = true;
				if (c is MonoBehaviour m && !m.started && !starting.Contains(m)) starting.Add(m);
				Send(c, "OnEnable", null);
			}
		}

		internal static void Sleep(Component c, bool deactivated)
		{
			if (c is Behaviour b && b.enabledNow) { b.enabledNow = false; Send(c, "OnDisable", null); }
			if (deactivated && c is MonoBehaviour m) StopRoutines(r => r.owner == m);
		}

		static void WakeTree(GameObject root)
		{
			foreach (var g in Tree(root)) if (g.activeInHierarchy) foreach (var c in g.components.ToArray()) Wake(c);
		}

		internal static void ChangeActivity(GameObject g, Action change)
		{
			var tree = Tree(g);
			var before = tree.Select(x => x.activeInHierarchy).ToArray();
			change();
			for (int i = 0; i < tree.Count; i++)
				if (before[i] && !tree[i].activeInHierarchy) foreach (var c in tree[i].components.ToArray()) Sleep(c, true);
			for (int i = 0; i < tree.Count; i++)
				if (!before[i] && tree[i].activeInHierarchy) foreach (var c in tree[i].components.ToArray()) Wake(c);
		}

		internal static void Destroy(Object obj, float t) { if ((object)obj != null) doomed.Add((obj, t > 0 ? Time.time + t : float.NegativeInfinity)); }

		internal static void DestroyNow(Object o)
		{
			// A Transform is skipped silently, where Unity refuses to destroy a Transform and logs
			// an error.
			if (!Object.Alive(o) || o is Transform) return;
			var tree = o is GameObject g ? Tree(g) : null;
			var comps = tree?.SelectMany(x => x.components).ToList() ?? (o is Component one ? new List<Component> { one } : null);
			if (comps == null) { o.destroyed = true; return; }
			foreach (var c in comps) if (c.go.activeInHierarchy) Sleep(c, true);
			foreach (var c in comps) if (c.awoken) Send(c, "OnDestroy", null);
			foreach (var c in comps) { c.destroyed = true; if (c is MonoBehaviour m) StopRoutines(r => r.owner == m); }
			if (tree == null) { ((Component)o).go.components.Remove((Component)o); return; }
			foreach (var x in tree) x.destroyed = true;
			var t = ((GameObject)o).transform;
			t.parentT?.children.Remove(t);
			objects.RemoveAll(x => x.destroyed);
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original)
		{
			if (!Object.Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var src = original as GameObject ?? (original as Component)?.gameObject;
			if (src == null) return original is Material mat ? new Material(mat) { name = mat.name } : (Object)MemberwiseCopy(original);
			var map = new Dictionary<Object, Object>();
			defer++;
			try
			{
				var root = CopyTree(src, null, map);
				root.name = src.name + "(Clone)";
				root.transform.localPosition = src.transform.position;
				root.transform.localRotation = src.transform.rotation;
				foreach (var p in map.ToList()) if (p.Key is Component c && !(c is Transform)) CopyFields(c, (Component)p.Value, map);
			}
			finally { defer--; }
			WakeTree((GameObject)map[src]);
			return map[original];
		}

		static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			var d = new GameObject(s.name) { tag = s.tag, layer = s.layer, active = s.active };
			map[s] = d;
			map[s.transform] = d.transform;
			d.transform.localPosition = s.transform.localPosition;
			d.transform.localRotation = s.transform.localRotation;
			d.transform.localScale = s.transform.localScale;
			if (parent != null) { d.transform.parentT = parent; parent.children.Add(d.transform); }
			foreach (var c in s.components)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = d;
				if (c is Behaviour b) ((Behaviour)n).on = b.on;
				d.components.Add(n);
				map[c] = n;
			}
			foreach (var child in s.transform.children) CopyTree(child.gameObject, d.transform, map);
			return d;
		}

		static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
		{
			// Copies every instance field that is not readonly or NonSerialized, including private
			// ones without SerializeField; Unity's Instantiate carries over only serialized
			// fields, so such a private field keeps its initializer value in a Unity copy but
			// takes the source's value here.
			for (var t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && TryCopy(f.GetValue(s), map, out var v)) f.SetValue(d, v);
		}

		// Values a copy takes over: engine objects (mapped into the copied tree), arrays and lists (new ones), plain data.
		// Other references (dictionaries, delegates...) are not serialized by Unity; the copy keeps its own.
		static bool TryCopy(object v, Dictionary<Object, Object> map, out object copy)
		{
			copy = v;
			switch (v)
			{
				case null: case string _: return true;
				case Object o: copy = map.TryGetValue(o, out var m) ? m : o; return true;
				case Delegate _: return false;
				case Array a:
					var arr = (Array)a.Clone();
					for (int i = 0; i < arr.Length; i++) if (TryCopy(arr.GetValue(i), map, out var e)) arr.SetValue(e, i);
					copy = arr; return true;
				case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var list = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in l) list.Add(e is Object eo && map.TryGetValue(eo, out var me2) ? me2 : e);
					copy = list; return true;
			}
			var type = v.GetType();
			if (type.IsValueType) return true;
			if (!type.IsDefined(typeof(SerializableAttribute), false) || type.Namespace?.StartsWith("System") == true) return false;
			copy = MemberwiseCopy(v);
			foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				if (TryCopy(f.GetValue(copy), map, out var fv)) f.SetValue(copy, fv);
			return true;
		}

		static object MemberwiseCopy(object v) => typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);

		// ---- serialized fields ----
		/// <summary>Fills the null serialized fields of every component under root (see DESIGN.md) and wakes what it adds.</summary>
		public static void Fill(GameObject root)
		{
			FillTree(root);
			if (!root.asset && defer == 0) WakeTree(root);
		}

		static void FillTree(GameObject root)
		{
			defer++;
			if (root.asset) assetDepth++;
			try
			{
				var work = new Queue<Component>(Tree(root).SelectMany(g => g.components));
				while (work.Count > 0)
				{
					var c = work.Dequeue();
					for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
						foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && f.GetValue(c) == null
								&& !EmptyFields.Contains(f.DeclaringType.Name + "." + f.Name))
								FillField(root, c, f, work);
				}
			}
			finally { defer--; if (root.asset) assetDepth--; }
		}

		/// <summary>
		/// Strings become empty and Lists new empty ones, as after Unity's loading; object fields,
		/// and arrays of them when ArrayLengths names a length, get objects found or made here,
		/// where an unassigned reference in Unity stays null.
		/// </summary>
		static void FillField(GameObject root, Component owner, FieldInfo f, Queue<Component> work)
		{
			var ft = f.FieldType;
			if (ft == typeof(string)) { f.SetValue(owner, ""); return; }
			if (ft.IsArray)
			{
				var et = ft.GetElementType();
				if (!ArrayLengths.TryGetValue(owner.GetType().Name + "." + f.Name, out int n) && !ArrayLengths.TryGetValue(f.DeclaringType.Name + "." + f.Name, out n)) n = 0;
				var arr = Array.CreateInstance(et, Fillable(et) ? n : 0);
				for (int i = 0; i < arr.Length; i++) arr.SetValue(Make(root, owner, et, f.Name + i, work, false), i);
				f.SetValue(owner, arr);
			}
			else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(owner, Activator.CreateInstance(ft));
			else if (Fillable(ft)) f.SetValue(owner, Make(root, owner, ft, f.Name, work, true));
		}

		/// <summary>A script that takes NGUI's clicks or presses, which reach only objects with a collider.</summary>
		public static bool IsButton(Type t) => Method(t, "OnClick") != null || Method(t, "OnPress") != null;

		static bool Fillable(Type t) => typeof(Object).IsAssignableFrom(t) || t == typeof(AnimationCurve);

		static object Make(GameObject root, Component owner, Type t, string name, Queue<Component> work, bool search)
		{
			if (t == typeof(AnimationCurve)) return AnimationCurve.Linear(0, 0, 1, 1);
			// The scene's own object stands in for a field of one of the game's own script types; widgets and other
			// plug-in or engine types get a blank object of their own.
			if (typeof(Component).IsAssignableFrom(t) && t.Assembly != typeof(Engine).Assembly && search)
			{
				var found = Tree(root).SelectMany(g => g.components).Concat(Find(t, true).Cast<Component>().OrderBy(c => c.transform.root.gameObject.keep))
					.FirstOrDefault(c => t.IsInstanceOfType(c) && c != owner);
				if (found != null) return found;
			}
			if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
			{
				if (t.IsAbstract) return null;
				var g = new GameObject(name);
				g.transform.parentT = owner.transform;
				owner.transform.children.Add(g.transform);
				var c = t == typeof(GameObject) || t == typeof(Transform) ? null : g.AddComponent(t);
				if (g.GetComponent<Renderer>() == null) g.AddComponent<Renderer>();
				if (IsButton(t)) g.AddComponent<BoxCollider>();
				foreach (var x in g.components) work.Enqueue(x);
				return t == typeof(GameObject) ? g : t == typeof(Transform) ? g.transform : c;
			}
			if (t.IsAbstract || t.GetConstructor(Type.EmptyTypes) == null) return null;
			var o = (Object)Activator.CreateInstance(t);
			o.name = name;
			return o;
		}

		// ---- messages ----
		static MethodInfo Method(Type type, string name)
		{
			lock (methods)
			{
				if (methods.TryGetValue((type, name), out var m)) return m;
				for (var t = type; m == null && t != null && t != typeof(Object); t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsAbstract && !x.ContainsGenericParameters)
						.OrderBy(x => x.GetParameters().Length).FirstOrDefault();
				return methods[(type, name)] = m;
			}
		}

		internal static object Send(Component c, string name, object arg)
		{
			var m = Method(c.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e) { Report(e.InnerException, c.GetType().Name + "." + name); return null; }
		}

		static void Report(Exception e, string where)
		{
			Errors.Add(e);
			Console.Error.WriteLine("Exception in " + where + ": " + e);
		}

		// ---- coroutines ----
		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner };
			co.stack.Push(routine);
			routines.Add(co);
			Step(co);
			return co;
		}

		internal static void StopRoutines(Func<Coroutine, bool> which) { foreach (var r in routines.ToArray()) if (which(r)) r.done = true; }

		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e, co.owner.GetType().Name + " coroutine"); co.done = true; break; }
				if (co.done) break;
				if (!more) { co.stack.Pop(); co.done = co.stack.Count == 0; continue; }
				if (top.Current is IEnumerator inner) { co.stack.Push(inner); continue; }
				co.wait = top.Current;
				co.frame = Time.frameCount;
				if (co.wait is WaitForSeconds w) co.until = Time.time + w.seconds;
				return;
			}
			routines.Remove(co);
		}

		// phase 0: fixed update (before Update), 1: after Update, 2: end of frame
		static void Resume(int phase)
		{
			foreach (var co in routines.ToArray())
			{
				if (co.done) continue;
				if (!Object.Alive(co.owner) || !co.owner.gameObject.activeInHierarchy) { co.done = true; routines.Remove(co); continue; }
				bool later = Time.frameCount > co.frame;
				bool ready = co.wait switch
				{
					WaitForEndOfFrame _ => phase == 2,
					WaitForFixedUpdate _ => phase == 0 && later,
					WaitForSeconds _ => phase == 1 && later && Time.time >= co.until - 1e-4f,
					Coroutine c => phase == 1 && later && c.done,
					WWW w => phase == 1 && w.isDone,
					AsyncOperation a => phase == 1 && a.isDone,
					_ => phase == 1 && later,
				};
				if (ready) Step(co);
			}
			routines.RemoveAll(r => r.done);
		}
	}
}
