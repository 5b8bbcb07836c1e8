/*
 * Shows GameControl's adjustMusicSpeed flag as icon opacity: full when on and 0.2 when off.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicSpeed : MonoBehaviour {

    GameControl gameControl;
    public Image soundImage;

    void Start() {
        gameControl = (GameControl)FindObjectOfType(typeof(GameControl));
        // OnEnable runs before Start and finds gameControl null, so this delayed call draws the
        // first state.
        Invoke("UpdateSprite", 0.1f);
    }

    public void UpdateSprite() {
        if (!gameControl) return;
        if (gameControl.adjustMusicSpeed) soundImage.color = new Color(soundImage.color.r, soundImage.color.g, soundImage.color.b, 1);
        else soundImage.color = new Color(soundImage.color.r, soundImage.color.g, soundImage.color.b, 0.2f);
    }

    void OnEnable() {
        UpdateSprite();
    }
}
