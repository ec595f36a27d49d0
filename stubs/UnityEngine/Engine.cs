// Stand-in for the Unity engine (the host): the frame loop, time, level loading, the console and
// trigger physics between sphere colliders. No rendering, audio output, gravity or layers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>The host's frame loop: one call a frame of Time.deltaTime.</summary>
	public static class Engine
	{
		public static void Frame ()
		{
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => !b.started))
			{
				behaviour.started = true;
				behaviour.Send("Start");
			}
			Send("FixedUpdate");
			Physics.Simulate();
			Send("Update");
			Application.LoadPending();
			Object.DestroyDue();
		}

		static void Send (string message)
		{
			foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>().Where(b => b.started))
			{
				behaviour.Send(message);
			}
		}

		/// <summary>Destroys every object and sets the clock back to zero.</summary>
		public static void Reset ()
		{
			foreach (GameObject gameObject in GameObject.all.ToArray())
			{
				Object.DestroyNow(gameObject);
			}
			Time.time = 0;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime => 0.02f;
	}

	public static class Application
	{
		/// <summary>The levels built in code, by name, as the build's scenes.</summary>
		public static Dictionary<string, System.Action> levels = new Dictionary<string, System.Action>();
		public static string loadedLevelName { get; private set; }
		static string pending;

		/// <summary>Takes effect at the end of the frame.</summary>
		public static void LoadLevel (string name)
		{
			if (levels.ContainsKey(name))
			{
				pending = name;
			}
			else
			{
				Debug.LogError("Level '" + name + "' is not in the build");
			}
		}

		internal static void LoadPending ()
		{
			if (pending == null)
			{
				return;
			}
			foreach (GameObject gameObject in GameObject.all.Where(g => !g.kept && !g.transform.parent).ToArray())
			{
				Object.DestroyNow(gameObject);
			}
			loadedLevelName = pending;
			pending = null;
			levels[loadedLevelName]();
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			System.Console.WriteLine(message);
		}

		public static void LogError (object message)
		{
			System.Console.Error.WriteLine(message);
		}

		public static void DrawLine (Vector3 start, Vector3 end)
		{
		}
	}

	public static class Physics
	{
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static Collider[] OverlapSphere (Vector3 position, float radius)
		{
			return Object.FindObjectsOfType<Collider>().Where(c => Vector3.Distance(c.transform.position, position) <= radius + c.radius).ToArray();
		}

		/// <summary>Moves the rigidbodies, then sends OnTriggerEnter and OnTriggerExit for the
		/// pairs that started or stopped touching, where one of the two has a Rigidbody.</summary>
		internal static void Simulate ()
		{
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
			{
				body.position += body.velocity * Time.deltaTime;
			}
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			foreach (Collider a in Object.FindObjectsOfType<Collider>())
			{
				foreach (Collider b in OverlapSphere(a.transform.position, a.radius))
				{
					if (a != b && (a.attachedRigidbody || b.attachedRigidbody) && now.Add((a, b)) && !touching.Contains((a, b)))
					{
						a.gameObject.SendMessage("OnTriggerEnter", b);
					}
				}
			}
			foreach ((Collider a, Collider b) in touching)
			{
				if (a && b && !now.Contains((a, b)))
				{
					a.gameObject.SendMessage("OnTriggerExit", b);
				}
			}
			touching = now;
		}
	}
}
