/*
 * One selectable theme entry with its own colors, music and price. It shows a locked or unlocked
 * face and pulses while locked but affordable. SetTheme buys it if needed, hands it to GameControl
 * and returns to Main. Ownership is stored in PlayerPrefs under "theme_" plus the object's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class Theme : MonoBehaviour {
	
	// Use this for initialization
	GameControl gameControl;
	public AudioClip music;
	public Sprite dotCollect;
	public Image dot;
	public Image background;
	
	public int price = 50;
	public Color backColor = Color.black;
	public Color gradientColor = Color.black;
	public Color dotColor = Color.white;
	public Color badColor = Color.red;
	public Color lineColor = Color.white;
	public Color collectColor = Color.white;
	
	public GameObject locked;
	public GameObject unlockedGO;
	
	void Awake(){
		// Doubles the inspector price once per instance, e.g. 50 becomes 100; a price of 0 stays
		// free.
		price = price * 2;
	}
	
	void Start () {
		gameControl = GameObject.FindObjectOfType<GameControl>();
	
		dot.color = dotColor;

		Text text = locked.GetComponentInChildren<Text>();
		if (text){
			text.text = "" + price;
		}
		
		
		UpdateUI();
	}
	
	bool unlocked;
	
	void Update(){
		if (unlocked){
			return;
		}
		if (gameControl.stars >= price){
			// Scale swings between 0.9 and 1.1 at 5 radians per second of real time, so the pulse
			// keeps its pace whatever the time scale.
			float sin = 1 + Mathf.Sin(Time.realtimeSinceStartup * 5) * 0.1f;
			transform.localScale = new Vector3(sin, sin, sin);
		}
	}
	
	void UpdateUI(){
		// A theme counts as unlocked when it was bought, is free, or is named by the current
		// quest.
		unlocked = PlayerPrefs.GetInt("theme_" + transform.name, 0) == 1;
		if (price == 0){
			unlocked = true;
		}
		
		if (eQuests.current == name){
			unlocked = true; //quest
		}
		
		if (unlocked){
			unlockedGO.SetActive(true);
			locked.SetActive(false);
			
			GradientUI ui = unlockedGO.GetComponent<GradientUI>();
			if (ui){
				ui.backgroundColor = backColor;
				ui.gradientColor = gradientColor;
			}
		} else {
			unlockedGO.SetActive(false);
			locked.SetActive(true);
		}
		// Clears any pulse scale left over from Update.
		transform.localScale = Vector3.one;
	}
	
	public void SetTheme(){
		if (gameControl.buttonReady == false){
			return;
		}
		// A theme that is already unlocked is applied without charge.
		if (unlocked){
			//already unlocked - just change it without all the stuff below
		} else if (gameControl.stars >= price || gameControl.cheatsOn == true){
			gameControl.AddStars(-price);
			PlayerPrefs.SetInt("theme_" + transform.name, 1);
		} else {
			gameControl.ShowShop();
			return;
		}
		// The unlocked field itself is not changed here; it is updated by the next UpdateUI.
		gameControl.SetTheme(this);
		gameControl.ChangeMenu("Main");
	}
	
	void OnEnable(){
		UpdateUI();
	}
}
