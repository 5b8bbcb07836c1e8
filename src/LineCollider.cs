/*
 * When a collider enters this trigger, finds a Dot on that collider's object or its parents and
 * calls its LineHit.
 */
using UnityEngine;

public class LineCollider : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter (Collider collision) {
		Dot dot = collision.gameObject.GetComponentInParent<Dot>();
		if (dot){
			dot.LineHit();
		}
	}
}
