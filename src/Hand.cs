/*
 * Moves a hand object onto a followed transform each LateUpdate. Hiding clears the target, parks
 * the object at -1000 on every axis and deactivates the hand.
 */
using UnityEngine;

public class Hand : MonoBehaviour {

	// Use this for initialization
	void Start () {
		HandHide();
	}
	
	Transform follow;
	
	void LateUpdate() {
		// Follows only while a target is set, and runs after the other updates so it uses the
		// target's final position for the frame.
		if (follow){
			transform.position = follow.position;
		}
	}
	
	public GameObject hand;
	
	void HandShow(Transform followTransform){
		hand.SetActive(true);
		follow = followTransform;
	}
	
	void HandHide(){
		follow = null;
		transform.position = new Vector3(-1000, -1000, -1000);
		hand.SetActive(false);
	}
}
