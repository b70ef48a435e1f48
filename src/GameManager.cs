/*
 * Holds game-wide state as static properties, most of them persisted in PlayerPrefs, and announces
 * each change through CheckDataEvent so display components can refresh. Awake sets up the platform
 * SDK, clears the daily ad counters once a day has passed, and loads language and level data.
 * Start then runs the first-launch and daily checks, opens the title screen and grants a one-time
 * review reward. It also offers shared UI helpers for a fading tip and the shop and redeem panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameManager : MonoBehaviour
{
    public Image splash;

    public enum DataType
    {
        Stage, Score, Gold, KnifeImg, RecordStage, RecordScore
    }
    /// <summary>
    /// Listeners get which value changed and filter for their own type.
    /// </summary>
    public static System.Action<DataType> CheckDataEvent;
    public static void CheckData(DataType _dt)
    {
        // Skips the call when nobody is subscribed, since invoking a null delegate would throw.
        if (CheckDataEvent != null)
        {
            CheckDataEvent(_dt);
        }
    }

    public GameObject commentPanel;

    // 获得复活
    public static bool Bo_ResurrectChance = false;

    // 当前关卡
    public static int _currentLv = 0;

    /// <summary>
    /// Level counter within a stage: setting 6 wraps it to 1 and advances CurrentStage, so levels
    /// run 1 to 5. Every set ends by calling GameScene.instance.CheckLvPoints, so GameScene must
    /// already exist.
    /// </summary>
    public static int CurrentLv
    {
        set
        {
            if (value == 6)
            {
                _currentLv = 1;
                CurrentStage++;
            }
            else
            {
                _currentLv = value;
            }
            GameScene.instance.CheckLvPoints();
        }
        get
        {
            return _currentLv;
        }
    }

    // 当前章节
    public static int _currentStage = 0;

    public static int CurrentStage
    {
        get
        {
            return _currentStage;
        }
        // Also raises the record when it is passed; for example, stage 4 with a record of 3 stores
        // 4 and fires RecordStage before Stage.
        set
        {
            _currentStage = value;
            if (value > RecordStage)
            {
                RecordStage = value;
            }
            CheckData(DataType.Stage);
        }
    }

    // 当前得分
    public static int _score = 0;

    public static int Score
    {
        get
        {
            return _score;
        }
        // Same record rule as CurrentStage, checked against RecordScore.
        set
        {
            _score = value;
            if (value > RecordScore)
            {
                RecordScore = value;
            }
            CheckData(GameManager.DataType.Score);
        }
    }

    /// <summary>
    /// Stored in PlayerPrefs, so the best stage survives restarts; it defaults to 0.
    /// </summary>
    public static int RecordStage
    {
        get
        {
            return PlayerPrefs.GetInt("RecordStage", 0);
        }

        set
        {
            PlayerPrefs.SetInt("RecordStage", value);
            CheckData(GameManager.DataType.RecordStage);
        }
    }

    public static int RecordScore
    {
        get
        {
            return PlayerPrefs.GetInt("RecordScore", 0);
        }

        set
        {
            PlayerPrefs.SetInt("RecordScore", value);
            CheckData(GameManager.DataType.RecordScore);
        }
    }

    private static bool canWatchAd = true;
    public static bool CanWatchAd
    {
        get
        {
            return canWatchAd;
        }

        set
        {
            canWatchAd = value;
        }
    }

    /// <summary>
    /// Persisted balance; every write notifies Gold listeners, so Gold += n also updates the
    /// display.
    /// </summary>
    public static int Gold
    {
        get
        {
            return PlayerPrefs.GetInt("Gold", 0);
        }

        set
        {
            PlayerPrefs.SetInt("Gold", value);
            CheckData(DataType.Gold);
        }
    }

    public static int KnifeID
    {
        get
        {
            return PlayerPrefs.GetInt("KnifeID", 0);
        }

        set
        {
            PlayerPrefs.SetInt("KnifeID", value);
            CheckData(DataType.KnifeImg);
        }
    }

    /// <summary>
    /// The Escape key, which is also the Android back button, hands quitting to the SDK.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TJSDKBase.Instance.QuitGame();
        }
    }


    private string dailyBuy; // 每日限时促销购买的时间
    private bool canBuyDailyBuy = true;
    /// <summary>
    /// Reads PlayerPrefs on every get, so the backing field only mirrors the last read or write.
    /// </summary>
    public string DailyBuy
    {
        get
        {
            dailyBuy = PlayerPrefs.GetString("dailybuy");
            return dailyBuy;
        }
        set
        {
            dailyBuy = value;
            PlayerPrefs.SetString("dailybuy", dailyBuy);
        }
    }

    public bool CanBuyDailyBuy
    {
        get
        {
            return canBuyDailyBuy;
        }

        set
        {
            canBuyDailyBuy = value;
        }
    }

    private int adTimes; // 每日免费获得番茄次数
    public int AdTimes
    {
        get
        {
            adTimes = PlayerPrefs.GetInt("adtimes", 0);
            return adTimes;
        }
        set
        {
            adTimes = value;
            PlayerPrefs.SetInt("adtimes", adTimes);
        }
    }

    private string dailyAd; // 每日观看广告的日期
    public string DailyAd
    {
        get
        {
            dailyAd = PlayerPrefs.GetString("dailyad");
            return dailyAd;
        }
        set
        {
            dailyAd = value;
            PlayerPrefs.SetString("dailyad", dailyAd);
        }
    }

    public static GameManager instance = null;

    /// <summary>
    /// Runs before Start, so language and level data are loaded before any screen opens.
    /// </summary>
    private void Awake()
    {
        TJSDKBase.Instance.Setup();
        instance = this;

        // 时间检测：看广告 
        if (PlayerPrefs.HasKey("dailyad"))
        {
            // Convert.ToDateTime parses the stored date string; once a full day or more has
            // passed, the date and the day's ad count are both deleted so the count starts over.
            if ((System.DateTime.Today - System.Convert.ToDateTime(instance.DailyAd)).Days >= 1)
            {
                PlayerPrefs.DeleteKey("dailyad");
                PlayerPrefs.DeleteKey("adtimes");
            }
        }

        LanguageManager.Init();
        Application.targetFrameRate = 60;
        DataManager.Init();
        Debug.Log(VELMENEX.DevKit.TJDK.GO);
    }

    /// <summary>
    /// Waits three seconds, hides the splash image, then does the same startup steps as Start.
    /// </summary>
    IEnumerator Splash()
    {
        yield return new WaitForSeconds(3);
        splash.gameObject.SetActive(false);
        CheckCommonEvents();
        SceneManager.instance.OpenScene(SceneManager.SceneName.Title);
    }

    private void Start()
    {
        // 通用事件
        CheckCommonEvents();

        // 开始窗口
        SceneManager.instance.OpenScene(SceneManager.SceneName.Title);

        // 评价结果
        if (PlayerPrefs.HasKey("comment"))
        {
            // A stored comment key means the review was done, so the prompt panel is removed; the
            // commentaward key lets the 100 reward pay out only once.
            Destroy(commentPanel);
            if (!PlayerPrefs.HasKey("commentaward"))
            {
                Gold += 100;
                instance.ShowTip("恭喜您完成评价，得到100番茄");
                PlayerPrefs.SetInt("commentaward", 1);
            }
        }
    }

    public static int ShowAdTimes
    {
        get
        {
            return showAdTimes;
        }

        set
        {
            showAdTimes = value;
        }
    }

    static int showAdTimes = 0;

    /// <summary>
    /// Destory的Action委托
    /// </summary>
    public static void GMDestory(GameObject o, float t = 0)
    {
        // Static wrapper so code without a MonoBehaviour can destroy objects, optionally after t
        // seconds.
        Destroy(o, t);
    }

    void CheckCommonEvents()
    {
        // The FirstGame key marks that first-launch setup has already run.
        if (!PlayerPrefs.HasKey("FirstGame")) //第一次游戏
        {
            FirstGame();
        }
        CheckDailyInit();
    }

    int year, month, day, hour, min, sec;

    void CheckDailyInit(bool local = true)
    {
        StartCoroutine(GetTime(local));
    }

    /// <summary>
    /// With local false, the time comes from a web request and falls back to the device clock on
    /// error; with local true, the device clock is used directly.
    /// </summary>
    IEnumerator GetTime(bool local)
    {
        if (!local)
        {
            WWW www = new WWW(timeURL);

            while (!www.isDone)
            {
                yield return www;
            }

            if (www.error == null)
            {
                SplitTime(www.text);
            }
            else
            {
                SplitTime(System.DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
            }
        }
        else
        {
            SplitTime(System.DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss"));
        }

        // Midnight of the parsed day as a second count, so every moment of one day gives the same
        // value and a later day a larger one; DailyInit therefore runs at most once a day.
        int _i = MyFunction.ConvertDateTimeInt(new System.DateTime(year, month, day, 0, 0, 0));
        // 通过对比时间，验证当日是否已初始化
        if (_i > PlayerPrefs.GetInt("DailyInit", 0))
        {
            DailyInit();
            PlayerPrefs.SetInt("DailyInit", _i);
        }
    }

    /// <summary>
    /// Turns '-', ' ' and ':' into one separator and reads the first six fields as year, month,
    /// day, hour, minute and second; fewer than six fields or a non-numeric field throws.
    /// </summary>
    void SplitTime(string dateTime)
    {
        dateTime = dateTime.Replace("-", "|");
        dateTime = dateTime.Replace(" ", "|");
        dateTime = dateTime.Replace(":", "|");
        string[] time = dateTime.Split('|');
        year = int.Parse(time[0]);
        month = int.Parse(time[1]);
        day = int.Parse(time[2]);
        hour = int.Parse(time[3]);
        min = int.Parse(time[4]);
        sec = int.Parse(time[5]);
    }

    void FirstGame()
    {
        PlayerPrefs.SetInt("FirstGame", 1);
        PlayerPrefs.SetInt("Knife0", 0);
    }

    void DailyInit() // 每日初始化
    {
    }

    /// <summary>
    /// 文本提示
    /// </summary>
    public void ShowTip(string str)
    {
        // Moved last so it draws above other UI, then faded in over 0.5 s with the text set as the
        // fade starts, and faded out over 0.5 s after a 1 s hold.
        tip.transform.SetAsLastSibling();
        tip.GetComponent<CanvasGroup>().DOFade(1, 0.5f)
            .OnStart(() =>
            {
                tipText.text = str;
            })
            .OnComplete(() =>
            {
                tip.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetDelay(1f);
            });
    }

    public bool AdButton
    {
        get
        {
            return true;
        }
    }

    public GameObject tip;
    public Text tipText;
    private bool adButton = false;

    /// <summary>
    /// 打开商店
    /// </summary>
    public void OpenShop()
    {
        // Activates the shop and moves it last among its siblings so it draws over the other
        // panels.
        shopPanel.SetActive(true);
        shopPanel.transform.SetAsLastSibling();
    }

    public GameObject shopPanel;

    /// <summary>
    /// 打开兑换码
    /// </summary>
    public void OpenRedeem()
    {
        redeemPanel.SetActive(true);
        redeemPanel.transform.SetAsLastSibling();
    }

    public GameObject redeemPanel;

    private string timeURL = "http://cgi.im.qq.com/cgi-bin/cgi_svrtime";
}
