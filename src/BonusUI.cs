/*
 * Animates a progress bar toward GameControl.bonus and switches the not-ready, ready and particle
 * objects to match. ShowMenu marks the bar for animation when the bonus has changed. ChangeBonus
 * then either snaps the bar or starts a repeating UpdateBonus, which steps the bar until it
 * reaches the target and plays the ready sound at a full bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class BonusUI : MonoBehaviour {
    public GameObject notReadyObject;
    public GameObject readyObject;
    public GameObject particle;
    public Image progressBar;
    public AudioClip readySound;

    GameControl gameControl;
    /// <summary>
    /// While true, the next ChangeBonus snaps the bar instead of animating it.
    /// </summary>
    bool bonusDone = true;
    float targetBonus;
    float bonusDelta = 0.005f;

    // Use this for initialization
    void Start() {
        gameControl = (GameControl)FindObjectOfType(typeof(GameControl));
        bonusDone = true;
        ChangeBonus();
    }

    void ChangeBonus() {
        UpdateVisible();
        targetBonus = gameControl.bonus;
        if (bonusDone || targetBonus == 0)
        {
            progressBar.fillAmount = targetBonus;
            UpdateVisible();
        }
        else
        {
            // The step per 0.01 s tick is 1/200 of the gap, kept within 0.001 to 0.005; a gap of
            // 0.5 gives 0.0025, so about 200 ticks.
            bonusDelta = Mathf.Clamp((targetBonus - progressBar.fillAmount)/200.0f, 0.001f, 0.005f);
            CancelInvoke("UpdateBonus");
            InvokeRepeating("UpdateBonus", 0.01f, 0.01f);
        }
    }

    void UpdateBonus() {
        progressBar.fillAmount = Mathf.MoveTowards(progressBar.fillAmount, targetBonus, bonusDelta);

        // When the target is below the fill, the first downward step already satisfies this test,
        // so the bar snaps to the target.
        if (progressBar.fillAmount >= targetBonus) {
            bonusDone = true;
            progressBar.fillAmount = targetBonus;
            UpdateVisible();
            CancelInvoke("UpdateBonus");
            if (readySound && targetBonus >= 1) gameControl.PlaySound(readySound);
        }
    }

    void UpdateVisible() {
        notReadyObject.SetActive(false);
        readyObject.SetActive(false);
        particle.SetActive(false);

        if (gameControl.bonus == 0) { }
        else if (progressBar.fillAmount >= 1) {
            readyObject.SetActive(true);
            if (gameControl.state != "playing") particle.SetActive(true);
        }
        else {
            notReadyObject.SetActive(true);
        }
    }

    void ShowMenu() {
        if (gameControl == null) return;
        if (targetBonus != gameControl.bonus) bonusDone = false;
        ChangeBonus();
    }

    void HideMenu() {
        particle.SetActive(false);
    }
}
