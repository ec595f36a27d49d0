/*
 * Checks the Playground game through the same entry points as the console host. The constructor
 * wipes every object, rebuilds the level and plays one idle frame, so each test starts fresh with
 * Start already sent. Program.Run sets input and plays frames, while bare Engine.Frame calls keep
 * the last input held, since the Rewired stub stores it until the next SetAxis or SetButton.
 * Engine state is static, so tests cannot run in parallel.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The level as the start builds it, one frame in, with no input held.</summary>
public class GameTests
{
	/// <summary>
	/// After a level reload these still refer to the destroyed objects, which then test false.
	/// </summary>
	PointSystem points;
	Player player;
	Enemy enemy;

	public GameTests ()
	{
		Engine.Reset();
		Program.Load();
		// Load's frame builds the level only at its end, so this is the frame that sends Start.
		Program.Run("1 0 0 0 0");
		points = Singleton<PointSystem>.Instance;
		player = Object.FindObjectOfType<Player>();
		enemy = Object.FindObjectOfType<Enemy>();
	}

	/// <summary>
	/// Plays up to frames frames and returns the 1-based number of the frame after which until
	/// first holds, or -1 if it never does.
	/// </summary>
	static int Frames (int frames, System.Func<bool> until)
	{
		for (int i = 1; i <= frames; i++)
		{
			Engine.Frame();
			if (until())
			{
				return i;
			}
		}
		return -1;
	}

	void Teleport (Vector3 position)
	{
		player.transform.position = position;
	}

	[Fact]
	public void ScoreAddsRemovesResetsAndKeepsOneInstance ()
	{
		Assert.Equal(10000, points.GetTotalPoints());
		points.AddPoints(5);
		Assert.Equal(9985, points.RemovePoints(20));
		Assert.Equal("9985", points.pointsTextField.text);
		points.ResetScore();
		Assert.Equal("10000", points.pointsTextField.text);

		Application.LoadLevel("Playground");
		Engine.Frame();
		// The reload builds a fresh Score object, yet the first instance must remain the only one.
		Assert.Same(points, Singleton<PointSystem>.Instance);
		Assert.Single(Object.FindObjectsOfType<PointSystem>());
		Assert.Single(Object.FindObjectsOfType<UnityEngine.UI.Text>(), text => text.name == "Score");
	}

	[Fact]
	public void WalkingCostsPointsButNotOnAConveyor ()
	{
		Program.Run("100 1 0 0 0");
		float walked = player.transform.position.x;
		// Walking charges about 10 points per unit moved along x, within 2 below and 1 above.
		Assert.InRange(10000 - points.GetTotalPoints(), walked * 10 - 2, walked * 10 + 1);
		Assert.Equal(10, player.GetComponentInChildren<Animator>().GetFloat("Speed"));
		AudioSource melody = GameObject.Find("10k_Music_Melody").audio;
		Assert.True(melody.volume > 1);

		player.isOnConveyor = true;
		int before = points.GetTotalPoints();
		Program.Run("100 0 0 0 0");
		Assert.True(player.transform.position.x > walked);
		Assert.Equal(before, points.GetTotalPoints());
		Assert.Equal(0, player.GetComponentInChildren<Animator>().GetFloat("Speed"));
		Assert.True(melody.volume < 0.1f);
	}

	[Fact]
	public void FiringSpawnsAMovingBulletAtMostOncePerTimeBetweenShot ()
	{
		player.timeBetweenShot = 0.5f;
		Program.Run("1 0 0 -1 0.4 fire");
		GameObject bullet = GameObject.Find("Bullet(Clone)");
		Assert.True(bullet.rigidbody.velocity == new Vector3(-15, 0, 0));
		Assert.True(GameObject.Find("PlayerShotSound").audio.isPlaying);
		Assert.Equal(9980, points.GetTotalPoints());

		// Fire stays held across these lines, so shots are limited by timeBetweenShot alone: 20
		// frames are 0.4 s, under 0.5, and 10 more pass it, costing another 20.
		Program.Run("20 0 0 -1 0 fire");
		Assert.Equal(9980, points.GetTotalPoints());
		Program.Run("10 0 0 -1 0 fire");
		Assert.Equal(9960, points.GetTotalPoints());
	}

	[Fact]
	public void StartButtonResetsTheScoreAndReloadsTheLevel ()
	{
		points.RemovePoints(500);
		Program.Run("1 0 0 0 0 start");
		Assert.Equal(10000, points.GetTotalPoints());
		Assert.False(player);
		Assert.True(Object.FindObjectOfType<Player>());
		Assert.Equal("Playground", Application.loadedLevelName);
	}

	[Fact]
	public void GuardPatrolsItsNodesAndTurnsOnATimer ()
	{
		Transform[] nodes = enemy.pathNodes.ToArray();
		var visited = new System.Collections.Generic.List<int> { 0 };
		for (int i = 0; i < 8; i++)
		{
			Engine.Frame();
			int node = System.Array.FindIndex(nodes, n => n.position == enemy.transform.position);
			if (node >= 0 && node != visited.Last())
			{
				visited.Add(node);
			}
		}
		// Positions match a node only within 1e-5, so the guard must land on each node; it walks
		// out to node 2 and back.
		Assert.Equal(new[] { 0, 1, 2, 1, 0 }, visited);

		foreach (Transform node in nodes)
		{
			Object.Destroy(node.gameObject);
		}
		// Destroy is carried out at the end of the first of these frames, and by the second the
		// guard has dropped the destroyed nodes.
		Program.Run("2 0 0 0 0");
		Assert.Empty(enemy.pathNodes);
		Vector3 position = enemy.transform.position;
		Vector3 right = enemy.transform.rotation * new Vector3(1, 0, 0);
		// With no nodes the guard stands still and turns on a timer: not yet after 230 frames (4.6
		// s at 0.02 s a frame), but by 250 (5 s) it faces its former right.
		Program.Run("230 0 0 0 0");
		Assert.False(enemy.transform.forward == right);
		Program.Run("20 0 0 0 0");
		Assert.True(enemy.transform.forward == right);
		Assert.True(enemy.transform.position == position);

		Engine.Reset();
		Program.Load();
		enemy = Object.FindObjectOfType<Enemy>();
		enemy.pathNodes.RemoveRange(1, 2);
		Program.Run("2 0 0 0 0");
		Assert.True(enemy.transform.position == enemy.pathNodes[0].position);
	}

	[Fact]
	public void GuardInTheLightStandsAndFiresAtThePlayerThenPatrolsAgain ()
	{
		Teleport(enemy.transform.position - new Vector3(0, 0, 3));
		Engine.Frame();
		Assert.True(GameObject.Find("EnemyGruntSound"));
		Vector3 standing = enemy.transform.position;

		// 49 to 51 frames is about one second before the guard's first shot, and the same again
		// between shots.
		Assert.InRange(Frames(60, () => GameObject.Find("Bullet(Clone)")), 49, 51);
		Assert.True(enemy.transform.position == standing);
		Vector3 toPlayer = (player.transform.position - standing).normalized;
		GameObject first = GameObject.Find("Bullet(Clone)");
		Assert.True(first.rigidbody.velocity == toPlayer * 15);
		Assert.InRange(Frames(60, () => GameObject.Find("Bullet(Clone)") != first), 49, 51);

		Teleport(new Vector3(0, 0, -20));
		Engine.Frame();
		Engine.Frame();
		Assert.False(enemy.transform.position == standing);
	}

	[Fact]
	public void KillRewardFollowsDistanceByGuardType ()
	{
		float distance = Vector3.Distance(player.transform.position, enemy.transform.position);
		// Standard guards pay 1 + 20 per unit of distance, rounded; 8 units apart would give 161.
		Assert.Equal(Mathf.RoundToInt(1 + distance * 20), enemy.pointsForKill);

		enemy.et = Enemy.enemyType.scoreIncreaseCloser;
		Engine.Frame();
		distance = Vector3.Distance(player.transform.position, enemy.transform.position);
		// The closer type pays 1 - 5 per unit instead, 8 units giving -39, and shows it on the
		// guard's text field.
		Assert.Equal(Mathf.RoundToInt(1 - distance * 5), enemy.pointsForKill);
		Assert.Equal(enemy.pointsForKill.ToString(), enemy.pointsTextField.text);

		enemy.et = Enemy.enemyType.standard;
		enemy.pointsForKill = 7;
		Engine.Frame();
		// A standard guard's reward is not recomputed each frame, so the value set by hand
		// survives.
		Assert.Equal(7, enemy.pointsForKill);
	}

	[Fact]
	public void SwitchPaysWhileHeldAndForfeitsTheRestOnLettingGoOrLeaving ()
	{
		Mission mission = Object.FindObjectOfType<Mission>();
		Teleport(mission.transform.position);
		Program.Run("1 0 0 0 0");
		int before = points.GetTotalPoints();
		Program.Run("60 0 0 0 0 select");
		// Holding select on the switch for 60 frames moves 2 points from the mission to the score,
		// leaving 98.
		Assert.Equal(before + 2, points.GetTotalPoints());
		Assert.Equal("98", mission.scoreLeftTextField.text);
		Program.Run("1 0 0 0 0");
		Assert.Equal(0, mission.totalScoreLeft);

		Program.Run("1 0 0 0 0 start");
		mission = Object.FindObjectOfType<Mission>();
		player = Object.FindObjectOfType<Player>();
		Teleport(mission.transform.position);
		Program.Run("30 0 0 0 0 select");
		// After a reload, 30 frames of holding move 1 point; walking away while still holding
		// forfeits the rest.
		Assert.Equal(99, mission.totalScoreLeft);
		Teleport(new Vector3(0, 0, 20));
		Program.Run("1 0 0 0 0 select");
		Assert.Equal("0", mission.scoreLeftTextField.text);
	}

	[Fact]
	public void FinishOpensAtTenThousandAndLoadsTheNextLevel ()
	{
		Finish finish = Object.FindObjectOfType<Finish>();
		Assert.Equal(finish.finishGreenMat, finish.mr.sharedMaterial);

		Teleport(finish.transform.position);
		Engine.Frame();
		Assert.True(points.GetTotalPoints() < 10000);
		Assert.Equal(finish.finishRedMat, finish.mr.sharedMaterial);
		Assert.True(player);

		points.AddPoints(1000);
		Teleport(Vector3.zero);
		Engine.Frame();
		Teleport(finish.transform.position);
		Engine.Frame();
		// With the score restored, stepping on the finish reloads the level, destroying player and
		// finish, and the score reads 10000.
		Assert.Equal(10000, points.GetTotalPoints());
		Assert.False(player);
		Assert.False(finish);
	}

	[Fact]
	public void ExplosiveTakesPointsFromThePlayerAndKillsGuardsInRangeForNothing ()
	{
		Explosive explosive = Object.FindObjectOfType<Explosive>();
		// A bullet clone placed on the explosive sets it off next frame; the guard, about 14 units
		// away, is within range, and its reward is not paid.
		Object.Instantiate(player.bulletPrefab, explosive.transform.position, Quaternion.identity);
		Engine.Frame();
		Assert.Equal(10000 - explosive.damageToPlayer, points.GetTotalPoints());
		Assert.Null(GameObject.Find("Guard"));
	}

	[Fact]
	public void MusicSurvivesALevelLoad ()
	{
		MusicPlayer music = Object.FindObjectOfType<MusicPlayer>();
		Application.LoadLevel("Playground");
		Engine.Frame();
		Assert.True(music);
		Assert.False(player);
	}

	[Fact]
	public void ElevenPlayerShotsKillTheGuardForItsReward ()
	{
		Teleport(enemy.transform.position - new Vector3(0, 0, 3));
		Program.Run("1 0 0 0 1");
		// After these shots the guard's health is 0 but it remains; one more hit removes it,
		// costing 20 for the shot and paying its reward.
		Program.Run("10 0 0 0 1 fire");
		Program.Run("20 0 0 0 1");
		Assert.Equal(0, enemy.health);
		int score = points.GetTotalPoints();
		int reward = enemy.pointsForKill;

		Program.Run("1 0 0 0 1 fire");
		Program.Run("20 0 0 0 1");
		Assert.Null(GameObject.Find("Guard"));
		Assert.Equal(score - 20 + reward, points.GetTotalPoints());
	}

	[Fact]
	public void GuardShotThatReachesThePlayerIsHeardAndGone ()
	{
		Teleport(enemy.transform.position - new Vector3(0, 0, 3));
		Frames(60, () => GameObject.Find("Bullet(Clone)"));
		GameObject bullet = GameObject.Find("Bullet(Clone)");
		// At 15 units a second the guard's bullet covers the 3 units in about 10 frames; the hit
		// plays HitSound and destroys the bullet.
		Assert.True(Frames(20, () => GameObject.Find("HitSound")) > 0);
		Assert.False(bullet);
	}
}
