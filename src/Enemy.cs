/*
 * Drives one enemy. While undetected it moves its parent object back and forth along the path
 * nodes and turns by degreesToTurn every timeBeforeTurn seconds. Once OnLightEnter marks it
 * detected, it stops and fires bullets toward a Player at fixed intervals until OnLightExit clears
 * the flag. Every frame its kill value is recomputed from the distance to the nearest cached
 * Player, according to the enemy type, and shown in the text field. TakeDamage lowers health and
 * plays sounds; on death it adds the kill value to the PointSystem singleton and destroys the
 * parent object.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Enemy : MonoBehaviour
{
	private bool isDetected = false;
	/// <summary>
	/// Time.time of the next patrol turn; it is reset after each turn and only advances while the
	/// enemy is undetected.
	/// </summary>
	private float nextTurnTime;
	/// <summary>
	/// Set on detection to one interval ahead, so the first shot waits timeBetweenShot seconds.
	/// </summary>
	private float nextShotTime;
	public float degreesToTurn = 90;
	public float timeBeforeTurn = 5;
	public float timeBetweenShot = 1;
	public GameObject bulletPrefab;
	private GameObject detectedObject;
	public AudioClip[] shotSounds;
	public AudioClip[] impactSounds;
	public AudioClip[] painSounds;
	public AudioClip[] deathSounds;
	public AudioClip[] gruntSounds;
	public int pointsForKill = 1;
	public int pointsLostPerHit = 1;
	public float bulletSpeed = 15;

	public Text pointsTextField;

	/// <summary>
	/// Visited in ping-pong order; null entries are pruned on every patrolling frame.
	/// </summary>
	public List<Transform> pathNodes = new List<Transform>();
	/// <summary>
	/// Used as the MoveTowards step each frame, not per second: at 60 frames per second a value of
	/// 1 covers up to 60 units a second.
	/// </summary>
	public float moveSpeed = 1;
	public int health = 100;
	public int damagePerBullet = 10;

	/// <summary>
	/// Index into pathNodes and its direction of travel; the direction flips at either end of the
	/// list.
	/// </summary>
	private int currentPathNodeTarget = 0;
	private bool pathNodeCountingUpwards = true;

	/// <summary>
	/// Base value captured in Start; the distance term is added to it each frame, so pointsForKill
	/// does not build up across frames.
	/// </summary>
	private int initialPointsForKill = 0;
	/// <summary>
	/// Cached once in Start, so Players created later are not measured.
	/// </summary>
	private Player[] players;

	private Light2D light2D;
	private Light2D_EventEmitter light2DEventEmitter;

	/// <summary>
	/// Selects how pointsForKill follows the distance to the nearest Player; standard leaves it
	/// fixed.
	/// </summary>
	public enum enemyType
	{
		standard = 0,
		scoreIncreaseCloser = 1,
		scoreIncreaseAway = 2
	}
	public enemyType et = enemyType.scoreIncreaseAway;

	// Use this for initialization
	void Start ()
	{
		isDetected = false;
		nextTurnTime = Time.time + timeBeforeTurn;
		pointsTextField.text = pointsForKill.ToString();
		initialPointsForKill = pointsForKill;
		// Every Player present at start is kept for the distance checks in Update.
		players = FindObjectsOfType<Player>();
	}

	// Update is called once per frame
	void Update ()
	{
		if (isDetected)
		{
			if (Time.time > nextShotTime)
			{
				// Rescheduling before spawning means one shot per interval, however long the frame
				// was.
				nextShotTime = Time.time + timeBetweenShot;

				Vector3 playerDirection = (detectedObject.transform.position - transform.position).normalized;
				// Zeroing y keeps the shot horizontal; if the two objects differ in height the
				// vector is then shorter than one, which also lowers the bullet speed.
				playerDirection.y = 0;

				//Instantiate bullets
				GameObject bullet = (GameObject)Instantiate(bulletPrefab, transform.position + (playerDirection * 0.7f) + Vector3.up * 0.2f, Quaternion.LookRotation(playerDirection));
				// Velocity is set directly, so the bullet speed does not depend on its mass.
				bullet.rigidbody.velocity = playerDirection * bulletSpeed;


				// A throwaway AudioSource object at the enemy's position plays one random clip
				// with a pitch between 0.9 and 1.1, then is destroyed after the clip's length; the
				// other sounds follow the same pattern.
				GameObject enemyShotSoundObj = new GameObject("EnemyShotSound", typeof(AudioSource));
				enemyShotSoundObj.transform.position = transform.position;
				enemyShotSoundObj.audio.clip = shotSounds[Random.Range(0, shotSounds.Length)];
				enemyShotSoundObj.audio.pitch = Random.Range(0.9f, 1.1f);
				enemyShotSoundObj.audio.Play();
				Destroy(enemyShotSoundObj, enemyShotSoundObj.audio.clip.length);
			}
		}
		else
		{
			// Walking backwards lets RemoveAt drop entries without skipping the element that
			// shifts into the freed slot.
			for (int i = pathNodes.Count - 1; i >= 0; i--)
			{
				if (pathNodes[i] == null)
				{
					pathNodes.RemoveAt(i);
				}
			}

			if (pathNodes.Count != 0)
			{
				// The parent is moved, not this transform, so the enemy is expected to sit under a
				// parent object that carries it.
				transform.parent.position = Vector3.MoveTowards(transform.parent.position, pathNodes[currentPathNodeTarget].position, moveSpeed);

				//Look at current node
				transform.rotation = Quaternion.LookRotation(pathNodes[currentPathNodeTarget].position - transform.position) * Quaternion.Euler(90, -90, 0);

				//Switch if we have reached the current path node
				if (pathNodes.Count > 1 && transform.position == pathNodes[currentPathNodeTarget].position)
				{
					// Ping-pong trace with three nodes: 0→1→2, then the direction flips at index 2
					// to give 1→0, then it flips back at index 0.
					if (currentPathNodeTarget == pathNodes.Count - 1)
					{
						pathNodeCountingUpwards = false;
					}
					else if (currentPathNodeTarget == 0)
					{
						pathNodeCountingUpwards = true;
					}

					if (pathNodeCountingUpwards)
					{
						currentPathNodeTarget++;
					}
					else
					{
						currentPathNodeTarget--;
					}
				}
			}

			// The turn timer only runs while patrolling; detection pauses it.
			if (Time.time > nextTurnTime)
			{
				transform.Rotate(0, degreesToTurn, 0);
				nextTurnTime = Time.time + timeBeforeTurn;
			}
		}

		// Example for moving away: base 1 and nearest Player 3.2 units away gives 1 + 64 = 65
		// points.
		if (et == enemyType.scoreIncreaseAway)
		{
			// Start value for the minimum search; with no cached Players it stays 10000 and is
			// used as the distance.
			float distanceToPlayer = 10000;

			foreach(Player player in players)
			{
				float tempDist = Vector3.Distance(player.transform.position, transform.position);
				if (tempDist < distanceToPlayer)
				{
					distanceToPlayer = tempDist;
				}
			}
			
			pointsForKill = Mathf.RoundToInt(initialPointsForKill + distanceToPlayer * 20);
			pointsTextField.text = pointsForKill.ToString();
		}
		else if (et == enemyType.scoreIncreaseCloser)
		{
			float distanceToPlayer = 10000;
			
			foreach(Player player in players)
			{
				float tempDist = Vector3.Distance(player.transform.position, transform.position);
				if (tempDist < distanceToPlayer)
				{
					distanceToPlayer = tempDist;
				}
			}
			
			// Example for moving closer: base 1 at 3.2 units gives 1 − 16 = −15, so the value
			// falls with distance and can go negative.
			pointsForKill = Mathf.RoundToInt(initialPointsForKill + distanceToPlayer * 5 * -1);
			Debug.Log("Distance to other: " + pointsForKill);
			pointsTextField.text = pointsForKill.ToString();
		}
	}

	/// <summary>
	/// Plays a grunt only on the change from undetected to detected; each call also resets the shot
	/// timer to one interval ahead.
	/// </summary>
	public void OnLightEnter()
	{
		if (!isDetected)
		{
			GameObject enemyGruntSound = new GameObject("EnemyGruntSound", typeof(AudioSource));
			enemyGruntSound.transform.position = transform.position;
			enemyGruntSound.audio.clip = gruntSounds[Random.Range(0, gruntSounds.Length)];
			enemyGruntSound.audio.pitch = Random.Range(0.9f, 1.1f);
			enemyGruntSound.audio.Play();
			Destroy(enemyGruntSound, enemyGruntSound.audio.clip.length);
		}

		isDetected = true;
		// Targets the first Player found in the scene, whichever object caused the call.
		detectedObject = FindObjectOfType<Player>().gameObject;
		nextShotTime = Time.time + timeBetweenShot;
	}

	public void OnLightExit()
	{
		// Clearing the target returns Update to patrolling on the next frame.
		detectedObject = null;
		isDetected = false;
	}

	/// <summary>
	/// Shows the path in the editor when selected: one line between each pair of neighbouring
	/// nodes, with none after the last node.
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		for (int i = 0; i < pathNodes.Count; i++)
		{
			if (i != pathNodes.Count - 1)
			{
				Debug.DrawLine(pathNodes[i].position, pathNodes[i + 1].position);
			}
		}
	}

	public void TakeDamage()
	{
		// Each hit costs damagePerBullet, whatever the bullet.
		health = health - damagePerBullet;

		GameObject enemyHitSound = new GameObject("EnemyHitSound", typeof(AudioSource));
		enemyHitSound.transform.position = transform.position;
		enemyHitSound.audio.clip = impactSounds[Random.Range(0, impactSounds.Length)];
		enemyHitSound.audio.pitch = Random.Range(0.9f, 1.1f);
		enemyHitSound.audio.Play();
		Destroy(enemyHitSound, enemyHitSound.audio.clip.length);

		if (Random.Range(0, 1) == 0)
		{
			GameObject enemyPainSound = new GameObject("EnemyPainSound", typeof(AudioSource));
			enemyPainSound.transform.position = transform.position;
			enemyPainSound.audio.clip = painSounds[Random.Range(0, painSounds.Length)];
			enemyPainSound.audio.pitch = Random.Range(0.9f, 1.1f);
			enemyPainSound.audio.Play();
			Destroy(enemyPainSound, enemyPainSound.audio.clip.length);
		}

		// Health must fall below zero: with 100 health and 10 per hit, the tenth hit leaves 0 and
		// the eleventh kills.
		if (health < 0)
		{
			Singleton<PointSystem>.Instance.AddPoints(pointsForKill);
			GameObject enemyDeathSound = new GameObject("EnemyDeathSound", typeof(AudioSource));
			enemyDeathSound.transform.position = transform.position;
			enemyDeathSound.audio.clip = deathSounds[Random.Range(0, deathSounds.Length)];
			enemyDeathSound.audio.pitch = Random.Range(0.9f, 1.1f);
			enemyDeathSound.audio.Play();
			Destroy(enemyDeathSound, enemyDeathSound.audio.clip.length);

			// Destroys the parent, which also removes this enemy under it.
			Destroy(transform.parent.gameObject);
		}
	}
}
