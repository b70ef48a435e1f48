// Builds the objects the game's scene would hold, wired as the scene would wire them, with
// blank placeholders for art and sound. Everything is built inactive, then the roots are woken
// in order, as Unity does when it loads a scene.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Scene
{
    /// <summary>
    /// Set by Build only after every root has been activated, so anything that reads it while the
    /// roots wake still sees the previous scene, or null on the first build.
    /// </summary>
    public static Scene Current;

    /// <summary>
    /// MainCanvas, Panels, LevelPoints and KnifeIcons are kept for Session.Screen, which reads the
    /// open panels, the labels and the play state from them.
    /// </summary>
    public Transform MainCanvas;
    public GameObject[] Panels;
    public Image[] LevelPoints;
    public Transform KnifeIcons;

    public static Scene Build()
    {
        var scene = new Scene();
        // The canvas is built first because BuildPrefabs needs the knife, circle and tomato
        // templates that BuildCanvas makes inside the game panel. It is still woken last, since
        // the roots are activated in the order of this array.
        var canvas = scene.BuildCanvas(out var gameCtrl);
        var roots = new[] { BuildSdk(), BuildAudio(), BuildSprites(), BuildSounds(), BuildPrefabs(gameCtrl), BuildBackground(), BuildDemo(), canvas };
        // The editor's "Check" menu item on LanguageManager: every authored text gets its row.
        scene.MainCanvas.SendMessage("AddLanguageCtrl");
        // Every object stays inactive up to here, even while the LanguageManager message above
        // runs. Activating a root wakes its whole tree, except children built with active false,
        // which stay hidden.
        foreach (var root in roots)
            root.SetActive(true);
        Current = scene;
        return scene;
    }

    /// <summary>
    /// A root (no parent) always starts inactive, whatever active says, so nothing wakes while the
    /// scene is assembled. A child takes active as its own flag and runs only once its root is
    /// activated. SetParent with false keeps the local position, rotation and scale the new object
    /// already has.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        go.SetActive(parent != null && active);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    static T Make<T>(string name, Transform parent, bool active = true) where T : Component
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// An alpha of 0 gives a label that Session.Screen skips, because Screen prints only texts
    /// whose alpha, multiplied by that of their CanvasGroups, is above 0.01.
    /// </summary>
    static Text Label(string name, Transform parent, string text, float alpha = 1)
    {
        var label = Make<Text>(name, parent);
        label.text = text;
        label.color = new Color(1, 1, 1, alpha);
        return label;
    }

    /// <summary>
    /// Adds a ShowGameData set to type. The component of type T is added with no content of its
    /// own.
    /// </summary>
    static T Show<T>(string name, Transform parent, GameManager.DataType type) where T : Component
    {
        var c = Make<T>(name, parent);
        c.gameObject.AddComponent<ShowGameData>().Type = type;
        return c;
    }

    /// <summary>
    /// The child text is named Label, and Session.Screen prints such a text under its parent's
    /// name, so the shop's close button shows as "Close: Close".
    /// </summary>
    static Button Button(string name, Transform parent, string label)
    {
        var button = Make<Button>(name, parent);
        Label("Label", button.transform, label);
        return button;
    }

    static GameObject BuildSdk()
    {
        var sdk = Make("TJDK");
        sdk.AddComponent<VELMENEX.DevKit.APP.Manager>().channel = "oppo";
        var mos = sdk.AddComponent<VELMENEX.SDK.TJMosAdsDynamic.Manager>();
        // A chained assignment: AppId, SecretKey and Channel all get the same string.
        mos.AppId = mos.SecretKey = mos.Channel = "placeholder";
        sdk.AddComponent<VELMENEX.SDK.TJNgAd.Manager>().appID = "placeholder";
        sdk.AddComponent<VELMENEX.SDK.TJOppoMobAd.Manager>().AppId = "placeholder";
        sdk.AddComponent<VELMENEX.SDK.TJShenQiAd.Manager>().BannerKey = "placeholder";
        sdk.AddComponent<VELMENEX.SDK.TJMta.Manager>();
        sdk.AddComponent<VELMENEX.SDK.TJReYunAPI.TJReYunAPI>().appid = "placeholder";
        return sdk;
    }

    static GameObject BuildAudio()
    {
        var audio = Make("AudioManager");
        // Thirteen clips, indexed 0 to 12 and named by their index. Each is 0.3 s long, which is
        // 18 frames at the host's 1/60 s frame.
        var clips = new AudioClip[13];
        for (int i = 0; i < clips.Length; i++)
            clips[i] = new AudioClip { name = "sound" + i, length = 0.3f };
        audio.AddComponent<AudioManager>().AudioCp = clips;
        return audio;
    }

    static GameObject BuildSprites()
    {
        var go = Make("SpriteManager");
        var manager = go.AddComponent<SpriteManager>();
        // keys and sprites are parallel arrays. The 16 knife keys (Knife/0.png to Knife/15.png)
        // sit at indexes 0-15 and the 15 boss keys at 16-30. Each sprite is named after its key,
        // so sprites[i] matches keys[i].
        var keys = new List<string>();
        for (int i = 0; i < 16; i++)
            keys.Add($"Knife/{i}.png");
        for (int i = 0; i < 15; i++)
            keys.Add($"Boss/{i}.png");
        manager.keys = keys.ToArray();
        manager.sprites = keys.ConvertAll(key => new Sprite { name = key }).ToArray();
        return go;
    }

    static GameObject BuildSounds()
    {
        var go = Make("SoundManager");
        var manager = go.AddComponent<SoundManager>();
        // Two keys per boss index, interleaved: Boss/0-1.wav, Boss/0-2.wav, Boss/1-1.wav and so
        // on, 30 in all. Boss i's keys are at 2i and 2i+1, and sounds follows the same order.
        var keys = new List<string>();
        for (int i = 0; i < 15; i++)
        {
            keys.Add($"Boss/{i}-1.wav");
            keys.Add($"Boss/{i}-2.wav");
        }
        manager.keys = keys.ToArray();
        manager.sounds = keys.ConvertAll(key => new AudioClip { name = key, length = 0.3f }).ToArray();
        return go;
    }

    static GameObject BuildPrefabs(GameCtrl gameCtrl)
    {
        var go = Make("PrefabManager");
        var manager = go.AddComponent<PrefabManager>();
        // keys[i] names prefabs[i]. The prefabs are the templates BuildGame makes under the
        // inactive Prefabs holder.
        manager.keys = new[] { "Knife.prefab", "Circle.prefab", "Tomato.prefab" };
        manager.prefabs = new[] { gameCtrl.Pref_Knife.gameObject, gameCtrl.Pref_Circle.gameObject, gameCtrl.Pref_Tomato.gameObject };
        return go;
    }

    static GameObject BuildBackground()
    {
        var background = Make("Background");
        background.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Background" };
        background.AddComponent<FitScreen>();
        return background;
    }

    static GameObject BuildDemo()
    {
        var demo = Make("Demo");
        demo.AddComponent<tk2dDemoButtonController>();
        demo.AddComponent<tk2dDemoReloadController>();
        return demo;
    }

    GameObject BuildCanvas(out GameCtrl gameCtrl)
    {
        var canvas = Make("MainCanvas");
        // MainCanvas must be set before any child is made, since every later builder parents to
        // it. URAnchor is found again by its name just below.
        MainCanvas = canvas.transform;
        Make("URAnchor", MainCanvas).transform.localPosition = new Vector3(3.6f, 6.4f, 0);
        var sceneManager = canvas.AddComponent<SceneManager>();
        sceneManager.URAnchor = MainCanvas.Find("URAnchor");
        sceneManager.MainCanvas = MainCanvas;
        sceneManager.ChangeAnim = Make<Animation>("ChangeAnim", MainCanvas);
        canvas.AddComponent<LanguageManager>();

        var gameManager = BuildGameManager();
        // Array elements are evaluated left to right, which fixes the build order.
        // BuildGameManager runs first because the title needs its shop and redeem panels.
        // BuildGame runs before BuildFinish because the finish panel reuses the level points and
        // takes gameCtrl.
        Panels = new[] { BuildTitle(gameManager), BuildGame(out gameCtrl), BuildFinish(gameCtrl), BuildKnifeShop(), BuildSetting(),
            gameManager.shopPanel, gameManager.redeemPanel, gameManager.commentPanel };
        return canvas;
    }

    GameManager BuildGameManager()
    {
        var gameManager = Make<GameManager>("GameManager", MainCanvas);
        var t = gameManager.transform;
        // The tip's CanvasGroup starts at alpha 0, so TipText stays out of Session.Screen until
        // the group's alpha rises.
        gameManager.tip = Make("Tip", t);
        gameManager.tip.AddComponent<CanvasGroup>().alpha = 0;
        gameManager.tipText = Label("TipText", gameManager.tip.transform, "");

        // The shop, redeem and comment panels are built inactive. They reach Panels through the
        // GameManager fields set here.
        var shop = Make<ShopScene>("Shop", t, false);
        shop.transform.localPosition = new Vector3(0, 13, 0);
        shop.tipText = Label("Heading", shop.transform, "Tomato shop", 0).gameObject;
        shop.closeBtn = Button("Close", shop.transform, "Close");
        shop.buyTip = Make("BuyTip", shop.transform);
        shop.dailyBuyText = Label("DailyBuy", shop.transform, "");
        shop.mask = Make("Mask", shop.transform, false);
        // packs[i] names each button and labels[i] is its text. The Find("ad") below relies on the
        // last button's name.
        var packs = new[] { "1", "6", "12", "18", "ad" };
        var labels = new[] { "200 tomatoes, once a day", "300 tomatoes", "700 tomatoes", "1200 tomatoes", "Watch an ad for tomatoes" };
        for (int i = 0; i < packs.Length; i++)
        {
            // button is declared inside the loop body, so each lambda captures its own button. A
            // variable declared outside the loop would make every listener pass the last button.
            var button = Button(packs[i], shop.transform, labels[i]);
            button.onClick.AddListener(() => shop.OnBtnClick(button));
        }
        shop.adButton = shop.transform.Find("ad").gameObject;
        shop.closeBtn.onClick.AddListener(shop.OnCloseBtnClick);
        gameManager.shopPanel = shop.gameObject;

        var redeem = Make<RedeemScene>("Redeem", t, false);
        redeem.transform.localPosition = new Vector3(0, 13, 0);
        redeem.tipText = Label("Heading", redeem.transform, "Enter a redeem code", 0).gameObject;
        redeem.redeemNum = Make<InputField>("Code", redeem.transform);
        gameManager.redeemPanel = redeem.gameObject;

        var comment = Make<CommentScene>("Comment", t, false);
        comment.transform.localPosition = new Vector3(0, 13, 0);
        comment.tipText = Label("Heading", comment.transform, "Rate the game", 0);
        gameManager.commentPanel = comment.gameObject;
        return gameManager;
    }

    GameObject BuildTitle(GameManager gameManager)
    {
        var title = Make<TitleScene>("Title", MainCanvas, false);
        var t = title.transform;
        title.KnifeTran = Make("Knife", t).transform;
        title.redeemPanel = gameManager.redeemPanel;
        title.shopPanel = gameManager.shopPanel;
        foreach (var label in new[] { "Play", "Settings", "Knives", "Redeem", "Shop" })
            Label(label + "Button", t, label);
        Show<Text>("BestStage", t, GameManager.DataType.RecordStage);
        Show<Text>("BestScore", t, GameManager.DataType.RecordScore);
        Show<Text>("Tomatoes", t, GameManager.DataType.Gold);
        Show<Image>("KnifeSkin", t, GameManager.DataType.KnifeImg);
        return title.gameObject;
    }

    GameObject BuildGame(out GameCtrl gameCtrl)
    {
        var game = Make<GameScene>("Game", MainCanvas, false);
        var t = game.transform;
        var points = Make("LvPoints", t).transform;
        // Five points, shared with the finish panel. Session.Screen counts a point as lit when its
        // colour is anything other than (122,181,221).
        LevelPoints = new Image[5];
        for (int i = 0; i < 5; i++)
            LevelPoints[i] = Make<Image>("Point" + i, points);
        game.LvPointsArray = LevelPoints;
        // Only one icon exists at build. Session.Screen counts the white images under KnifeIcons
        // as the knives left.
        KnifeIcons = game.UIKnifeGroup = Make("KnifeIcons", t).transform;
        Make<Image>("Icon", KnifeIcons);
        Show<Text>("Score", t, GameManager.DataType.Score);
        Show<Text>("Stage", t, GameManager.DataType.Stage);
        Show<Text>("Tomatoes", t, GameManager.DataType.Gold);

        gameCtrl = Make<GameCtrl>("GameCtrl", t);
        var c = gameCtrl.transform;
        // Fifteen colours with red 1 and green i/15: index 0 is (1,0,0), index 5 is (1,0.33,0) and
        // index 14 is (1,0.93,0).
        gameCtrl.HitEFColorArray = new Color[15];
        for (int i = 0; i < 15; i++)
            gameCtrl.HitEFColorArray[i] = new Color(1, i / 15f, 0);
        gameCtrl.SRWhite = Make<SpriteRenderer>("White", c, false);
        gameCtrl.PSExplodeEF = Make<ParticleSystem>("ExplodeEF", c);
        gameCtrl.ExplodeEF = gameCtrl.PSExplodeEF.gameObject.AddComponent<Animation>();
        gameCtrl.HitKnifeEF = Make<Animation>("HitKnifeEF", c);
        gameCtrl.BossUIAnim = Make<Animation>("BossUI", c);
        gameCtrl.BossUIAnim2 = Make<Animation>("BossUI2", c);

        // The templates live under an inactive holder, so they stay asleep after the roots are
        // woken. The knife's tag, collider and kinematic body are set on the template itself.
        var prefabs = Make("Prefabs", c, false).transform;
        var knife = Make<Knife>("Knife", prefabs);
        knife.tag = "Knife";
        knife.KnifeImg = knife.gameObject.AddComponent<SpriteRenderer>();
        knife.KnifeImg.sprite = new Sprite { name = "Knife/0.png" };
        knife.HitEf = Make<ParticleSystem>("HitEf", knife.transform);
        knife.gameObject.AddComponent<Animation>();
        knife.gameObject.AddComponent<BoxCollider2D>();
        knife.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
        gameCtrl.Pref_Knife = knife;

        var circle = Make<Circle>("Circle", prefabs);
        circle.CircleImg = circle.gameObject.AddComponent<SpriteRenderer>();
        circle.CircleImg.sprite = new Sprite { name = "Circle" };
        gameCtrl.Pref_Circle = circle;

        var tomato = Make<Tomato>("Tomato", prefabs);
        tomato.gameObject.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Tomato" };
        tomato.SRExplode = Make<SpriteRenderer>("Explode", tomato.transform, false);
        tomato.RbPieces1 = Make<Rigidbody2D>("Piece1", tomato.transform);
        tomato.RbPieces2 = Make<Rigidbody2D>("Piece2", tomato.transform);
        gameCtrl.Pref_Tomato = tomato;
        return game.gameObject;
    }

    GameObject BuildFinish(GameCtrl gameCtrl)
    {
        var finish = Make<FinishScene>("Finish", MainCanvas, false);
        var t = finish.transform;
        finish.LightTran1 = Make("Light1", t).transform;
        finish.LightTran2 = Make("Light2", t).transform;
        // Reuses the game panel's LvPoints object, so BuildGame must run before this.
        finish.LvPoints = LevelPoints[0].transform.parent.gameObject;

        // The resurrect and result groups both start inactive. BtnContinue, BtnNoResurrect, Bottom
        // and BtnRestart are the transforms of text labels, not Buttons.
        finish.ResurrectCG = Make<CanvasGroup>("Resurrect", t, false);
        var r = finish.ResurrectCG.transform;
        finish.ContinueTran = Label("Continue", r, "Continue?").transform;
        finish.ScoreTran = Show<Text>("Score", r, GameManager.DataType.Score).transform;
        finish.BtnContinue = Label("WatchAd", r, "Watch an ad to continue").transform;
        finish.BtnNoResurrect = Label("NoThanks", r, "No thanks").transform;
        finish.TimeCircle = Make<Image>("TimeCircle", r);

        finish.FinishCG = Make<CanvasGroup>("Result", t, false);
        var f = finish.FinishCG.transform;
        finish.TopTran = Make("Top", f).transform;
        Label("GameOver", finish.TopTran, "Game over");
        Show<Text>("Score", finish.TopTran, GameManager.DataType.Score);
        Show<Text>("Stage", finish.TopTran, GameManager.DataType.Stage);
        finish.Bottom = Label("Home", f, "Home").transform;
        finish.BtnRestart = Label("Restart", f, "Restart").transform;

        // The mini panel starts inactive. The icon and insert images act as buttons because each
        // gets a Button on the same object, and the insert starts hidden.
        var mini = Make<TjminiCon>("TjMini", t, false);
        finish.tjminiobj = mini.gameObject;
        mini.parentImage = mini.gameObject.AddComponent<Image>();
        mini.tjminiIcon = Make<Image>("Icon", mini.transform);
        mini.tjminiButton = mini.tjminiIcon.gameObject.AddComponent<Button>();
        mini.closeIcon = Make<Button>("CloseIcon", mini.tjminiIcon.transform);
        mini.insterImage = Make<Image>("Insert", mini.transform, false);
        mini.insterBtn = mini.insterImage.gameObject.AddComponent<Button>();
        mini.closeInsterBtn = Make<Button>("CloseInsert", mini.insterImage.transform);
        mini.start = mini.transform;
        return finish.gameObject;
    }

    GameObject BuildKnifeShop()
    {
        var shop = Make<KnifeShopScene>("KnifeShop", MainCanvas, false);
        var t = shop.transform;
        Show<Text>("Tomatoes", t, GameManager.DataType.Gold);
        shop.ShowKnifeImg = Make<Image>("ShowKnife", t);
        shop.KnifeLight = Make("Light", t).transform;
        shop.Pref_Points = Make<Image>("Point", t);
        shop.TomatoTip = Make("TomatoTip", t);
        shop.watchAdBtn = Label("WatchAd", t, "Watch an ad: 60 tomatoes").gameObject;

        // The buy button starts inactive, with an empty Price that Session.Screen would skip.
        var buy = Make("BuyKnife", t, false).transform;
        Make<Image>("Icon", buy);
        Label("Label", buy, "Buy");
        Label("Price", buy, "");
        shop.Btn_BuyKnife = buy.gameObject;

        shop.SRKnifeCollection = Make<ScrollRect>("KnifeCollection", t);
        // Each page is one viewport wide, 7.2, and the content is 16 pages wide, 115.2. Page i
        // sits at x = i·7.2, so page 5 is at 36, one page for each of the 16 knife sprites.
        const float pageWidth = 7.2f;
        ((RectTransform)shop.SRKnifeCollection.transform).sizeDelta = new Vector2(pageWidth, 4);
        var content = (RectTransform)Make("Content", shop.SRKnifeCollection.transform).transform;
        content.sizeDelta = new Vector2(16 * pageWidth, 4);
        shop.SRKnifeCollection.content = content;
        // Session.Screen skips images whose parent has a UIKnife, so these 16 page images stay out
        // of its output.
        for (int i = 0; i < 16; i++)
        {
            var page = Make<UIKnife>("Page" + i, content);
            page.transform.localPosition = new Vector3(i * pageWidth, 0, 0);
            page.KnifeImg = Make<Image>("Knife", page.transform);
        }
        return shop.gameObject;
    }

    GameObject BuildSetting()
    {
        var setting = Make<SettingScene>("Setting", MainCanvas, false);
        var t = setting.transform;
        setting.SpOff = new Sprite { name = "Off" };
        setting.ScreenShakeImg = Make<Image>("VibrationIcon", t);
        setting.SoundImg = Make<Image>("SoundIcon", t);
        Label("Vibration", t, "Vibration");
        Label("Sound", t, "Sound");
        // In both arrays, index 0 is the On label and index 1 is the Off label.
        setting.ScreenShakeObj = new[] { Label("VibrationOn", t, "On").gameObject, Label("VibrationOff", t, "Off").gameObject };
        setting.SoundObj = new[] { Label("SoundOn", t, "On").gameObject, Label("SoundOff", t, "Off").gameObject };
        return setting.gameObject;
    }
}
