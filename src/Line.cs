/*
 * Draws a line between two Dot ends by positioning, scaling and orienting this object. After Init
 * it grows toward full length every LateUpdate; Disable or Reset return it to the idle "wait"
 * state.
 */
using UnityEngine;

public class Line : MonoBehaviour {

	string state = "wait";
	float width = 1;
	Dot end1;
	Dot end2;
	
	float growth;
	GameControl gameControl;
	
	
	
	bool blink;
	// Use this for initialization
	void Awake () {
		gameControl = GameObject.FindObjectOfType<GameControl>();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (state == "wait"){
			return;
		}
	
		
		// Eases growth toward 1. With speed 1 and a 0.02 s frame, growth goes 0 → 0.2 → 0.36, each
		// step closing 20% of the remaining gap.
		growth += (1 - growth) * Time.deltaTime * 10 * gameControl.speed;
		
		growth = Mathf.Clamp01(growth);
		
		DrawLine(end1.transform.position, end2.transform.position);
	}
	
	
	void DrawLine(Vector3 point1, Vector3 point2){
		// Equal points give no direction for forward, so the transform is left as it is.
		if (point2 == point1){
			return;
		}
		
		transform.position = point1;
		
		float dist = Vector3.Distance(point1, point2) * growth;
		
		
		// Width goes on x and y and the grown length on z; z is then aimed from point1 toward
		// point2.
		transform.localScale = new Vector3(width, width, dist);
		transform.forward = (point2 - point1);
	}
	
	public void Init(float howWide, Dot dot1, Dot dot2){
		state = "alive";
		
		gameObject.SetActive(true);
		width = howWide;
		growth = 0;
		end1 = dot1;
		end2 = dot2;
		
		// Draws once right away at growth 0, so the line starts with zero length.
		DrawLine(end1.transform.position, end2.transform.position);
	}
	
	public void Disable(){
		state = "wait";
		gameObject.SetActive(false);
	}
	
	public void Reset(){
		growth = 0;
		end1 = null;
		end2 = null;
		blink = false;
		state = "wait";
	}
}
