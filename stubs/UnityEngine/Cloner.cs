// Stand-in for the Unity engine (UnityEngine.dll): Instantiate (clones a hierarchy, copies component fields, remaps inner references). Not Unity's code; written from the game's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	// Field copy rules:
	//  - fields Unity serializes (public, or [SerializeField]; not static/readonly/[NonSerialized]) are copied deeply like
	//    Unity does: arrays and List<T> get new containers, [Serializable] class values new instances;
	//  - [NonSerialized] fields are never copied; inside nested [Serializable] values only serialized fields are;
	//  - other (private) component fields are copied when they hold a plain value (primitive, enum, string, struct) or a Unity
	//    Object reference; private collections and other class instances stay the clone's own (fresh from its
	//    field initializers), so clones never share mutable state;
	//  - everywhere, a reference to a GameObject/Component inside the source hierarchy is pointed at its clone.
	internal static class Cloner
	{
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

		internal static Object Clone(Object original, Transform parent)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null) return original.CloneAsset();

			var map = new Dictionary<Object, Object>();
			Runtime.Defer++;
			GameObject root;
			try
			{
				root = CloneTree(srcGo, null, map);
				root.name = srcGo.name + "(Clone)";
				foreach (var pair in map.ToList())
					if (pair.Key is Component sc && !(sc is Transform))
					{
						CopyFields(sc, (Component)pair.Value, map);
						if (pair.Value is MonoBehaviour) Normalize(pair.Value);
					}
				if (parent != null) root.transform.SetParent(parent, false);
			}
			finally { Runtime.Defer--; }
			Runtime.Reconcile(root);
			return original is Component oc ? (Object)map[oc] : root;
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name);
			go._active = src._active; go.layer = src.layer; go.tag = src.tag; go.hideFlags = src.hideFlags;
			map[src] = go;
			map[src.transform] = go.transform;
			Transform s = src.transform, d = go.transform;
			if (parent != null) { d._parent = parent; parent._children.Add(d); }
			d.localPosition = s.localPosition; d.localRotation = s.localRotation; d.localScale = s.localScale;
			foreach (Component c in src._components)
			{
				if (c is Transform || c._destroyed) continue;
				var nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc._go = go;
				if (nc is Behaviour b) b.enabled = ((Behaviour)c).enabled;
				go._components.Add(nc);
				map[c] = nc;
				if (nc is MonoBehaviour mb) Runtime.AddBehaviour(mb);
			}
			foreach (Transform ch in s._children) CloneTree(ch.gameObject, d, map);
			return go;
		}

		static FieldInfo[] Fields(Type type)
		{
			lock (_fields)
			{
				if (_fields.TryGetValue(type, out FieldInfo[] fs)) return fs;
				var list = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
					list.AddRange(t.GetFields(Inst).Where(f => !f.IsInitOnly && !f.IsLiteral));
				return _fields[type] = list.ToArray();
			}
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsNotSerialized) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		static bool IsPlain(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal); }

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in Fields(src.GetType()))
			{
				if (f.IsNotSerialized) continue;
				object v = f.GetValue(src);
				if (IsSerialized(f)) f.SetValue(dst, Deep(v, map, 0));
				else if (v == null) { if (!f.FieldType.IsValueType && (IsPlain(f.FieldType) || typeof(Object).IsAssignableFrom(f.FieldType))) f.SetValue(dst, null); }
				else if (v is Object o) f.SetValue(dst, Remap(o, map));
				else if (IsPlain(v.GetType()) || (v.GetType().IsValueType && !IsGenericContainer(v.GetType()))) f.SetValue(dst, v);
			}
		}
		static bool IsGenericContainer(Type t) { return t.IsGenericType; }

		static Object Remap(Object o, Dictionary<Object, Object> map) { return o != null && map.TryGetValue(o, out Object n) ? n : o; }

		// Deep copy of a serialized value, remapping inner references.
		static object Deep(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return Remap(o, map);
			Type t = v.GetType();
			if (IsPlain(t)) return v;
			if (depth > 10) return v;
			if (t.IsArray)
			{
				var a = (Array)v;
				var na = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) na.SetValue(Deep(a.GetValue(i), map, depth + 1), i);
				return na;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var nl = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) nl.Add(Deep(e, map, depth + 1));
				return nl;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !(v is IEnumerable) && t.Assembly != typeof(object).Assembly)
			{
				object n = t.IsValueType ? v : New(t);
				foreach (FieldInfo f in AllFields(t))
				{
					object fv = f.GetValue(v);
					if (IsSerialized(f)) f.SetValue(n, Deep(fv, map, depth + 1));
				}
				return n;
			}
			return v;   // not something Unity serializes: shared as is
		}

		// Unity's serializer never leaves a serialized string, array, List<T> or [Serializable] class field null:
		// scene/prefab objects and added components get "", an empty container or a new instance.
		internal static void Normalize(object o, int depth = 0)
		{
			if (o == null || depth > 7) return;
			foreach (FieldInfo f in AllFields(o.GetType()))
			{
				if (!IsSerialized(f) || f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
				Type t = f.FieldType;
				object v = f.GetValue(o);
				if (v != null) { if (!t.IsValueType && IsSerializableClass(t) && !(v is Object)) Normalize(v, depth + 1); continue; }
				if (t == typeof(string)) f.SetValue(o, "");
				else if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(o, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(t));
				else if (IsSerializableClass(t) && depth < 7) { object n = New(t); Normalize(n, depth + 1); f.SetValue(o, n); }
			}
		}
		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& !typeof(IEnumerable).IsAssignableFrom(t) && !t.IsGenericTypeDefinition && t.IsDefined(typeof(SerializableAttribute), false)
				&& t.Assembly != typeof(object).Assembly;
		}

		internal static object New(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		internal static IEnumerable<FieldInfo> AllFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Inst)) if (!f.IsStatic && !f.IsLiteral && !f.IsInitOnly) yield return f;
		}
	}
}
