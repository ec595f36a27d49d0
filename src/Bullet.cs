using UnityEngine;

/// <summary>
/// Carried by the bullet prefab: a guard it touches takes damage and a player it touches is hit,
/// and the bullet is then gone. Other contacts leave it flying.
/// </summary>
public class Bullet : MonoBehaviour
{
	void OnTriggerEnter(Collider other)
	{
		Enemy enemy = other.GetComponent<Enemy>();
		Player player = other.GetComponent<Player>();

		if (enemy)
		{
			enemy.TakeDamage();
		}
		if (player)
		{
			player.PlayerHit();
		}
		if (enemy || player)
		{
			Destroy(gameObject);
		}
	}
}
