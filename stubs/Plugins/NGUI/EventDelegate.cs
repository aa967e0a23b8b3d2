// Stand-in for NGUI's EventDelegate: a call of a method found by name on a MonoBehaviour (with parameters), or of a plain callback. Not the plug-in's code; written from the game's calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
	public delegate void Callback();

	/// <summary>One argument: a fixed value, or obj (or obj's field/property named field).</summary>
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		[NonSerialized] object mValue;
		[NonSerialized] public Type expectedType = typeof(void);

		public Parameter() { }
		public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }
		public Parameter(object val) { mValue = val; }

		public object value
		{
			get
			{
				if (mValue != null) return mValue;
				if (obj != null && !string.IsNullOrEmpty(this.field))
				{
					Type t = obj.GetType();
					const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
					PropertyInfo pi = t.GetProperty(this.field, flags);
					if (pi != null) return pi.GetValue(obj, null);
					FieldInfo fi = t.GetField(this.field, flags);
					if (fi != null) return fi.GetValue(obj);
				}
				if (obj != null) return obj;
				return null;
			}
			set { mValue = value; }
		}

		public Type type { get { return mValue != null ? mValue.GetType() : obj == null ? typeof(void) : obj.GetType(); } }
	}

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	public bool oneShot = false;

	[NonSerialized] Callback mCachedCallback;
	[NonSerialized] bool mRawDelegate = false;
	[NonSerialized] object mCached;   // set once the method is looked up (an object, so a clone looks it up again)
	[NonSerialized] MethodInfo mMethod;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } set { mTarget = value; mCachedCallback = null; mRawDelegate = false; mCached = null; mMethod = null; mParameters = null; } }
	public string methodName { get { return mMethodName; } set { mMethodName = value; mCachedCallback = null; mRawDelegate = false; mCached = null; mMethod = null; mParameters = null; } }

	/// <summary>One slot per parameter of the named method.</summary>
	public Parameter[] parameters { get { if (mCached == null) Cache(); return mParameters; } }

	public bool isValid { get { if (mCached == null) Cache(); return (mRawDelegate && mCachedCallback != null) || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }
	public bool isEnabled { get { if (mCached == null) Cache(); if (mRawDelegate && mCachedCallback != null) return true; if (mTarget == null) return false; return mTarget.enabled; } }

	void Set(Callback call)
	{
		Clear();
		if (call == null) return;
		mTarget = call.Target as MonoBehaviour;
		if (mTarget == null) { mRawDelegate = true; mCachedCallback = call; mMethodName = null; }
		else { mMethodName = call.Method.Name; mRawDelegate = false; }
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		Clear();
		mTarget = target;
		mMethodName = methodName;
	}

	public void Clear() { mTarget = null; mMethodName = null; mRawDelegate = false; mCachedCallback = null; mParameters = null; mCached = null; mMethod = null; }

	/// <summary>Finds the method by name on the target's type (any access, base types too) and sizes the parameters.</summary>
	void Cache()
	{
		mCached = this;
		if (mRawDelegate || mTarget == null || string.IsNullOrEmpty(mMethodName)) return;
		mMethod = null;
		for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
		{
			foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (mi.Name == mMethodName) { mMethod = mi; break; }
		}
		if (mMethod == null) { Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType()); return; }
		ParameterInfo[] info = mMethod.GetParameters();
		if (info.Length == 0 && mMethod.ReturnType == typeof(void)) { mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, mMethod); mParameters = null; return; }
		if (mParameters == null || mParameters.Length != info.Length)
		{
			Parameter[] old = mParameters;
			mParameters = new Parameter[info.Length];
			for (int i = 0; i < info.Length; ++i) mParameters[i] = old != null && i < old.Length && old[i] != null ? old[i] : new Parameter();
		}
		for (int i = 0; i < info.Length; ++i) mParameters[i].expectedType = info[i].ParameterType;
	}

	/// <summary>Calls the callback or the named method with the parameters' values; false when there is nothing to call.</summary>
	public bool Execute()
	{
		if (mCached == null) Cache();
		if (mCachedCallback != null)
		{
			if (!mRawDelegate && mTarget == null) return false;
			mCachedCallback();
			return true;
		}
		if (mMethod == null || mTarget == null) return false;
		int n = mParameters != null ? mParameters.Length : 0;
		object[] args = new object[n];
		for (int i = 0; i < n; ++i)
		{
			object v = mParameters[i] != null ? mParameters[i].value : null;
			Type want = mParameters[i] != null ? mParameters[i].expectedType : typeof(object);
			if (v is UnityEngine.Object uo && uo == null) v = null;
			if (v == null && want.IsValueType) v = Activator.CreateInstance(want);
			else if (v != null && want != typeof(void) && !want.IsInstanceOfType(v))
			{
				if (v is GameObject go && typeof(Component).IsAssignableFrom(want)) v = go.GetComponent(want);
				else if (v is Component c && want == typeof(GameObject)) v = c.gameObject;
				else if (v is IConvertible) v = Convert.ChangeType(v, want);
			}
			args[i] = v;
		}
		mMethod.Invoke(mTarget, args);
		return true;
	}

	public override string ToString() { return mTarget != null ? mTarget.GetType().Name + "/" + mMethodName : mRawDelegate ? "[delegate]" : null; }

	public override bool Equals(object obj)
	{
		if (obj == null) return !isValid;
		if (obj is Callback cb)
		{
			if (cb.Equals(mCachedCallback)) return true;
			return mTarget == (cb.Target as MonoBehaviour) && string.Equals(mMethodName, cb.Method.Name);
		}
		if (obj is EventDelegate d) return mTarget == d.mTarget && string.Equals(mMethodName, d.mMethodName) && (mRawDelegate ? d.mRawDelegate && Equals(mCachedCallback, d.mCachedCallback) : !d.mRawDelegate);
		return false;
	}

	public override int GetHashCode() { return 0; }

	/// <summary>Runs each delegate of the list (errors are logged, as NGUI does); one-shot ones are removed after running.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				try { del.Execute(); }
				catch (Exception ex) { Debug.LogError((ex.InnerException ?? ex).ToString()); }
				if (i >= list.Count) break;
				if (list[i] != del) continue;
				if (del.oneShot) { list.RemoveAt(i); continue; }
			}
			++i;
		}
	}

	public static bool IsValid(List<EventDelegate> list)
	{
		if (list != null) foreach (EventDelegate d in list) if (d != null && d.isValid) return true;
		return false;
	}

	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		EventDelegate d = new EventDelegate(callback);
		list.Clear();
		list.Add(d);
		return d;
	}

	public static void Set(List<EventDelegate> list, EventDelegate del) { if (list != null) { list.Clear(); list.Add(del); } }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list) if (d != null && d.Equals(callback)) return d;
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list == null || ev == null) return;
		foreach (EventDelegate d in list) if (d != null && d.Equals(ev)) return;
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i) if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
		return false;
	}

	public static bool Remove(List<EventDelegate> list, EventDelegate ev)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i) if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
		return false;
	}
}
