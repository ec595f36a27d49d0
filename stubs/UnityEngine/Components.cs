// Stand-in for the Unity engine (the host): the built-in components the scripts use. Sound,
// animation and materials are only recorded; colliders are spheres.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;

		public Vector3 position { get => transform.position; set => transform.position = value; }
		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
	}

	public class Collider : Component
	{
		public float radius = 0.5f;

		/// <summary>The Rigidbody on this object or the nearest parent.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t; t = t.parent)
				{
					if (t.rigidbody)
					{
						return t.rigidbody;
					}
				}
				return null;
			}
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Component
	{
		public AudioClip clip;
		public float pitch = 1;
		public float volume = 1;
		public bool isPlaying;

		public void Play ()
		{
			isPlaying = true;
		}
	}

	public class Animation : Component
	{
		public string lastPlayed;

		public bool Play (string animation)
		{
			lastPlayed = animation;
			return true;
		}
	}

	public class Animator : Component
	{
		Dictionary<string, float> floats = new Dictionary<string, float>();

		public void SetFloat (string name, float value)
		{
			floats[name] = value;
		}

		public float GetFloat (string name)
		{
			return floats.GetValueOrDefault(name);
		}
	}

	public class Material : Object
	{
	}

	public class MeshRenderer : Component
	{
		public Material sharedMaterial;
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text;
	}
}
