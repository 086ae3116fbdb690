// Engine stand-in: objects, their components and the transform hierarchy, as the game's scripts use
// them. Not the engine itself; see README.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		// An object tests true only while it exists and is not destroyed.
		public static implicit operator bool(Object o)
		{
			return o != null && !o.destroyed;
		}

		// Takes effect at the end of the frame.
		public static void Destroy(Object obj)
		{
			Engine.destroying.Add(obj);
		}

		// A copy of the object with its children and scripts, under parent, entering the scene.
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			GameObject copy = Copy((GameObject)(Object)original);
			copy.transform.SetParent(parent, false);
			foreach (GameObject g in copy.Tree())
				foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>())
					Engine.Send(b, "Awake");
			return (T)(Object)copy;
		}

		static GameObject Copy(GameObject g)
		{
			GameObject copy = new GameObject(g.name, g.transform.GetType()) { layer = g.layer };
			copy.SetActive(g.activeSelf);
			copy.transform.localPosition = g.transform.localPosition;
			copy.transform.localRotation = g.transform.localRotation;
			foreach (Component c in g.components.Where(c => !(c is Transform))) {
				Component k = (Component)((Object)c).MemberwiseClone();
				k.gameObject = copy;
				copy.components.Add(k);
			}
			foreach (Transform child in g.transform.children)
				Copy(child.gameObject).transform.SetParent(copy.transform, false);
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		public bool activeSelf { get; private set; } = true;
		public int layer;
		public Transform transform { get; }

		// A new object enters the scene; one made with typeof(RectTransform) gets a RectTransform.
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		internal bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		internal IEnumerable<GameObject> Tree()
		{
			return new[] { this }.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T { gameObject = this };
			components.Add(c);
			Engine.Send(c, "Awake");
			return c;
		}
	}

	public class Component : Object
	{
		GameObject owner;

		// Asking a destroyed component for its object throws, as in the engine.
		public GameObject gameObject
		{
			get { return destroyed ? throw new InvalidOperationException(GetType().Name + " has been destroyed") : owner; }
			internal set { owner = value; }
		}
		public Transform transform => gameObject.transform;

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T[] GetComponents<T>()
		{
			return gameObject.components.OfType<T>().ToArray();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
	}

	// Positions and rotations are kept local to the parent; there is no scale.
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;
		public Transform parent { get; private set; }

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.TransformPoint(localPosition); }
			set { localPosition = parent == null ? value : parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 forward => rotation * Vector3.forward;
		public int childCount => children.Count;

		public Transform Find(string n)
		{
			return children.Find(c => c.gameObject.name == n);
		}

		public Transform FindChild(string n)
		{
			return Find(n);
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
			}
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			return position + rotation * p;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			return Quaternion.Inverse(rotation) * (p - position);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
	}
}
