/*
 * AI opponent: on reaching the OneWin trigger it raises GameController's AIReached, turns off its
 * AI driver, and from then on Update holds it stopped with full brake.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {

	public bool stop;
	RCC_CarControllerV3 rcc;

	void Start () {

		rcc = GetComponent<RCC_CarControllerV3> ();

	}


	void Update () {

		if (stop)
		{
			rcc.speed = 0f;
			rcc.maxspeed = 0f;
			rcc.engineTorque = 0f;
			rcc.brakeTorque = 5000f;
		}

	}

	private void OnTriggerEnter (Collider other)
	{
		if (other.CompareTag ("OneWin"))
		{
			GameController.gc.AIReached++;
			stop = true;
			GetComponent<RCC_AICarController> ().enabled = false;
		}
	}

}
