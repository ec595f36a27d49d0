/*
 * Lets a Player standing in the trigger turn held action-key time into points. Each timeUnit of
 * holding moves pointsGainedPerTimeUnit from totalScoreLeft to the PointSystem, while the button
 * animation plays and the audio pitch rises. After the first press, releasing the key or leaving
 * the trigger sets the remaining score to zero, so it can only be collected in one hold.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mission : MonoBehaviour
{
	Player playerInside;
	public int totalScoreLeft = 100;
	public int pointsGainedPerTimeUnit = 1;
	public float timeUnit = 0.5f;
	float timeHeldActionKey = 0;
	/// <summary>
	/// Records that collecting has begun; from then on, a release forfeits the rest.
	/// </summary>
	bool hasPressedActionKey = false;
	public Text scoreLeftTextField;

	void Start()
	{
		scoreLeftTextField.text = totalScoreLeft.ToString();
	}

	// Update is called once per frame
	void Update ()
	{
		if (playerInside != null && totalScoreLeft > 0)
		{
			if (hasPressedActionKey && !playerInside.holdingActionKey)
			{
				totalScoreLeft = 0;
				scoreLeftTextField.text = totalScoreLeft.ToString();
			}
			else if (playerInside.holdingActionKey)
			{
				hasPressedActionKey = true;
				timeHeldActionKey += Time.deltaTime;

				animation.Play("ButtonDown");

				audio.volume = 1;
				// Eases the pitch toward 2.5 while the key is held.
				audio.pitch = Mathf.Lerp(audio.pitch, 2.5f, Time.deltaTime * 3);

				if (timeHeldActionKey >= timeUnit)
				{
					Singleton<PointSystem>.Instance.AddPoints(pointsGainedPerTimeUnit);
					totalScoreLeft -= pointsGainedPerTimeUnit;
					scoreLeftTextField.text = totalScoreLeft.ToString();
					// Subtracting keeps the overshoot: with timeUnit 0.5 and 0.52 held, one award
					// is made and 0.02 carries over.
					timeHeldActionKey -= timeUnit;
				}
			}
		}
		else if (playerInside == false && hasPressedActionKey)
		{
			// Leaving after collecting has begun forfeits what remains.
			totalScoreLeft = 0;
			scoreLeftTextField.text = totalScoreLeft.ToString();
			animation.Play("ButtonUp");
		}

		if (playerInside != null && !playerInside.holdingActionKey)
		{
			animation.Play("ButtonUp");
			audio.volume = 0;
		}
	}

	void OnTriggerEnter(Collider collider)
	{
		if (collider.GetComponent<Player>())
		{
			playerInside = collider.GetComponent<Player>();
		}
	}

	void OnTriggerExit(Collider collider)
	{
		if (collider.GetComponent<Player>())
		{
			playerInside = null;
		}
	}
}
