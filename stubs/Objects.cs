// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		string objName;
		internal bool destroyed;
		public virtual string name { get { return objName; } set { objName = value; } }

		// A destroyed object equals null and is false, as in Unity.
		static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return Dead(a) ? Dead(b) : (!Dead(b) && ReferenceEquals(a, b)); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !Dead(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && Dead(this)); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name; }

		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			if (go != null)
				return go.Clone();
			Component c = original as Component;
			// Any other object, such as a material, comes back as the same instance in this stub,
			// while Unity's Instantiate returns a new copy of it.
			return c != null ? c.gameObject.Clone().GetComponent(c.GetType()) : original;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Instantiate(original);
			Transform t = o is GameObject ? ((GameObject)o).transform : ((Component)o).transform;
			t.position = position;
			t.rotation = rotation;
			return o;
		}

		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj is Component ? ((Component)obj).gameObject : obj as GameObject;
			// Here the root above a child is kept, while Unity's DontDestroyOnLoad only works on
			// root objects and only warns for a child.
			if (go != null)
				go.transform.root.gameObject.keep = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelfValue = true, keep, isAsset;
		public string tag = "Untagged";
		public int layer;
		Transform tf;

		public GameObject(string name)
		{
			this.name = name;
			tf = new Transform();
			Attach(tf);
			Engine.Register(this);
		}

		public Transform transform { get { return tf; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy { get { return activeSelfValue && (tf.parent == null || tf.parent.gameObject.activeInHierarchy); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		void Attach(Component c)
		{
			c.go = this;
			if (c is Behaviour)
				((Behaviour)c).enabledValue = true;
			components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			// A component class with no parameterless constructor is still made, as the engine does.
			Component c = (Component)(ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type));
			Attach(c);
			Engine.Awaken(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }

		public T[] GetComponents<T>() where T : Component { return components.OfType<T>().Where(c => !c.destroyed).ToArray(); }
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> list = new List<T>();
			Collect(list);
			return list.ToArray();
		}

		void Collect<T>(List<T> list) where T : Component
		{
			if (!activeSelfValue)
				return;
			list.AddRange(components.OfType<T>().Where(c => !c.destroyed));
			foreach (Transform child in tf.children.ToArray())
				child.gameObject.Collect(list);
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value)
				return;
			bool was = activeInHierarchy;
			activeSelfValue = value;
			if (was != activeInHierarchy)
				Engine.ActiveChanged(this, value);
		}

		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.Live())
			{
				if (go.name != path[0] || !go.activeInHierarchy)
					continue;
				if (path.Length == 1)
					return go;
				Transform t = go.transform.FindChild(string.Join("/", path, 1, path.Length - 1));
				if (t != null && t.gameObject.activeInHierarchy)
					return t.gameObject;
			}
			return null;
		}

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws for an
		/// undefined tag.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return Engine.Live().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }

		// Copies the object and its children and components; fields that point inside the source point to the copy's parts.
		internal GameObject Clone()
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> made = new List<KeyValuePair<Component, Component>>();
			GameObject copy;
			using (Engine.Defer())
			{
				copy = CopyTree(map, made, null);
				foreach (KeyValuePair<Component, Component> pair in made)
					CopyFields(pair.Key, pair.Value, map);
				copy.name = name + "(Clone)";
				copy.tf.position = tf.position;
				copy.tf.rotation = tf.rotation;
			}
			return copy;
		}

		GameObject CopyTree(Dictionary<object, object> map, List<KeyValuePair<Component, Component>> made, Transform parent)
		{
			GameObject g = new GameObject(name);
			g.tag = tag;
			g.layer = layer;
			g.activeSelfValue = activeSelfValue;
			map[this] = g;
			map[tf] = g.tf;
			g.tf.SetLocal(tf);
			if (parent != null)
				g.tf.AttachTo(parent);
			foreach (Component c in components)
			{
				if (c is Transform || c.destroyed)
					continue;
				Component n = (Component)RuntimeHelpers.GetUninitializedObject(c.GetType());
				ConstructorInfo ctor = c.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (ctor != null)
					ctor.Invoke(n, null);
				map[c] = n;
				made.Add(new KeyValuePair<Component, Component>(c, n));
				g.Attach(n);
			}
			foreach (Transform child in tf.children)
				child.gameObject.CopyTree(map, made, g.tf);
			foreach (KeyValuePair<Component, Component> pair in made.Where(m => m.Value.go == g))
				Engine.Awaken(pair.Value);
			return g;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Public fields are copied whatever their type, NonSerialized ones and
					// dictionaries included, while Unity's Instantiate leaves those at the values
					// the new object's constructor and field initializers give.
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && !t.Assembly.Equals(typeof(Object).Assembly))
						continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
			if (from is Behaviour)
				((Behaviour)to).enabledValue = ((Behaviour)from).enabledValue;
		}

		static object Remap(object v, Dictionary<object, object> map)
		{
			object m;
			if (v == null || v is string)
				return v;
			if (map.TryGetValue(v, out m))
				return m;
			if (v is ICopy)
				return ((ICopy)v).Copy();
			Array a = v as Array;
			if (a != null)
			{
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length && !a.GetType().GetElementType().IsValueType; i++)
					n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			IList l = v as IList;
			if (l != null)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in l)
					n.Add(Remap(e, map));
				return n;
			}
			IDictionary d = v as IDictionary;
			if (d != null)
			{
				IDictionary n = (IDictionary)Activator.CreateInstance(v.GetType());
				foreach (DictionaryEntry e in d)
					n[e.Key] = Remap(e.Value, map);
				return n;
			}
			// Any other reference, such as an instance of a plain serializable class, is shared by
			// source and copy here, while Unity's Instantiate gives the copy its own instance.
			return v;
		}
	}

	// A value a component holds that each copy of the component gets its own of (a material, an animation state).
	internal interface ICopy
	{
		object Copy();
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public Renderer renderer { get { return go.renderer; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Rigidbody2D rigidbody2D { get { return go.rigidbody2D; } }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponentsInChildren<T>() where T : Component { return go.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value)
					return;
				enabledValue = value;
				if (go.activeInHierarchy && this is MonoBehaviour)
					Engine.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public void Invoke(string methodName, float time) { Engine.Schedule(this, methodName, time, -1); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Schedule(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { Engine.timers.RemoveAll(t => t.target == this && t.method == methodName); }
		public void CancelInvoke() { Engine.timers.RemoveAll(t => t.target == this); }
		public bool IsInvoking(string methodName) { return Engine.timers.Any(t => t.target == this && t.method == methodName); }
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartRoutine(this, routine); }
	}

	public sealed class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentT;
		Vector3 lpos, lscale = Vector3.one;
		Quaternion lrot = Quaternion.identity;

		internal void SetLocal(Transform t) { lpos = t.lpos; lrot = t.lrot; lscale = t.lscale; }
		internal void AttachTo(Transform p) { parentT = p; p.children.Add(this); }

		public Transform parent
		{
			get { return parentT; }
			set
			{
				// The world position, rotation and scale stay, as Unity's parent setter keeps them.
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				bool was = go.activeInHierarchy;
				if (parentT != null)
					parentT.children.Remove(this);
				parentT = null;
				if (value != null)
					AttachTo(value);
				position = p;
				rotation = r;
				Vector3 ps = parentT != null ? parentT.lossyScale : Vector3.one;
				lscale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
				if (was != go.activeInHierarchy)
					Engine.ActiveChanged(go, go.activeInHierarchy);
			}
		}

		static float Div(float a, float b) { return Math.Abs(b) < 1e-9f ? a : a / b; }
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public Transform FindChild(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}

		public Vector3 localPosition { get { return lpos; } set { lpos = value; } }
		public Quaternion localRotation { get { return lrot; } set { lrot = value; } }
		public Vector3 localScale { get { return lscale; } set { lscale = value; } }
		public Vector3 lossyScale { get { return parentT == null ? lscale : Vector3.Scale(parentT.lossyScale, lscale); } }

		public Vector3 position
		{
			get { return parentT == null ? lpos : parentT.position + parentT.rotation * Vector3.Scale(parentT.lossyScale, lpos); }
			set
			{
				if (parentT == null) { lpos = value; return; }
				Vector3 v = Quaternion.Inverse(parentT.rotation) * (value - parentT.position), s = parentT.lossyScale;
				lpos = new Vector3(Div(v.x, s.x), Div(v.y, s.y), Div(v.z, s.z));
			}
		}

		public Quaternion rotation
		{
			get { return parentT == null ? lrot : parentT.rotation * lrot; }
			set { lrot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return lrot.eulerAngles; } set { lrot = Quaternion.Euler(value); } }

		public void Rotate(Vector3 eulers) { lrot = lrot * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
		public void Translate(float x, float y, float z) { position = position + rotation * new Vector3(x, y, z); }
	}
}
