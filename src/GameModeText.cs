/*
 * Shows the current game mode, translated, in the first Text found among this object's children.
 * When addPrefix is set it puts the translated "game_mode" label in front. The text is refreshed
 * on Awake and on every enable.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameModeText : MonoBehaviour
{
	Text myLabel;
	GameControl gameControl;
	public bool addPrefix = true;
	// Use this for initialization
	void Awake () {
		gameControl = GameObject.FindObjectOfType<GameControl>();
		
		myLabel = gameObject.GetComponentInChildren<Text>();
		
		UpdateUI();
	}
	
	void UpdateUI(){
		// With no child Text the method does nothing.
		if (myLabel){
			string labelText = eTranslate.Translate(gameControl.mode);
			if (addPrefix){
				labelText = eTranslate.Translate("game_mode") + ": " + labelText;
			}
			myLabel.text = labelText;
		}
	}
	

	
	void OnEnable(){
		UpdateUI();
	}
}
