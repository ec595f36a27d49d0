/*
 * Handles the Player through Rewired input player 0, once per physics step. Movement eases the
 * rigidbody velocity toward the stick direction and drives footsteps, the animator and the melody
 * volume. Travelled distance costs points, aim snaps to 90-degree steps, each shot costs 20
 * points, and Start reloads the level with the score reset. lastPosition is updated last, so each
 * step measures only its own travel.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
	public bool isOnConveyor = false;

	/// <summary>
	/// Refreshed every physics step; a Mission reads it to award points.
	/// </summary>
	public bool holdingActionKey = false;
	public GameObject bulletPrefab;
	public float timeBetweenShot;
	public float timePerIncrement = 0.02f;
	public float normalSpeed = 5;
	/// <summary>
	/// Distance that costs pointsLostPerDistanceUnit points.
	/// </summary>
	public float distanceToPointLost = 0.1f;
	public int pointsLostPerDistanceUnit = 1;
	public float bulletSpeed = 15;
	public float timeBetweenFootsteps = 0.1f;
	public AudioClip[] footsteps;
	public AudioClip[] shotSounds;
	public AudioClip[] hitSounds;

	private Rewired.Player playerInput;
	private Vector3 lastPosition;
	private float distanceTravelled;
	private float nextShotTime;
	/// <summary>
	/// Kept so the Player keeps facing the last aim when the stick is released.
	/// </summary>
	Quaternion lastLookDir = Quaternion.identity;
	public AudioSource musicMelody;
	Animator animator;
	float nextFootStepTime;

	// Use this for initialization
	void Start ()
	{
		playerInput = Rewired.ReInput.players.GetPlayer(0);
		lastPosition = rigidbody.position;
		animator = GetComponentInChildren<Animator>();
	}
	
	void FixedUpdate()
	{
		Vector3 move = new Vector3(playerInput.GetAxis("Move Horizontal"), 0, playerInput.GetAxis("Move Vertical"));
		Vector3 look = new Vector3(playerInput.GetAxis("Aim Horizontal"), 0, playerInput.GetAxis("Aim Vertical"));
		holdingActionKey = playerInput.GetButton("Select Button");

		//Move
		Vector3 currentVel = rigidbody.velocity;
		// Inside FixedUpdate, Time.deltaTime is the fixed step, so at 0.02 a full stick with
		// normalSpeed 5 gives a target of 5 × 100 × 0.02 = 10.
		move = move * normalSpeed * 100 * Time.deltaTime;
		// Keeps the current vertical velocity so gravity is not overridden.
		move.y = rigidbody.velocity.y;
		// Velocity changes by at most timePerIncrement per step; with the default 0.02, reaching
		// 10 takes 500 steps.
		rigidbody.velocity = Vector3.MoveTowards(currentVel, move, timePerIncrement);

		if (rigidbody.velocity.magnitude > 0.1f && Time.time > nextFootStepTime)
		{
			GameObject footstep = new GameObject("Footstep", typeof(AudioSource));
			footstep.transform.position = transform.position;
			footstep.audio.clip = footsteps[Random.Range(0, footsteps.Length)];
			footstep.audio.pitch = Random.Range(0.9f, 1.1f);
			footstep.audio.Play();
			Destroy(footstep, footstep.audio.clip.length);

			nextFootStepTime = Time.time + timeBetweenFootsteps;
		}

		// Fed the target speed, not the actual velocity.
		animator.SetFloat("Speed", move.magnitude);

		//Music
		if (musicMelody == null)
		{
			// Looked up by object name on each step until it is found.
			musicMelody = GameObject.Find("10k_Music_Melody").GetComponent<AudioSource>();
		}

		// The melody fades toward the input strength; AudioSource volume is limited to the range 0
		// to 1.
		musicMelody.volume = Mathf.Lerp(musicMelody.volume, move.magnitude, Time.deltaTime * 2.5f);

		//Record movement
		if(!isOnConveyor)
		{
			// Motion while on a conveyor does not count toward point loss.
			distanceTravelled += Vector3.Distance(lastPosition, rigidbody.position);
		}
		
		//Check if we've moved the distance required to subtract points
		CheckForMovementPointLoss();

		//Aim
		if (look.magnitude > 0.1f)
		{
			//Snap to closest 90 degrees
			rigidbody.rotation = Quaternion.LookRotation(SnapTo(look, 90));
			lastLookDir = rigidbody.rotation;
		}
		else
		{
			// With the stick idle, the last snapped facing is held.
			rigidbody.rotation = lastLookDir;
		}

		//Shooting
		if (Time.time > nextShotTime && playerInput.GetButton("Fire Button"))
		{
			// Each shot also removes 20 points.
			nextShotTime = Time.time + timeBetweenShot;

			//Instantiate bullets
			GameObject bullet = (GameObject)Instantiate(bulletPrefab, rigidbody.position + transform.forward * 0.7f, Quaternion.LookRotation(transform.forward));
			bullet.rigidbody.velocity = transform.forward * bulletSpeed;
			
			//Points system
			Singleton<PointSystem>.Instance.RemovePoints(20);

			GameObject playerShotSoundObj = new GameObject("PlayerShotSound", typeof(AudioSource));
			playerShotSoundObj.transform.position = transform.position;
			playerShotSoundObj.audio.clip = shotSounds[Random.Range(0, shotSounds.Length)];
			playerShotSoundObj.audio.pitch = Random.Range(0.9f, 1.1f);
			playerShotSoundObj.audio.Play();
			Destroy(playerShotSoundObj, playerShotSoundObj.audio.clip.length);
		}

		if (playerInput.GetButtonDown("Start Button"))
		{
			Singleton<PointSystem>.Instance.ResetScore();
			// Reloads the current scene from the start.
			Application.LoadLevel(Application.loadedLevelName);
		}

		// Stored last so the next step's distance covers exactly one step.
		lastPosition = rigidbody.position;
	}

	void CheckForMovementPointLoss()
	{
		//Remove points based on distance to remove
		if (distanceTravelled > distanceToPointLost)
		{
			// Rounds rather than floors: with distanceToPointLost 0.1 and 0.26 travelled, 3 points
			// are removed and −0.04 is carried over.
			int pointsToRemove = pointsLostPerDistanceUnit * Mathf.RoundToInt(distanceTravelled / distanceToPointLost);
			Singleton<PointSystem>.Instance.RemovePoints(pointsToRemove);
			distanceTravelled -= distanceToPointLost * Mathf.RoundToInt(distanceTravelled / distanceToPointLost);
		}
	}

	public void PlayerHit()
	{
		GameObject hitSound = new GameObject("HitSound", typeof(AudioSource));
		hitSound.transform.position = transform.position;
		hitSound.audio.clip = hitSounds[Random.Range(0, hitSounds.Length)];
		hitSound.audio.pitch = Random.Range(0.9f, 1.1f);
		hitSound.audio.Play();
		Destroy(hitSound, hitSound.audio.clip.length);
	}

	/// <summary>
	/// Rotates v3 about forward x v3 by the angle to the nearest multiple of snapAngle measured
	/// from world forward; the length is kept.
	/// </summary>
	private Vector3 SnapTo(Vector3 v3, float snapAngle)
	{
		// Unsigned angle from world forward, from 0 to 180.
		float angleFromZ = Vector3.Angle(v3, Vector3.forward);
		
		// Near-parallel cases are handled separately because the cross product with forward is
		// zero there and would give no axis.
		if (angleFromZ < snapAngle / 2) return Vector3.forward * v3.magnitude;
		if (angleFromZ > 180 - snapAngle / 2) return Vector3.back * v3.magnitude;
		
		// Example: at 100° with a snap of 90, t = 1 and deltaAngle = −10, so the vector is turned
		// back onto 90°.
		float t = Mathf.Round(angleFromZ / snapAngle);
		float deltaAngle = (t * snapAngle) - angleFromZ;
		
		// The axis is perpendicular to forward and v3, so the rotation stays in their plane.
		Vector3 axis = Vector3.Cross(Vector3.forward, v3);
		Quaternion q = Quaternion.AngleAxis(deltaAngle, axis);
		return q * v3;
	}
}
