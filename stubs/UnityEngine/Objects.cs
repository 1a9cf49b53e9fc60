// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour), written from the game's calls. There is no renderer: positions, rotations and
// scales are plain values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name
		{
			get { return objectName; }
			set { objectName = value; }
		}

		/// <summary>
		/// As in Unity, a destroyed object equals null.
		/// </summary>
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		/// <summary>
		/// Copies the object with its children and its components' field values; references are
		/// not remapped. An active copy gets Awake and OnEnable at once.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position = default(Vector3), Quaternion rotation = default(Quaternion))
		{
			GameObject copy = original.Copy();
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.Activate();
			return copy;
		}

		/// <summary>
		/// Destroys at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			Runner.destroyQueue.Add((GameObject)obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			GameObject go = (GameObject)obj;
			go.transform.SetParent(null);
			foreach (GameObject dead in go.Tree())
			{
				dead.destroyed = true;
				dead.components.ForEach(c => c.destroyed = true);
				Runner.objects.Remove(dead);
			}
			Runner.EndInactive();
		}

		public static void DontDestroyOnLoad(Object obj)
		{
			((GameObject)obj).keepOnLoad = true;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		public readonly Transform transform;
		public bool activeSelf { get; private set; }
		/// <summary>
		/// Stand-in only: a prefab is kept out of the scene, never found and never started;
		/// Instantiate puts its copy in.
		/// </summary>
		public bool prefab;

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = new RectTransform();
			transform.gameObject = this;
			components.Add(transform);
			Runner.objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && !prefab && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// With '/', the path is matched against the object's parents; only active objects of the
		/// loaded scenes are found.
		/// </summary>
		public static GameObject Find(string path)
		{
			string[] parts = path.Split('/');
			return Runner.objects.FirstOrDefault(go => go.activeInHierarchy && PathEndsAt(go.transform, parts, parts.Length - 1));
		}

		static bool PathEndsAt(Transform t, string[] parts, int i)
		{
			return t != null && t.name == parts[i] && (i == 0 || PathEndsAt(t.parent, parts, i - 1));
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			MonoBehaviour behaviour = component as MonoBehaviour;
			if (behaviour != null && activeInHierarchy)
			{
				behaviour.Enable();
			}
			return component;
		}

		public T GetComponent<T>()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value)
		{
			bool wasActive = activeInHierarchy;
			if (value != activeSelf)
			{
				Debug.Log(name + (value ? " shown" : " hidden"));
			}
			activeSelf = value;
			if (!wasActive && activeInHierarchy)
			{
				Activate();
			}
			else if (wasActive && !activeInHierarchy)
			{
				Runner.EndInactive();
			}
		}

		internal IEnumerable<GameObject> Tree()
		{
			return new[] { this }.Concat(transform.children.ToArray().SelectMany(c => c.gameObject.Tree()));
		}

		internal void Activate()
		{
			foreach (GameObject go in Tree().Where(go => go.activeInHierarchy).ToArray())
			{
				foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray())
				{
					behaviour.Enable();
				}
			}
		}

		internal GameObject Copy()
		{
			GameObject copy = new GameObject(name);
			copy.activeSelf = activeSelf;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.localRotation = transform.localRotation;
			copy.transform.localScale = transform.localScale;
			foreach (Component component in components.Where(c => !(c is Transform)))
			{
				Component clone = component.Clone();
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			foreach (Transform child in transform.children)
			{
				child.gameObject.Copy().transform.SetParent(copy.transform);
			}
			return copy;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public override string name
		{
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		internal virtual Component Clone()
		{
			return (Component)MemberwiseClone();
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 position;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation;
		public Quaternion localRotation;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public int childCount
		{
			get { return children.Count; }
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		/// <summary>
		/// A relative path; a trailing '/' is allowed. Inactive children are found too.
		/// </summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
			{
				t = t.children.Find(c => c.name == part);
				if (t == null)
				{
					return null;
				}
			}
			return t;
		}

		public void SetParent(Transform newParent)
		{
			if (parentTransform != null)
			{
				parentTransform.children.Remove(this);
			}
			parentTransform = newParent;
			if (newParent != null)
			{
				newParent.children.Add(this);
			}
		}

		public void SetSiblingIndex(int index)
		{
			List<Transform> siblings = parentTransform.children;
			siblings.Remove(this);
			siblings.Insert(Math.Min(index, siblings.Count), this);
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
	}

	/// <summary>
	/// Awake, OnEnable, Start, coroutines and Invoke are found by name, with any access.
	/// </summary>
	public class MonoBehaviour : Component
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		bool awoken;
		internal bool started;

		internal void Enable()
		{
			if (!awoken)
			{
				awoken = true;
				Send("Awake");
			}
			Send("OnEnable");
			if (!started)
			{
				Runner.starts.Add(this);
			}
		}

		internal void Send(string methodName)
		{
			MethodInfo method = GetType().GetMethod(methodName, Any, null, Type.EmptyTypes, null);
			if (method != null)
			{
				Runner.Guard(() => method.Invoke(this, null));
			}
		}

		/// <summary>
		/// Runs the method at once to its first yield.
		/// </summary>
		public void StartCoroutine(string methodName)
		{
			Runner.Routine routine = new Runner.Routine();
			routine.owner = this;
			routine.name = methodName;
			routine.body = (IEnumerator)GetType().GetMethod(methodName, Any).Invoke(this, null);
			Runner.routines.Add(routine);
			Runner.Step(routine);
		}

		public void StopCoroutine(string methodName)
		{
			Runner.routines.RemoveAll(r => r.owner == this && r.name == methodName);
		}

		public void Invoke(string methodName, float time)
		{
			Runner.invokes.Add(new Runner.Call { owner = this, method = methodName, time = Time.time + time });
		}

		internal override Component Clone()
		{
			MonoBehaviour clone = (MonoBehaviour)base.Clone();
			clone.awoken = false;
			clone.started = false;
			return clone;
		}
	}
}
