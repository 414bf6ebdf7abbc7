/*
 * Holds the level objects and end panels, publishes itself through static gc in Awake, and marks
 * the race running from Start until a completion or failure.
 */
using UnityEngine;

public class GameController : MonoBehaviour {

	public static GameController gc;
	public GameObject[] levels;
	public GameObject nitroButton, levelCompletePanel, levelFailPanel;
	public bool isStart;
	public int AIReached;

	void Awake ()
	{
		gc = this;
	}

	void Start ()
	{
		isStart = true;
	}

	public void OnLevelComplete ()
	{
		isStart = false;
		levelCompletePanel.SetActive (true);
	}

	public void OnLevelFail ()
	{
		isStart = false;
		levelFailPanel.SetActive (true);
	}
}
