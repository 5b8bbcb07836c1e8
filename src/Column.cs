using UnityEngine;

/// <summary>
/// One of the four columns that dots fall in. While a round is played it adds a dot each time its
/// timer comes round, then draws the next delay and kind from eRandom.
/// </summary>
public class Column : MonoBehaviour {

	[HideInInspector]
	public float timeToAdd = 0;
	float xPos;
	float type;
	float minDelay = 0.5f;
	float maxDelay = 3f;
	GameControl gameControl;

	void Awake () {
		gameControl = GetComponent<GameControl>();
	}

	public void Init(float x) {
		xPos = x;
	}

	public void ResetColumn() {
		timeToAdd = 0;
		type = 0;
	}

	/// <summary>
	/// Draws the next delay, relative until it is turned into an absolute time shortened by speed,
	/// and the kind of the next dot.
	/// </summary>
	public void Increment() {
		timeToAdd = eRandom.Range(minDelay, maxDelay);
		type = eRandom.Range(0f, 1f);
	}

	void Update () {
		if (gameControl.state != "playing" || Time.time < timeToAdd) {
			return;
		}
		gameControl.AddDot(xPos, type);
		Increment();
		timeToAdd = Time.time + timeToAdd / gameControl.speed;
	}
}
