// The host's part: builds level "Playground" in code, as the scene would hold it, and runs frames
// on input typed on stdin, a line `frames moveX moveZ aimX aimZ [fire] [select] [start]` at a time.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Host entry point and level builder; the tests call Load and Run directly instead of Main.
/// </summary>
public class Program
{
	static void Main ()
	{
		Load();
		string line;
		// Each stdin line yields one report line, until ReadLine returns null at end of input.
		while ((line = Console.ReadLine()) != null)
		{
			Console.WriteLine(Run(line));
		}
	}

	public static void Load ()
	{
		// LoadLevel only marks the level pending, and the frame below builds it at its end, so
		// Playground's behaviours first get Start on the next frame, the first one Run plays.
		Application.levels["Playground"] = BuildPlayground;
		Application.LoadLevel("Playground");
		Engine.Frame();
	}

	/// <summary>Holds the line's input for its frames and says where things stand.</summary>
	public static string Run (string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		float[] axes = new float[4];
		int frames = 0;
		// Needs at least five words, a whole-number frame count first, and extra words drawn only
		// from fire, select and start; for example "100 1 0 0 0" plays 100 frames moving along +x.
		bool read = words.Length >= 5 && int.TryParse(words[0], out frames)
			&& words.Skip(5).All(new[] { "fire", "select", "start" }.Contains);
		for (int i = 0; read && i < 4; i++)
		{
			// Invariant culture makes "0.4" parse the same under any machine locale; the loop
			// stops at the first axis that fails.
			read = float.TryParse(words[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out axes[i]);
		}
		if (!read)
		{
			return "cannot read '" + line + "': frames moveX moveZ aimX aimZ [fire] [select] [start]";
		}

		Rewired.Player input = Rewired.ReInput.players.GetPlayer(0);
		input.SetAxis("Move Horizontal", axes[0]);
		input.SetAxis("Move Vertical", axes[1]);
		input.SetAxis("Aim Horizontal", axes[2]);
		input.SetAxis("Aim Vertical", axes[3]);
		// Buttons not named are set up; the Rewired stub counts a press only on an up-to-down
		// change, so naming a button on two lines in a row is one held press.
		input.SetButton("Fire Button", words.Contains("fire"));
		input.SetButton("Select Button", words.Contains("select"));
		input.SetButton("Start Button", words.Contains("start"));
		for (int i = 0; i < frames; i++)
		{
			Engine.Frame();
		}

		Enemy guard = Object.FindObjectOfType<Enemy>();
		Finish finish = Object.FindObjectOfType<Finish>();
		// A destroyed guard converts to false and is reported as gone; switch gives the mission's
		// remaining score, and finish the name of the material shown.
		return string.Format(CultureInfo.InvariantCulture, "t={0:0.00} level={1} score={2} player={3} guard={4} switch={5} finish={6}",
			Time.time, Application.loadedLevelName, Singleton<PointSystem>.Instance.GetComponent<Text>().text,
			Object.FindObjectOfType<Player>().transform.position,
			guard ? guard.transform.position + " reward " + guard.pointsTextField.text : "gone",
			Object.FindObjectOfType<Mission>().totalScoreLeft, finish.mr.sharedMaterial?.name);
	}

	static GameObject Add (string name, float x, float z, params Type[] components)
	{
		GameObject obj = new GameObject(name, components);
		obj.transform.position = new Vector3(x, 0, z);
		return obj;
	}

	static void BuildPlayground ()
	{
		// Blank placeholders for the sounds.
		AudioClip[] clips = { new AudioClip { name = "blank", length = 0.1f } };

		GameObject canvas = new GameObject("Canvas");
		// PointSystem's Awake runs inside this constructor, before the text is set to 10000; its
		// Start comes on a later frame.
		GameObject score = new GameObject("Score", typeof(Text), typeof(PointSystem));
		score.transform.parent = canvas.transform;
		score.GetComponent<Text>().text = "10000";

		// Kept out of play, as a prefab is: far below the level.
		GameObject bullet = Add("Bullet", 0, 0, typeof(Rigidbody), typeof(Collider), typeof(Bullet));
		// At y -1000 it overlaps nothing, so its Rigidbody causes no triggers while it waits to be
		// cloned.
		bullet.transform.position = Vector3.down * 1000;
		bullet.GetComponent<Collider>().radius = 0.1f;

		GameObject playerObject = Add("Player", 0, 0, typeof(Rigidbody), typeof(Collider), typeof(Light2D));
		// Added after the Rigidbody, Collider and Light2D so its Awake can find them; the fields
		// below are set after Awake but before Start.
		Player player = playerObject.AddComponent<Player>();
		player.bulletPrefab = bullet;
		player.footsteps = player.shotSounds = player.hitSounds = clips;
		new GameObject("Model", typeof(Animator)).transform.parent = playerObject.transform;

		new GameObject("10k_Music_Melody", typeof(AudioSource));
		new GameObject("Music", typeof(MusicPlayer));

		GameObject guard = Add("Guard", 0, 8, typeof(Text));
		GameObject enemyObject = Add("Enemy", 0, 8, typeof(Rigidbody), typeof(Collider), typeof(Light2D_EventEmitter));
		// Reparenting keeps the world position, so the enemy stays at (0, 0, 8) under Guard, and
		// destroying Guard also destroys the enemy.
		enemyObject.transform.parent = guard.transform;
		Enemy enemy = enemyObject.AddComponent<Enemy>();
		enemy.bulletPrefab = bullet;
		enemy.shotSounds = enemy.impactSounds = enemy.painSounds = enemy.deathSounds = enemy.gruntSounds = clips;
		enemy.pointsTextField = guard.GetComponent<Text>();
		for (int i = 0; i < 3; i++)
		{
			// Nodes at z 8, 10 and 12, so the first sits on the enemy's starting point.
			enemy.pathNodes.Add(Add("PathNode" + i, 0, 8 + 2 * i).transform);
		}

		GameObject switchObject = Add("Switch", -5, 0, typeof(Collider), typeof(Animation), typeof(AudioSource), typeof(Text), typeof(Mission));
		switchObject.GetComponent<Mission>().scoreLeftTextField = switchObject.GetComponent<Text>();

		Add("Explosive", 5, -5, typeof(Collider), typeof(Explosive));

		Finish finish = Add("Finish", 0, -8, typeof(Collider), typeof(MeshRenderer), typeof(Finish)).GetComponent<Finish>();
		finish.mr = finish.GetComponent<MeshRenderer>();
		finish.finishGreenMat = new Material { name = "green" };
		finish.finishRedMat = new Material { name = "red" };
	}
}
