/*
 * Builds a fresh Level for each scenario, drives it through Play, and checks the returned summary
 * and component flags. The checks cover nitro, auto speed, the bomb countdown, the finish line,
 * hurdles, water, ground and the rival. Each new Level clears the shared static engine, so the
 * tests cannot run in parallel. Step lengths sit just either side of a timing limit to pin down
 * where it trips.
 */
using UnityEngine;
using Xunit;

// The scene is static.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class Tests
{
	[Fact]
	public void NitroShowsOnlyOver110 ()
	{
		Level level = new Level (3);
		// The second Play reuses the same level and expects the button to hide again at exactly
		// 110 km/h.
		Assert.StartsWith ("nitro True", level.Play ("111:0.1"));
		Assert.StartsWith ("nitro False", level.Play ("110:0.1"));
	}

	[Fact]
	public void AutoSpeedHoldsGasUntilBrakeAndFillsBar ()
	{
		Level level = new Level (4);
		// The gas button's Image is expected to be disabled once Engine.Start has run Awake and
		// Start.
		Assert.False (level.car.gasButton.GetComponent<UnityEngine.UI.Image> ().enabled);
		Assert.Contains ("gas True, bar 0.8,", level.Play ("80:0.1"));
		// The brake step toggles pressing on, and gas is then expected to be released.
		Assert.Contains ("gas False", level.Play ("brake", "80:0.1"));
	}

	[Fact]
	public void TooSlowAfter10SecondsFailsAutoSpeed ()
	{
		Level level = new Level (4);
		AudioSource audio = level.car.GetComponent<AudioSource> ();
		// At 40 km/h the car is not counted as too slow, so audio stays on. 1.4 s more at 39 km/h
		// mutes it without failing, and 0.2 s after that fails the level.
		level.Play ("39:9.9", "40:1");
		Assert.True (audio.enabled);
		Assert.EndsWith ("failed False", level.Play ("39:1.4"));
		Assert.False (audio.enabled);
		Assert.EndsWith ("failed True", level.Play ("39:0.2"));
	}

	[Fact]
	public void BombCountsDownUnderThresholdAndWrecksAfter9Seconds ()
	{
		Level level = new Level (5);
		Car car = level.car;
		Rigidbody rb = car.GetComponent<Rigidbody> ();
		// At 61 km/h, above speedThreshold 60, the text reads 9. Then 2.4 s at 30 km/h is expected
		// to read 7 and enable the warning animator.
		Assert.Contains ("bomb 9,", level.Play ("61:0.1"));
		Assert.False (car.anim.enabled);
		Assert.Contains ("bomb 7,", level.Play ("30:2.4"));
		Assert.True (car.anim.enabled);
		// Going back over the threshold and then 8.9 s under it leaves the controller on. 0.2 s
		// more is expected to disable it and lift the car.
		level.Play ("61:0.1", "30:8.9");
		Assert.True (car.GetComponent<RCC_CarControllerV3> ().enabled);
		level.Play ("30:0.2");
		Assert.False (car.GetComponent<RCC_CarControllerV3> ().enabled);
		Assert.True (rb.velocity.y > 6f);
		// The fire is expected to be the only transform parented to the car, placed 0.8 above it.
		Transform fire = Assert.Single (Object.FindObjectsOfType<Transform> (), t => t.parent == car.transform);
		Assert.Equal (car.transform.position.y + 0.8f, fire.position.y);
		Assert.EndsWith ("failed True", level.Play ("30:4.7"));
		// The mass is expected to be 30 after the wreck and back at 1500 after 0.3 s more.
		Assert.Equal (30f, rb.mass);
		level.Play ("30:0.3");
		Assert.Equal (1500f, rb.mass);
	}

	[Fact]
	public void FinishLineCompletesLevelsAndRacesLostToRivalFail ()
	{
		Level level = null;
		// Every listed level, all but level 2, is expected to complete on OneWin. The loop ends on
		// level 5, whose bomb panel is then expected to be hidden.
		foreach (int number in new[] { 1, 3, 4, 6, 5 })
		{
			level = new Level (number);
			Assert.EndsWith ("complete True, failed False", level.Play ("80:0.1", "OneWin"));
		}
		Assert.False (level.car.bombText.transform.parent.gameObject.activeSelf);
		Assert.EndsWith ("complete False, failed True", new Level (1).Play ("rival", "OneWin"));
		level = new Level (6);
		// In level 6, losing to the rival shows no result at once. The level is still open after
		// 1.4 s and is expected to fail 0.2 s later.
		Assert.EndsWith ("complete False, failed False", level.Play ("rival", "OneWin", "80:1.4"));
		Assert.EndsWith ("complete False, failed True", level.Play ("80:0.2"));
	}

	[Fact]
	public void HurdleFailsOnlyAutoSpeed ()
	{
		Level level = new Level (4);
		// Level 4 fails 1.6 s after a hurdle. Water entered after the hurdle prevents that
		// failure, and level 3 ignores hurdles.
		Assert.EndsWith ("failed True", level.Play ("Hurdle", "80:1.6"));
		level.game.levelFailPanel.SetActive (false);
		Assert.EndsWith ("failed False", level.Play ("Hurdle", "Water", "80:1.6"));
		Assert.EndsWith ("failed False", new Level (3).Play ("Hurdle", "80:1.6"));
	}

	[Fact]
	public void WaterStopsTheCarAndFailsOnce ()
	{
		Level level = new Level (1);
		Assert.EndsWith ("failed True", level.Play ("Water", "80:1.6"));
		Assert.False (level.car.GetComponent<RCC_CarControllerV3> ().enabled);
		level = new Level (3);
		GameObject water = new GameObject ("water") { tag = "Water" };
		// Water can also arrive as a collision, sent here by hand because Engine.Run simulates no
		// physics.
		level.car.gameObject.SendMessage ("OnCollisionEnter", new Collision { gameObject = water });
		Assert.EndsWith ("failed True", level.Play ("80:1.6"));
		level.game.levelFailPanel.SetActive (false);
		// After a failure by collision, entering Water again is expected to show no second
		// failure.
		Assert.EndsWith ("failed False", level.Play ("Water", "80:1.6"));
	}

	[Fact]
	public void GroundTimeAddsUpAndFailsAutoSpeedPast3Seconds ()
	{
		Level level = new Level (4);
		// 2.9 s on Ground does not fail, but 0.2 s more after the Road exceeds 3 s in total, so
		// ground time is expected to add up across visits.
		Assert.EndsWith ("failed False", level.Play ("Ground", "60:2.9", "Road", "60:2"));
		Assert.EndsWith ("failed True", level.Play ("Ground", "60:0.2", "Road", "60:1.6"));
		level.game.levelFailPanel.SetActive (false);
		// After one failure, more ground time shows nothing new, and level 3 never fails on
		// ground.
		Assert.EndsWith ("failed False", level.Play ("Ground", "60:4.6"));
		Assert.EndsWith ("failed False", new Level (3).Play ("Ground", "80:5"));
	}

	[Fact]
	public void RivalOverTheLineCountsAndIsHeldStopped ()
	{
		Level level = new Level (1);
		RCC_CarControllerV3 rcc = level.rival.GetComponent<RCC_CarControllerV3> ();
		level.Play ("rival");
		// These values are set after the rival crossed, and the next frames are expected to zero
		// them and apply a 5000 brake.
		rcc.speed = rcc.maxspeed = rcc.engineTorque = 100f;
		level.Play ("80:0.1");
		Assert.Equal (1, level.game.AIReached);
		Assert.False (level.rival.GetComponent<RCC_AICarController> ().enabled);
		Assert.Equal (new[] { 0f, 0f, 0f, 5000f }, new[] { rcc.speed, rcc.maxspeed, rcc.engineTorque, rcc.brakeTorque });
	}

	[Fact]
	public void LevelEndStopsTheRace ()
	{
		Level level = new Level (3);
		level.Play ("OneWin");
		// Both finishing and losing to the rival are expected to clear isStart.
		Assert.False (level.game.isStart);
		level = new Level (1);
		level.Play ("rival", "OneWin");
		Assert.False (level.game.isStart);
	}
}
