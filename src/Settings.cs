/*
 * Refreshes buttons on each enable. The restore button is always hidden, and the shop button is
 * shown only when the store returns a price for a star pack. ChooseButtons repeats this on
 * request.
 */
using UnityEngine;

public class Settings : MonoBehaviour {
	public GameObject restoreIAP;
	public GameObject noAds;
	public GameObject doubler;
	public GameObject shop;
	
	GameControl gameControl;
	// Use this for initialization
	void Awake () {
		gameControl = GameObject.FindObjectOfType<GameControl>();
	}
	
	void OnEnable(){
		// Each reference is null-checked, so any of them may be left unassigned.
		if (restoreIAP){
			restoreIAP.SetActive(false);
		}
		if (eIAP.GetPrice("com.elvonia.dots.stars1") != string.Empty){
			if (shop){
				shop.SetActive(true);
			}
		} else {
			if (shop){
				shop.SetActive(false);
			}
		}
	}
	
	void ChooseButtons(){
		OnEnable();
	}
}
