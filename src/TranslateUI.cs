/*
 * Fills the child Text with the translation of stringID on Awake and on each enable; an empty ID
 * leaves the text as it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class TranslateUI : MonoBehaviour {

    public string stringID;
    Text myLabel;

    void Awake() {
        myLabel = (Text)gameObject.GetComponentInChildren(typeof(Text));
        UpdateUI();
    }

    void UpdateUI() {
        if (myLabel && stringID != string.Empty) myLabel.text = eTranslate.Translate(stringID);
    }

    void OnEnable() {
        UpdateUI();
    }
}
