/*
 * Builds a minimal scene for one level on the stub engine and drives it with text steps: hold a
 * speed for some seconds, toggle the brake, let the rival cross the line, or enter a tagged
 * trigger. The constructor sets every object and field the game scripts read, then lets
 * Engine.Start run their Awake and Start. Play returns one summary line of UI state, which the
 * tests and Main match against.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Plays the engine's part for one level: its scene, then the steps that the README lists.
public class Level
{
	public GameController game;
	public Car car;
	public Enemy rival;
	/// <summary>
	/// finish is the OneWin trigger that the car and the rival share. inside is the last trigger
	/// the car entered; it is kept across Play calls and sent again as OnTriggerStay on every
	/// frame.
	/// </summary>
	Collider finish, inside;

	public Level (int number)
	{
		// The engine's object list is static, so clearing it first keeps the scripts of an earlier
		// Level out of this one's Awake, Start and Update.
		Engine.Clear ();
		game = new GameObject ("game").AddComponent<GameController> ();
		game.levels = new GameObject[6];
		for (int n = 0; n < game.levels.Length; n++)
		{
			game.levels[n] = new GameObject ("level " + (n + 1));
			// Only the object for number is active: number 3 activates index 2, which is named
			// level 3.
			game.levels[n].SetActive (n == number - 1);
		}
		game.nitroButton = Hidden ("nitro button");
		game.levelCompletePanel = Hidden ("complete panel");
		game.levelFailPanel = Hidden ("fail panel");

		GameObject body = new GameObject ("car");
		body.AddComponent<Rigidbody> ().mass = 1500f;
		body.AddComponent<RCC_CarControllerV3> ();
		body.AddComponent<AudioSource> ();
		car = body.AddComponent<Car> ();
		car.rccUiDashboard = new GameObject ("dashboard").AddComponent<RCC_UIDashboardDisplay> ();
		car.rccUiDashboard.gameObject.AddComponent<RCC_DashboardInputs> ();
		car.gasButton = Button ("gas");
		car.brakeButton = Button ("brake");
		car.speedBar = new GameObject ("speed bar").AddComponent<Image> ();
		car.bombText = new GameObject ("bomb text").AddComponent<Text> ();
		car.bombText.transform.SetParent (new GameObject ("bomb panel").transform);
		car.anim = new GameObject ("bomb warning").AddComponent<Animator> ();
		car.fire = new GameObject ("fire");
		car.speedThreshold = 60f;

		GameObject enemy = new GameObject ("rival");
		enemy.AddComponent<RCC_CarControllerV3> ();
		enemy.AddComponent<RCC_AICarController> ();
		rival = enemy.AddComponent<Enemy> ();

		finish = Trigger ("OneWin");
		// This call must come last so that Awake and Start see every field above already set.
		Engine.Start ();
	}

	static GameObject Hidden (string name)
	{
		GameObject hidden = new GameObject (name);
		hidden.SetActive (false);
		return hidden;
	}

	static GameObject Button (string name)
	{
		GameObject button = new GameObject (name);
		button.AddComponent<Image> ();
		button.AddComponent<RCC_UIController> ();
		return button;
	}

	static Collider Trigger (string tag)
	{
		// The object's name and tag both equal the step text, so scripts can tell triggers apart
		// with CompareTag.
		return new GameObject (tag) { tag = tag }.AddComponent<Collider> ();
	}

	public string Play (params string[] steps)
	{
		foreach (string step in steps)
		{
			string[] drive = step.Split (':');
			if (drive.Length == 2)
			{
				car.rccUiDashboard.GetComponent<RCC_DashboardInputs> ().KMH = float.Parse (drive[0]);
				// The frame count is the seconds divided by the fixed 0.02 s step, rounded so that
				// float error cannot drop a frame. For example, 80:0.1 sets 80 km/h and runs 5
				// frames.
				for (int frame = 0; frame < Math.Round (float.Parse (drive[1]) / Time.deltaTime); frame++)
				{
					if (inside != null)
					{
						car.gameObject.SendMessage ("OnTriggerStay", inside);
					}
					Engine.Run ();
				}
			}
			else if (step == "brake")
			{
				// This toggles the flag, so a second brake step releases the brake.
				car.brakeButton.GetComponent<RCC_UIController> ().pressing ^= true;
			}
			else if (step == "rival")
			{
				rival.gameObject.SendMessage ("OnTriggerEnter", finish);
			}
			else
			{
				// OneWin reuses the finish collider, so the car and the rival meet the same
				// object. Any other text makes a new trigger tagged with that text.
				inside = step == "OneWin" ? finish : Trigger (step);
				car.gameObject.SendMessage ("OnTriggerEnter", inside);
			}
		}
		return $"nitro {game.nitroButton.activeSelf}, gas {car.gasButton.GetComponent<RCC_UIController> ().pressing}, "
			+ $"bar {car.speedBar.fillAmount}, bomb {car.bombText.text}, complete {game.levelCompletePanel.activeSelf}, failed {game.levelFailPanel.activeSelf}";
	}

	static void Main (string[] args)
	{
		// The level number comes first, then the steps, for example 4 brake 80:0.1.
		Console.WriteLine (new Level (int.Parse (args[0])).Play (args[1..]));
	}
}
