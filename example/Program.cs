// Does the engine's part for one level: builds the scene in code, runs its frames through the
// UnityEngine stand-in and prints what came of each job.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Fixed frame step in seconds, shared by Main and the tests; Main's 15 / 0.02 gives 750
	/// frames, or 15 simulated seconds.
	/// </summary>
	public const float DeltaTime = 0.02f;

	/// <summary>
	/// The position is set before the parent is attached, and a null parent leaves the object at
	/// the root because parent?.transform yields null.
	/// </summary>
	public static GameObject Make(string name, float x, float y, float z, string tag = "Untagged", GameObject parent = null, bool active = true)
	{
		var made = new GameObject(name) { tag = tag };
		made.transform.position = new Vector3(x, y, z);
		made.transform.parent = parent?.transform;
		made.SetActive(active);
		return made;
	}

	/// <summary>
	/// Returns the owner rather than the collider so that it can wrap Make; the box is centred on
	/// the owner's position.
	/// </summary>
	public static GameObject Box(GameObject owner, float x, float y, float z, bool trigger = false)
	{
		var box = owner.AddComponent<BoxCollider>();
		box.size = new Vector3(x, y, z);
		box.isTrigger = trigger;
		return owner;
	}

	/// <summary>Builds the level into an empty scene; the board runs along z from 0.</summary>
	public static void BuildLevel()
	{
		// Ground spans y -1 to 0 and z -50 to 350, so the board's bottom at y 0 rests exactly on
		// its top face.
		Box(Make("Ground", 0, -0.5f, 150, "Ground"), 100, 1, 400);

		var board = Box(Make("Hoverboard", 0, 0.1f, 0, "Player"), 1, 0.2f, 2);
		board.AddComponent<Rigidbody>();
		board.AddComponent<Animator>();
		var player = board.AddComponent<GamePlayHoverBoard>();
		player.LoopText = Make("LoopText", 0, 0, 0).AddComponent<Text>();
		// Board children in order: PlayerBody 0, Ragdoll 1, Deck 2, Trail 3, LevelComplete 4,
		// Sparkle 5; the tests fetch 4 and 5 by index, so adding a child earlier shifts them.
		player.PlayerBody = Make("PlayerBody", 0, 0, 0, parent: board);
		for (int i = 0; i < 4; i++)
			Make("BodyPart" + i, 0, 0, 0, parent: player.PlayerBody);
		player.PlayerBody.transform.GetChild(3).gameObject.AddComponent<SkinnedMeshRenderer>();
		player.Ragdoll = Make("Ragdoll", 0, 0, 0, parent: board, active: false);
		Make("Deck", 0, 0, 0, parent: board);
		Make("Trail", 0, 0, 0, parent: board);
		Make("LevelComplete", 0, 0, 0, parent: board, active: false);
		Make("Sparkle", 0, 0, 0, parent: board, active: false);
		player.JumpSpeed = 50;

		// This start matches SmoothFollow's defaults: behind and above a board at the origin
		// facing +z, it wants (0, 0.1, 0) - (0, 0, 6) + (0, 3, 0) = (0, 3.1, -6).
		var camera = Make("Main Camera", 0, 3, -6, "MainCamera");
		camera.AddComponent<SmoothFollow>().target = board.transform;
		camera.AddComponent<PlayerMovement>().Forward = true;
		// Left disabled with no target; the engine skips disabled scripts, so its LateUpdate does
		// not read the null target while it stays off.
		Make("WinCamera", 0, 3, -6, parent: camera).AddComponent<SmoothFollow>().enabled = false;

		var game = Make("GamePlayController", 0, 0, 0).AddComponent<GamePlayController>();
		game.WinPanel = Make("WinPanel", 0, 0, 0, active: false);
		game.FailPanel = Make("FailPanel", 0, 0, 0, active: false);
		game.FailText = Make("FailText", 0, 0, 0, parent: game.FailPanel).AddComponent<Text>();
		Make("GamePlayUIController", 0, 0, 0).AddComponent<GamePlayUIController>().Controls = Make("Controls", 0, 0, 0);
		Make("EndPoint", 0, 5, 100);
		Make("FinishLine", 0, 0, 60);

		// Trigger rings at z 15, 30 and 45 span y -1 to 3, across the board's path at y 0 to 0.2.
		for (int i = 1; i <= 3; i++)
			Box(Make("Ring" + i, 0, 1, 15 * i, "Ring"), 4, 4, 0.5f, true);
		Box(Make("Jump", 0, 0.2f, 22, "Jump"), 4, 0.4f, 1, true);
		// A solid box at first, spanning 59.5 to 60.5 in z; the tests expect it to turn into a
		// trigger only after all three rings.
		var finish = Box(Make("FinishPoint", 0, 1, 60, "Finish"), 4, 4, 1);
		Make("FinishMarker", 0, 3, 60, parent: finish, active: false);

		var car = Box(Make("OpponentCar", 10, 0.5f, 0), 2, 1, 4);
		car.AddComponent<Rigidbody>();
		car.AddComponent<Car_Controller>().speed = 8;
		car.AddComponent<OpponentControl>().target = Make("OpponentTarget", 10, 0, 300).transform;
		car.AddComponent<FlyOpponent>().speedUp = 5;
		car.AddComponent<FanClose>();
		Make("RayObject", 10, 0.5f, 2, parent: car);
		Make("Wings", 10, 1, 0, parent: car).AddComponent<Animator>();
		var flyTrigger = Box(Make("FlyTrigger", 10, 1, 20, "FlyOpponent"), 4, 2, 1, true);
		flyTrigger.transform.rotation = Quaternion.Euler(0, 10, 0);

		Make("Riser", -10, 0, 0).AddComponent<MoveUp>();
		Box(Make("GPlane", -20, 0, 0, "GPlane"), 10, 1, 10);
		// The plane's top is at y 0.5, 2 below the probe, and each offset lies inside the plane's
		// x -25 to -15 and z -5 to 5.
		Make("Probe", -20, 2.5f, 0).AddComponent<OffTrackDetection>().downOffSet =
			new[] { new Vector3(-1, 0, 1), new Vector3(1, 0, 1), new Vector3(-1, 0, -1), new Vector3(1, 0, -1) };
	}

	public static void Main()
	{
		BuildLevel();
		// Looked up after BuildLevel; Find and FindGameObjectWithTag skip inactive objects, so
		// these four must stay active.
		var board = GameObject.FindGameObjectWithTag("Player").GetComponent<GamePlayHoverBoard>();
		var game = GameObject.Find("GamePlayController").GetComponent<GamePlayController>();
		var car = GameObject.Find("OpponentCar").transform;
		var probe = GameObject.Find("Probe").GetComponent<OffTrackDetection>();
		float start = car.position.y, highest = start;
		for (int frame = 0; frame < 15 / DeltaTime; frame++)
		{
			Engine.RunFrame(DeltaTime);
			highest = Math.Max(highest, car.position.y);
		}

		Console.WriteLine(board.LoopText.text);
		Console.WriteLine($"TotalCash {PlayerPrefs.GetInt("TotalCash")}, LevelCash {PlayerPrefs.GetInt("LevelCash")}");
		Console.WriteLine(game.WinPanel.activeSelf ? "Win panel shown" : game.FailPanel.activeSelf ? "Fail panel shown: " + game.FailText.text : "No panel shown");
		Console.WriteLine($"Car: highest {highest:F2} (start {start:F2}), now {car.position.y:F2}, wings {car.FindChild("Wings").GetComponent<Animator>().state}, "
			+ $"Car_Controller enabled {car.GetComponent<Car_Controller>().enabled}, OpponentControl enabled {car.GetComponent<OpponentControl>().enabled}");
		Console.WriteLine($"MoveUp height {GameObject.Find("Riser").transform.position.y}");
		Console.WriteLine($"Probe flags {probe.one} {probe.two} {probe.three} {probe.four}, five {OffTrackDetection.five}");
	}
}
