/*
 * Sets the language named by this object's name, then runs Menu's Settings action.
 */
using UnityEngine;

public class Language : MonoBehaviour {
	public void ChangeLanguage() {
        eTranslate.ChangeLanguage(transform.name);

        Menu menu = (Menu)FindObjectOfType(typeof(Menu));
        if (menu) menu.DoAction("Settings");
    }
}
