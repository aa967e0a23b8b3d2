// Stand-in for the Unity engine (UnityEngine.dll): Behaviour, MonoBehaviour (coroutines, Invoke), yield instructions. Not Unity's code; written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get { return _enabled; }
			set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour mb) Runtime.ReconcileOne(mb); }
		}
		public bool isActiveAndEnabled { get { return _enabled && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		// life-cycle state, kept by Runtime
		internal bool _awoken, _onEnabled, _started;

		public bool useGUILayout { get; set; } = true;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
			if (gameObject == null || !gameObject.activeInHierarchy || gameObject._isAsset)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return Coroutines.Start(this, routine, null);
		}
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Messages.FindMethod(GetType(), methodName, value);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = Messages.Invoke(this, m, value) as IEnumerator;
			if (routine == null) return null;
			Coroutine c = StartCoroutine(routine);
			if (c != null) c._methodName = methodName;
			return c;
		}
		[Obsolete] public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, c => c._root == routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) Coroutines.Stop(this, c => c == routine); }
		public void StopCoroutine(string methodName) { Coroutines.Stop(this, c => c._methodName == methodName); }
		public void StopAllCoroutines() { Coroutines.Stop(this, c => true); }

		public void Invoke(string methodName, float time) { Invokes.Add(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Invokes.Add(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Invokes.Cancel(this, null); }
		public void CancelInvoke(string methodName) { Invokes.Cancel(this, methodName); }
		public bool IsInvoking() { return Invokes.Has(this, null); }
		public bool IsInvoking(string methodName) { return Invokes.Has(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float _until;
		public WaitForSecondsRealtime(float time) { _until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < _until; } }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> _p;
		public WaitUntil(Func<bool> predicate) { _p = predicate; }
		public override bool keepWaiting { get { return !_p(); } }
	}
	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> _p;
		public WaitWhile(Func<bool> predicate) { _p = predicate; }
		public override bool keepWaiting { get { return _p(); } }
	}

	// A running coroutine: a stack of iterators (nested IEnumerators run inside their parent).
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _root;
		internal string _methodName;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _wait;          // what the top iterator yielded
		internal float _resumeAt;       // for WaitForSeconds (scaled time)
		internal int _yieldFrame;
		internal bool _done;
		internal Coroutine() { }
	}

	internal static class Coroutines
	{
		internal static List<Coroutine> _all = new List<Coroutine>();

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			var c = new Coroutine { _owner = owner, _root = routine, _methodName = methodName };
			c._stack.Push(routine);
			_all.Add(c);
			Step(c);   // runs at once up to the first yield, as Unity does
			return c;
		}

		internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in _all.ToArray()) if (c._owner == (object)owner && !c._done && which(c)) Finish(c);
		}
		internal static void StopAllOn(GameObject go)
		{
			foreach (Coroutine c in _all.ToArray()) if (!c._done && c._owner._go == go) Finish(c);
		}
		static void Finish(Coroutine c) { c._done = true; c._stack.Clear(); _all.Remove(c); }

		// Runs the coroutine until it yields something that makes it wait.
		static void Step(Coroutine c)
		{
			while (!c._done)
			{
				if (c._owner._destroyed || c._owner._go == null || !c._owner._go.activeInHierarchy) { Finish(c); return; }
				IEnumerator top = c._stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); Finish(c); return; }
				if (!more)
				{
					c._stack.Pop();
					if (c._stack.Count == 0)
					{
						Finish(c);
						// coroutines waiting on this one resume at once, as in Unity
						foreach (Coroutine waiter in _all.ToArray()) if (waiter._wait == (object)c && !waiter._done) Step(waiter);
						return;
					}
					continue;   // parent resumes at once when a nested iterator ends
				}
				object y = top.Current;
				if (y is IEnumerator nested && !(y is CustomYieldInstruction))
				{
					c._stack.Push(nested);
					continue;
				}
				c._wait = y;
				c._yieldFrame = Time.frameCount;
				if (y is WaitForSeconds w) c._resumeAt = Time.time + w._seconds;
				AwaitPendingIO(top);
				return;
			}
		}

		// Frames here do not wait for real time, so a coroutine that polls its own asynchronous file write frame by frame
		// (the patch step's FileStream.BeginWrite) could find it pending after any number of frames on a busy machine.
		// The frame waits for such a write (an IAsyncResult the iterator holds): the coroutine goes on after the same frames on every run.
		static readonly Dictionary<Type, FieldInfo[]> _ioFields = new Dictionary<Type, FieldInfo[]>();
		static void AwaitPendingIO(IEnumerator it)
		{
			if (!_ioFields.TryGetValue(it.GetType(), out FieldInfo[] fields))
				_ioFields[it.GetType()] = fields = it.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(IAsyncResult)).ToArray();
			foreach (FieldInfo f in fields) if (f.GetValue(it) is IAsyncResult ar && !ar.IsCompleted) ar.AsyncWaitHandle.WaitOne();
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object y = c._wait;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			switch (y)
			{
				case null: return Time.frameCount > c._yieldFrame;
				case WaitForSeconds _: return Time.time >= c._resumeAt;
				case Coroutine other: return other._done;
				case CustomYieldInstruction cy: return !cy.keepWaiting;
				case AsyncOperation op: return op.isDone;
				// WaitForFixedUpdate has no case of its own, so it lands here and resumes on the
				// next frame after Update, whereas Unity resumes it after the next FixedUpdate.
				default: return Time.frameCount > c._yieldFrame;
			}
		}

		// Called after Update (endOfFrame false) and at the end of the frame (true).
		internal static void Tick(bool endOfFrame)
		{
			foreach (Coroutine c in _all.ToArray())
			{
				if (c._done) continue;
				if (c._owner._destroyed || c._owner._go == null || !c._owner._go.activeInHierarchy) { Finish(c); continue; }
				if (Ready(c, endOfFrame)) Step(c);
			}
		}
	}

	internal static class Invokes
	{
		internal class Entry { public MonoBehaviour owner; public string method; public float at, repeat; }
		internal static List<Entry> _all = new List<Entry>();

		internal static void Add(MonoBehaviour owner, string method, float time, float repeat)
		{
			_all.Add(new Entry { owner = owner, method = method, at = Time.time + Math.Max(0f, time), repeat = repeat });
		}
		internal static void Cancel(MonoBehaviour owner, string method) { _all.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method)); }
		internal static bool Has(MonoBehaviour owner, string method) { return _all.Any(e => e.owner == (object)owner && (method == null || e.method == method)); }

		internal static void Tick()
		{
			foreach (Entry e in _all.ToArray())
			{
				if (!_all.Contains(e)) continue;
				if (e.owner._destroyed) { _all.Remove(e); continue; }
				if (Time.time < e.at) continue;
				if (e.repeat >= 0f) e.at += Math.Max(e.repeat, 1e-4f); else _all.Remove(e);
				// Unity skips the call (but keeps the schedule) while the behaviour's object is inactive.
				if (!e.owner.gameObject.activeInHierarchy) continue;
				var m = Messages.FindMethod(e.owner.GetType(), e.method, null);
				if (m == null) { Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called."); continue; }
				Messages.Invoke(e.owner, m, null);
			}
		}
	}
}
