/*
 * Downloads a remote offer text and an icon, then exposes them through static fields and flags.
 * Initialize builds the directory from the game name and suffix, then starts a check. Each check
 * clears ready, fresh and clicked, starts both requests, and runs a coroutine on the singleton to
 * parse the reply. A clicked offer stays marked in PlayerPrefs only while the server keeps sending
 * the same offer text.
 */
using UnityEngine;
using System.Collections;        //IENumerator
using System.IO;         //StringReader

public class ePromo : MonoBehaviour {

	private static string promoDirectory = string.Empty;
	private static string promoURL   = "appoffer.txt";
	private static string iconURL    = "appicon.png";

	private static WWW www;                  // load the offer.txt remote file
	private static WWW wwwIcon;              // icon file
	public  static Texture2D iconTexture;    // iconTexture
	public  static Sprite    iconSprite;     // spriteRender

	private static string rawText;           // remote file text
	private static byte[] imgBytes;
	private static uint   imgLength;

	public static string storeID   = string.Empty;
	public static string offer     = "If you like this game, you might like our other free games";
	
	private static string offerURL = "http://games.example/moreapps";
	private static string yesString = "Get App Now";
	private static string noString  = "No Thanks";
	
	private static bool debug = true;
	
	public static bool ready =false;  // is it ready to show?
	public static bool fresh =false;  // did it contact server? 
	public static bool clicked = false;
	
	public  static ePromo Instance;

	void Awake() {
		DontDestroyOnLoad (this);
	}
	
	public static void Init() {
		// only create one instance (singleton)
		if (Instance == null) {
			// instantiate variable
			GameObject go = new GameObject("ePromo");
			Instance = go.AddComponent(typeof(ePromo)) as ePromo;
		}
	}
	
	
	public static void Initialize(string gameName, string suffix) {
		// only create one instance (singleton)
		Init();
		
		// The whole path is lower-cased, so "MyGame" with "IOS" becomes "mygame-ios".
		promoDirectory = "http://games.example/promo/"+gameName+"-"+suffix+"/";
        promoDirectory = promoDirectory.ToLower();
		
		// With debug on, as it starts, every game reads the shared base directory instead.
		if (debug) promoDirectory = "http://games.example/promo/";
		
		CheckForUpdate();
	}
	
	public static void CheckForUpdate() {
		ready = false;
		fresh = false;
		clicked = false;
		
		GetUpdate();
	}
	
	
	private static void GetUpdate() {
		www = new WWW(promoDirectory+promoURL);
		wwwIcon = new WWW(promoDirectory+iconURL);
		Instance.StartCoroutine (Instance.GetUpdateCR());

    }

    public IEnumerator GetUpdateCR() {
		WWW www = ePromo.www, wwwIcon = ePromo.wwwIcon;  // this check's requests, even if a later check replaces them
		if (ePromo.debug) print("Promo: contacting website");
		// Waits for both requests to finish. If either one reports an error, no fields change and
		// ready stays false.
		yield return www;
		yield return wwwIcon;

		if (www.error != null || wwwIcon.error!=null) {
			if (ePromo.debug) Debug.Log("EPROMO: error contacting website");
		} else {
			
			iconTexture = wwwIcon.texture;
			iconSprite  = Sprite.Create(iconTexture, new Rect(0, 0, iconTexture.width, iconTexture.height), new Vector2(0.5f, 0.5f));
			
			
			if (ePromo.debug) Debug.Log("EPROMO rawtext: "+www.text);
			rawText = string.Empty + www.text;
			
			// If the text matches the stored offer, the earlier click is restored. A new offer, or
			// debug mode, clears the stored click instead.
			if (PlayerPrefs.GetString("ePromoLastOffer", string.Empty) == rawText && !debug) {
				if (PlayerPrefs.GetInt("ePromoClicked", 0)==1) clicked=true;
				if (ePromo.debug) Debug.Log("EPROMO: Offer stale");
			} else {
				PlayerPrefs.SetInt("ePromoClicked", 0);
			}
			
			// Text such as "id|link|offer|no|yes" yields exactly five parts. Any extra '|' inside
			// a field breaks that count, and then the offer is left unused.
			string[] promoSplit = rawText.Split('|');
			if (promoSplit.Length!=5) {
				if (ePromo.debug) Debug.Log("EPROMO: Read the offer, but not formatted correctly");
			} else {
				storeID   = promoSplit[0];
				offerURL  = promoSplit[1];
				offer     = string.Empty+promoSplit[2];
				noString  = promoSplit[3];
				yesString = promoSplit[4];
			
				// The text is saved only when it is well formed, so the next check compares
				// against the last usable offer.
				PlayerPrefs.SetString("ePromoLastOffer", rawText);
			
				ready=true;
				fresh=true;
				
				if (ePromo.debug) Debug.Log("StoreID: "+storeID+": "+storeID.Length);
			}
		}
		
		if (ePromo.debug) Debug.Log("EPROMO: Offer loaded, ready: "+ePromo.ready);
		www.Dispose();
		wwwIcon.Dispose();
    }
	
	/// <summary>
	/// An ID of five or more characters counts, so "abcd" returns false.
	/// </summary>
	public static bool FreeGame() {
		if (storeID.Length<5) return false;
		else return true;
	}
	
	/// <summary>
	/// Calling this before the offer is ready only clears fresh.
	/// </summary>
	public static void Download() {
		if (ready) {
			Application.OpenURL(offerURL);
			clicked=true;
			PlayerPrefs.SetInt("ePromoClicked", 1);
		}
		fresh = false;
	}
}
