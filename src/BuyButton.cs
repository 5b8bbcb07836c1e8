/*
 * Labels a purchase button with the translated product name and price, hides it through
 * CanvasGroup alpha once the doubler is owned or ads are off, and passes clicks to eIAP.Buy.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyButton : MonoBehaviour {

    public string productID;
    CanvasGroup canvas;
    Text title;
    GameControl gameControl;

    void Awake() {
        title = (Text)GetComponentInChildren(typeof(Text));
        gameControl = (GameControl)FindObjectOfType(typeof(GameControl));
        canvas = (CanvasGroup)GetComponent(typeof(CanvasGroup));
    }

    public void Buy() {
        eIAP.Buy(productID);
    }

    void UpdateUI() {
        switch (productID) {
            case "com.elvonia.dots.doubler":
                // Other product IDs keep whatever alpha they already had.
                canvas.alpha = gameControl.starDoubler ? 0 : 1;
                break;
            case "com.elvonia.dots.removeads":
                canvas.alpha = gameControl.adsOn ? 1 : 0;
                break;
        }
        title.text = eTranslate.Translate(productID) + " - " + eIAP.GetPrice(productID);
    }

    void OnEnable() {
        UpdateUI();
    }
}
