/*
 * Keeps the music object alive across scene loads when presistOnLoad is set.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
	public bool presistOnLoad = true;

	void Start()
	{
		if (presistOnLoad)
		{
			DontDestroyOnLoad(this.gameObject);
		}
	}
}
