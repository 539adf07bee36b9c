// Stand-in for UnityEngine (Unity is not rebuilt): objects, components, transforms and MonoBehaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool m_destroyed;
		internal bool m_dying;

		// as Unity's: a destroyed object equals null
		public static bool operator ==(Object a, Object b) {
			bool an = (object)a == null || a.m_destroyed;
			bool bn = (object)b == null || b.m_destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object obj) {
			if (obj == null || obj.m_dying) return;
			obj.m_dying = true;
			Engine.s_destroy.Add(obj);
		}
		public static Object Instantiate(Object original) {
			// Only GameObjects can be copied here, and the copy gets fresh components of the
			// template's classes with no field values or children. Unity clones any Object with
			// its whole hierarchy and settings.
			GameObject tmpl = (GameObject)original;
			GameObject obj = new GameObject(tmpl.name);
			obj.m_active = tmpl.m_active;
			foreach (string cls in tmpl.m_prefab) obj.AddComponent(cls);
			return obj;
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject obj = (GameObject)Instantiate(original);
			obj.transform.localPosition = position;
			obj.transform.localRotation = rotation;
			return obj;
		}
	}

	public sealed class GameObject : Object {
		public Transform transform;
		internal List<Component> m_comps = new List<Component>();
		internal bool m_active = true;
		internal string[] m_prefab;	// a prefab's template: its component classes; not in the scene

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			Engine.s_objects.Add(this);
		}
		internal GameObject(string name, string[] prefab) {
			this.name = name;
			m_prefab = prefab;
		}

		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy {
			get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public void SetActive(bool value) {
			m_active = value;
			if (m_prefab == null && activeInHierarchy) {
				foreach (Component c in m_comps.ToArray()) Engine.awake(c);
			}
		}
		public T AddComponent<T>() where T : Component, new() {
			return (T)add(new T());
		}
		public Component AddComponent(string className) {
			return add((Component)Activator.CreateInstance(Engine.findType(className)));
		}
		Component add(Component c) {
			c.gameObject = this;
			m_comps.Add(c);
			if (activeInHierarchy) Engine.awake(c);
			return c;
		}
		public T GetComponent<T>() {
			foreach (Component c in m_comps) {
				if (c is T t && !c.m_destroyed) return t;
			}
			return default(T);
		}
		public static GameObject Find(string name) {
			foreach (GameObject o in Engine.s_objects) {
				if (o.name == name && !o.m_destroyed && o.activeInHierarchy) return o;
			}
			return null;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		internal bool m_awoken;
		internal bool m_started;
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {}

	public class MonoBehaviour : Behaviour {
		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion localRotation = Quaternion.identity;
		internal List<Transform> m_children = new List<Transform>();
		Transform m_parent;

		public Transform parent {
			get { return m_parent; }
			// Reparenting leaves localPosition unchanged here, while Unity's parent setter keeps
			// the world position by adjusting the local one.
			set {
				if (m_parent != null) m_parent.m_children.Remove(this);
				m_parent = value;
				if (value != null) value.m_children.Add(this);
			}
		}
		// world position: parent position + parent scale x local position
		public Vector3 position {
			// Parent rotation is ignored and there is no setter, unlike Unity.
			get {
				if (m_parent == null) return localPosition;
				Vector3 p = m_parent.position, s = m_parent.lossyScale;
				return new Vector3(p.x + s.x * localPosition.x, p.y + s.y * localPosition.y, p.z + s.z * localPosition.z);
			}
		}
		public Vector3 lossyScale {
			get {
				if (m_parent == null) return localScale;
				Vector3 s = m_parent.lossyScale;
				return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute {}
}
