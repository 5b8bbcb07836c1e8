/*
 * Runs a Unity dots-joining round and the menus around it. Start wires up the helper services,
 * builds pools of 20 dots and 20 lines plus four columns, and restores saved settings from
 * PlayerPrefs. While state is "playing", LateUpdate eases speed and music pitch toward their
 * targets and raycasts every touch. Each newly touched dot is appended to lineDots, linked to the
 * previous dot, joined to it by a pooled Line and scored. GameOver saves best score, bonus and top
 * speed, reports progress and shows the main menu two seconds later. Other components are reached
 * only through BroadcastMessage names such as MenuShow, UpdateUI, HandShow and Reset, and through
 * store, ad and quest callbacks.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class GameControl : MonoBehaviour {

public GameObject bottomMatte;

public GameObject[] watermark;
public Text starsRoundUI;
public Text scoreUI;
public GameObject modeGO;
private Text modeUI;

public GameObject bestScoreGO;
private Text bestScoreUI;
public AudioClip rewardSound;
public AudioSource music;
public AudioSource sfx;
/// <summary>
/// Modes handled here are "classic", "easy", "hard", "speedrun" and "bonus". The mode is matched as
/// a literal string and also forms the best-score key "bestScore" + mode.
/// </summary>
public string mode = "classic";
/// <summary>
/// Only "playing" enables touch handling, speed easing and per-round star counting. GameOver sets
/// it back to "menu".
/// </summary>
[HideInInspector] public string state = "menu";
[HideInInspector] public int score = 0;

public Transform dotPrefab;
public Transform linePrefab;
/// <summary>
/// Fixed at 20 entries in Start. Entries are never added later, so AddDot drops a dot when every
/// pooled dot is active.
/// </summary>
List<Dot> dotPool;
List<Line> linePool;
int maxDots = 4;
int dotsAtTop = 0;
/// <summary>
/// Only y and z are used. The x position comes from AddDot's caller.
/// </summary>
Vector3 startPos = new Vector3(0, 7, 0);
/// <summary>
/// Current scroll speed. Each frame LateUpdate moves it a Time.deltaTime fraction of the way toward
/// targetSpeed.
/// </summary>
[HideInInspector]
public float speed = 1f;
float targetSpeed = 1f;
[HideInInspector]
public bool buttonReady = true;

float scoreMultiplier = 0.5f;
Ray ray;
RaycastHit hit;
/// <summary>
/// Dots joined this round, in touch order. The last entry is the end of the line that CheckLastDot
/// compares against.
/// </summary>
List<Dot> lineDots;

float targetSoundSpeed = 1f;

// TUTORIAL STUFF
List<Dot> tutorialDots;
/// <summary>
/// Index into tutorialDots of the dot the hand points at. The tutorial ends once it passes 2, that
/// is, after three good dots.
/// </summary>
int tutorialId = 0;

List<ParticleSystem> particlePool;
public Transform particlePrefab;
bool showMousePos = false;
List<Column> columns;


public Sprite dotCollect;

public Color dotColor = Color.white;
public Color backColor = Color.black;
public Color gradientColor = Color.black;
public Color badColor = Color.red;
public Color lineColor = Color.white;
public Color collectColor = Color.white;

public bool cheatsOn = true;

[HideInInspector]
public Theme currentTheme;

[HideInInspector]
public int stars;
public Text starsUI;

[HideInInspector]
public Theme[] themes;
AudioListener audioListener;
[HideInInspector]
public bool starDoubler = false;
Dot hotDot;
[HideInInspector]
public bool soundOn = true;
[HideInInspector]
public bool adsOn = true;

bool tutorial = false;

/// <summary>
/// Starts at 25 each round. AddStarScore moves it to the current score plus 75.
/// </summary>
[HideInInspector]
public int showStarScore = 25;


int starsRound = 0;
int hintTheme = 0;
float startSpeed = 1.2f;
float maxSpeed = 2.5f;
[HideInInspector]
public string deathType = "none";

[HideInInspector]
public int reward = 50;
int rewardBase = 50;
[HideInInspector]
public string lastDotType = "dot";

[HideInInspector]
public float bonus = 0;
/// <summary>
/// Finished-round scores are divided by this before being added to bonus. A larger value makes the
/// bonus round arrive more slowly.
/// </summary>
float bonusDivisor = 100f;

public string version = "1.0 b2";

[HideInInspector]
public bool batterySaver = false;

/// <summary>
/// Saved as 1 or 0 and read back the same way in Start.
/// </summary>
public void ToggleBattery()
{
    batterySaver = !batterySaver;
    PlayerPrefs.SetInt("batterySaver", batterySaver ? 1 : 0);
}

/// <summary>
/// Cycles classic to hard, easy to classic, and any other value (hard, speedrun, bonus) to easy.
/// The choice is saved before UpdateMode re-reads it.
/// </summary>
public void ToggleMode()
{
    switch(mode)
    {
        case "classic":
            mode = "hard";
            break;
        
        case "easy":
            mode = "classic";
            break;

        default:
            mode = "easy";
            break;
    }
  
    PlayerPrefs.SetString("gamemode", mode);
    UpdateMode();
}

/// <summary>
/// Players with no value under the shared "bestScore" key default to easy, everyone else to
/// classic. The result is written back so every later read finds it.
/// </summary>
void FirstCheckMode()
{
    if(PlayerPrefs.GetInt("bestScore", 0) != 0)
        mode = PlayerPrefs.GetString("gamemode", "classic");
    else
        mode = PlayerPrefs.GetString("gamemode", "easy");
    
    PlayerPrefs.SetString("gamemode", mode);
}

void UpdateMode()
{
    
    // Re-reads the saved mode, so a "bonus" mode set by StartGame is replaced when ShowMainMenu
    // calls this method. The mode label is hidden while bonus is full, because the next round will
    // be a bonus round.
    mode = PlayerPrefs.GetString("gamemode", "classic");
    if(bonus >= 1f)
        modeGO.SetActive(false);
    else
    {
        modeGO.SetActive(true);
        modeUI.text = eTranslate.Translate(mode);
    }
    ShowBestScore();
    gameObject.BroadcastMessage("UpdateUI", SendMessageOptions.DontRequireReceiver);
}

/// <summary>
/// Looks for a theme whose GameObject name equals the quest name. SetTheme starts that theme's
/// music, and the Stop afterwards leaves only the reward sound playing.
/// </summary>
void QuestAccepted(string questName)
{
    // Check themes
    foreach(Theme theme in themes)
    {
        if(theme.name == questName)
        {
            SetTheme(theme);    
            music.Stop();
            sfx.PlayOneShot(rewardSound);
            break;
        }
    }
}

void QuestClaimed(string howManyStars)
{
    // int.Parse throws if the text is not a whole number.
    ClaimReward(int.Parse(howManyStars));
}

/// <summary>
/// Stores the amount in reward, stops the music and opens the Reward menu. No stars are added by
/// this method.
/// </summary>
public void ClaimReward(int rewardStars)
{
    reward = rewardStars;

    // Play the win
    music.Stop();
    sfx.PlayOneShot(rewardSound);

    gameObject.BroadcastMessage("MenuShow", "Reward", SendMessageOptions.DontRequireReceiver);
}

public void ShowShop()
{
    gameObject.BroadcastMessage("MenuShow", "Shop", SendMessageOptions.DontRequireReceiver);
}

/// <summary>
/// Removes each handler that Start subscribed, so the event sources stop calling this component
/// after it is disabled.
/// </summary>
void OnDisable()
{
    eQuests.onAccepted -= QuestAccepted;
    eQuests.onClaimed -= QuestClaimed;

    eAds.onVideoSuccess -= VideoSuccess;
    eAds.onVideoFailed -= VideoFailed;
    eIAP.onStoreSuccess -= StoreSuccess;
    eIAP.onStoreFailed -= StoreFailed;
    eIAP.onStoreRestore -= StoreRestore;    
}
     
void Start()
{
    // Forced off at startup whatever the inspector says.
    cheatsOn = false;

    eTranslate.Initialize();
    GameObject versionGO = GameObject.Find("Version");
    if(versionGO)
    {
        Text versionText = versionGO.GetComponent<Text>();
        if(versionText)
            versionText.text = "©2017 ELVONIA.EXAMPLE v" + version;
    }
    eTracker.Initialize();
    eSocial.Initialize("dots", "1.0");

    eQuests.onAccepted += QuestAccepted;
    eQuests.onClaimed += QuestClaimed;

    batterySaver = (PlayerPrefs.GetInt("batterySaver", 0) == 1 ? true : false);
    // OnApplicationPause lowers this to 30 while paused and restores 60 on resume.
    Application.targetFrameRate = 60;

    // Setup App Rating
    eRating.Initialize(version, 
        "https://itunes.apple.com/us/app/join-the-dots/id1154862635", 
        "https://play.google.com/store/apps/details?id=com.elvonia.dots", 
        "http://elvonia.example/amazon/jtd");  

    // Setup gifting
    eGift.Initialize();

    // Setup bonus timer
    eBonusTimer.Initialize(new int[]{5, 15, 30, 60, 120, 180});

    eAds.Initialize();
    eAds.onVideoSuccess += VideoSuccess;
    eAds.onVideoFailed += VideoFailed;
    
    List<string> inAppIDs = new List<string>();
    List<bool> inAppConsumables = new List<bool>();

    inAppIDs.Add("com.elvonia.dots.doubler");
    inAppConsumables.Add(false);

    inAppIDs.Add("com.elvonia.dots.stars1");
    inAppConsumables.Add(true);

    inAppIDs.Add("com.elvonia.dots.stars2");
    inAppConsumables.Add(true);
    
    inAppIDs.Add("com.elvonia.dots.removeads");
    inAppConsumables.Add(false);
    
    eIAP.Initialize(inAppIDs.ToArray(), inAppConsumables.ToArray());
    eIAP.onStoreSuccess += StoreSuccess;
    eIAP.onStoreFailed += StoreFailed;
    eIAP.onStoreRestore += StoreRestore;    

    eSpecial.Initialize("dots");
        
    dotPool = new List<Dot>();
    
    // Each pooled object is parented to this object and left inactive. AddDot and AddLine later
    // pick the first inactive one.
    for(int i = 0; i < 20; i++) // start with 20 dots
    {
        Transform newDot = Instantiate(dotPrefab, Vector3.zero, Quaternion.identity) as Transform;
        newDot.parent = transform;
        dotPool.Add(newDot.GetComponent<Dot>());
        newDot.gameObject.SetActive(false);
    }
    
    linePool = new List<Line>();
    
    for(int i = 0; i < 20; i++)
    {
        Transform newLine = Instantiate(linePrefab, Vector3.zero, Quaternion.identity) as Transform;
        newLine.parent = transform;
        linePool.Add(newLine.GetComponent<Line>());
        newLine.gameObject.SetActive(false);
    }

    // Setup Columns
    columns = new List<Column>();
    // Four Column components are placed on this object at x = ±0.73 and ±2.19, which puts 1.46
    // units between neighbours.
    for(int i = 0; i < 4; i++)
    {
        columns.Add(gameObject.AddComponent<Column>());
    }
    columns[0].Init(-2.19f);
    columns[1].Init(-0.73f);
    columns[2].Init(0.73f);
    columns[3].Init(2.19f);

    lineDots = new List<Dot>();
    stars = PlayerPrefs.GetInt("stars", 0); 
    AddStars(0); // Just to update the starsUI - doh!

    if(bestScoreGO)
        bestScoreUI = bestScoreGO.GetComponent<Text>();

    //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    // SETUP THEMES
    themes = gameObject.GetComponentsInChildren<Theme>(true);
    hintTheme = PlayerPrefs.GetInt("hintTheme", 0);

    // If no child theme has the saved name, no theme is applied here and currentTheme stays unset.
    string currentThemeName = PlayerPrefs.GetString("currentTheme", "Default");
    foreach(Theme theme in themes)
    {
        if(theme.name == currentThemeName)
        {
            SetTheme(theme);
            break;
        }
    }       
    //++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
    
    soundOn = (PlayerPrefs.GetInt("soundOn", 1) == 1 ? true : false);
    if(soundOn)
        AudioListener.volume = 1f;
    else
        AudioListener.volume = 0f;

    adjustMusicSpeed = (PlayerPrefs.GetInt("adjustMusicSpeed", 1) == 1 ? true : false);

    adsOn = (PlayerPrefs.GetInt("adsOn", 1) == 1 ? true : false);
    starDoubler = (PlayerPrefs.GetInt("starDoubler", 0) == 1 ? true : false);
    
    // The speeds start at zero so nothing scrolls on the menu before StartGame.
    RewardReset();
    targetSpeed = 0;
    targetSoundSpeed = 1f;
    speed = 0f;

    if(starsRoundUI)
        starsRoundUI.text = string.Empty;

    if(bottomMatte)
        bottomMatte.SetActive(false);
    
    bonus = PlayerPrefs.GetFloat("bonus", 0f);
    bonusDivisor = PlayerPrefs.GetFloat("bonusDivisor", 100f);

    // For old versions that used the same score for all modes:
    if(PlayerPrefs.GetInt("bestScoreclassic", 0) == 0)
        PlayerPrefs.SetInt("bestScoreclassic", PlayerPrefs.GetInt("bestScore", 0));

    // modeUI must be found before UpdateMode, which writes to its text.
    modeUI = modeGO.GetComponentInChildren<Text>();
    FirstCheckMode();
    UpdateMode();

    // A best score under 10 in the chosen mode turns on the tutorial for the first round.
    lastScore = PlayerPrefs.GetInt("bestScore" + mode, 0);
    if(lastScore < 10)
        tutorial = true;
}

/// <summary>
/// The emission module is a struct handle. The rate curve is copied out, its constantMax changed,
/// and then assigned back, otherwise the change would be lost.
/// </summary>
void ParticleChangeRate(ParticleSystem particleSystem, float newRate)
{
    var emission = particleSystem.emission;
    var rate = emission.rate;
    rate.constantMax = newRate;
    emission.rate = rate;
}

void UnlockIAP(string productID)
{
}

public void PlaySound(AudioClip sound)
{
    sfx.PlayOneShot(sound);
}

/// <summary>
/// Resets the music pitch, plays the reward sound and grants the product through StoreRestore. It
/// then tells the menus to rebuild their buttons and labels.
/// </summary>
void StoreSuccess(string productID)
{
    music.pitch = 1f;
    targetSoundSpeed = 1f;
    music.Stop();
    sfx.PlayOneShot(rewardSound);
    StoreRestore(productID);
    gameObject.BroadcastMessage("ChooseButtons", SendMessageOptions.DontRequireReceiver);
    gameObject.BroadcastMessage("UpdateUI", SendMessageOptions.DontRequireReceiver);
}

void StoreFailed(string productID)
{
}

void StoreRestore(string productID)
{
    // Matching is by substring, tested in this order: doubler, removeads, stars1, stars2, stars_,
    // and anything else is treated as a theme. For example, "stars_250" splits on '_' into "stars"
    // and "250", giving 250 stars, or 500 with the doubler, since AddStars doubles amounts under
    // 1000.
    if(productID.IndexOf("doubler") != -1)
    {
        starDoubler = true;
        PlayerPrefs.SetInt("starDoubler", 1);
        Debug.Log("starDoubler unlocked");
    }
    else if(productID.IndexOf("removeads") != -1)
    {
        adsOn = false;
        PlayerPrefs.SetInt("adsOn", 0);
        Debug.Log("Ads removed");
    }
    else if(productID.IndexOf("stars1") != -1)
    {
        // 3000 is at least 1000, so AddStars does not double this pack.
        reward = 3000;
        AddStars(reward);
        Debug.Log("Added stars: " + reward);
        gameObject.BroadcastMessage("MenuShow", "Reward", SendMessageOptions.DontRequireReceiver);
    }
    else if(productID.IndexOf("stars2") != -1)
    {
        reward = 15000;
        AddStars(reward);
        Debug.Log("Added stars: " + reward);
        gameObject.BroadcastMessage("MenuShow", "Reward", SendMessageOptions.DontRequireReceiver);
    }
    else if(productID.IndexOf("stars_") != -1)
    {
        // "_"[0] is the char '_'. Only the text between the first and second underscore is parsed.
        string[] parts = productID.Split("_"[0]);
        int howMany = int.Parse(parts[1]);
        AddStars(howMany);
        Debug.Log("Added stars: " + howMany);
    }
    else // Themes
    {
        foreach(Theme theme in themes)
        {
            // The product ID must equal the lowercased theme name exactly. The unlock is saved as
            // "theme_" + the theme's name, and the log line runs whether or not a theme matched.
            if(theme.name.ToLower() == productID)
            {
                SetTheme(theme);                
                PlayerPrefs.SetInt("theme_" + theme.name, 1);
                break;
            }        
        }
        Debug.Log("Unlocked theme: " + productID);
    }
}

/// <summary>
/// A special whose ID contains "theme_" is available only if a theme with the name after the first
/// underscore exists, compared case-insensitively. Its ID is then replaced by that lowercased name
/// so StoreRestore's theme branch matches. For example, "theme_Neon" becomes "neon". Any other
/// special passes its ID to StoreRestore unchanged.
/// </summary>
public void ShowSpecial()
{
    Debug.Log("Show the special, now check if available");
    bool available = true;
    string productID = eSpecial.specialID;
    if (productID.IndexOf("theme_") != -1)
    {
        available = false;
        string[] parts = productID.Split("_"[0]);
        string themeName = parts[1];
        foreach (Theme theme in themes)
        {
            if (theme.name.ToLower() == themeName.ToLower())
            {
               productID = themeName.ToLower();
                available = true;
                break;
            }
        }        
    }

    if(available)
    {
        music.pitch = 1f;
        targetSoundSpeed = 1f;
        music.Stop();
        sfx.PlayOneShot(rewardSound);
        eSpecial.Collect();
        StoreRestore(productID);
        gameObject.BroadcastMessage("MenuShow", "Special", SendMessageOptions.DontRequireReceiver);
    }
    else
    {
        Debug.Log("SPECIAL NOT AVAILABLE: " + productID);
        gameObject.BroadcastMessage("MenuShow", "Upgrade", SendMessageOptions.DontRequireReceiver);
    }
}

public void RewardReset()
{
    reward = rewardBase;
}

/// <summary>
/// Resets reward to the base of 50 before opening the Reward menu.
/// </summary>
void VideoSuccess()
{
    music.pitch = 1f;
    targetSoundSpeed = 1f;
    music.Stop();
    sfx.PlayOneShot(rewardSound);
    RewardReset();
    gameObject.BroadcastMessage("MenuShow", "Reward", SendMessageOptions.DontRequireReceiver);    
}

void VideoFailed()
{
}

[HideInInspector]
public bool adjustMusicSpeed = true;

/// <summary>
/// Read by IncreaseSpeed. When off, the music stays at pitch 1.
/// </summary>
public void ToggleMusicSpeed()
{
    adjustMusicSpeed = !adjustMusicSpeed;
    PlayerPrefs.SetInt("adjustMusicSpeed", adjustMusicSpeed ? 1 : 0);
    Debug.Log("Changed music speed to: " + adjustMusicSpeed);
}

public void ToggleSound()
{
    soundOn = !soundOn;
    if(soundOn)
        AudioListener.volume = 1f;
    else
        AudioListener.volume = 0f;
    PlayerPrefs.SetInt("soundOn", soundOn ? 1 : 0);
}

/// <summary>
/// Stopping and then restarting by name makes each call start a fresh one-second lockout.
/// StopCoroutine with a string only stops coroutines that were started with that string.
/// </summary>
public void ButtonWait()
{
    StopCoroutine("PauseButtonCR");
    StartCoroutine("PauseButtonCR");
}

IEnumerator PauseButtonCR()
{
    buttonReady = false;
    yield return new WaitForSeconds(1f);
    buttonReady = true;
}

/// <summary>
/// Ends the game when the given dot is the newest dot in the line. Does nothing while the line is
/// empty.
/// </summary>
public void CheckLastDot(Dot thisDot)
{
    if(lineDots.Count == 0)
        return;
    
    if(lineDots[lineDots.Count-1] == thisDot)
    {
        GameOver();
    }
}

void LateUpdate()
{
    if(music)
    {
        // Pitch keeps easing even on the menu, so after GameOver sets the target to 0 the music
        // slows toward 0.
        music.pitch += (targetSoundSpeed - music.pitch) * Time.deltaTime;
    }

    if(state != "playing")
        return;

    // Each frame closes a deltaTime share of the gap. For example, at 60 fps with speed 1 and
    // target 2, one frame moves speed to about 1.017.
    speed += (targetSpeed - speed) * Time.deltaTime;
    CheckDots();

    // Only the oldest dot in the line is checked, and only once it and all its connections are off
    // screen.
    if(lineDots.Count > 0 && lineDots[0].state == "offscreen" && lineDots[0].ConnectionsOffscreen())
    {
        lineDots[0].Disable();
    }
}

public void RecycleDot(Dot whichDot)
{
    whichDot.Disable();
}

/// <summary>
/// Uses the first inactive pooled dot and spawns it at height 7. If none is free, the dot is
/// skipped. During the tutorial every spawned dot is recorded, and the hand is shown at the first
/// one.
/// </summary>
public void AddDot(float xPos, float type)
{
    for(int i = 0; i < dotPool.Count; i++)
    {
        if(!dotPool[i].gameObject.activeSelf)
        {
            dotPool[i].Init(new Vector3(xPos, startPos.y, startPos.z), type);
            if(tutorial)
            { 
                tutorialDots.Add(dotPool[i]);
                if(tutorialDots.Count == 1)
                {
                    gameObject.BroadcastMessage("HandShow", tutorialDots[tutorialId].transform, SendMessageOptions.DontRequireReceiver);
                }
            }
            break;    
        }
    }   
}

/// <summary>
/// Removes only the first matching entry. Does nothing if the dot is not in the line.
/// </summary>
public void ClearDot(Dot whichDot)
{
    for(int i = 0; i < lineDots.Count; i++)
    {
        if(lineDots[i] == whichDot)
        {
            lineDots.RemoveAt(i);
            break;
        }
    }
}

/// <summary>
/// Raycasts from the main camera through the touch point and takes the Dot on the hit collider or
/// one of its parents. A dot already in the line is ignored, so a held touch scores each dot only
/// once.
/// </summary>
void CheckContactPoint(Vector2 contactPoint)
{
    ray = Camera.main.ScreenPointToRay(contactPoint);

    
    Transform dot = null;
    if(Physics.Raycast(ray, out hit))
    {
        dot = hit.collider.transform;
    }

    Dot lineDot = null;
    if(dot != null)
    {
        lineDot = dot.GetComponentInParent<Dot>();
    }

    // Skip dot if already in line
    if(lineDot != null)
    {
        foreach(Dot lDot in lineDots)
        {
            if(lDot == lineDot)
                lineDot = null;
        }
    }

    if(lineDot != null && lineDot)
    {
        // A bad dot is passed to its own TouchHit and is neither scored nor added to the line.
        if(lineDot.type == "bad")
        {
            lineDot.TouchHit();
        }
        else
        {
            // TUTORIAL
            if(tutorial)
            {
                // The first three good dots advance the tutorial. On the third, tutorialId reaches
                // 3, the speed target becomes startSpeed (1.2) and the music starts.
                tutorialId++;
                if(tutorialId > 2)
                {
                    tutorial = false;
                    targetSpeed = startSpeed;
                    music.Play();
                    gameObject.BroadcastMessage("HandHide", SendMessageOptions.DontRequireReceiver);
                }
                else if(tutorialId < tutorialDots.Count)
                {
                    gameObject.BroadcastMessage("HandShow", tutorialDots[tutorialId].transform, SendMessageOptions.DontRequireReceiver);
                }
            }

            Dot prevDot = null;
            if(lineDots.Count > 0)
            {
                // The link is stored on both dots, and the line is kept by the earlier dot through
                // AddLine.
                prevDot = lineDots[lineDots.Count-1];

                prevDot.AddConnection(lineDot);
                lineDot.AddConnection(prevDot);
                
                if(lineDot.type == "star")
                {
                    AddScore(1);
                    AddStars(1);
                }
                else
                {
                    AddScore(1);
                }

                AddLine(1f, prevDot, lineDot);

            }
            else
            {
                // The first dot of a line grows instead of getting a line. It still scores 1, plus
                // a star if it is a star dot.
                lineDot.Grow();
                AddScore(1);
                if(lineDot.type == "star")
                    AddStars(1);
            }
            
            
            lineDots.Add(lineDot);

        }
        
    }
}

/// <summary>
/// Touch i drives particle system i at rate 50. Systems beyond the touch count are set to rate 0.
/// The +2 on z pushes the effect back behind the dots.
/// </summary>
void MoveParticles()
{
    for(int i = 0; i < Input.touchCount; i++)
    {
        Vector3 pPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
        ParticleChangeRate(particlePool[i], 50f);
        particlePool[i].transform.position = pPos + new Vector3(0, 0, 2); // move backwards so we don't hit anything
    }
    for(int i = Input.touchCount; i < particlePool.Count; i++)
    {
        ParticleChangeRate(particlePool[i], 0f);
    }
}

/// <summary>
/// Every active touch is tested every frame, so dragging across dots joins them one after another.
/// </summary>
void CheckDots()
{
    for(int i = 0; i < Input.touchCount; i++)
    {
        CheckContactPoint(Input.GetTouch(i).position);
    }
}

/// <summary>
/// Uses the first inactive pooled line. If none is free, the dots stay connected but no line is
/// drawn.
/// </summary>
void AddLine(float width, Dot dot1, Dot dot2)
{
    for(int i = 0; i < linePool.Count; i++)
    {
        if(!linePool[i].gameObject.activeSelf)
        {
            linePool[i].Init(width, dot1, dot2);
            dot1.SetLine(linePool[i]);
            break;
        }
    }
}

void AddScore(int howMuch)
{
    score += howMuch;
    scoreUI.text = string.Empty + score;
    // In speedrun each point adds 0.1 to the target, up to maxSpeed 2.5, while IncreaseSpeed takes
    // 0.075 off each second.
    if(mode == "speedrun")
        targetSpeed = Mathf.Clamp(targetSpeed + 0.1f, 1f, maxSpeed);
}

public void AddStarScore()
{
    showStarScore = score + 75;
}

public void ShowWatermark(bool showIt)
{
    foreach(GameObject wm in watermark)
        wm.SetActive(showIt);
}

/// <summary>
/// A full bonus bar forces this round into bonus mode. The tutorial is re-enabled after a best
/// score under 10, except in bonus and hard.
/// </summary>
public void StartGame()
{
    ShowWatermark(false);

    if(bottomMatte)
        bottomMatte.SetActive(true);
    
    if(bonus >= 1f)
    {
        mode = "bonus";
    }

    state = "playing";
    score = 0;

    bestScoreGO.SetActive(false);

    eTracker.IncrInt("games_started", 1, true);

    showStarScore = 25;
    starsRound = 0;

    if(lastScore < 10)
        tutorial = true;

    if(mode == "bonus" || mode == "hard")
        tutorial = false;

    tutorialId = 0;
    tutorialDots = new List<Dot>();
    if(tutorial)
    {
        // Target speeds are: tutorial 0.5, hard and bonus 1.875 (2.5 × 0.75), easy 0.6, and
        // otherwise 1.2. Speed is then set straight to the target, so a round starts without
        // ramping up.
        targetSpeed = 0.5f;
    }
    else
    {
        if(mode == "hard")
        {
            targetSpeed = maxSpeed * 0.75f;
        }
        else if(mode == "bonus")
        {
            targetSpeed = maxSpeed * 0.75f;
        }
        else if(mode == "easy")
        {
            targetSpeed = startSpeed * 0.5f;
        }
        else
        {
            targetSpeed = startSpeed;
        }
    }
    
    speed = targetSpeed;
    targetSoundSpeed = 1f;

    if(music)
    {
        // The pitch starts at -5 and LateUpdate eases it toward targetSoundSpeed 1.
        music.pitch = -5f;
        music.Play();
    }
    
    scoreUI.text = string.Empty + score;

    if(starsRoundUI)
        starsRoundUI.text = string.Empty;

    Time.timeScale = 1f;
    
    for(int i = 0; i < dotPool.Count; i++)
    {
        dotPool[i].gameObject.SetActive(false);
    }
    
    for(int i = 0; i < linePool.Count; i++)
    {
        linePool[i].gameObject.SetActive(false);
    }

    eRandom.MakeRandom(true);
    for(int i = 0; i < columns.Count; i++)
    {
        columns[i].ResetColumn();
        columns[i].Increment();
        // The delay left by ResetColumn and Increment is divided by speed and turned into an
        // absolute time. For example, a delay of 2 at speed 1.2 gives Time.time + 1.67.
        columns[i].timeToAdd = Time.time + columns[i].timeToAdd / speed;
    }

    lineDots = new List<Dot>();  

    gameObject.BroadcastMessage("Reset", SendMessageOptions.DontRequireReceiver);
    gameObject.BroadcastMessage("MenuShow", "Game", SendMessageOptions.DontRequireReceiver);
    // Cancelling first prevents a second repeating call from stacking up when a round is
    // restarted.
    CancelInvoke("IncreaseSpeed");
    InvokeRepeating("IncreaseSpeed", 1f, 1f);
}

/// <summary>
/// Runs once a second while a round is active, and is skipped during the tutorial. Each mode clamps
/// to its own range. Easy's lower bound of 1 lifts its 0.6 start to 1 on the first tick. Classic
/// climbs 0.0235 per second, so 1.2 reaches the 2.5 cap in about 56 seconds unless score passes 100
/// first.
/// </summary>
void IncreaseSpeed()
{
    if(tutorial)
        return;

    switch(mode)
    {
        case "easy":
            targetSpeed = Mathf.Clamp(targetSpeed + 0.001f, 1f, maxSpeed * 0.5f);
            break;
        case "classic":
            if(score > 100)
                targetSpeed = Mathf.Clamp(targetSpeed + 0.007f, 1f, maxSpeed);
            else
                targetSpeed = Mathf.Clamp(targetSpeed + 0.0235f, 1f, maxSpeed);    
            break;
        case "hard":
            targetSpeed = Mathf.Clamp(targetSpeed + 0.05f, 1f, maxSpeed * 1.5f);
            break;
        case "speedrun":
            targetSpeed = Mathf.Clamp(targetSpeed - 0.075f, startSpeed, maxSpeed);
            break;
        case "bonus":
            targetSpeed = Mathf.Clamp(targetSpeed + 0.1f, startSpeed, maxSpeed * 1.5f);
            break;
    }

    
    if(state == "playing")
    {
        if(adjustMusicSpeed)
        { 
            // Pitch follows speed only above 2.4 (startSpeed × 2). For example, a speed of 3.0
            // gives pitch 1.25, capped at 1.5.
            targetSoundSpeed = Mathf.Clamp(targetSpeed / (startSpeed * 2f), 1f, 1.5f);
        }    
        else
        {
            targetSoundSpeed = 1f;
        }   

        // When the target is exactly 1, the pitch is snapped to 1 instead of eased.
        if(targetSoundSpeed == 1f && music)
            music.pitch = targetSoundSpeed;
    }
}

/// <summary>
/// Best scores are kept per mode, so switching mode shows a different record.
/// </summary>
void ShowBestScore()
{
    bestScoreGO.SetActive(true);
    int currentBestScore = PlayerPrefs.GetInt("bestScore" + mode, 0);
    bestScoreUI.text = string.Empty + currentBestScore;
}

void SaveBestScore()
{
    int currentBestScore = PlayerPrefs.GetInt("bestScore" + mode, 0);
    if(score > currentBestScore)
    {
        currentBestScore = score;
        PlayerPrefs.SetInt("bestScore" + mode, currentBestScore);
    }
   
    ShowBestScore();
}

/// <summary>
/// Each achievement gets a completion percentage clamped to 0–100. For example, lastScore 250
/// reports 100%, 50% and 25% for the 100, 500 and 1000 score goals.
/// </summary>
void ReportProgress()
{
    eSocial.ReportProgress("YOUR_ACHIEVEMENT_SCORE_100_ID", Mathf.Clamp((lastScore / 100f) * 100f, 0f, 100f));
    eSocial.ReportProgress("YOUR_ACHIEVEMENT_SCORE_500_ID", Mathf.Clamp((lastScore / 500f) * 100f, 0f, 100f));
    eSocial.ReportProgress("YOUR_ACHIEVEMENT_SCORE_1000_ID", Mathf.Clamp((lastScore / 1000f) * 100f, 0f, 100f));
    eSocial.ReportProgress("YOUR_ACHIEVEMENT_DOTS_1000_ID", Mathf.Clamp((eTracker.GetInt("dots_joined", 0) / 1000f) * 100f, 0f, 100f));
    eSocial.ReportProgress("YOUR_ACHIEVEMENT_DOTS_10000_ID", Mathf.Clamp((eTracker.GetInt("dots_joined", 0) / 10000f) * 100f, 0f, 100f));
    eSocial.ReportProgress("YOUR_ACHIEVEMENT_STARS_100_ID", Mathf.Clamp((eTracker.GetInt("stars_collected", 0) / 100f) * 100f, 0f, 100f));
    eSocial.ReportProgress("YOUR_ACHIEVEMENT_STARS_1000_ID", Mathf.Clamp((eTracker.GetInt("stars_collected", 0) / 1000f) * 100f, 0f, 100f));
    eSocial.ReportProgress("YOUR_ACHIEVEMENT_GAMES_100_ID", Mathf.Clamp((eTracker.GetInt("games_started", 0) / 100f) * 100f, 0f, 100f));
    eSocial.ReportProgress("YOUR_ACHIEVEMENT_GAMES_500_ID", Mathf.Clamp((eTracker.GetInt("games_started", 0) / 500f) * 100f, 0f, 100f));
    eSocial.ReportProgress("YOUR_ACHIEVEMENT_GAMES_1000_ID", Mathf.Clamp((eTracker.GetInt("games_started", 0) / 1000f) * 100f, 0f, 100f)); 
    
    if(mode == "classic")
    {   
        eSocial.ReportScore(lastScore, "YOUR_LEADERBOARD_CLASSIC_ID");
    }
    else if(mode == "easy")
    {
        eSocial.ReportScore(lastScore, "YOUR_LEADERBOARD_EASY_ID");
    }
    else if(mode == "hard")
    {
        eSocial.ReportScore(lastScore, "YOUR_LEADERBOARD_HARD_ID");
    }
    else if(mode == "bonus")
    {
        eSocial.ReportScore(lastScore, "YOUR_LEADERBOARD_BONUS_ID");
        eSocial.ReportProgress("YOUR_ACHIEVEMENT_BONUS_100_ID", Mathf.Clamp((lastScore / 100f) * 100f, 0f, 100f));
    }

    eQuests.UpdateQuests();

    // QUEST CHECK
    if(currentTheme.name == eQuests.current)
    {
        // The quest receives the round's score without its star dots, and only while the theme
        // named by the current quest is active.
        uint questScore = (uint)DotScore();
        eQuests.IncrementEvent("YOUR_QUEST_EVENT_ID", questScore);
    }
}

// The round's score without its star dots; starsRound holds the stars after doubling.
int DotScore()
{
    return score - (starDoubler ? starsRound / 2 : starsRound);
}

/// <summary>
/// Average dots per game, clamped to 20–1000 and multiplied by 5, so the divisor falls between 100
/// and 5000.
/// </summary>
void CalcBonusDivisor()
{
    float average = (float)eTracker.GetInt("dots_joined", 0) / eTracker.GetInt("games_started", 0);
    bonusDivisor = Mathf.Clamp(average, 20f, 1000f) * 5f; // clamp to sane values
    Debug.Log("Average: " + average + ", bonusDivisor: " + bonusDivisor);
}

/// <summary>
/// Easy mode fills the bar at half rate. For example, a score of 50 with divisor 100 adds 0.5, or
/// 0.25 in easy. A bar of 1 makes the next StartGame a bonus round.
/// </summary>
void AddBonus(int howMuch)
{
    float divisor = 1f;
    if(mode == "easy")
        divisor = 0.5f;

    bonus = Mathf.Clamp(bonus + (howMuch * divisor) / bonusDivisor, 0f, 1f);
    PlayerPrefs.SetFloat("bonus", bonus);
}

/// <summary>
/// Each bonus round raises the divisor by 100, up to 1500, so later bonus rounds need higher
/// scores. For example, 100 becomes 200, doubling the points needed.
/// </summary>
void ResetBonus()
{
    bonusDivisor = Mathf.Clamp(bonusDivisor + 100f, 100f, 1500f);
    PlayerPrefs.SetFloat("bonusDivisor", bonusDivisor);
    bonus = 0f;
    PlayerPrefs.SetFloat("bonus", bonus);
    Debug.Log("BONUS DIVISOR: " + bonusDivisor);
}

int lastScore;
public void GameOver()
{
    state = "menu";
    CancelInvoke("IncreaseSpeed");
    // lastScore must be set before AddBonus, ReportProgress and Share read it.
    lastScore = score;

    if(mode != "bonus")
    {
        AddBonus(lastScore);
    }
    else
    {
        ResetBonus();
    }
    // TRACK SCORE
    eTracker.IncrInt("dots_joined", DotScore(), true);
    
    SaveBestScore();
    // targetSpeed is compared before it is zeroed below, so the saved top speed is the target
    // reached this round.
    float currentTopSpeed = PlayerPrefs.GetFloat("topSpeed", 0f);
    if(targetSpeed > currentTopSpeed)
    {
        currentTopSpeed = targetSpeed;
        PlayerPrefs.SetFloat("topSpeed", currentTopSpeed);
    }
    targetSpeed = 0f;
    targetSoundSpeed = 0f;
    speed = 0f;    

    // The two-second delay lets the round's end play out before the menu appears.
    Invoke("ShowMainMenu", 2f);

    ReportProgress();

    Analytics.CustomEvent("game_over", new Dictionary<string, object>
    {
        { "score", score},
        { "dots", DotScore() },   
        { "stars", starsRound },     
        { "version", version },       
        { "death", deathType } 
    });

    gameObject.BroadcastMessage("HandHide", SendMessageOptions.DontRequireReceiver);
}

public void Share()
{
    eShare.ShareScreenshot("Join The Dots", "I just scored " + lastScore + " in #jointhedots http://geni.us/jointhedots");
}

void TakeScreenshot()
{
    StartCoroutine("TakeScreenshotCR");
}

/// <summary>
/// Waiting for the end of the frame means the screenshot captures a fully rendered frame.
/// </summary>
IEnumerator TakeScreenshotCR()
{
  yield return new WaitForEndOfFrame();
  eShare.TakeScreenshot();
}
void ShowMainMenu()
{
    // An interstitial ad is shown first when ads are on. A ready special takes precedence.
    // Otherwise the Themes menu is shown once the player has at least 20 stars and has never
    // picked a non-default theme.
    if(adsOn)
        eAds.InterShow(); 
        
    if(bottomMatte)
        bottomMatte.SetActive(false);

    ShowWatermark(true);
    
    int hintScore = 20;
    if(eSpecial.ready)
    {
        ShowSpecial();
        gameObject.BroadcastMessage("MenuShow", "Themes", SendMessageOptions.DontRequireReceiver);
    }
    else if(hintTheme == 0 && stars >= hintScore)
    {
        gameObject.BroadcastMessage("MenuShow", "Themes", SendMessageOptions.DontRequireReceiver);        
    }
    else
    {
        gameObject.BroadcastMessage("MenuShow", "Main", SendMessageOptions.DontRequireReceiver);
    }

    // Just in case we are waiting to change
    UpdateMode();
}

/// <summary>
/// Setting the current theme again does nothing. The first non-Default theme clears the themes hint
/// for good through hintTheme.
/// </summary>
public void SetTheme(Theme newTheme)
{
    if(currentTheme == newTheme)
        return;
    
    if(hintTheme == 0 && newTheme.name != "Default")
    {
        hintTheme = 1;
        PlayerPrefs.SetInt("hintTheme", hintTheme);
    }
    currentTheme = newTheme;
    PlayerPrefs.SetString("currentTheme", currentTheme.name);
    ApplyTheme();
}

/// <summary>
/// Copies the theme's colours and sprite into public fields and restarts its music at pitch 1. It
/// then broadcasts UpdateUI.
/// </summary>
void ApplyTheme()
{
    backColor = currentTheme.backColor;
    dotColor = currentTheme.dotColor;
    gradientColor = currentTheme.gradientColor;
    badColor = currentTheme.badColor;
    lineColor = currentTheme.lineColor;
    collectColor = currentTheme.collectColor;
    
    dotCollect = currentTheme.dotCollect;


    music.clip = currentTheme.music;
    music.pitch = 1f;
    targetSoundSpeed = 1f;
    music.Play();

    gameObject.BroadcastMessage("UpdateUI", SendMessageOptions.DontRequireReceiver);
}

public void ChangeMenu(string whichMenu)
{
    gameObject.BroadcastMessage("MenuShow", whichMenu, SendMessageOptions.DontRequireReceiver);
}

/// <summary>
/// The tracker counts stars before doubling, and only during play. Doubling applies only to amounts
/// from 1 to 999, so a single star becomes 2, while packs of 1000 or more and negative spends are
/// unchanged.
/// </summary>
public void AddStars(int howMany)
{
    if(state == "playing")
    {
        eTracker.IncrInt("stars_collected", howMany, false);
    }    


    if(howMany > 0 && howMany < 1000 && starDoubler)
        howMany *= 2;
    stars += howMany;
    
    if(state == "playing")
    {
        // starsRound holds the amount after doubling; DotScore takes it back out of the score.
        starsRound += howMany; // to calc score, subtracts starsRound
        if(starsRoundUI)
            starsRoundUI.text = "+" + starsRound;
    }
    // A negative amount larger than the balance leaves stars at 0, not below.
    if(stars < 0)
        stars = 0;
    PlayerPrefs.SetInt("stars", stars);
    if(starsUI)
        starsUI.text = string.Empty + stars;
}

public void AddNotification(bool pauseState)
{
    eGift.AddNotification(pauseState, "...and a quick game to sharpen the reflexes?", "Your free stars are ready!");
}

/// <summary>
/// Passes the pause state on to the gift notification and drops to 30 fps while the app is paused.
/// </summary>
void OnApplicationPause(bool pauseState)
{
    Debug.Log("GAMECONTROL:  OnApplicationPause " + pauseState);
    AddNotification(pauseState);
    if(pauseState)
        Application.targetFrameRate = 30;
    else
        Application.targetFrameRate = 60;
}

void OnApplicationQuit()
{
    Debug.Log("GAMECONTROL:  OnApplicationQuit ");
    AddNotification(true); // looks like OnApplicationQuit isn't reliable on Android
}
}
