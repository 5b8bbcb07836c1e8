/*
 * Drives one gift tile. A tile with day 0 is the hourly gift and polls its countdown once a
 * second; any other day is a daily gift tile, refreshed 0.1 s after each enable. The display and
 * Collect use the same readiness tests, so the tile's shown state matches what Collect pays out.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftCollect : MonoBehaviour {
	public Text mainLabel;
	public Text starLabel;
	public GameObject checkmark;
	
	public int day = 1;
	public int reward = 10;
	
	Pulse pulse;
	GameControl gameControl;
	CanvasGroup canvasGroup;
	
	void Start () {
		canvasGroup = GetComponent<CanvasGroup>();
		gameControl = GameObject.FindObjectOfType<GameControl>();
	
		// The label shows twice the reward when the doubler is owned, but ClaimReward is passed
		// the undoubled value.
		if (gameControl.starDoubler){
			starLabel.text = "+" + (reward * 2);
		} else {
			starLabel.text = "+" + reward;
		}
		
		pulse = GetComponent<Pulse>();
		if (day == 0){
			InvokeRepeating("UpdateHourly", 0, 1);
		}
	}
	
	void UpdateHourly(){
		string text = eGift.SecondsUntilHourBonusReady();
		// A countdown of "00:00" means the hourly bonus is ready.
		if (text == "00:00"){
			mainLabel.text = eTranslate.Translate("free");
			pulse.enabled = true;
			canvasGroup.alpha = 1;
		} else {
			mainLabel.text = text;
			pulse.enabled = false;
			transform.localScale = Vector3.one;
			canvasGroup.alpha = 0.5f;
		}	
	}
	
	void UpdateDaily(){
		// Pulse is fetched in Start, so a call before Start has run returns without changing
		// anything.
		if (pulse == null){
			return;
		}
		pulse.enabled = false;
		starLabel.gameObject.SetActive(true);
		checkmark.SetActive(false);
		transform.localScale = Vector3.one;
		mainLabel.text = eTranslate.Translate("day") + "\n" + day;
		// Days past 10 show "+" instead of a number.
		if (day > 10){
			mainLabel.text = eTranslate.Translate("day") + "\n" + "+";
		}
		// eGift.day is clamped to 0..11, so every day beyond 11 lights tile 11; e.g. eGift.day 15
		// with dayReady makes the day-11 tile pulse. Tiles below eGift.day show a checkmark
		// instead of the star label.
		if (day == Mathf.Clamp(eGift.day, 0, 11) && eGift.dayReady){
			pulse.enabled = true;
			canvasGroup.alpha = 1;
		} else if (day < eGift.day){
			canvasGroup.alpha = 1;
			starLabel.gameObject.SetActive(false);
			checkmark.SetActive(true);
		} else {
			canvasGroup.alpha = 0.5f;
		}
	}
	
	void OnEnable(){
		// gameControl is still null on the first enable, which comes before Start, so the plain
		// reward is shown then.
		if (gameControl != null){
			if (gameControl.starDoubler){
				starLabel.text = "+" + (reward * 2);
			} else {
				starLabel.text = "+" + reward;
			}
		} else {
			starLabel.text = "+" + reward;
		}
		
		if (day == 0){
			//update hourly
			return;
		}
		//update daily
		Invoke("UpdateDaily", .1f);
	}
	
	public void Collect(){
		if (day == 0){
			string text = eGift.SecondsUntilHourBonusReady();
			if (text == "00:00"){
				eGift.RedeemBonus("hour");
				gameControl.ClaimReward(reward);
			}
		} else {
			if (day == Mathf.Clamp(eGift.day, 0, 11) && eGift.dayReady){
				eGift.RedeemBonus("day");
				gameControl.ClaimReward(reward);
			}
		}
	}
}
