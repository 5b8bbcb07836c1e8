/*
 * Shows GameControl's battery-saver flag as icon opacity and lets a button flip it.
 */
using UnityEngine;
using UnityEngine.UI;

public class BatterySaver : MonoBehaviour {

    GameControl gameControl;
    public Image soundImage;

    void Start() {
        gameControl = (GameControl)FindObjectOfType(typeof(GameControl));
        // OnEnable runs before Start, so its UpdateSprite returns early with gameControl still
        // null; this delayed call draws the first state.
        Invoke("UpdateSprite", 0.1f);
    }

    public void ToggleBattery() {
        if (!gameControl) return;
        gameControl.ToggleBattery();
        UpdateSprite();
    }

    public void UpdateSprite() {
        if (!gameControl) return;
        // Full alpha when on and 0.2 when off; the color's RGB is kept.
        if (gameControl.batterySaver) soundImage.color = new Color(soundImage.color.r, soundImage.color.g, soundImage.color.b, 1);
        else soundImage.color = new Color(soundImage.color.r, soundImage.color.g, soundImage.color.b, 0.2f);
    }

    void OnEnable() {
        UpdateSprite();
    }
}
