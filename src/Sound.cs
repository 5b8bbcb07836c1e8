/*
 * Shows the on or off sprite for GameControl.soundOn; the delayed call in Start covers the first
 * OnEnable, which runs before gameControl is found.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sound : MonoBehaviour {
    public Sprite on;
    public Sprite off;

    GameControl gameControl;
    public Image soundImage;

    void Start() {
        gameControl = (GameControl)FindObjectOfType(typeof(GameControl));
        Invoke("UpdateSprite", 0.1f);
    }

    public void UpdateSprite() {
        if (!gameControl) return;
        if (gameControl.soundOn) soundImage.sprite = on;
        else soundImage.sprite = off;
    }

    void OnEnable() {
        UpdateSprite();
    }
}
