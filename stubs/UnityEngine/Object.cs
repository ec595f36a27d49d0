// Stand-in for the Unity engine (the host): its objects, components and transforms, with the
// members the game's scripts call. A destroyed object compares equal to null, as in Unity.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static List<(Object obj, float time)> doomed = new List<(Object, float)>();
		internal bool destroyed;

		public virtual string name { get; set; }

		static bool Dead (Object obj)
		{
			return (object)obj == null || obj.destroyed;
		}

		public static bool operator == (Object a, Object b)
		{
			return Dead(a) ? Dead(b) : ReferenceEquals(a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool (Object obj)
		{
			return !Dead(obj);
		}

		/// <summary>
		/// Only a GameObject may be passed, and only its own components are copied, shallowly:
		/// children are not cloned, and a copied field pointing at another component of the
		/// original still points there, whereas Unity clones the whole hierarchy and redirects such
		/// references to the copy.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = (GameObject)original;
			GameObject clone = new GameObject(source.name + "(Clone)");
			clone.tag = source.tag;
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			foreach (Component component in source.components.Where(c => !(c is Transform)))
			{
				Component copy = (Component)component.MemberwiseClone();
				if (copy is MonoBehaviour behaviour)
				{
					behaviour.started = false;
				}
				clone.Attach(copy);
			}
			return clone;
		}

		public static void Destroy (Object obj, float t = 0)
		{
			doomed.Add((obj, Time.time + t));
		}

		internal static void DestroyDue ()
		{
			foreach (var entry in doomed.Where(d => d.time <= Time.time).ToArray())
			{
				doomed.Remove(entry);
				DestroyNow(entry.obj);
			}
		}

		internal static void DestroyNow (Object obj)
		{
			if (Dead(obj))
			{
				return;
			}
			if (obj is GameObject gameObject)
			{
				foreach (Transform child in gameObject.transform.children.ToArray())
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component component in gameObject.components.ToArray())
				{
					DestroyNow(component);
				}
				gameObject.transform.parent?.children.Remove(gameObject.transform);
				GameObject.all.Remove(gameObject);
			}
			else if (obj is Component component)
			{
				(component as MonoBehaviour)?.Send("OnDestroy");
				component.gameObject.components.Remove(component);
			}
			obj.destroyed = true;
		}

		public static void DontDestroyOnLoad (Object target)
		{
			((GameObject)target).kept = true;
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			return FindObjectsOfType<T>().FirstOrDefault();
		}

		public static T[] FindObjectsOfType<T> () where T : Object
		{
			return GameObject.all.SelectMany(g => g.components).OfType<T>().ToArray();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public AudioSource audio => gameObject.audio;
		public Animation animation => GetComponent<Animation>();

		public T GetComponent<T> ()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T> ()
		{
			return gameObject.GetComponentInChildren<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		/// <summary>Calls the message method of that name, private ones too, as Unity does.</summary>
		internal void Send (string message, params object[] args)
		{
			MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null && this)
			{
				method.Invoke(this, method.GetParameters().Length == 0 ? null : args);
			}
		}
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool kept;
		public string tag = "Untagged";
		public Transform transform;

		public GameObject (string name, params System.Type[] components)
		{
			this.name = name;
			all.Add(this);
			transform = AddComponent<Transform>();
			foreach (System.Type type in components)
			{
				AddComponent(type);
			}
		}

		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public AudioSource audio => GetComponent<AudioSource>();

		internal void Attach (Component component)
		{
			component.gameObject = this;
			components.Add(component);
			(component as MonoBehaviour)?.Send("Awake");
		}

		public Component AddComponent (System.Type type)
		{
			Component component = (Component)System.Activator.CreateInstance(type);
			Attach(component);
			return component;
		}

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T> ()
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T GetComponentInChildren<T> ()
		{
			return components.OfType<T>().Concat(transform.children.Select(c => c.GetComponentInChildren<T>())).FirstOrDefault(c => c != null);
		}

		/// <summary>
		/// Matches the whole name only; Unity's Find also reads a name containing slashes as a path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find (string name)
		{
			return all.Find(g => g.name == name);
		}

		/// <summary>
		/// A message with no receiver does nothing here, where Unity's default logs an error when
		/// no script has the method.
		/// </summary>
		public void SendMessage (string methodName, params object[] args)
		{
			foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
			{
				behaviour.Send(methodName, args);
			}
		}
	}

	/// <summary>Position and rotation; a child follows its parent (no scale here).</summary>
	public class Transform : Component
	{
		Vector3 localPosition;
		Quaternion localRotation = Quaternion.identity;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 position
		{
			get { return parent ? parent.position + parent.rotation * localPosition : localPosition; }
			set { localPosition = parent ? Quaternion.Inverse(parent.rotation) * (value - parent.position) : value; }
		}

		public Quaternion rotation
		{
			get { return parent ? parent.rotation * localRotation : localRotation; }
			set { localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value; }
		}

		/// <summary>Keeps the world position and rotation, as Unity's parent setter does.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Vector3 forward => rotation * Vector3.forward;

		public void Rotate (float xAngle, float yAngle, float zAngle)
		{
			localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}
	}
}
