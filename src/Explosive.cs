/*
 * On any trigger entry, it finds every collider within explosionRadius that has an attached
 * rigidbody. A Player among them costs damageToPlayer points, and an Enemy has its parent object
 * destroyed. The explosive itself stays in place.
 */
using UnityEngine;

public class Explosive : MonoBehaviour
{
	public float explosionRadius = 30;
	public int damageToPlayer = 200;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnTriggerEnter(Collider other)
	{
		Collider[] collidedObjects = Physics.OverlapSphere(transform.position, explosionRadius);

		foreach (Collider secondObj in collidedObjects)
		{
			if (secondObj.attachedRigidbody != null)
			{
				Debug.Log("kill " + secondObj.tag);

				if (secondObj.attachedRigidbody.GetComponent<Player>())
				{
					Singleton<PointSystem>.Instance.RemovePoints(damageToPlayer);
				}

				if (secondObj.attachedRigidbody.GetComponent<Enemy>())
				{
					Destroy(secondObj.transform.parent.gameObject);
				}
			}
		}
	}
}
