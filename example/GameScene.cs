/*
 * Builds, in code, the objects the game scripts expect and returns a GameScene whose fields are
 * the handles a driver needs to read state and press buttons. Build runs top to bottom in a fixed
 * order: engine reset and seeding, then the camera and line prefab, the platform prefabs, the
 * player, audio, the background and GameController, then the Canvas_Controller window with its
 * panels, and last UIController, which takes sprites and buttons made earlier. Child, UiChild and
 * Panel parent each new object while keeping its local coordinates. Panel builds on UiChild and
 * starts every panel inactive, and PlatformPrefab uses Child for its markers.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built as the engine would load it: camera, GameController, PlatformManager
/// with its four platform prefabs, the player, the "line" prefab, the Canvas_Controller window
/// with its panels, UIController with its buttons and colours, and the background particles.
/// It only creates objects and sets their fields; the scripts do the rest once frames run.
/// </summary>
public class GameScene
{
    /// <summary>
    /// Components that Program reads and clicks; Build fills every one of them before it returns.
    /// </summary>
    public GameController gameController;
    public PlatformManager platformManager;
    public PlayerController player;
    public UIController uiController;
    public HWindowBase window;
    public Button mode1Button, mode2Button, buyButton, reviveButton, dialogOkButton, overCloseButton;

    public static GameScene Build(int seed)
    {
        // EngineLoop is cleared before anything is created, and UnityEngine.Random is seeded next,
        // so the same seed gives the same random sequence from here on.
        EngineLoop.Clear();
        UnityEngine.Random.InitState(seed);
        // The 720 by 1280 resolution matches the sizeDelta given to Canvas_Controller below.
        Screen.SetResolution(720, 1280, false);
        GameScene scene = new GameScene();

        GameObject camera = new GameObject("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -13.1f);

        GameObject line = new GameObject("line", typeof(LineRenderer));
        // Both ends get alpha 0.09. PlayerText counts a platform's line as on target only when its
        // start alpha is above 0.2, so this prefab colour on its own reads as off target.
        line.GetComponent<LineRenderer>().startColor = line.GetComponent<LineRenderer>().endColor = new Color(1, 1, 1, 0.09f);
        Resources.Register("line", line);

        scene.platformManager = new GameObject("PlatformManager").AddComponent<PlatformManager>();
        // The order is fixed: the bonus item sits at index 3 and has type Normal.
        scene.platformManager.platformPerfab = new[]
        {
            PlatformPrefab("platform_normal", PlatformType.Normal, typeof(Platform)),
            PlatformPrefab("platform_boom", PlatformType.Boom, typeof(Platform)),
            PlatformPrefab("platform_delay", PlatformType.Delay, typeof(Platform)),
            PlatformPrefab("bonus_item", PlatformType.Normal, typeof(BonusItem)),
        };
        // This replaces the pf tag that PlatformPrefab gave every prefab, so only the bonus item
        // carries item.
        scene.platformManager.platformPerfab[3].tag = "item";

        // BonusItem's OnTriggerEnter2D reads PlayerController from the object it touches, which
        // this object carries together with the trigger collider of radius 0.2 set below.
        GameObject playerObject = new GameObject("Player", typeof(PlayerController), typeof(ColliderEvent), typeof(CircleCollider2D));
        scene.player = playerObject.GetComponent<PlayerController>();
        scene.player.playerSprite = playerObject.AddComponent<SpriteRenderer>();
        scene.player.lightfront = Child("light", playerObject);
        scene.player.tail = Child("tail", playerObject);
        scene.player.maskTop = Child("mask", playerObject);
        scene.player.maskTop.SetActive(false);
        scene.player.peffect = Child("dead_effect", playerObject).AddComponent<ParticleSystem>();
        CircleCollider2D playerCollider = playerObject.GetComponent<CircleCollider2D>();
        playerCollider.isTrigger = true;
        playerCollider.radius = 0.2f;
        // The player starts inactive, so PlayerText reports not in play for as long as it stays
        // so.
        playerObject.SetActive(false);

        new GameObject("AudioManager", typeof(AudioManager));

        GameObject background = new GameObject("Background", typeof(RectTransform), typeof(Canvas));
        GameController gc = scene.gameController = new GameObject("GameController").AddComponent<GameController>();
        gc.playerController = scene.player;
        gc.curve = new AnimationCurve();
        gc.arraw = new GameObject("arrow");
        gc.textTips = UiChild<Text>("tips", background);
        gc.textTips.text = "Hold to aim, release to dash";
        // Hidden at start; Screen prints this tip only while its object is active in the
        // hierarchy.
        gc.textTips.gameObject.SetActive(false);
        gc.arraw.SetActive(false);
        gc.backImages = new[] { UiChild<Image>("background_top", background), UiChild<Image>("background_bottom", background) };
        gc.backColorsTop = new[] { new Color(0.2f, 0.3f, 0.6f), new Color(0.5f, 0.2f, 0.5f), new Color(0.1f, 0.5f, 0.4f), new Color(0.6f, 0.4f, 0.1f) };
        gc.backColorsBottom = new[] { new Color(0.1f, 0.1f, 0.3f), new Color(0.3f, 0.1f, 0.2f), new Color(0.0f, 0.2f, 0.2f), new Color(0.3f, 0.2f, 0.0f) };

        ParticleEffect particles = background.AddComponent<ParticleEffect>();
        particles.particlePerfab = UiPrefab("particle");
        particles.starPerfab = UiPrefab("star");

        GameObject canvas = new GameObject("Canvas_Controller", typeof(RectTransform), typeof(Canvas));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(720, 1280);
        // HWindowBase.Awake registers the window under its GameObject name, Canvas_Controller,
        // which is the name DataManager uses to reach the game panel.
        scene.window = canvas.AddComponent<HWindowBase>();

        // Panel leaves each panel inactive, so Screen's panel list leaves it out until it is
        // shown.
        UIPanelGUID guide = Panel<UIPanelGUID>("UIPanelGUID", canvas);
        guide.textTips = UiChild<Text>("tips", guide.gameObject);
        guide.textTips.text = "Release now to dash!";
        guide.textTips.gameObject.SetActive(false);

        UIPanelGame game = Panel<UIPanelGame>("UIPanelGame", canvas);
        game.textScore = UiChild<Text>("score", game.gameObject);
        game.textScore.text = "0";
        game.textLevel = UiChild<Text>("level", game.gameObject);
        game.textLevel.text = "1";

        UIPanel scoreTips = Panel<UIPanel>("UIPanelScore", canvas);
        UiChild<Text>("plus", scoreTips.gameObject);
        UiChild<Text>("double", scoreTips.gameObject).text = "Perfect!";

        UIPanelGameOver gameOver = Panel<UIPanelGameOver>("UIPanelGameOver", canvas);
        scene.reviveButton = UiChild<Button>("revive", gameOver.gameObject);
        gameOver.imgOK = scene.reviveButton.gameObject.AddComponent<Image>();
        // This same sprite object is later handed to UIController as spriteOK.
        gameOver.spriteOk = Sprite("icon_ok");

        UIPanelOver over = Panel<UIPanelOver>("UIPanelOver", canvas);
        over.textScore = UiChild<Text>("score", over.gameObject);
        scene.overCloseButton = UiChild<Button>("close", over.gameObject);
        scene.overCloseButton.onClick.AddListener(over.Shut);

        UIPanelDialog dialog = Panel<UIPanelDialog>("UIPanelDialog", canvas);
        // Only the dialog panel is switched back on, yet its loading image, text and board are
        // hidden below. It therefore appears in the panel list while Screen prints no dialog line.
        dialog.gameObject.SetActive(true);
        dialog.imageLoad = Child("loading", dialog.gameObject);
        dialog.text = UiChild<Text>("text", dialog.gameObject);
        dialog.dialogBoard = Child("board", dialog.gameObject);
        dialog.title = UiChild<Text>("title", dialog.dialogBoard);
        // This button is both the dialog's btnOk and the button the ok command clicks while it is
        // active in the hierarchy.
        dialog.btnOk = scene.dialogOkButton = UiChild<Button>("ok", dialog.dialogBoard);
        dialog.imageLoad.SetActive(false);
        dialog.text.gameObject.SetActive(false);
        dialog.dialogBoard.SetActive(false);

        UIController ui = scene.uiController = canvas.AddComponent<UIController>();
        scene.mode1Button = UiChild<Button>("mode1", canvas);
        scene.mode1Button.onClick.AddListener(gc.StartGameMode1);
        scene.mode2Button = UiChild<Button>("mode2", canvas);
        scene.mode2Button.onClick.AddListener(gc.StartGameMode2);
        scene.buyButton = UiChild<Button>("remove_ads", canvas);
        // The IAPButton sits on the remove_ads button and is given the product id remove_ads.
        ui.iapbutton = scene.buyButton.gameObject.AddComponent<IAPButton>();
        ui.iapbutton.productId = "remove_ads";
        // The revive button is both an ads button here and the button wired to GoOnGame below.
        ui.adsButtons = new[] { scene.buyButton, UiChild<Button>("restore", canvas), scene.reviveButton };
        ui.spriteOK = gameOver.spriteOk;
        scene.reviveButton.onClick.AddListener(ui.GoOnGame);
        // There are six menu backgrounds, named menu_bg0 to menu_bg5 under Background, matching
        // the six colours in colorBgs.
        ui.imgMainBGs = new Image[6];
        for (int i = 0; i < ui.imgMainBGs.Length; i++)
        {
            ui.imgMainBGs[i] = UiChild<Image>("menu_bg" + i, background);
        }
        ui.colorBgs = new[] { Color.white, Color.white, new Color(0.9f, 0.9f, 0.95f), new Color(0.8f, 0.85f, 0.9f), Color.white, Color.white };
        ui.gameingColors = new[] { new Color(0.15f, 0.2f, 0.35f), new Color(0.05f, 0.05f, 0.15f) };
        // An empty array, not null, so mouColors is set but holds no colour.
        ui.mouColors = new Color[0];
        return scene;
    }

    /// <summary>
    /// The script Type is cast to Platform, so it must be Platform or a subclass such as BonusItem;
    /// any other type makes the cast throw InvalidCastException.
    /// </summary>
    private static GameObject PlatformPrefab(string name, PlatformType type, Type script)
    {
        GameObject go = new GameObject(name, typeof(SpriteRenderer), typeof(CircleCollider2D));
        go.tag = "pf";
        go.GetComponent<CircleCollider2D>().isTrigger = true;
        Platform platform = (Platform)go.AddComponent(script);
        platform.platformType = type;
        platform.pointSpeed = 60f;
        platform.point = Child("point", go).transform;
        platform.borderPoints = new[] { Child("border_left", go).transform, Child("border_right", go).transform };
        // The border markers sit 0.5 to either side of the centre, one unit apart in the prefab's
        // local space.
        platform.borderPoints[0].localPosition = new Vector3(-0.5f, 0f);
        platform.borderPoints[1].localPosition = new Vector3(0.5f, 0f);
        platform.roundSprite = Child("round", go).AddComponent<SpriteRenderer>();
        platform.roundSprite.gameObject.SetActive(false);
        EngineLoop.MakePrefab(go);
        return go;
    }

    private static GameObject UiPrefab(string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform), typeof(Image));
        EngineLoop.MakePrefab(go);
        return go;
    }

    private static Sprite Sprite(string name)
    {
        Sprite sprite = new Sprite();
        sprite.name = name;
        return sprite;
    }

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's default local position, so
    /// the child starts at its parent's origin.
    /// </summary>
    private static GameObject Child(string name, GameObject parent)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// The RectTransform is created with the object, before T is added.
    /// </summary>
    private static T UiChild<T>(string name, GameObject parent) where T : Component
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    /// <summary>
    /// The panel is returned inactive; a caller must activate it itself, as Build does for the
    /// dialog.
    /// </summary>
    private static T Panel<T>(string name, GameObject canvas) where T : UIPanel
    {
        T panel = UiChild<T>(name, canvas);
        panel.gameObject.SetActive(false);
        return panel;
    }
}
