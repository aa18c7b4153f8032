// Stand-in for the Unity engine, not Unity itself: objects, components, transforms and behaviours,
// only as far as the game's scripts and the host use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		// Unity's null rules: a destroyed object compares equal to null and is false.
		static Object Alive(Object o) => ReferenceEquals(o, null) || o.destroyed ? null : o;
		public static bool operator ==(Object a, Object b) => ReferenceEquals(Alive(a), Alive(b));
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => Alive(o) != null;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && Alive(this) == null;
		public override int GetHashCode() => base.GetHashCode();

		public static void Destroy(Object obj) => Engine.destroyQueue.Add(obj);

		/// <summary>
		/// Only a GameObject original is copied here, with its components and children. Unity also
		/// accepts a component, copies the object it sits on and returns the copy's matching
		/// component.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			var copy = (original as GameObject).Clone(null);
			copy.name = original.name + "(Clone)";
			return copy as T;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component).gameObject;
			// A child's root is kept here. In Unity the call works only on a root object, or a
			// component on one, and only logs a warning for a child.
			go.transform.root.gameObject.kept = true;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		internal bool kept;
		internal bool asset;

		public GameObject(string name = "New Game Object", params Type[] components)
		{
			this.name = name;
			Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			foreach (var type in components.Where(t => t != typeof(RectTransform)))
				AddComponent(type);
			Engine.objects.Add(this);
		}

		public Transform transform => (Transform)components[0];
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => active = value;

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			var component = (Component)Activator.CreateInstance(type, true);
			Attach(component);
			return component;
		}

		void Attach(Component component)
		{
			component.gameObject = this;
			components.Add(component);
			if (component is MonoBehaviour behaviour)
				Engine.behaviours.Add(behaviour);
		}

		/// <summary>
		/// Active objects only; "a/b" matches an object named b whose parent is named a.
		/// </summary>
		public static GameObject Find(string name)
		{
			var parts = name.Split('/');
			return Engine.objects.FirstOrDefault(go => !go.destroyed && !go.asset && go.activeInHierarchy && Matches(go.transform, parts));
		}

		static bool Matches(Transform t, string[] parts)
		{
			for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
				if (t == null || t.name != parts[i])
					return false;
			return true;
		}

		internal GameObject Clone(Transform parent)
		{
			var copy = new GameObject(name, transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]) { active = active };
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localEulerAngles = transform.localEulerAngles;
			copy.transform.localScale = transform.localScale;
			foreach (var c in components.Skip(1))
				copy.Attach(c.Copy());
			foreach (var child in transform.children)
				child.gameObject.Clone(copy.transform);
			return copy;
		}

		internal IEnumerable<GameObject> Hierarchy() => new[] { this }.Concat(transform.children.ToList().SelectMany(c => c.gameObject.Hierarchy()));
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		internal virtual Component Copy() => (Component)MemberwiseClone();
	}

	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		Vector3 angles;

		public Vector3 localPosition { get; set; }

		/// <summary>
		/// Read back within 0..360, as Unity gives them.
		/// </summary>
		public Vector3 localEulerAngles
		{
			get => angles;
			set => angles = new Vector3((value.x % 360 + 360) % 360, (value.y % 360 + 360) % 360, (value.z % 360 + 360) % 360);
		}
		public Vector3 localScale { get; set; } = Vector3.one;

		/// <summary>
		/// Setting the parent keeps the world position, as in Unity.
		/// </summary>
		public Transform parent
		{
			get => parentTransform;
			set
			{
				var world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
			}
		}

		public void SetParent(Transform p) => parent = p;
		public Transform root => parent == null ? this : parent.root;
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

		/// <summary>
		/// World position: the parent's position plus the local one (no parent rotation or scale).
		/// </summary>
		public Vector3 position
		{
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

		/// <summary>
		/// A relative path; inactive children are found too.
		/// </summary>
		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
				if ((t = t.children.FirstOrDefault(c => c.name == part)) == null)
					return null;
			return t;
		}

		public void LookAt(Vector3 target)
		{
			var d = target - position;
			float pitch = -Mathf.Atan2(d.y, Mathf.Sqrt(d.x * d.x + d.z * d.z)) * Mathf.Rad2Deg;
			float yaw = Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg;
			localEulerAngles = new Vector3(pitch, yaw, 0);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		/// <summary>
		/// The rect starts at 0,0 here. In Unity its corner follows the pivot, so with the default
		/// centre pivot x and y are minus half the size.
		/// </summary>
		public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
		public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
	}

	public class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int resumeFrame;
		internal bool endOfFrame;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);

		public void InvokeRepeating(string methodName, float time, float repeatRate) =>
			Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, next = Engine.now + time, rate = repeatRate });

		public void CancelInvoke(string methodName) =>
			Engine.invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);

		public bool IsInvoking(string methodName) =>
			Engine.invokes.Any(i => i.owner == (object)this && i.method == methodName);

		/// <summary>
		/// Runs the routine up to its first yield now; it goes on in later frames.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var coroutine = new Coroutine { owner = this, routine = routine };
			Engine.Step(coroutine);
			return coroutine;
		}
	}
}
