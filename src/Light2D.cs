using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Signature for the light callbacks: the light and the object inside it.
/// </summary>
public delegate void Light2DEvent (Light2D lightObject, GameObject objectInLight);

public enum LightEventListenerType
{
	OnEnter,
	OnStay,
	OnExit
}

/// <summary>
/// A light of radius at its transform. Each frame it finds the objects whose colliders are within
/// the radius and tells the listeners which came in, stay in or went out.
/// </summary>
public class Light2D : MonoBehaviour
{
	public float radius = 4;

	private static Light2DEvent[] listeners = new Light2DEvent[3];
	private List<GameObject> objectsInLight = new List<GameObject>();

	public static void RegisterEventListener(LightEventListenerType type, Light2DEvent listener)
	{
		listeners[(int)type] += listener;
	}

	public static void UnregisterEventListener(LightEventListenerType type, Light2DEvent listener)
	{
		listeners[(int)type] -= listener;
	}

	// Update is called once per frame
	void Update ()
	{
		List<GameObject> lit = new List<GameObject>();
		foreach (Collider collider in Physics.OverlapSphere(transform.position, radius))
		{
			if (!lit.Contains(collider.gameObject))
			{
				lit.Add(collider.gameObject);
			}
		}

		foreach (GameObject obj in lit)
		{
			Emit(objectsInLight.Contains(obj) ? LightEventListenerType.OnStay : LightEventListenerType.OnEnter, obj);
		}
		foreach (GameObject obj in objectsInLight)
		{
			if (!lit.Contains(obj))
			{
				Emit(LightEventListenerType.OnExit, obj);
			}
		}
		objectsInLight = lit;
	}

	void Emit(LightEventListenerType type, GameObject objectInLight)
	{
		listeners[(int)type]?.Invoke(this, objectInLight);
	}
}
