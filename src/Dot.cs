using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A falling dot from GameControl's pool: "dot" to join, "bad" to avoid, or "star" for a star.
/// </summary>
public class Dot : MonoBehaviour {

	[HideInInspector]
	public string type = "dot";
	[HideInInspector]
	public string state = "offscreen";
	public SpriteRenderer dotRenderer;
	public Sprite dotSprite;

	// Below this type value a dot is bad.
	float badChance = 0.25f;
	// World units fallen per second at speed 1.
	float fallRate = 2f;
	float bottom;
	bool joined;
	Line line;
	List<Dot> connections = new List<Dot>();
	GameControl gameControl;

	void Awake () {
		gameControl = GameObject.FindObjectOfType<GameControl>();
		// A dot is off the screen once its top has passed the bottom edge.
		bottom = Camera.main.ScreenToWorldPoint(Vector3.zero).y - 1f;
	}

	public void Init(Vector3 position, float typeValue) {
		gameObject.SetActive(true);
		transform.position = position;
		transform.localScale = Vector3.one;
		state = "falling";
		joined = false;
		line = null;
		connections.Clear();
		dotRenderer.sprite = dotSprite;

		// No dot is bad until three have been joined, so the tutorial's hand only points at good ones.
		if (typeValue < badChance && gameControl.score >= 3) {
			type = "bad";
			dotRenderer.color = gameControl.badColor;
		} else if (gameControl.score >= gameControl.showStarScore) {
			type = "star";
			gameControl.AddStarScore();
			dotRenderer.color = gameControl.collectColor;
			dotRenderer.sprite = gameControl.dotCollect;
		} else {
			type = "dot";
			dotRenderer.color = gameControl.dotColor;
		}
	}

	void Update () {
		if (gameControl.state != "playing") {
			return;
		}
		transform.position += Vector3.down * gameControl.speed * fallRate * Time.deltaTime;
		// Eases back from Grow.
		transform.localScale += (Vector3.one - transform.localScale) * Mathf.Clamp01(Time.deltaTime * 5);

		// A joined dot keeps falling with its line; it reports going off the screen once.
		if (state == "falling" && transform.position.y < bottom) {
			state = "offscreen";
			gameControl.deathType = "fall";
			gameControl.CheckLastDot(this);
			if (!joined) {
				gameControl.RecycleDot(this);
			}
		}
	}

	public void AddConnection(Dot otherDot) {
		joined = true;
		connections.Add(otherDot);
	}

	public bool ConnectionsOffscreen() {
		foreach (Dot connection in connections) {
			if (connection.state != "offscreen") {
				return false;
			}
		}
		return true;
	}

	public void SetLine(Line newLine) {
		line = newLine;
	}

	/// <summary>The first dot of a line swells and eases back.</summary>
	public void Grow() {
		joined = true;
		transform.localScale = Vector3.one * 1.5f;
	}

	public void TouchHit() {
		gameControl.deathType = "touch";
		gameControl.GameOver();
	}

	public void LineHit() {
		if (type != "bad" || gameControl.state != "playing") {
			return;
		}
		gameControl.deathType = "line";
		gameControl.GameOver();
	}

	public void Disable() {
		if (line) {
			line.Disable();
		}
		line = null;
		foreach (Dot connection in connections) {
			connection.connections.Remove(this);
		}
		connections.Clear();
		gameObject.SetActive(false);
		gameControl.ClearDot(this);
	}
}
