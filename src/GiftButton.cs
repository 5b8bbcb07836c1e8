/*
 * Shows a pulsing badge with the count from eGift.BonusesReady when any gifts are ready, and hides
 * it otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftButton : MonoBehaviour {

    public GameObject badgeGO;
    Text badgeText;
    Pulse pulse;
    
    void Awake() {
        badgeText = (Text)badgeGO.GetComponentInChildren(typeof(Text));
        pulse = (Pulse)GetComponent(typeof(Pulse));
    }

    void UpdateBadge() {
        int giftsReady = eGift.BonusesReady();
        if (giftsReady > 0) {
            badgeGO.SetActive(true);
            badgeText.text = "" + giftsReady;
            pulse.enabled = true;
        }
        else {
            badgeGO.SetActive(false);
            pulse.enabled = false;
            // Pulse leaves the scale wherever its last frame set it, so the scale is reset to
            // normal size here.
            transform.localScale = Vector3.one;
        }
    }

    void OnEnable() {
        Invoke("UpdateBadge", 0.1f);
    }
}
