using UnityEngine;

/// <summary>
/// Put on an object that lights reveal: when a Light2D takes in or loses this object, it sends
/// OnLightEnter or OnLightExit to it.
/// </summary>
public class Light2D_EventEmitter : MonoBehaviour
{
	void Awake ()
	{
		Light2D.RegisterEventListener(LightEventListenerType.OnEnter, LightEnter);
		Light2D.RegisterEventListener(LightEventListenerType.OnExit, LightExit);
	}

	void OnDestroy ()
	{
		Light2D.UnregisterEventListener(LightEventListenerType.OnEnter, LightEnter);
		Light2D.UnregisterEventListener(LightEventListenerType.OnExit, LightExit);
	}

	void LightEnter(Light2D lightObject, GameObject objectInLight)
	{
		if (objectInLight == gameObject)
		{
			gameObject.SendMessage("OnLightEnter");
		}
	}

	void LightExit(Light2D lightObject, GameObject objectInLight)
	{
		if (objectInLight == gameObject)
		{
			gameObject.SendMessage("OnLightExit");
		}
	}
}
