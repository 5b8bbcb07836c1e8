using UnityEngine;
using System.Collections;        //IENumerator
using System.IO;         //StringReader

public class eSpecial : MonoBehaviour {

	private static string promoDirectory = string.Empty;
	private static string promoURL   = "special.txt";

	private static WWW www;                  // load the special.txt remote file

	private static string rawText;           // remote file text

	public  static string specialID = string.Empty;
	public  static string title     = "Thanks for Playing!";
	public  static string message    = "Ads Removed thanks to your friends at games.example!";
	private static string newuser    = "true";
	
	private static bool debug = true;
	
	public static bool ready =false;  // is it ready to show?
	
	public static eSpecial Instance;
	private static string collected;
	private static bool   firstTime;

	private static string lastCheck = string.Empty;


	void Awake() {
		DontDestroyOnLoad (this);
		// AddComponent in Init runs Awake at once, so logging is off before Initialize logs
		// anything.
		debug=false;
	}
	
	public static void Init() {
		// only create one instance (singleton)
		if (Instance == null) {
			// instantiate variable
			GameObject go = new GameObject("eSpecial");
			Instance = go.AddComponent(typeof(eSpecial)) as eSpecial;
		}
	}
	
	
	public static void Initialize(string gameName) {
		// only create one instance (singleton)
		Init();
		
		string platform = "iphone";
		// The second assignment wins, so the path always uses "android".
		platform = "android";
		promoDirectory = "http://games.example/promo/"+gameName+"-"+platform+"/";
        promoDirectory = promoDirectory.ToLower();
		
		// get history
		collected = PlayerPrefs.GetString("eSpecial_collected", string.Empty);
		firstTime = PlayerPrefs.GetInt("eSpecial_firstTime",1)==1 ? true : false;
		// Any saved best score means this is not treated as a first-time user.
		if (PlayerPrefs.GetInt("bestScore",0)!=0) firstTime=false;
		
		if (debug) Debug.Log("eSpecial: FirstTime: "+firstTime);
		
		CheckForUpdate();
	}
	
	public   static void CheckForUpdate() {
		ready = false;
		
		GetUpdate();
	}
	
	
	private static void GetUpdate() {
		www = new WWW(promoDirectory+promoURL);
		Instance.StartCoroutine ( Instance.GetUpdateCR());

    }

    public IEnumerator GetUpdateCR() {
		WWW www = eSpecial.www;  // this check's request, even if a later check replaces it
		if (eSpecial.debug) Debug.Log("eSpecial: contacting website: "+eSpecial.promoDirectory+eSpecial.promoURL);
		yield return www;

		if (www.error != null) {
			if (eSpecial.debug) Debug.Log("eSpecial: error contacting website - "+www.error);
		} else {
			
			if (debug) Debug.Log("eSpecial rawtext: "+www.text);
            // This only affects later sessions; the current session keeps the firstTime it read at
            // startup.
            PlayerPrefs.SetInt("eSpecial_firstTime", 0 );
			
			rawText = string.Empty + www.text;
			
			string[] promoSplit = rawText.Split('|');
			// Expected layout is specialID|title|message|newuser. Other counts leave ready false
			// but still overwrite nothing.
			if (promoSplit.Length!=4) {
				if (eSpecial.debug) Debug.Log("eSpecial: Read the offer, but not formatted correctly");
			} else {
				specialID  = promoSplit[0];
				title      = promoSplit[1];
				message    = promoSplit[2];
				newuser    = promoSplit[3];
				
				// collected looks like "|a|ab". Adding a trailing "|" and searching for "|id|"
				// matches whole IDs only, so "a" does not match inside "ab".
				if ((collected+"|").IndexOf("|"+specialID+"|")!=-1) {
					if (eSpecial.debug) Debug.Log("eSpecial: Already has: "+specialID);
				}
				else if (newuser=="true") {
					if (eSpecial.debug) Debug.Log("eSpecial: Must be a new user "+eSpecial.firstTime);
					if (eSpecial.firstTime) eSpecial.ready=true;
				} else {
					if (eSpecial.debug) Debug.Log("eSpecial: Doesn't have to be new user "+eSpecial.firstTime);
					eSpecial.ready = true;
				}
			}
		}
		
		// doesn't error if no internet connection, so just save this even if there's an error - will still try again tomorrow
		lastCheck = System.DateTime.Now.ToString("yyyyMMdd");
		www.Dispose();

    }
	
	public static void Collect() {
		// Repeat calls append duplicate IDs, which the whole-ID search above tolerates.
		collected = collected + "|" + specialID;
		PlayerPrefs.SetString("eSpecial_collected",collected);
		ready=false;
	}
	
	void OnApplicationPause(bool leavingGame) {
		// 1 if game is being paused ignore
		if (leavingGame) {
			return;
		}
		// 2 check if new day, if not new day, just ignore that day, nothing could have changed
		
		else { 
			// The special is rechecked at most once per calendar day when the app resumes.
			if ( lastCheck == System.DateTime.Now.ToString ("yyyyMMdd") ) {
				return;
			} else {
			// if it's a new day since last time checked, load new special
				CheckForUpdate();
			}
		}
	}
}
