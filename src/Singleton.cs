using UnityEngine;

/// <summary>
/// Instance is only ever set through Init, so a subclass has to call it or Instance stays null.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Component
{
	public static T Instance
	{
		get
		{
			return instance;
		}
	}
	
	protected static T instance;
	
	protected static bool IsInitialized
	{
		get
		{
			return Instance != null;
		}
	}
	
	protected static void Init(T newInstance)
	{
		if (Instance == null)
		{
			instance = newInstance;
		}
		else
		{
			Debug.LogError(typeof(T).ToString() + " is a Singleton! Destroying " + newInstance.name + " and continuing with " + Instance.name);
			// A duplicate's object is destroyed and the first registered instance is kept.
			Destroy(newInstance.gameObject);
		}
	}
}
