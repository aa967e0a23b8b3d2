// Stand-in for the Unity engine (UnityEngine.dll): the player loop (life cycle, destroy queue, finding objects, messages by name). Not Unity's code; written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class Runtime
	{
		internal static int AssetScope;   // > 0 while a prefab builder runs: new objects are templates
		internal static int Defer;        // > 0 while a scene builder or a clone runs: Awake/OnEnable wait
		static List<GameObject> _objects = new List<GameObject>();
		static List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();

		internal static void Reset()
		{
			foreach (GameObject g in _objects) { g._destroyed = true; foreach (Component c in g._components) c._destroyed = true; }
			_objects = new List<GameObject>();
			_behaviours = new List<MonoBehaviour>();
			_destroyQueue = new List<KeyValuePair<Object, float>>();
			Coroutines._all = new List<Coroutine>();
			Invokes._all = new List<Invokes.Entry>();
			AssetScope = 0; Defer = 0; FocusBounce = 0;
		}

		internal static void Register(GameObject go) { if (!go._isAsset) _objects.Add(go); }
		internal static IEnumerable<GameObject> LiveObjects() { return _objects.Where(g => !g._destroyed).ToList(); }
		internal static IEnumerable<GameObject> Roots() { return _objects.Where(g => !g._destroyed && g.transform.parent == null).ToList(); }
		internal static int RootIndex(GameObject go) { return Roots().ToList().IndexOf(go); }

		internal static void AddBehaviour(MonoBehaviour mb)
		{
			if (mb._go._isAsset) return;
			_behaviours.Add(mb);
			ReconcileOne(mb);
		}

		// Brings one behaviour's Awake/OnEnable/OnDisable state in line with its object and flag.
		internal static void ReconcileOne(MonoBehaviour mb)
		{
			if (Defer > 0 || mb._destroyed || mb._go == null || mb._go._isAsset || mb._go._destroyed) return;
			bool act = mb._go.activeInHierarchy;
			if (act && !mb._awoken)
			{
				mb._awoken = true;
				Messages.Call(mb, "Awake");
				if (mb._destroyed || mb._go._destroyed) return;
				act = mb._go.activeInHierarchy;
			}
			bool want = act && mb.enabled && mb._awoken;
			if (want && !mb._onEnabled) { mb._onEnabled = true; Messages.Call(mb, "OnEnable"); }
			else if (!want && mb._onEnabled) { mb._onEnabled = false; Messages.Call(mb, "OnDisable"); }
		}

		internal static void Reconcile(GameObject go)
		{
			if (Defer > 0 || go._isAsset || go._destroyed) return;
			if (!go.activeInHierarchy) Coroutines.StopAllOn(go);
			foreach (Component c in go._components.ToArray()) if (c is MonoBehaviour mb) ReconcileOne(mb); else if (c is Animation an) an.AutoPlay();
			foreach (Transform ch in go.transform._children.ToArray()) Reconcile(ch.gameObject);
		}
		internal static void OnReparent(GameObject go) { Reconcile(go); }

		// ---- destroy ----
		internal static void QueueDestroy(Object obj, float t)
		{
			if (obj is GameObject g) { if (g._destroyQueued && t <= 0f) return; if (t <= 0f) g._destroyQueued = true; }
			_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
		}

		internal static void ProcessDestroyQueue()
		{
			var due = _destroyQueue.Where(e => e.Value <= Time.time).ToList();
			_destroyQueue.RemoveAll(e => e.Value <= Time.time);
			foreach (var e in due) if (!e.Key._destroyed) DestroyNow(e.Key);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj._destroyed) return;
			if (obj is GameObject go)
			{
				var all = go.SelfAndDescendants(true).ToList();
				foreach (GameObject g in all)
					foreach (Component c in g._components.ToArray())
						if (c is MonoBehaviour mb && mb._onEnabled) { mb._onEnabled = false; Messages.Call(mb, "OnDisable"); }
				foreach (GameObject g in all)
					foreach (Component c in g._components.ToArray())
						if (c is MonoBehaviour mb && mb._awoken && !mb._destroyed) Messages.Call(mb, "OnDestroy");
				foreach (GameObject g in all)
				{
					Coroutines.StopAllOn(g);
					foreach (Component c in g._components) { c._destroyed = true; if (c is MonoBehaviour mb) { Invokes.Cancel(mb, null); _behaviours.Remove(mb); } }
					g._destroyed = true;
					_objects.Remove(g);
				}
				go.transform._parent?._children.Remove(go.transform);
				go.transform._parent = null;
			}
			else if (obj is Component comp)
			{
				// Destroying a Transform returns here without a word; Unity also refuses to
				// destroy a Transform, but it logs an error telling the caller to destroy the
				// GameObject instead.
				if (comp is Transform) return;
				if (comp is MonoBehaviour mb)
				{
					if (mb._onEnabled) { mb._onEnabled = false; Messages.Call(mb, "OnDisable"); }
					if (mb._awoken) Messages.Call(mb, "OnDestroy");
					Coroutines.Stop(mb, c => true);
					Invokes.Cancel(mb, null);
					_behaviours.Remove(mb);
				}
				comp._destroyed = true;
				comp._go?._components.Remove(comp);
			}
			else obj._destroyed = true;
		}

		// ---- find ----
		internal static IEnumerable<Object> FindObjects(Type type)
		{
			if (type == typeof(GameObject) || type == typeof(Object))
				return _objects.Where(g => !g._destroyed && g.activeInHierarchy).Cast<Object>().ToList();
			// Types that are neither components nor interfaces give an empty list here, and Object
			// gives only GameObjects. Unity's FindObjectsOfType also returns loaded objects that
			// are not components, such as materials or other assets.
			if (!typeof(Component).IsAssignableFrom(type) && !type.IsInterface) return new List<Object>();
			return _objects.Where(g => !g._destroyed && g.activeInHierarchy)
				.SelectMany(g => g._components.Where(c => !c._destroyed && type.IsInstanceOfType(c))).Cast<Object>().ToList();
		}

		// ---- the frame ----
		// Script execution order (Unity's project setting, or [DefaultExecutionOrder]): lower first; ties keep creation order.
		internal static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();
		internal static int OrderOf(Type t)
		{
			lock (ExecutionOrder)
			{
				if (!ExecutionOrder.TryGetValue(t, out int o))
					ExecutionOrder[t] = o = (t.GetCustomAttributes(typeof(DefaultExecutionOrder), true).FirstOrDefault() as DefaultExecutionOrder)?.order ?? 0;
				return o;
			}
		}
		internal static List<MonoBehaviour> Ordered(IEnumerable<MonoBehaviour> list)
		{
			var l = list.ToList();
			return l.Any(b => OrderOf(b.GetType()) != 0) ? l.OrderBy(b => OrderOf(b.GetType())).ToList() : l;
		}

		// After a scene is built: Awake/OnEnable for every behaviour of the new objects, in execution order.
		internal static void ActivateScene()
		{
			var all = new List<MonoBehaviour>();
			foreach (GameObject r in Roots())
				foreach (GameObject g in r.SelfAndDescendants(true))
					all.AddRange(g._components.OfType<MonoBehaviour>());
			foreach (MonoBehaviour mb in Ordered(all)) ReconcileOne(mb);
		}

		internal static void RunStarts()
		{
			for (int pass = 0; pass < 20; pass++)
			{
				var todo = Ordered(_behaviours.Where(b => !b._started && b._onEnabled && !b._destroyed));
				if (todo.Count == 0) return;
				foreach (MonoBehaviour mb in todo)
				{
					if (mb._started || !mb._onEnabled || mb._destroyed) continue;
					mb._started = true;
					object r = Messages.Call(mb, "Start");
					if (r is IEnumerator e) mb.StartCoroutine(e);
				}
			}
		}

		internal static void CallAll(string method)
		{
			foreach (MonoBehaviour mb in Ordered(_behaviours))
				if (mb._started && mb._onEnabled && !mb._destroyed && Messages.HasLifeCycle(mb.GetType(), method))
					Messages.Call(mb, method);
		}

		internal static void TickAnimations()
		{
			foreach (GameObject g in _objects.ToArray())
				if (!g._destroyed && g.activeInHierarchy)
					foreach (Component c in g._components.ToArray())
						if (c is Animation a && a.enabled && !a._destroyed) a.Tick(Time.deltaTime);
		}

		// Application.OpenURL leaves the app for the browser: the next frame loses focus, the one after regains it.
		internal static int FocusBounce;
		static void SendFocus()
		{
			if (FocusBounce == 0) return;
			bool back = FocusBounce == 2;
			FocusBounce = back ? 0 : 2;
			foreach (MonoBehaviour mb in _behaviours.ToArray())
				if (mb._onEnabled && !mb._destroyed)
				{
					if (back) { Messages.Send1(mb, "OnApplicationFocus", true); Messages.Send1(mb, "OnApplicationPause", false); }
					else { Messages.Send1(mb, "OnApplicationPause", true); Messages.Send1(mb, "OnApplicationFocus", false); }
				}
		}

		internal static void Frame()
		{
			Time.Advance();
			SceneManager.ProcessPending();
			SendFocus();
			RunStarts();
			// FixedUpdate runs exactly once per frame here, before Update. Unity runs it on a
			// fixed timestep instead, so one frame may call it zero, one or several times,
			// depending on the time that has passed.
			CallAll("FixedUpdate");
			CallAll("Update");
			Invokes.Tick();
			Coroutines.Tick(false);
			TickAnimations();
			CallAll("LateUpdate");
			Coroutines.Tick(true);
			ProcessDestroyQueue();
			Input.EndFrame();
		}
	}

	// Finds methods by name on a type and its bases (any access), as Unity's messaging does.
	internal static class Messages
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo> _lifeCycle = new Dictionary<(Type, string), MethodInfo>();
		static readonly Dictionary<(Type, string, Type), MethodInfo> _byArg = new Dictionary<(Type, string, Type), MethodInfo>();

		static MethodInfo Lookup(Type type, string name, Func<MethodInfo, bool> ok)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(All))
					if (m.Name == name && !m.IsGenericMethodDefinition && ok(m)) return m;
			return null;
		}

		static MethodInfo LifeCycle(Type type, string name)
		{
			lock (_lifeCycle)
			{
				if (!_lifeCycle.TryGetValue((type, name), out MethodInfo m))
					_lifeCycle[(type, name)] = m = Lookup(type, name, x => x.GetParameters().Length == 0);
				return m;
			}
		}
		internal static bool HasLifeCycle(Type type, string name) { return LifeCycle(type, name) != null; }

		internal static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = LifeCycle(mb.GetType(), name);
			return m == null ? null : Invoke(mb, m, null);
		}

		internal static void Send1(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, value);
			if (m != null) Invoke(mb, m, value);
		}

		// A method taking no argument, or one that accepts the value.
		internal static MethodInfo FindMethod(Type type, string name, object value)
		{
			Type vt = value?.GetType();
			lock (_byArg)
			{
				if (_byArg.TryGetValue((type, name, vt), out MethodInfo found)) return found;
				Func<MethodInfo, bool> none = x => x.GetParameters().All(p => p.IsOptional);
				Func<MethodInfo, bool> one = x =>
				{
					var ps = x.GetParameters();
					if (ps.Length != 1) return false;
					return value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value);
				};
				// with a value: a method taking it, else one taking nothing; without: one taking nothing, else one taking null
				MethodInfo m = value != null ? Lookup(type, name, one) ?? Lookup(type, name, none) : Lookup(type, name, none) ?? Lookup(type, name, one);
				_byArg[(type, name, vt)] = m;
				return m;
			}
		}

		internal static object Invoke(object target, MethodInfo m, object value)
		{
			var ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : ps.Select((p, i) =>
				i == 0 && (value != null ? p.ParameterType.IsInstanceOfType(value) : !p.IsOptional) ? value : p.IsOptional ? p.DefaultValue : null).ToArray();
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
			catch (ArgumentException e) { Debug.LogException(e); return null; }
		}

		// SendMessage to one object: every MonoBehaviour on it with a matching method (inactive objects get nothing).
		internal static bool Send(GameObject go, string name, object value)
		{
			if (go == null || go._destroyed || !go.activeInHierarchy) return false;
			bool any = false;
			foreach (Component c in go._components.ToArray())
			{
				if (!(c is MonoBehaviour) || c._destroyed) continue;
				MethodInfo m = FindMethod(c.GetType(), name, value);
				if (m == null) continue;
				any = true;
				Invoke(c, m, value);
			}
			return any;
		}
	}
}
