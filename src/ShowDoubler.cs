/*
 * Hides this CanvasGroup (alpha 0) when the star doubler is owned and shows it otherwise, checked
 * each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowDoubler : MonoBehaviour {
	CanvasGroup canvas;
	GameControl gameControl;
	void Awake () {
		gameControl = GameObject.FindObjectOfType<GameControl>();
		canvas = GetComponent<CanvasGroup>();
	}
	
	void UpdateUI(){
		if (gameControl.starDoubler){
			canvas.alpha = 0;
		} else {
			canvas.alpha = 1;
		}
	}
	

	void OnEnable(){
		UpdateUI();
	}
}
