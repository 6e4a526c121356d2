// Stand-in for Unity's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other == null ? IsNull(this) : ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public override string ToString()
		{
			// Gives the bare name, whereas Unity's ToString appends the type in parentheses.
			return name;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Serializer.Copy(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Serializer.Copy(original, position, rotation);
		}

		/// <summary>
		/// The delay t is ignored and destruction happens at once, unlike Unity, which destroys
		/// after t seconds and not before the end of the current frame.
		/// </summary>
		public static void Destroy(Object obj, float t = 0)
		{
			if (IsNull(obj)) return;
			if (obj is GameObject go) go.DestroyTree();
			else if (obj is Component c) c.gameObject.RemoveComponent(c);
			else obj.destroyed = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool inScene = true;
		bool active = true;

		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name = "GameObject") : this(name, true) {}

		internal GameObject(string name, bool activeSelf)
		{
			this.name = name;
			active = activeSelf;
			transform = new Transform();
			transform.Attach(this);
			components.Add(transform);
			SceneGraph.roots.Add(this);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!active || destroyed) return false;
				Transform parent = transform.parent;
				return parent != null ? parent.gameObject.activeInHierarchy : inScene;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			SceneGraph.ActiveChanged(this, was);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			return components.FirstOrDefault(type.IsInstanceOfType);
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return SceneGraph.Tree(this, includeInactive).SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			components.Add(c);
			if (activeInHierarchy) SceneGraph.Wake(new List<Component> { c });
			return c;
		}

		internal void RemoveComponent(Component c)
		{
			if (c is MonoBehaviour mb && c.live) {
				c.live = false;
				Messages.Call(mb, "OnDisable");
			}
			if (c.awoken && c is MonoBehaviour b) Messages.Call(b, "OnDestroy");
			Loop.Forget(c);
			c.destroyed = true;
			components.Remove(c);
		}

		public void SendMessage(string methodName, object value = null)
		{
			Messages.Send(this, methodName, value, true);
		}

		public static GameObject Find(string name)
		{
			// Matches the whole name only, whereas Unity also accepts a path with slashes.
			return SceneGraph.All().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		internal void DestroyTree()
		{
			if (activeInHierarchy) SceneGraph.Disable(this);
			List<GameObject> tree = SceneGraph.Tree(this, true).ToList();
			foreach (GameObject g in tree) {
				foreach (Component c in g.components.ToArray()) {
					if (c.awoken && c is MonoBehaviour mb) Messages.Call(mb, "OnDestroy");
					Loop.Forget(c);
					c.destroyed = true;
				}
			}
			transform.Detach();
			SceneGraph.roots.Remove(this);
			foreach (GameObject g in tree) g.destroyed = true;
		}
	}

	public class Component : Object
	{
		GameObject owner;
		internal bool awoken, started, live;

		internal void Attach(GameObject go)
		{
			owner = go;
		}

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			return owner.GetComponentInChildren<T>(includeInactive);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return owner.GetComponentsInChildren<T>(includeInactive);
		}

		public void SendMessage(string methodName, object value = null)
		{
			owner.SendMessage(methodName, value);
		}
	}

	public class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Vector3 position
		{
			// World position is the parent's position plus localPosition, ignoring rotation and
			// scale, unlike Unity, which applies the parent's full transform.
			get { return parentTransform != null ? parentTransform.position + localPosition : localPosition; }
			set { localPosition = parentTransform != null ? value - parentTransform.position : value; }
		}

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public void SetParent(Transform value)
		{
			if (ReferenceEquals(value, parentTransform)) return;
			bool was = gameObject.activeInHierarchy;
			Vector3 world = position;
			Detach();
			if (value != null) {
				parentTransform = value;
				value.children.Add(this);
			} else {
				SceneGraph.roots.Add(gameObject);
			}
			position = world;
			SceneGraph.ActiveChanged(gameObject, was);
		}

		internal void Detach()
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			else SceneGraph.roots.Remove(gameObject);
			parentTransform = null;
		}

		internal List<Transform> Children { get { return children; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform Find(string childName)
		{
			// Searches direct children by exact name only, whereas Unity also accepts a
			// slash-separated path to deeper descendants.
			return children.FirstOrDefault(t => t.name == childName);
		}

		public IEnumerator GetEnumerator()
		{
			return children.ToList().GetEnumerator();
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && gameObject.activeInHierarchy) {
					if (value) SceneGraph.Wake(new List<Component> { this });
					else if (live) {
						live = false;
						Messages.Call(mb, "OnDisable");
					}
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			Loop.AddInvoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			Loop.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName)
		{
			Loop.CancelInvoke(this, methodName);
		}

		public bool IsInvoking(string methodName)
		{
			return Loop.IsInvoking(this, methodName);
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Loop.StartCoroutine(this, routine);
		}

		public void StopAllCoroutines()
		{
			Loop.StopCoroutines(this);
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = type.Name;
			return so;
		}
	}

	// The loaded scene: its root objects in hierarchy order, and Unity's activation rules.
	internal static class SceneGraph
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();

		internal static IEnumerable<GameObject> Tree(GameObject go, bool includeInactive)
		{
			if (!includeInactive && !go.activeInHierarchy) yield break;
			yield return go;
			foreach (Transform child in go.transform.Children.ToList())
				foreach (GameObject g in Tree(child.gameObject, includeInactive)) yield return g;
		}

		internal static List<GameObject> All()
		{
			return roots.ToList().SelectMany(r => Tree(r, true)).ToList();
		}

		internal static List<MonoBehaviour> Live()
		{
			return roots.ToList().SelectMany(r => Tree(r, false)).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.live).ToList();
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (!was && now) Wake(Tree(go, false).SelectMany(g => g.components).ToList());
			else if (was && !now) Disable(go);
		}

		// Awake for every newly active behaviour first, then OnEnable.
		internal static void Wake(List<Component> list)
		{
			foreach (Component c in list) {
				if (c.awoken || c.destroyed || !c.gameObject.activeInHierarchy) continue;
				c.awoken = true;
				if (c is MonoBehaviour mb) Messages.Call(mb, "Awake");
			}
			foreach (Component c in list) {
				if (c.live || c.destroyed || !c.gameObject.activeInHierarchy) continue;
				if (c is MonoBehaviour mb && mb.enabled) {
					c.live = true;
					Messages.Call(mb, "OnEnable");
				}
			}
		}

		internal static void Disable(GameObject go)
		{
			foreach (GameObject g in Tree(go, true).ToList()) {
				foreach (Component c in g.components.ToArray()) {
					if (!(c is MonoBehaviour mb)) continue;
					Loop.StopCoroutines(mb);
					if (!c.live) continue;
					c.live = false;
					Messages.Call(mb, "OnDisable");
				}
			}
		}
	}
}
