/*
 * A knife shop on a horizontal ScrollRect with one child per knife. After a drag it waits for the
 * scroll to stop, then snaps to the nearest page, or to the neighbour on a fast flick. It then
 * sets CurrentPage, whose setter shows that knife's sprite. A knife counts as owned when
 * PlayerPrefs holds "Knife" plus its index: landing on an owned knife selects it, and otherwise a
 * buy button shows its KnifeInfo price.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KnifeShopScene : SceneCtrl {

    public static KnifeShopScene Instance;
    public ScrollRect SRKnifeCollection;
    public Image Pref_Points, ShowKnifeImg;
    public GameObject Btn_BuyKnife;
    public GameObject TomatoTip;
    public Transform KnifeLight;
    private int Page;
    private List<Image> PointList = new List<Image>();

    public static int _currentpage;
    public GameObject watchAdBtn;
    private KnifeInfo knifeInfo;
    #region 广告
    public void WatchAdGetCoin()
    {
        if (GameManager.instance.AdTimes >= 5)
        {
            GameManager.instance.ShowTip("观看广告次数已达上限");
            return;
        }
        TJAds.Param param = new TJAds.Param();
        param.cbi.Add(VELMENEX.DevKit.EventType.发放奖励, () => {
            GameManager.Gold += 60;
            GameManager.instance.AdTimes++;
            if (GameManager.instance.AdTimes == 1)
            {
                // The date is stored only with the first reward counted after AdTimes was 0.
                GameManager.instance.DailyAd = System.DateTime.Today.ToString();
            }
            GameManager.instance.ShowTip("恭喜获得60番茄");
        });
        param.cbi.Add(VELMENEX.DevKit.EventType.没有广告, () => {
            GameManager.instance.ShowTip("观看广告失败");
        });
        param.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, () => {
            GameManager.instance.ShowTip("观看广告失败");
        });
        TJAds.ShowReward(param);
    }
    #endregion
    public static int CurrentPage {
        get { return _currentpage; }
        set {
            _currentpage = value;
            // The setter goes through the static Instance, so it works only after Awake has run.
            Instance.ShowKnifeImg.sprite = SpriteManager.Load(string.Format("Knife/{0}.png", CurrentPage));
            Instance.ShowKnifeImg.SetNativeSize();
        }
    }

    /// <summary>
    /// Half a page in normalized position: with 5 pages, PageOffset is 0.25 and Offset 0.125. Both
    /// divide by Page - 1, so they need at least two pages.
    /// </summary>
    float Offset {
        get { return 1f / (2 * (Page - 1)); }
    }
    float PageOffset {
        get { return 1f / (Page - 1); }
    }

    void Awake() {
        Instance = this;
        CheckPage();
        knifeInfo = Resources.Load("ScriptableObjectData/KnifeInfo", typeof(KnifeInfo)) as KnifeInfo;
    }

    void OnEnable() {
        watchAdBtn.SetActive(true);
        ShowKnifeImg.transform.DOKill();
        // DOKill drops the pulse from an earlier enable so loops don't stack, and ChangeStartValue
        // starts the pulse from scale 1.
        ShowKnifeImg.transform.DOScale(Vector3.one * 1.15f, 0.7f).ChangeStartValue(Vector3.one).SetLoops(-1, LoopType.Yoyo);
        CurrentPage = GameManager.KnifeID;

        // Opens scrolled to the selected knife's page; the buy button stays hidden until a snap
        // settles the page.
        SRKnifeCollection.horizontalNormalizedPosition = CurrentPage * PageOffset;
        Btn_BuyKnife.SetActive(false);
    }

    void Update() {
        KnifeLight.Rotate(new Vector3(0, 0, -60) * Time.deltaTime);
        // Ending a drag arms the check. The snap happens on the first frame where the scroll's
        // horizontal velocity is exactly zero.
        if (bo_checkSR) {
            if (SRKnifeCollection.velocity.x == 0) {
                bo_checkSR = false;
                SRCheckPage();
            }
        }
    }

    #region ScrollViewe
    void CheckPage() {

        Page = SRKnifeCollection.content.childCount;
        Destroy(Pref_Points.gameObject);
    }

    bool bo_checkSR;
    public void SRPointDown() {
        bo_checkSR = false;
    }

    public void SREndDrag() {
        bo_checkSR = true;
    }

    public void SRUpdate(Vector2 _v2) {
        if (bo_checkSR) {
            if (SRKnifeCollection.velocity.x == 0) {
                bo_checkSR = false;
                SRCheckPage();
            }
        }
    }

    public void SRCheckPage() {

        float t_f_Horizontal = SRKnifeCollection.horizontalNormalizedPosition;
        float t_f_Velocity = SRKnifeCollection.velocity.x;
        SRKnifeCollection.velocity = Vector2.zero;
        // Counts whole half-pages and rounds an odd count up, which lands on the nearest page.
        // With Offset 0.125, position 0.3 gives 2, so page 1. Position 0.4 gives 3, rounded to 4,
        // so page 2.
        int t_i_pageFind = (int)(t_f_Horizontal / Offset);
        t_i_pageFind = t_i_pageFind % 2 != 0 ? (t_i_pageFind + 1) : t_i_pageFind;
        int targetPage = t_i_pageFind / 2;
        // If rounding kept the current page, a flick faster than 5 moves one page in its
        // direction. This happens only when the position has already passed the current page that
        // way.
        if (targetPage == CurrentPage) {
            if (t_f_Velocity < -5 && t_f_Horizontal > CurrentPage * PageOffset) {
                targetPage = CurrentPage + 1;
            } else if (t_f_Velocity > 5 && t_f_Horizontal < CurrentPage * PageOffset) {
                targetPage = CurrentPage - 1;
            }
        }
        targetPage = Mathf.Clamp(targetPage, 0, Page - 1);

        // The tween moves a local copy of the position and writes it to the scroll on each update,
        // while CurrentPage and the button are set at its start.
        DOTween.To(() => t_f_Horizontal, x => t_f_Horizontal = x, targetPage * PageOffset, 0.2f).OnStart(() => {
            CurrentPage = targetPage;
            Btn_BuyKnife.SetActive(!PlayerPrefs.HasKey("Knife" + CurrentPage));
            Btn_BuyKnife.transform.GetChild(2).gameObject.GetComponent<Text>().text = knifeInfo.list[CurrentPage].price.ToString();

            if (PlayerPrefs.HasKey("Knife" + CurrentPage))
                GameManager.KnifeID = CurrentPage;
        }).OnUpdate(() => { SRKnifeCollection.horizontalNormalizedPosition = t_f_Horizontal; });
    }
    #endregion
    #region 按键
    public void Close() {
        SceneManager.instance.CloseScene(SceneManager.SceneName.KnifeShop);
    }

    public void BuyKnife() {
        Debug.Log("KnifeID"+CurrentPage);
        if (GameManager.Gold < knifeInfo.list[CurrentPage].price) {
            GameManager.instance.ShowTip("需要更多番茄");
            return;
        }

        GameManager.Gold -= knifeInfo.list[CurrentPage].price;
        // Ownership is the key's presence, checked with HasKey, so the stored value 0 doesn't
        // matter.
        PlayerPrefs.SetInt("Knife" + CurrentPage, 0);
        GameManager.KnifeID = CurrentPage;
        Btn_BuyKnife.SetActive(false);
    }
    #endregion
}
