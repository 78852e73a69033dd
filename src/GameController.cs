/*
 * Runs one round of the game. StartGame picks a mode and, after a 0.2 second delay, RestartGame
 * resets the player, camera, hint arrow, platforms and background. Each frame, Update checks
 * whether the player has left the screen and reads the mouse to jump or to turn the current
 * platform's pointer. Platform enter and exit triggers from the player's ColliderEvent are passed
 * on to Platform, which changes isJump as the player lands and leaves. GameOver saves scores and,
 * after 0.8 seconds, shows a restart dialog or the continue and final panels, and GoOnGame resumes
 * the round after a continue.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{

    /// <summary>
    /// RestartGame and GameOver use this without a null check; only the delayed restart in
    /// StartGameMode1 and StartGameMode2 is skipped when it is null.
    /// </summary>
    public PlayerController playerController;
    /// <summary>
    /// Platform.OnPlayerEnter sets this to false on every landing.
    /// </summary>
    public bool isFirstMove = true;

    /// <summary>
    /// Gates input: while false, Update ignores the mouse and Jump returns at once. RestartGame and
    /// a landing without auto-move set it true, and Platform.OnPlayerExit sets it false.
    /// </summary>
    public bool isJump;

    public AnimationCurve curve;

    public GameStatus gameStatus;

    /// <summary>
    /// Assigned in Awake, so if several instances exist the last one to wake wins; Platform reaches
    /// the controller only through this field.
    /// </summary>
    public static GameController Instance = null;

    /// <summary>
    /// Gates CheckGameOver. RestartGame and GoOnGame set it true, and GameOver sets it false.
    /// </summary>
    private bool isPlay;

    /// <summary>
    /// Top and bottom are read with the same index, which is drawn from backColorsTop's length, so
    /// backColorsBottom needs at least as many entries.
    /// </summary>
    public Color[] backColorsTop;
    public Color[] backColorsBottom;
    public Color[] backColorsMo1;
    public Color[] backColorsMo2;
    public Color[] backColorsMo3;
    /// <summary>
    /// Index 0 takes the top color and index 1 the bottom color.
    /// </summary>
    public Image[] backImages;

    /// <summary>
    /// Mode1 starts the pointer turning as soon as the player lands; Mode2 turns it only while the
    /// mouse button is held.
    /// </summary>
    public GameMode gamemode = GameMode.Mode2;

    public Text textTips;
    public GameObject arraw;
    public Platform currentPlatform;

    /// <summary>
    /// Optional; every notification checks it for null first.
    /// </summary>
    IGameControllerListener controllerListener;

    /// <summary>
    /// Starts at 0, so the first background pick can never be palette 0.
    /// </summary>
    private int lastIndex = 0;

    void Awake()
    {
        // Set in Awake, and tables loaded, so that later Start calls and text lookups such as the
        // one in GameOver can rely on both.
        Instance = this;
        ChartManager.Instance.InitTables();
    }
    // Use this for initialization
    void Start()
    {
        SDKManager.Instance.GoogleLogin();
        // Normal status makes RestartGame build the default map, and makes GameOver show the
        // restart dialog instead of the continue panels.
        gameStatus = GameStatus.Normal;
        if (!DataManager.Instance.playerData.isNoAds)
        {
            SDKManager.Instance.ShowBanner();
        }
    }

    public void SetControllerListener(IGameControllerListener listener)
    {
        controllerListener = listener;
    }

    public void StartGame()
    {
        // The listener is told here, and RestartGame tells it again once the delayed restart runs.
        switch (gamemode)
        {
            case GameMode.Mode1:
                StartGameMode1();
                if (controllerListener!=null)
                {
                    controllerListener.OnStartGame(GameMode.Mode1);
                }
                break;

            case GameMode.Mode2:
                StartGameMode2();
                if (controllerListener != null)
                {
                    controllerListener.OnStartGame(GameMode.Mode2);
                }
                break;
        }
    }

    /// <summary>
    /// 开始训练模式
    /// </summary>
    public void StartGameMode1()
    {
        gamemode = GameMode.Mode1;
        // The restart waits 0.2 seconds and is skipped if no player is assigned.
        StartCoroutine(HTimer.Timing(0.2f, delegate
        {
            if (playerController != null)
            {
                RestartGame(GameMode.Mode1);
            }
        }));

        // The guide panel is shown once: any stored value under the "help" key marks it as seen.
        if (!DataManager.Instance.HasMateValue("help"))
        {
            DataManager.Instance.SaveMateValue("help", "ye");
            HWindowManager.Instance.GetWindow("Canvas_Controller").GetChildPanel<UIPanelGUID>().Display();
        }
    }


    /// <summary>
    /// 开始自由模式
    /// </summary>
    public void StartGameMode2()
    {
        gamemode = GameMode.Mode2;
        // Only this mode resets the status to Normal; StartGameMode1 keeps whatever status is
        // current.
        gameStatus = GameStatus.Normal;
        StartCoroutine(HTimer.Timing(0.2f, delegate
        {
            if (playerController != null)
            {
                RestartGame(GameMode.Mode2);
            }
        }));

        if (!DataManager.Instance.HasMateValue("help"))
        {
            DataManager.Instance.SaveMateValue("help", "ye");
            HWindowManager.Instance.GetWindow("Canvas_Controller").GetChildPanel<UIPanelGUID>().Display();
        }
    }

    /// <summary>
    /// The restart dialog in GameOver calls this before StartGame. The player is deactivated here,
    /// and RestartGame activates it again.
    /// </summary>
    public void ClearGame()
    {
        PlatformManager.Instance.DestroyAllPlatforms();
        DataManager.Instance.ResetData();
        playerController.gameObject.SetActive(false);
        SDKManager.Instance.ShowInterstitial();
    }

    public void RestartGame(GameMode mode)
    {
        HWindowManager.Instance.GetWindow("Canvas_Controller").GetChildPanel<UIPanelGame>().Display();
        playerController.gameObject.SetActive(true);
        playerController.OnRebirth();
        // Plain assignment replaces the trigger handlers, so restarting several times does not
        // stack them.
        playerController.GetComponent<ColliderEvent>().onTriggerEnterEvent = OnEnterPlatform;
        playerController.GetComponent<ColliderEvent>().onTriggerExitEvent = OnExitPlatform;
        isJump = true;
        // The player starts at y = -1.5 with the hint arrow just above it at y = -1, pointing up.
        playerController.transform.position = Vector3.up * -1.5f;
        playerController.HideLight();
        arraw.SetActive(true);
        textTips.gameObject.SetActive(true);
        arraw.transform.position = Vector3.up * -1f;
        playerController.AlignDirection(Vector3.up);
        isPlay = true;
        // The camera starts at z = -13.1, but MoveCamera later puts it at z = -10.
        Camera.main.transform.position = new Vector3(0f, 0f, -13.1f);
        if (gameStatus == GameStatus.Normal)
        {
            PlatformManager.Instance.InitDefaultMap(mode);
        }
        else
        {
            PlatformManager.Instance.GenFirstLevelData();
        }
        InitBackground();
        // A count of 0 lets the next death offer the continue panel.
        DataManager.Instance.rebirthCount = 0;
        if (controllerListener!=null)
        {
            controllerListener.OnStartGame(mode);
        }
    }

    void CreatePlayer()
    {
        // Loads the "Player" prefab from Resources and wires the same trigger handlers and start
        // position that RestartGame uses.
        GameObject p = GameObject.Instantiate(Resources.Load<GameObject>("Player"));
        playerController = p.GetComponent<PlayerController>();
        playerController.GetComponent<ColliderEvent>().onTriggerEnterEvent = OnEnterPlatform;
        playerController.GetComponent<ColliderEvent>().onTriggerExitEvent = OnExitPlatform;
        playerController.transform.position = Vector3.up * -1.5f;
        arraw.SetActive(true);
        textTips.gameObject.SetActive(true);
        arraw.transform.position = Vector3.up * -1f;
    }
    // Update is called once per frame
    void Update()
    {
        // This runs before the isJump check, so the player can go off screen and lose while in
        // flight.
        CheckGameOver();
        if (!isJump)
        {
            return;
        }
        // The jump fires when the left button or a touch is released.
        if (Input.GetMouseButtonUp(0))
        {
            //跳跃
            Jump();
        }

        // In Mode1 the pointer already turns from the moment of landing, so the hold-to-turn step
        // below is skipped.
        if (gamemode ==GameMode.Mode1)
        {
            return;
        }

        //跳之前的旋转
        if (currentPlatform != null && Input.GetMouseButton(0))
        {
            // StartRotatePoint only sets a flag, so calling it every frame while the button is
            // held just keeps the pointer turning.
            currentPlatform.StartRotatePoint();
        }
    }

    public void Jump()
    {
        if (!isJump)
        {
            return;
        }
        AudioManager.Instance.PlayAudioClip("dash_shua_crash", 0.1f);
        GameController.Instance.playerController.baseSpeed = 1;
        // The player travels at speed 12 along the near platform's pointer direction. Init on that
        // platform then stops its pointer, because OnInit clears the turning flag.
        playerController.MoveTo(12f, PlatformManager.Instance.GetNearPlatform().GetDirection().normalized);
        PlatformManager.Instance.GetNearPlatform().Init();
        arraw.SetActive(false);
        textTips.gameObject.SetActive(false);
    }

    public void OnEnterPlatform(GameObject obj)
    {
        // Only objects tagged "pf" count as platforms; other trigger hits are ignored.
        if (obj.CompareTag("pf"))
        {
            currentPlatform = obj.GetComponent<Platform>();
           
            if (gamemode ==GameMode.Mode1)
            {
                currentPlatform.StartRotatePoint();
            }
            currentPlatform.PlayerEnter();
        }
    }

    public void OnExitPlatform(GameObject obj)
    {
        if (obj.CompareTag("pf"))
        {
            // PlayerExit clears isJump and removes the near platform from PlatformManager.
            obj.GetComponent<Platform>().PlayerExit();
        }
    }

    public void MoveCamera(float y)
    {
        Vector3 camPos = Camera.main.transform.position;
        // The camera aims 2 units above y and gets there when t reaches 0.5. For example, with the
        // camera at 0 and y = 3, height is 5, so the camera ends at 5. x is kept and z is set to
        // -10.
        float height = y - camPos.y + 2.0f;
        StartCoroutine(HTimer.InTimingPa(0.5f, delegate (float t)
        {
            Camera.main.transform.position = new Vector3(camPos.x, (camPos.y + height * t / 0.5f), -10f);
        }, delegate
        {
        }));
    }

    void CheckGameOver()
    {
        if (!isPlay)
        {
            return;
        }
        Vector2 screenPoint = Camera.main.WorldToScreenPoint(playerController.transform.position);
        // Only the left, right and top screen edges end the game; a screen point below 0 in y does
        // not.
        if (screenPoint.x < 0||screenPoint.y>Screen.height||screenPoint.x>Screen.width)
        {
            GameOver();
        }
    }

    /// <summary>
    /// Best scores are stored as strings, and an empty value means no record yet. For example, with
    /// "12" stored, a score of 15 saves "15" and a score of 10 leaves it unchanged.
    /// </summary>
    void CalScore1()
    {
        string v = DataManager.Instance.GetMateValue("maxScore");
        if (v != string.Empty)
        {
            int count = int.Parse(v);
            if (DataManager.Instance.score > count)
            {
                DataManager.Instance.SaveMateValue("maxScore", string.Empty + DataManager.Instance.score);
            }
        }
        else
        {
            DataManager.Instance.SaveMateValue("maxScore", string.Empty + DataManager.Instance.score);
            Debug.Log("保持记录  " + DataManager.Instance.score);
        }
    }
    void CalScore2()
    {
        string v = DataManager.Instance.GetMateValue("maxScore2");
        if (v != string.Empty)
        {
            int count = int.Parse(v);
            if (DataManager.Instance.score2 > count)
            {
                DataManager.Instance.SaveMateValue("maxScore2", string.Empty + DataManager.Instance.score2);
            }
        }
        else
        {
            DataManager.Instance.SaveMateValue("maxScore2", string.Empty + DataManager.Instance.score2);

            Debug.Log("保持记录  " + DataManager.Instance.score2);
        }
    }

    public void GameOver()
    {
        isPlay = false;
        playerController.isMove = false;
        // Mode1 posts and saves score, and any other mode uses score2.
        SDKManager.Instance.Post2Leaderboard(gamemode == GameMode.Mode1 ? DataManager.Instance.score : DataManager.Instance.score2,gamemode);
        DataManager.Instance.AddDeadCount();
        if (gamemode ==GameMode.Mode1)
        {
            CalScore1();
        }
        else
        {
            CalScore2();
        }
        // Leftover auto-move steps and the delay count are cleared so they don't carry into a
        // continue or a new round.
        playerController.autoMoveCount = 0;
        DataManager.Instance.delayCount = 0;

        playerController.OnDead();
        AudioManager.Instance.PlayAudioClip("sound_fail", 0.3f);
        if (controllerListener!=null)
        {
            controllerListener.OnGameOver();
        }
        StartCoroutine(HTimer.Timing(0.8f, delegate
        {
            // In Normal status, confirming the dialog clears the round and starts a new one, and
            // the continue panels below are skipped.
            if (gameStatus == GameStatus.Normal)
            {
                UIPanelDialog.Instance.ShowDialog(ChartManager.Instance.GetTextByID("10017"), delegate()
                {
                    ClearGame();
                    StartGame();
                });
                return;
            }
            // The first death (rebirthCount 0) offers the continue panel. After a continue,
            // GoOnGame has set the count to 1, so the final panel shows and the round is cleared.
            if (DataManager.Instance.rebirthCount == 0) { HWindowManager.Instance.GetWindow("Canvas_Controller").GetChildPanel<UIPanelGameOver>().Display(); } else { HWindowManager.Instance.GetWindow("Canvas_Controller").GetChildPanel<UIPanelOver>().Display(); ClearGame(); }
        }));

    }

    /// <summary>
    /// 再战一次
    /// </summary>
    public void GoOnGame()
    {
        // The player is reattached to the near platform's pointer at local zero. Delay platforms
        // also turn the player to their direction, and Mode1 starts the pointer turning again.
        playerController.OnRebirth();
        playerController.transform.SetParent(PlatformManager.Instance.GetNearPlatform().point.transform);
        playerController.transform.localPosition = Vector3.zero;
        if (PlatformManager.Instance.GetNearPlatform().platformType ==PlatformType.Delay)
        {
            playerController.AlignDirection(PlatformManager.Instance.GetNearPlatform().GetDirection());
        }
        
        if (gamemode ==GameMode.Mode1)
        {
            PlatformManager.Instance.GetNearPlatform().StartRotatePoint();
        }
        HWindowManager.Instance.GetWindow("Canvas_Controller").GetChildPanel<UIPanelGameOver>().Shut();
        isPlay = true;
        playerController.isMove = false;
        // Setting the count to 1 makes the next death end the round without another continue.
        DataManager.Instance.rebirthCount = 1;
    }

    private void InitBackground()
    {
        int index = GetColorIndex();
        backImages[0].color = backColorsTop[index];
        backImages[1].color = backColorsBottom[index];
    }
    /// <summary>
    /// 切换背景
    /// </summary>
    public void ChangeBackground(int changeTime)
    {
      // Random.Range with ints excludes the maximum, so each channel is between 25/255 and
      // 224/255.
      Color randomColorTop = new Color(UnityEngine.Random.Range(25, 225) / 255f, UnityEngine.Random.Range(25, 225) / 255f, UnityEngine.Random.Range(25, 225) / 255f, 1f);
      Color randomColorBottom = new Color(UnityEngine.Random.Range(25, 225) / 255f, UnityEngine.Random.Range(25, 225) / 255f, UnityEngine.Random.Range(25, 225) / 255f, 1f);
           // For changeTime seconds, each frame moves the colors a deltaTime*3/changeTime fraction
           // toward their targets, so they ease toward the targets rather than reaching them at a
           // fixed time.
           StartCoroutine(HTimer.InTiming(changeTime ,   delegate ()
           {
               backImages[0].color = Color.Lerp(backImages[0].color, randomColorTop,Time.deltaTime*3/changeTime);
               backImages[1].color = Color.Lerp(backImages[1].color, randomColorBottom,Time.deltaTime * 3 / changeTime);
           }));
    } 

    private int GetColorIndex()
    {
        // Draws again, by recursion, until the index differs from the previous pick.
        int index = UnityEngine.Random.Range(0, backColorsTop.Length);
        if (index==lastIndex)
        {
            index = GetColorIndex();
        }
        lastIndex = index;
        return index;
    }
}
