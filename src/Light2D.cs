using UnityEngine;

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
