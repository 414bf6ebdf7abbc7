/*
 * Runs the player car's per-level rules, reading which level object in GameController.gc.levels is
 * active. Start sets the mode flags, Update shows or hides the nitro button by speed, holds the
 * gas in auto-speed levels and runs the slow-speed and bomb timers, and the trigger and collision
 * handlers decide win or fail. Failures go through the LevelFailed coroutine, and isLevelFailed is
 * set alongside it to stop repeat failures.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Car : MonoBehaviour {

	Rigidbody rb;
	/// <summary>
	/// Mass read in Awake, so ResetMass can restore it after DestroyCar drops it to 30.
	/// </summary>
	public float defaultMass;
	public int carReached = 0;
	public bool autoSpeed;

	public GameObject gasButton, brakeButton;

	public float timeOffset = 0f;
	public float deathTime = 0f;
	public Image speedBar;
	public bool isLevel5 = false;
	public float speedThreshold = 0f;
	public float speedThresholdOffset = 0f;
	public Text bombText;
	public bool isLevelFailed = false;

	public GameObject redEffect;
	public Animator anim;
	public bool isLevelComplete = false;
	/// <summary>
	/// Start assigns this only when level index 3 or 4 is active, the same checks that set
	/// autoSpeed and isLevel5, the flags guarding its reads.
	/// </summary>
	RCC_DashboardInputs inputs;

	RCC_DashboardInputs dashboardInputs;
	public RCC_UIDashboardDisplay rccUiDashboard;

	public bool isLevel6 = false;
	public int carReach;

	public bool nitroHandler = false;

	public GameObject fire;

	private void Awake ()
	{
		rb = GetComponent<Rigidbody> ();
		defaultMass = rb.mass;
	}


	void Start ()
	{
		dashboardInputs = rccUiDashboard.GetComponent<RCC_DashboardInputs> ();

        // With level index 3 the car accelerates by itself, so the gas button image is hidden.
        if (GameController.gc.levels[3].activeSelf)
        {
			autoSpeed = true;
			gasButton.GetComponent<Image> ().enabled = false;
			inputs = rccUiDashboard.GetComponent<RCC_DashboardInputs> ();
		}
		else
        {
			gasButton.GetComponent<Image> ().enabled = true;
		}
        if (GameController.gc.levels[4].activeSelf)
        {
			isLevel5 = true;
			inputs = rccUiDashboard.GetComponent<RCC_DashboardInputs> ();
		}
        if (GameController.gc.levels[5].activeSelf)
        {
			isLevel6 = true;
		}
	}

	void Update ()
	{
        // The nitro button is visible only above 110 km/h.
        if (dashboardInputs.KMH > 110f)
        {
			if (!GameController.gc.nitroButton.activeSelf)
			{
				GameController.gc.nitroButton.SetActive (true);
			}
		}
        else if (dashboardInputs.KMH <= 110f)
        {
			if (GameController.gc.nitroButton.activeSelf)
			{
				GameController.gc.nitroButton.SetActive (false);
			}
		}

        // In auto-speed mode the gas is held down once the game has started. Pressing brake
        // releases the gas in every mode.
        if (autoSpeed == true && brakeButton.GetComponent<RCC_UIController> ().pressing != true)
        {
            if (GameController.gc.isStart)
            {
				gasButton.GetComponent<RCC_UIController> ().pressing = true;
			}
		}
        else if (brakeButton.GetComponent<RCC_UIController> ().pressing == true)
        {
			gasButton.GetComponent<RCC_UIController> ().pressing = false;
        }

        // deathTime counts from the first frame, without waiting for isStart. A full speed bar
        // means 100 km/h, so 50 km/h fills half. Below 40 km/h at 10 s or later, the level fails.
        if (autoSpeed == true && !isLevelComplete)
        {
			deathTime += Time.deltaTime;
			speedBar.fillAmount = inputs.KMH / 100;
            if (inputs.KMH < 40 && deathTime >= 10f && !isLevelFailed)
            {
				StartCoroutine (LevelFailed ());
				isLevelFailed = true;
            }
        }

        // Bomb countdown: while speed is below speedThreshold after the start, time adds up and
        // the text shows 9 minus the elapsed time with no decimals (3.4 s shows "6"). At 9 s the
        // car is blown up and fire is attached to it. At exactly the threshold speed neither
        // branch runs, so the timer pauses.
        if (isLevel5)
        {
            if (inputs.KMH < speedThreshold && isLevelFailed == false && GameController.gc.isStart)
            {
                speedThresholdOffset += Time.deltaTime;
                bombText.text = (9f - speedThresholdOffset).ToString ("F0");
				anim.enabled = true;
                if (speedThresholdOffset >= 9f && !isLevelComplete)
                {
                    speedThresholdOffset = 0f;
                    DestroyCar ();
					Vector3 pos = transform.position;
					pos.y += 0.8f;
					Instantiate (fire, pos, transform.rotation).transform.SetParent (transform);
					StartCoroutine (LevelFailed ());
					isLevelFailed = true;
                }
            }
            else if (inputs.KMH > speedThreshold)
            {
				anim.enabled = false;
                speedThresholdOffset = 0f;
                bombText.text = "9";
            }
        }



	}

	/// <summary>
	/// At the finish trigger, level index 0 and level 6 count as a win only if no AI car has
	/// reached it first. Enemy increments AIReached.
	/// </summary>
	private void OnTriggerEnter (Collider other)
	{
		if (other.CompareTag ("OneWin"))
		{
            if (GameController.gc.levels [2].activeSelf)
            {
				GameController.gc.OnLevelComplete ();
            }
            else if (GameController.gc.levels[0].activeSelf)
            {
                if (GameController.gc.AIReached == 0)
                {
					GameController.gc.OnLevelComplete ();
				}
                else
                {
					GameController.gc.OnLevelFail ();
				}
            }
			else if (GameController.gc.levels[3].activeSelf)
            {
				isLevelComplete = true;
				GameController.gc.OnLevelComplete ();
			}
			else if (GameController.gc.levels[4].activeSelf)
			{
				// Hides the bomb countdown display.
				bombText.transform.parent.gameObject.SetActive (false);
				isLevelComplete = true;
				GameController.gc.OnLevelComplete ();
			}
			else if (isLevel6)
            {
                if (GameController.gc.AIReached == 0)
				{
					GameController.gc.OnLevelComplete ();
				}
                else
				{
					StartCoroutine (LevelFailed ());
				}
			}
		}

        // Hurdles fail the level only in auto-speed mode.
        if (other.gameObject.CompareTag ("Hurdle") && autoSpeed == true && !isLevelFailed)
        {
            print ("Failed.");
			StartCoroutine (LevelFailed ());
			isLevelFailed = true;
        }
		// Water is handled both here and in OnCollisionEnter, for trigger and solid water
		// colliders. Disabling the controller stops driving.
		if (other.gameObject.CompareTag ("Water") && !isLevelFailed)
		{
			GetComponent<RCC_CarControllerV3> ().enabled = false;
			print ("mE");
			StartCoroutine (LevelFailed ());
			isLevelFailed = true;
		}
	}

	private void OnTriggerStay (Collider other)
	{
		// timeOffset is never reset on exit, so time on the ground adds up across contacts until
		// it passes 3 s.
		if (other.gameObject.CompareTag ("Ground") && autoSpeed == true)
		{
			timeOffset += Time.deltaTime;
			if (timeOffset > 3f && !isLevelFailed)
			{
				print ("WRECK");
				StartCoroutine (LevelFailed ());
				isLevelFailed = true;
				timeOffset = 0f;
			}
		}
	}

    private void OnCollisionEnter(Collision other)
    {
		if (other.gameObject.CompareTag ("Water") && !isLevelFailed)
		{
			GetComponent<RCC_CarControllerV3> ().enabled = false;
			print ("mE");
			StartCoroutine (LevelFailed ());
			isLevelFailed = true;
		}
	}

    /// <summary>
    /// Mass is lowered to 30 so the upward force of 10000 throws the car high. ResetMass runs 5 s
    /// later.
    /// </summary>
    void DestroyCar ()
	{
		GetComponent<RCC_CarControllerV3> ().enabled = false;
		rb.mass = 30;
		rb.AddForce (transform.up * 10000f);
		Invoke ("ResetMass", 5f);
	}

	/// <summary>
	/// Disables every AudioSource found, then waits 1.5 s before reporting the failure.
	/// </summary>
	IEnumerator LevelFailed ()
	{
		AudioSource[] sources = FindObjectsOfType<AudioSource> ();
		for (int a = 0; a < sources.Length; a++)
		{
			sources[a].enabled = false;
		}
		yield return new WaitForSeconds (1.5f);
		GameController.gc.OnLevelFail ();
	}

	void ResetMass ()
	{
		rb.mass = defaultMass;
	}
}
