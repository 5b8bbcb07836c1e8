/*
 * Switches among menu panels, which are this object's direct children matched by name, and routes
 * button actions by string. Awake records every child and enables only "Main" and "Overlay".
 * MenuShow broadcasts HideMenu to the current panel, then activates the new one and broadcasts
 * ShowMenu to it. Any action without a case of its own is taken as a panel name. While
 * GameControl's buttonReady is false, Escape and all actions are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class Menu : MonoBehaviour {
	public Font editorFont;
	// Use this for initialization
	void Awake () {
		// Children are visited in hierarchy order and every one is added, including Overlay.
		foreach(Transform child in transform) {
			menus.Add(child);
			
			if (child.name == "Main"){
				child.gameObject.SetActive(true);
				currentMenu = "Main";
			} else if (child.name == "Overlay"){
				child.gameObject.SetActive(true);
			} else {
				child.gameObject.SetActive(false);
			}
		}
				
		gameControl = (GameControl)GameObject.FindObjectOfType(typeof(GameControl));
	}
	
	GameControl gameControl;
	
	public List<Transform> menus;
	
	string currentMenu = "";
	bool buttonReady = true;
	
	void Update(){
		if (gameControl.buttonReady == false){
			return;
		}
		// Escape does nothing during play; on Main it quits, and on any other panel it returns to
		// Main.
		if (Input.GetKeyDown(KeyCode.Escape)){
			if (gameControl.state != "playing"){
				if (currentMenu == "Main"){
					Application.Quit();
				} else {
					DoAction("Main");
				}
			}
		}
	}

	
	public void DoAction(string action){
		if (gameControl.buttonReady == false){
			return;
		}
		switch(action){
			case ("ShowScores"):
				if (gameControl.state != "playing"){
					eSocial.ShowUI();
				}
				// ButtonWait is called even when the leaderboard was not shown because a game is
				// in progress.
				gameControl.ButtonWait();
				break;
			case ("ShowAchievements"):
				eSocial.ShowAchievementsUI();
				break;
			case ("ShowQuests"):
				eQuests.ViewQuests();
				break;
			case ("Facebook"):
				Application.OpenURL("http://facebook.com/ezonecom");
				break;
			case ("Sound"):
				gameControl.ToggleSound();
				break;
			case ("MusicSpeed"):
				gameControl.ToggleMusicSpeed();
				break;
			case ("Start"):
				// A ready special offer is shown instead of starting the game.
				if (eSpecial.ready){
					gameControl.ShowSpecial();
				} else {
					gameControl.StartGame();
					gameControl.ButtonWait();
				}
				break;
			case ("VideoShow"):
				eAds.VideoShow();
				// Asks child components to choose their buttons again; e.g. Settings refreshes its
				// shop button.
				BroadcastMessage("ChooseButtons", SendMessageOptions.DontRequireReceiver);
				break;
			case ("NoAds"):
				eIAP.Buy("com.elvonia.dots.removeads");
				break;
			case ("Doubler"):
				eIAP.Buy("com.elvonia.dots.doubler");
				break;
			case ("Stars1"):
				eIAP.Buy("com.elvonia.dots.stars1");
				break;
			case ("Stars2"):
				eIAP.Buy("com.elvonia.dots.stars2");
				break;
			case ("Restore"):
				eIAP.Restore();
				break;
			case ("Collect"):
				// The reward is read before RewardReset is called, so the rating check below uses
				// the amount just added. e.g. a reward of 25 with score 60 on an unrated install
				// shows Rating; otherwise Main is shown.
				float starReward = gameControl.reward;
				gameControl.AddStars(gameControl.reward);
				gameControl.RewardReset();
				if (eRating.IsRated() == false && starReward >= 20 && gameControl.score > 50){
					MenuShow("Rating");
				} else {
					MenuShow("Main");
				}
				eGift.EnableNotifications();
				break;
			case ("ReviewYes"):
				eRating.Show();
				MenuShow("Main");
				break;
			case ("ReviewNo"):
				eRating.VersionDone();
				MenuShow("Main");
				break;
			case ("Elvonia"):
				// In Settings with the device lying face down, this toggles cheatsOn and opens
				// Themes; otherwise it opens an external store page.
				if (currentMenu == "Settings" && Input.deviceOrientation == DeviceOrientation.FaceDown){
					gameControl.cheatsOn = !gameControl.cheatsOn;
					MenuShow("Themes");
				} else {
					Application.OpenURL("https://play.google.com/store/apps/developer?id=Elvonia.com");
				}
				break;
			case ("Update"):
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.elvonia.dots");
				MenuShow("Main");
				break;
			case ("NoSpecial"):
				eSpecial.Collect();
				MenuShow("Main");
				break;
			case ("Shop"):
				// The shop opens only when the store returns a non-empty price for a star pack.
				if (eIAP.GetPrice("com.elvonia.dots.stars1") != string.Empty){
					MenuShow(action);
				}
				break;
			default:
				MenuShow(action);
				break;
		}
	}
	
	void MenuShow(string newMenu){
		Transform menu = MenuTransform(newMenu);
		if (menu != null){
			// The old panel is not deactivated here; hiding is left to whatever receives HideMenu.
			MenuTransform(currentMenu).gameObject.BroadcastMessage("HideMenu", SendMessageOptions.DontRequireReceiver); //hide current menu

			currentMenu = newMenu;
			menu.gameObject.SetActive(true);
			menu.gameObject.BroadcastMessage("ShowMenu", SendMessageOptions.DontRequireReceiver); //show new one
		} else {
			// An unknown name leaves currentMenu and all panels unchanged.
			Debug.LogWarning("No menu for: " + newMenu);
		}
	}
	
	Transform MenuTransform(string thisMenu){
		// Linear search that returns the first child with exactly this name, or null.
		Transform menu = null;
		foreach (Transform tran in menus){
			if (tran.name == thisMenu){
				menu = tran;
				break;
			}
		}
		return menu;
	}
}
