/*
 * Checks the level's jobs as xUnit facts, each on a freshly built scene. The constructor resets
 * the engine and calls Program.BuildLevel; Run and RunUntil then advance it in 0.02 s frames
 * through Engine.RunFrame before the facts assert on objects found by name, tag or child index.
 * The scene, PlayerPrefs, time and static flags are shared statics, so parallel runs are disabled
 * for the assembly.
 */
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
	readonly GamePlayHoverBoard board;
	readonly GamePlayController game;
	readonly OffTrackDetection probe;

	/// <summary>
	/// xUnit builds a new instance per fact, so this runs before each one; Clear must precede
	/// BuildLevel, or Find would still return the previous fact's objects.
	/// </summary>
	public JobTests()
	{
		Engine.Clear();
		Program.BuildLevel();
		board = GameObject.FindGameObjectWithTag("Player").GetComponent<GamePlayHoverBoard>();
		game = GameObject.Find("GamePlayController").GetComponent<GamePlayController>();
		probe = GameObject.Find("Probe").GetComponent<OffTrackDetection>();
	}

	/// <summary>
	/// The 0.001 margin keeps summed float error from adding a frame: Run(0.02f) runs exactly one
	/// frame and Run(1.44f) runs 72.
	/// </summary>
	static void Run(float seconds)
	{
		for (float t = 0; t < seconds - 0.001f; t += Program.DeltaTime)
			Engine.RunFrame(Program.DeltaTime);
	}

	/// <summary>
	/// Checks before each frame, so a condition that is already true runs no frames; gives up after
	/// 1000 frames, or 20 simulated seconds.
	/// </summary>
	static void RunUntil(Func<bool> done)
	{
		for (int frame = 0; !done(); frame++)
		{
			Assert.True(frame < 1000, "never happened");
			Engine.RunFrame(Program.DeltaTime);
		}
	}

	bool AnyProbe => probe.one || probe.two || probe.three || probe.four;

	[Fact]
	public void J1_RingIsCountedAndPaid()
	{
		// Seeded cash shows that the ring adds 50 to each total: 100 to 150 and 20 to 70.
		PlayerPrefs.SetInt("TotalCash", 100);
		PlayerPrefs.SetInt("LevelCash", 20);
		var ring = GameObject.Find("Ring1");
		var sparkle = board.transform.GetChild(5).gameObject;
		RunUntil(() => !ring.activeSelf);
		Assert.Equal("Loops : 1/3", board.LoopText.text);
		Assert.Equal(150, PlayerPrefs.GetInt("TotalCash"));
		Assert.Equal(70, PlayerPrefs.GetInt("LevelCash"));
		// 72 frames, then 4 more: the sparkle must still be on after the first span and off by the
		// end of the second.
		Run(1.44f);
		Assert.True(sparkle.activeSelf);
		Run(0.08f);
		Assert.False(sparkle.activeSelf);
	}

	[Fact]
	public void J2_LastRingOpensFinishAndWins()
	{
		var finish = GameObject.Find("FinishPoint");
		RunUntil(() => finish.transform.GetChild(0).gameObject.activeSelf);
		Assert.True(finish.GetComponent<BoxCollider>().isTrigger);
		RunUntil(() => board.transform.GetChild(4).gameObject.activeSelf);
		var camera = GameObject.FindGameObjectWithTag("MainCamera");
		var winCamera = camera.transform.GetChild(0).GetComponent<SmoothFollow>();
		Assert.False(camera.GetComponent<SmoothFollow>().enabled);
		Assert.True(winCamera.enabled);
		Assert.Same(GameObject.Find("EndPoint").transform, winCamera.target);
		Run(2.44f);
		Assert.False(game.WinPanel.activeSelf);
		Run(0.08f);
		Assert.True(game.WinPanel.activeSelf);
		Assert.False(game.FailPanel.activeSelf);
	}

	// Puts the board in touch with a crash object while every control is held.
	void AssertFailsOnTouching(GameObject crash)
	{
		var movement = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<PlayerMovement>();
		var follow = movement.GetComponent<SmoothFollow>();
		crash.transform.position = board.transform.position;
		movement.Reverse = movement.LeftRotate = movement.RightRotate = true;
		Run(0.02f);
		Assert.False(board.PlayerBody.transform.GetChild(3).GetComponent<SkinnedMeshRenderer>().enabled);
		Assert.True(board.Ragdoll.activeSelf && follow.enabled);
		Assert.Same(board.Ragdoll.transform, follow.target);
		Assert.Null(GameObject.Find("Controls"));
		Assert.False(movement.Forward || movement.Reverse || movement.LeftRotate || movement.RightRotate);
		float z = board.transform.position.z;
		Run(2.44f);
		// With every control cleared, the board's z must not change over the next 122 frames.
		Assert.Equal(z, board.transform.position.z);
		Assert.False(game.FailPanel.activeSelf);
		Run(0.08f);
		Assert.True(game.FailPanel.activeSelf);
		Assert.Equal("COLLISION: Try again and better luck next time!", game.FailText.text);
		Assert.False(board.transform.GetChild(4).gameObject.activeSelf || game.WinPanel.activeSelf);
	}

	[Fact]
	public void J3_CrashStopsTheBoardAndFails()
	{
		AssertFailsOnTouching(Program.Box(Program.Make("Wall", 0, 0, 0, "Enviorment"), 4, 1, 1));
	}

	[Fact]
	public void J4_FinishStaysShutWhileARingRemainsAndEnteringItFails()
	{
		// Ring3, moved to x -40, lies off the board's straight path, so one ring stays
		// uncollected.
		GameObject.Find("Ring3").transform.position = new Vector3(-40, 1, 45);
		var finish = GameObject.Find("FinishPoint");
		var box = finish.GetComponent<BoxCollider>();
		Run(7);
		Assert.False(finish.transform.GetChild(0).gameObject.activeSelf || box.isTrigger);
		Assert.False(game.WinPanel.activeSelf || game.FailPanel.activeSelf);
		box.isTrigger = true;
		AssertFailsOnTouching(finish);
	}

	[Fact]
	public void J5_GroundAndJump()
	{
		var animator = board.GetComponent<Animator>();
		Run(0.02f);
		// The board's bottom at y 0 equals the ground's top, which the engine's overlap test
		// counts as touching, so one frame is enough.
		Assert.True(board.isGrounded);
		RunUntil(() => board.transform.position.y > 0.5f);
		// One frame of JumpSpeed 50 from y 0.1 gives 0.1 + 50 × 0.02 = 1.1.
		Assert.Equal(0.1 + 50 * Program.DeltaTime, board.transform.position.y, 0.001);
		Assert.Null(animator.state);
		Run(0.02f);
		Assert.False(board.isGrounded);
		Assert.Equal("Jump", animator.state);
		RunUntil(() => board.isGrounded);
	}

	[Theory]
	[InlineData("FlyOpponent", 4, 6)]
	[InlineData("FlyOpponent1", 2, 3)]
	[InlineData("FlyOpponent2", 3, 4)]
	public void J6_OpponentFliesForItsTagsHoverTime(string tag, int shortest, int longest)
	{
		var trigger = GameObject.Find("FlyTrigger");
		trigger.tag = tag;
		var car = GameObject.Find("OpponentCar").transform;
		var body = car.GetComponent<Rigidbody>();
		var driving = car.GetComponent<Car_Controller>();
		var steering = car.GetComponent<OpponentControl>();
		var wings = car.FindChild("Wings").GetComponent<Animator>();
		RunUntil(() => !driving.enabled);
		Assert.True(body.isKinematic && !body.useGravity && !steering.enabled);
		Assert.Equal(trigger.transform.rotation, car.rotation);
		Assert.Equal("FanOpening", wings.state);
		var from = car.position;
		int up = 1, down = 0;
		while (!driving.enabled)
		{
			float y = car.position.y;
			Run(0.02f);
			bool climbing = car.position.y > y && down == 0;
			// Expected steps per frame: +0.04 while climbing, then -0.045 on every frame once the
			// first drop has been seen.
			Assert.Equal(climbing ? 0.04 : -0.045, car.position.y - y, 0.0001);
			if (climbing)
				up++;
			else
				down++;
		}
		// Climb time in seconds; for example, 250 climbing frames give 5.0, which rounds into 4 to
		// 6 for the FlyOpponent tag.
		float hover = up * Program.DeltaTime;
		Assert.InRange(Math.Round(hover), shortest, longest);
		Assert.Equal(hover - 1.5, down * Program.DeltaTime, 0.05);
		var flown = car.position - from;
		flown.y = 0;
		Assert.Equal((up - 1 + down) * 5 * Program.DeltaTime, flown.magnitude, 0.01);
		Assert.Equal("FanClose", wings.state);
		Assert.True(body.useGravity && !body.isKinematic && steering.enabled);
	}

	[Fact]
	public void J7_LandingEndsTheFlight()
	{
		var car = GameObject.Find("OpponentCar").transform;
		var fly = car.GetComponent<FlyOpponent>();
		var body = car.GetComponent<Rigidbody>();
		RunUntil(() => fly.flg1);
		// At y 0.5 the car's box touches the ground's top, and the fact expects landing to clear
		// FreezeAll.
		body.constraints = RigidbodyConstraints.FreezeAll;
		car.position = new Vector3(car.position.x, 0.5f, car.position.z);
		Run(0.02f);
		Assert.Equal("FanClose", car.FindChild("Wings").GetComponent<Animator>().state);
		Assert.True(body.useGravity);
		Assert.Equal(RigidbodyConstraints.None, body.constraints);
		Assert.False(fly.fly || fly.flg1);
		Run(0.1f);
		Assert.Equal(0.5f, car.position.y);
	}

	[Fact]
	public void J8_MoveUpRisesFourUnitsAFrame()
	{
		Run(0.06f);
		// Three frames at 4 units each from y 0 give 12.
		Assert.Equal(12f, GameObject.Find("Riser").transform.position.y);
	}

	[Fact]
	public void J9_ProbesLatchOnGPlaneThenClearFive()
	{
		OffTrackDetection.five = false;
		Run(0.02f);
		Assert.Equal(new[] { true, true, true, true }, new[] { probe.one, probe.two, probe.three, probe.four });
		Assert.True(OffTrackDetection.five);
		Run(0.02f);
		Assert.False(OffTrackDetection.five);
	}

	[Fact]
	public void J9_EachProbeRaysFromItsOffset()
	{
		// At x -14.5, the offsets with x -1 reach -15.5, inside the plane's x -25 to -15, and
		// those with x +1 reach -13.5, outside, so only one and three latch.
		probe.transform.position = new Vector3(-14.5f, 2.5f, 0);
		Run(0.02f);
		Assert.Equal(new[] { true, false, true, false }, new[] { probe.one, probe.two, probe.three, probe.four });
	}

	[Fact]
	public void J9_LeftButtonClearsLatchedProbes()
	{
		Run(0.02f);
		probe.transform.position = new Vector3(-20, 10, 0);
		Run(0.02f);
		Assert.True(probe.one && probe.two && probe.three && probe.four);
		moveControl.prslftbtn = true;
		try
		{
			Run(0.02f);
		}
		finally
		{
			moveControl.prslftbtn = false;
		}
		Assert.False(AnyProbe);
	}

	[Fact]
	public void J9_GPlaneBeyondReachLatchesNothing()
	{
		// Now 2.51 above the plane's top at y 0.5, a height from which the fact expects no probe
		// to latch.
		probe.transform.position = new Vector3(-20, 3.01f, 0);
		Run(0.04f);
		Assert.False(AnyProbe);
		Assert.True(OffTrackDetection.five);
	}
}
