// Stand-in for the Unity engine (UnityEngine): Object, the base of scene objects and assets: its name, null once
// destroyed, Destroy (at the end of the frame) and Instantiate (a clone of a GameObject's hierarchy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null and converts to false, as in Unity.
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		// Takes effect at the end of the frame in which t game seconds have passed.
		public static void Destroy(Object obj, float t)
		{
			if (obj != null)
				EngineHost.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
				return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.children.ToArray())
					DestroyNow(child.gameObject);
				go.transform.SetParent(null, false);
				foreach (Component c in go.Components)
					c.destroyed = true;
				EngineHost.objects.Remove(go);
			}
			else if (!(obj is Transform))
				((Component)obj).gameObject.Components.Remove((Component)obj);
			else
				return;
			obj.destroyed = true;
		}

		// Clones the GameObject (or a component's GameObject) with its children and components; references into the
		// original hierarchy are pointed into the clone. Returns the clone of what was given.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneObjects(source, null, map);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component && !(pair.Key is Transform))
					for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							if (!f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || t.Assembly == typeof(Object).Assembly))
								f.SetValue(pair.Value, CloneValue(f.GetValue(pair.Key), map));
			root.transform.position = position;
			root.transform.rotation = rotation;
			foreach (object clone in map.Values)
				if (clone is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
					mb.Awaken();
			return (Object)map[original];
		}

		static GameObject CloneObjects(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			go.active = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			go.transform.SetParent(parent, false);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.Components)
				if (!(c is Transform))
					map[c] = go.Attach((Component)Activator.CreateInstance(c.GetType(), true));
			foreach (Transform child in source.transform.children)
				CloneObjects(child.gameObject, go.transform, map);
			return go;
		}

		// A field's value for the clone: objects of the cloned hierarchy mapped, arrays, lists, dictionaries and plain
		// serialisable or engine-side classes copied, anything else (assets, outside objects) kept.
		static object CloneValue(object v, Dictionary<object, object> map)
		{
			object mapped;
			if (v == null)
				return null;
			if (map.TryGetValue(v, out mapped))
				return mapped;
			Type t = v.GetType();
			if (v is Object || v is string || v is Delegate || t.IsValueType)
				return v;
			if (v is Array array)
			{
				Array copy = (Array)array.Clone();
				map[v] = copy;
				for (int i = 0; i < copy.Length; i++)
					copy.SetValue(CloneValue(array.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && t.IsGenericType)
			{
				IList copy = (IList)(map[v] = Activator.CreateInstance(t));
				foreach (object item in list)
					copy.Add(CloneValue(item, map));
				return copy;
			}
			if (v is IDictionary dict && t.IsGenericType)
			{
				IDictionary copy = (IDictionary)(map[v] = Activator.CreateInstance(t));
				foreach (DictionaryEntry e in dict)
					copy.Add(CloneValue(e.Key, map), CloneValue(e.Value, map));
				return copy;
			}
			if (!t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(Object).Assembly)
				return v;
			object clone = map[v] = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
			for (; t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					f.SetValue(clone, CloneValue(f.GetValue(v), map));
			return clone;
		}
	}
}
