/*
 * On every enable, fills title and message with the special offer's text in upper case.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialText : MonoBehaviour {
	public Text title;
	public Text message;
	// Use this for initialization
	void OnEnable () {
		title.text = eSpecial.title.ToUpper();
		message.text = eSpecial.message.ToUpper();
	}
}
