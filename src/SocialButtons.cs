/*
 * Slides a set of social buttons out from the centre and back. Awake records each button's
 * designed position and collapses it to zero. Update eases every button toward its saved spot
 * while showing, or toward zero while hiding. Toggle opens the buttons only when signed in and
 * otherwise starts sign-in.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class SocialButtons : MonoBehaviour {

    string state = "awake";
    public Image platformImage;
    public Sprite apple, google;
    public GameObject[] buttons;
    List<Vector3> origPos;

    void Awake() {
        platformImage.sprite = google;
        origPos = new List<Vector3>();
        foreach (GameObject thisButton in buttons)
        {
            origPos.Add(thisButton.transform.localPosition);
            thisButton.transform.localPosition = Vector3.zero;
        }
        state = "hide";
    }

    void Update() {
        if (state == "show")
        {
            for (int loop = 0; loop < buttons.Length; loop++)
            {
                // Each frame closes 10 × deltaTime of the remaining gap, which gives an ease-out;
                // at 60 fps that is about a sixth of the gap.
                buttons[loop].transform.localPosition += (origPos[loop] - buttons[loop].transform.localPosition) * Time.deltaTime * 10;
            }
        }
        else if (state == "hide")
        {
            for (int loop = 0; loop < buttons.Length; loop++)
            {
                buttons[loop].transform.localPosition += (Vector3.zero - buttons[loop].transform.localPosition) * Time.deltaTime * 10;
            }
        }
    }

    public void DelayedToggle() {
        CancelInvoke("Toggle");
        // The timer restarts on each call, so rapid calls produce a single Toggle 0.5 s after the
        // last one.
        Invoke("Toggle", 0.5f);
    }

    public void Toggle() {
        if (state == "show") { state = "hide"; }
        else if (eSocial.LoggedIn()) { state = "show"; }
        else {  eSocial.Login(); }
    }

    void HideButtons() {
        for (int loop = 0; loop < buttons.Length; loop++) {
            buttons[loop].transform.localPosition = Vector3.zero;
        }
        state = "hide";
    }

    void OnEnable() {
        if (state != "awake") HideButtons();
    }
}
