/*
 * Puts together the game's object tree in code. It makes a camera first, then one root object
 * holding GameControl. Under that root go its sounds and labels, the inactive dot and line
 * prefabs, the tutorial hand, and a Menu object whose children are the menus and their buttons.
 * Build sets the screen size, hands Objects to Host.Load and returns the GameControl that Objects
 * made. Helpers give each menu a CanvasGroup and fade-in, each translated label a child named
 * Text, and each button a click sound. The object names chosen here are the ones that Program's
 * commands find and print.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scene that the game's scripts expect, as the Unity editor's scene file would: the
/// objects they look up by name or type, wired as their fields and messages need. Art and sounds
/// are blank placeholders. No game rule lives here.
/// </summary>
public static class DotsScene
{
    /// <summary>
    /// One sprite shared by the dot prefab. Dot.Init puts it back on each reused dot, because a
    /// star dot swaps in GameControl's dotCollect sprite.
    /// </summary>
    static readonly Sprite blankSprite = new Sprite { name = "blank" };

    public static GameControl Build()
    {
        // Only the lambda below sets this, so Build returns it non-null only if Host.Load has run
        // that lambda before returning.
        GameControl gameControl = null;
        // Set before any object is made, so anything that reads the screen while the scene loads
        // sees a 720 by 1280 full-screen screen.
        Screen.SetResolution(720, 1280, true);
        Host.Load(() => gameControl = Objects());
        return gameControl;
    }

    /// <summary>
    /// Every object of the scene comes from here. A null parent leaves it at the top level, and
    /// active false keeps it and its components switched off until something activates it.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.parent = parent;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// The Text sits on a new object of its own. Program.Show prints a label under that object's
    /// name, or under its parent's name when the object is called Text.
    /// </summary>
    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    /// <summary>
    /// Program.Show compares each menu's object name with Menu's currentMenu, so a menu's text is
    /// printed only while that name is the open one.
    /// </summary>
    static Transform Menu(string name, Transform menus, string title)
    {
        GameObject menu = Make(name, menus);
        menu.AddComponent<CanvasGroup>();
        menu.AddComponent<CanvasFadeIn>();
        if (title != null) Translated(title, menu.transform);
        return menu.transform;
    }

    /// <summary>
    /// The object is named after the string id and its text is on a child named Text, so
    /// Program.Show reports the translation under the id unless Button renames the object.
    /// </summary>
    static GameObject Translated(string stringID, Transform parent)
    {
        GameObject go = Make(stringID, parent);
        Label("Text", go.transform);
        go.AddComponent<TranslateUI>().stringID = stringID;
        return go;
    }

    /// <summary>
    /// Renamed after Translated so that GameObject.Find in Program.Press reaches the button by this
    /// name, while TranslateUI keeps the string id.
    /// </summary>
    static GameObject Button(string name, Transform parent, string stringID)
    {
        GameObject go = Translated(stringID, parent);
        go.name = name;
        go.AddComponent<SoundPlay>().sound = Clip("click");
        return go;
    }

    static GameControl Objects()
    {
        // Ten units back on z, so objects at z = 0 lie in front of it along +z, the direction a
        // Unity camera looks by default.
        GameObject camera = Make("Main Camera");
        camera.transform.position = new Vector3(0, 0, -10);
        camera.AddComponent<Camera>();

        // Root of everything below. Program.Show walks it with GetComponentsInChildren, so a Text
        // or Dot placed outside it would not be printed.
        Transform root = Make("GameControl").transform;

        // Made first so that it starts before GameControl broadcasts UpdateUI.
        GameObject background = Make("Background", root);
        // Four corners of a 6 by 10 rectangle centred on the origin, with x from -3 to 3 and y
        // from -5 to 5. They are listed bottom-left, top-left, bottom-right, top-right, and no
        // triangles are set.
        var mesh = new Mesh { vertices = new[] { new Vector3(-3, -5), new Vector3(-3, 5), new Vector3(3, -5), new Vector3(3, 5) } };
        background.AddComponent<MeshFilter>().sharedMesh = mesh;
        background.AddComponent<Gradient>();

        GameControl gameControl = root.gameObject.AddComponent<GameControl>();
        gameControl.rewardSound = Clip("reward");
        gameControl.music = Make("Music", root).AddComponent<AudioSource>();
        gameControl.sfx = Make("Sfx", root).AddComponent<AudioSource>();
        gameControl.dotCollect = new Sprite { name = "star" };
        gameControl.bottomMatte = Make("BottomMatte", root);
        // The watermark hangs straight under root, so Program.Show's climb ends at root, whose
        // parent is null, and the label is printed whichever menu is open.
        gameControl.watermark = new[] { Label("Watermark", root, "DOTS").gameObject };
        Label("Version", root);

        // Prefabs, kept inactive: GameControl pools copies of them.
        GameObject dot = Make("Dot", root, false);
        // A radius of 0.5 gives each dot a hit area one world unit across.
        dot.AddComponent<SphereCollider>().radius = 0.5f;
        Dot dotScript = dot.AddComponent<Dot>();
        dotScript.dotRenderer = dot.AddComponent<SpriteRenderer>();
        dotScript.dotSprite = blankSprite;
        gameControl.dotPrefab = dot.transform;

        GameObject line = Make("Line", root, false);
        line.AddComponent<Line>();
        GameObject lineCollider = Make("LineCollider", line.transform);
        lineCollider.AddComponent<LineCollider>();
        // A trigger, so it reports overlaps without pushing dots. A centre z of 0.5 and a depth of
        // 1 make it span local z from 0 to 1, starting at the child's origin instead of around it,
        // with a 0.2 by 0.2 cross-section.
        BoxCollider box = lineCollider.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.center = new Vector3(0, 0, 0.5f);
        box.size = new Vector3(0.2f, 0.2f, 1);
        gameControl.linePrefab = line.transform;

        GameObject hand = Make("Hand", root);
        // Program.Show prints the hand's position only while this HandImage child is active.
        hand.AddComponent<Hand>().hand = Make("HandImage", hand.transform);

        Transform menus = Make("Menu", root).transform;
        menus.gameObject.AddComponent<Menu>().menus = new List<Transform>();

        Transform main = Menu("Main", menus, null);
        Button("Start", main, "play");
        main.gameObject.AddComponent<ShowTitle>();
        GameObject mode = Make("Mode", main);
        Label("Text", mode.transform);
        gameControl.modeGO = mode;
        GameObject best = Make("BestScore", main);
        best.AddComponent<Text>();
        gameControl.bestScoreGO = best;
        GameObject modeText = Make("GameModeText", main);
        Label("Text", modeText.transform);
        modeText.AddComponent<GameModeText>();
        Bonus(main);
        Gifts(main);
        Social(main);
        Button("SettingsButton", main, "settings");
        Button("ThemesButton", main, "themes");
        Button("ShareButton", main, "share");

        Transform game = Menu("Game", menus, null);
        // Score lives in the Game menu, so Program.Show prints it only while Game is the open
        // menu.
        gameControl.scoreUI = Label("Score", game, "0");
        gameControl.starsRoundUI = Label("StarsRound", game);
        Timer timer = Make("Timer", game).AddComponent<Timer>();
        // The method is given as a plain string, so renaming it would not be caught when
        // compiling. Root's only added component is GameControl.
        timer.actionObject = root.gameObject;
        timer.actionMethod = "TakeScreenshot";

        Settings(Menu("Settings", menus, "settings"));
        Themes(Menu("Themes", menus, "themes"));
        Shop(Menu("Shop", menus, "shop"));
        GiftTiles(Menu("Gifts", menus, "gifts"));

        Transform reward = Menu("Reward", menus, "reward");
        Button("Collect", reward, "collect");
        Transform rating = Menu("Rating", menus, "rate_us");
        Button("ReviewYes", rating, "yes");
        Button("ReviewNo", rating, "no_thanks");
        Transform special = Menu("Special", menus, null);
        SpecialText specialText = special.gameObject.AddComponent<SpecialText>();
        specialText.title = Label("Title", special);
        specialText.message = Label("Message", special);
        Button("NoSpecial", special, "no_thanks");
        Transform upgrade = Menu("Upgrade", menus, "upgrade");
        Button("Update", upgrade, "update");
        Transform overlay = Menu("Overlay", menus, null);
        // Overlay is the one menu Program.Show prints whatever menu is open, so the star count
        // stays visible.
        gameControl.starsUI = Label("Stars", overlay, "0");
        return gameControl;
    }

    static void Bonus(Transform main)
    {
        GameObject go = Make("Bonus", main);
        BonusUI bonus = go.AddComponent<BonusUI>();
        bonus.notReadyObject = Make("BonusNotReady", go.transform);
        bonus.readyObject = Make("BonusReady", go.transform);
        bonus.particle = Make("BonusParticle", go.transform);
        bonus.progressBar = Make("BonusBar", go.transform).AddComponent<Image>();
        bonus.readySound = Clip("ready");
    }

    static void Gifts(Transform main)
    {
        GameObject go = Button("GiftButton", main, "gifts");
        go.AddComponent<Pulse>();
        // The badge's text is on a child named Text, so Program.Show reports it as GiftBadge.
        GameObject badge = Make("GiftBadge", go.transform);
        Label("Text", badge.transform);
        go.AddComponent<GiftButton>().badgeGO = badge;
    }

    static void Social(Transform main)
    {
        GameObject go = Make("Social", main);
        SocialButtons social = go.AddComponent<SocialButtons>();
        social.platformImage = go.AddComponent<Image>();
        social.apple = new Sprite { name = "apple" };
        social.google = new Sprite { name = "google" };
        var buttons = new List<GameObject>();
        foreach (string name in new[] { "ShowScores", "ShowAchievements", "ShowQuests", "Facebook" })
        {
            // The string id is the name in lower case, for example showscores, while the object
            // keeps ShowScores for Program.Press to find.
            GameObject button = Button(name, go.transform, name.ToLower());
            // Spaces the four buttons 100 apart around x = 0: counts 0 to 3 give x = -150, -50, 50
            // and 150.
            button.transform.localPosition = new Vector3(buttons.Count * 100 - 150, 0);
            buttons.Add(button);
        }
        social.buttons = buttons.ToArray();
    }

    static void Settings(Transform menu)
    {
        Settings settings = menu.gameObject.AddComponent<Settings>();
        settings.restoreIAP = Button("Restore", menu, "restore");
        // Product ids double as string ids here, and the shop's Buy_doubler and Buy_removeads
        // objects carry the same ids as their productID.
        settings.noAds = Button("NoAds", menu, "com.elvonia.dots.removeads");
        settings.doubler = Button("Doubler", menu, "com.elvonia.dots.doubler");
        settings.shop = Button("ShopButton", menu, "shop");
        Button("VideoShow", menu, "watch_video");
        Button("MoreGames", menu, "more_games");

        GameObject sound = Button("Sound", menu, "sound");
        Sound soundScript = sound.AddComponent<Sound>();
        soundScript.on = new Sprite { name = "sound_on" };
        soundScript.off = new Sprite { name = "sound_off" };
        soundScript.soundImage = sound.AddComponent<Image>();
        GameObject music = Button("MusicSpeed", menu, "music_speed");
        music.AddComponent<MusicSpeed>().soundImage = music.AddComponent<Image>();
        GameObject battery = Button("BatterySaver", menu, "battery_saver");
        battery.AddComponent<BatterySaver>().soundImage = battery.AddComponent<Image>();
        // Language gets no field set, so the English and French buttons differ only in object name
        // and string id.
        Button("English", menu, "english").AddComponent<Language>();
        Button("French", menu, "french").AddComponent<Language>();
    }

    static void Themes(Transform menu)
    {
        menu.gameObject.AddComponent<PickOneButton>();
        // Prices rise from 0 for Default to 250 for Forest. The four colours are background,
        // gradient, dot and bad dot, in AddTheme's order.
        AddTheme(menu, "Default", 0, new Color(0.1f, 0.1f, 0.2f), new Color(0, 0, 0), Color.white, Color.red);
        AddTheme(menu, "Night", 25, new Color(0, 0, 0.1f), new Color(0.1f, 0, 0.3f), new Color(0.8f, 0.8f, 1), new Color(1, 0.3f, 0));
        AddTheme(menu, "Candy", 50, new Color(1, 0.8f, 0.9f), new Color(1, 0.5f, 0.7f), new Color(1, 1, 1), new Color(0.5f, 0, 0.5f));
        AddTheme(menu, "Ocean", 100, new Color(0, 0.3f, 0.5f), new Color(0, 0.1f, 0.3f), new Color(0.6f, 1, 1), new Color(1, 0.4f, 0.2f));
        AddTheme(menu, "Forest", 250, new Color(0.1f, 0.3f, 0.1f), new Color(0, 0.1f, 0), new Color(0.9f, 1, 0.6f), new Color(0.8f, 0.1f, 0.1f));
    }

    static void AddTheme(Transform menu, string name, int price, Color back, Color gradient, Color dot, Color bad)
    {
        GameObject go = Make(name, menu);
        Theme theme = go.AddComponent<Theme>();
        theme.music = Clip(name.ToLower() + "_music");
        theme.dotCollect = new Sprite { name = name.ToLower() + "_star" };
        theme.dot = Make("ThemeDot", go.transform).AddComponent<Image>();
        theme.background = go.AddComponent<Image>();
        theme.price = price;
        theme.backColor = back;
        theme.gradientColor = gradient;
        theme.dotColor = dot;
        theme.badColor = bad;
        // Lines take the dot colour, and every theme uses the same gold collect colour of (1,
        // 0.85, 0).
        theme.lineColor = dot;
        theme.collectColor = new Color(1, 0.85f, 0);
        theme.locked = Make("Locked", go.transform);
        Label("Price", theme.locked.transform);
        theme.unlockedGO = Make("Unlocked", go.transform);
        theme.unlockedGO.AddComponent<GradientUI>();
    }

    static void Shop(Transform menu)
    {
        GameObject offer = Make("DoublerOffer", menu);
        offer.AddComponent<CanvasGroup>();
        offer.AddComponent<ShowDoubler>();
        // Each product makes an object named Buy_ plus the product, for example Buy_stars1. These
        // objects are not made with Button, so they have no click sound and no TranslateUI.
        foreach (string product in new[] { "doubler", "removeads", "stars1", "stars2" })
        {
            GameObject go = Make("Buy_" + product, menu);
            go.AddComponent<CanvasGroup>();
            Label("Text", go.transform);
            go.AddComponent<BuyButton>().productID = "com.elvonia.dots." + product;
        }
    }

    static void GiftTiles(Transform menu)
    {
        // Twelve tiles: day 0 is named Hourly, and days 1 to 11 are named Day1 to Day11.
        for (int day = 0; day <= 11; day++)
        {
            GameObject go = Make(day == 0 ? "Hourly" : "Day" + day, menu);
            go.AddComponent<CanvasGroup>();
            go.AddComponent<Pulse>();
            GiftCollect tile = go.AddComponent<GiftCollect>();
            tile.day = day;
            // Day 0 would get 0 from day * 10, so it is given 10. Day1 also gets 10, Day7 gets 70
            // and Day11 gets 110.
            tile.reward = day == 0 ? 10 : day * 10;
            tile.mainLabel = Label("Text", go.transform);
            // Both labels are children named Text, so Program.Show prints both under the tile's
            // name, for example Day3.
            tile.starLabel = Label("Text", go.transform);
            tile.checkmark = Make("Check", go.transform);
        }
    }
}
