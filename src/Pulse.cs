using UnityEngine;

public class Pulse : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Scale swings between 0.9 and 1.1 about every 1.26 s, ignoring Time.timeScale.
        float v = 1 + Mathf.Sin(Time.realtimeSinceStartup * 5) * 0.1f;
        transform.localScale = new Vector3(v, v, v);
	}
}
