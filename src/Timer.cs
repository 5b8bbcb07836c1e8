/*
 * Waits waitForSeconds after each enable, then broadcasts actionMethod with actionParameter to
 * actionObject and its children, ignoring objects that have no receiver.
 */
using UnityEngine;

public class Timer : MonoBehaviour {
    
    public GameObject actionObject;
    public string actionMethod;
    public string actionParameter;
    public float waitForSeconds = 3;

	void OnEnable () {
        Invoke("DoTimedAction", waitForSeconds);
    }

    public void DoTimedAction() {
        CancelInvoke("DoTimedAction");
        actionObject.BroadcastMessage(actionMethod, actionParameter, SendMessageOptions.DontRequireReceiver);
    }
}
