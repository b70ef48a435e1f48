/*
 * Shop panel that sells gold packs through TJSDKBase payments and grants gold for rewarded ads.
 * The clicked button's name becomes commodityName, which is the only record of the pending
 * purchase. The SDK callback reads it to choose the reward and then clears it, so only one
 * purchase is tracked at a time. The pack named 1 is limited to one buy per day via DailyBuy and
 * CanBuyDailyBuy. Ads are capped by AdTimes and gated by CanWatchAd.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopScene : MonoBehaviour
{
    public GameObject tipText = null;
    public Button closeBtn = null;
    public GameObject buyTip;
    public GameObject adButton;
    public Text dailyBuyText;

    public GameObject mask;

    public string commodityName = string.Empty;

    private void OnEnable()
    {

        if (PlayerPrefs.HasKey("dailybuy"))
        {
            // The daily limit resets once a whole calendar day has passed: a DailyBuy date of
            // yesterday gives Days = 1 and deletes the key, while a date of today gives 0 and
            // keeps the pack blocked.
            if ((System.DateTime.Today - Convert.ToDateTime(GameManager.instance.DailyBuy)).Days >= 1)
            {
                PlayerPrefs.DeleteKey("dailybuy");
                dailyBuyText.text = "每日限购0/1";
            }
            else
            {
                dailyBuyText.text = "每日限购1/1";
                GameManager.instance.CanBuyDailyBuy = false;
            }   
        }
        else
        {
            dailyBuyText.text = "每日限购0/1";
        }

        if(GameManager.instance.AdButton)
        {
            adButton.SetActive(adButton);
        }

        transform.DOKill();    

        // Same entrance as the redeem panel, except that OnStart makes the panel the last sibling
        // so it draws above the other UI.
        transform.DOMove(Vector3.zero, 1).SetEase(Ease.OutBounce).
            OnComplete(() =>
            {
                tipText.GetComponent<Text>().DOColor(Color.white, 0.5f);
            }).
            OnStart(() =>
            {
                transform.SetAsLastSibling();
            });

    }

    public void OnCloseBtnClick()
    {
        transform.DOKill();

        tipText.GetComponent<Text>().DOColor(new Color(1, 1, 1, 0), 0.5f).OnComplete(() =>
        {
            transform.DOMove(new Vector3(0, 13, 0), 1).SetEase(Ease.InOutBack).OnComplete(() =>
            {
                this.gameObject.SetActive(false);
            });
        });
    }
    public void OnBtnClick(Button btn)
    {
        commodityName = btn.name;

        Debug.Log("Button name = " + commodityName);

        if (commodityName == "ad")
        {
            // At most five rewarded ads are counted; an AdTimes value of 5 or more is refused
            // before CanWatchAd is checked.
            if (GameManager.instance.AdTimes >= 5)
            {
                GameManager.instance.ShowTip("次数已达上限");
                return;
            }
            if (!GameManager.CanWatchAd)
            {
                GameManager.instance.ShowTip("进行一局游戏再来吧!");
                return;
            }
            Debug.Log("观看广告得金币");
            Debug.Log("观看激励广告得金币");
            // The ad path shows no mask; the bool callback grants the reward when the SDK reports
            // success.
            TJSDKBase.Instance.ShowIncent(new System.Action<bool>(PayCallBack));
        }

        else
        {
            if(commodityName == "1" && GameManager.instance.CanBuyDailyBuy == false)
            {
                GameManager.instance.ShowTip("次数已达上限");
                return;
            }
            Debug.Log("购买" + commodityName + "元金币");

            // The mask stays active until one of the callbacks hides it.
            mask.SetActive(true);

            // The button name serves as the product id and also builds both text arguments; for
            // example, 6 becomes id 6 with 6元金币 as title and description.
            TJSDKBase.Instance.PayAndroid(commodityName, commodityName + "元金币", commodityName + "元金币", new System.Action<bool>(PayCallBack));
        }
        
    }

    /// <summary>
    /// Overload that also receives a goods id, which is only logged; the reward still comes from
    /// commodityName. Unlike the bool overload, it shows a failure tip and leaves CanWatchAd
    /// unchanged.
    /// </summary>
    public void PayCallBack(string goodId, bool flag)
    { 
        Debug.Log("goodId : " + goodId + "flag : "+ flag);
        if (flag)
        {
            Debug.Log("购买" + commodityName + "商品回调");
            GameManager.instance.ShowTip("购买成功");
            switch (commodityName)
            {
                case "1":
                    GameManager.Gold = GameManager.Gold + 200;
                    GameManager.instance.DailyBuy = System.DateTime.Today.ToString();
                    dailyBuyText.text = "每日限购1/1";
                    GameManager.instance.CanBuyDailyBuy = false;
                    break;
                case "6":
                    GameManager.Gold = GameManager.Gold + 300;
                    break;
                case "12":
                    GameManager.Gold = GameManager.Gold + 700;
                    break;
                case "18":
                    GameManager.Gold = GameManager.Gold + 1200;
                    break;
                case "ad":
                    GameManager.Gold = GameManager.Gold + UnityEngine.Random.Range(60, 101);
                    GameManager.instance.AdTimes++;
                    if (GameManager.instance.AdTimes == 1)
                    {
                        GameManager.instance.DailyAd = DateTime.Today.ToString();
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            GameManager.instance.ShowTip("购买失败");
        }

        mask.SetActive(false);

        commodityName = string.Empty;
    }

    /// <summary>
    /// Callback passed to both SDK calls in OnBtnClick. Packs 1, 6, 12 and 18 add 200, 300, 700 and
    /// 1200 gold; pack 1 also stores today's date and closes the daily limit.
    /// </summary>
    public void PayCallBack(bool result)
    {
        if (result)
        {
            Debug.Log("购买" + commodityName + "商品回调");
            GameManager.instance.ShowTip("购买成功");

            mask.SetActive(false);

            switch (commodityName)
            {
                case "1":
                    GameManager.Gold = GameManager.Gold + 200;
                    GameManager.instance.DailyBuy = System.DateTime.Today.ToString();
                    dailyBuyText.text = "每日限购1/1";
                    GameManager.instance.CanBuyDailyBuy = false;
                    break;
                case "6":
                    GameManager.Gold = GameManager.Gold + 300;
                    break;
                case "12":
                    GameManager.Gold = GameManager.Gold + 700;
                    break;
                case "18":
                    GameManager.Gold = GameManager.Gold + 1200;
                    break;
                case "ad":
                    GameManager.CanWatchAd = false;
                    // Int Range excludes the upper bound, so an ad grants 60 to 100 gold. Clearing
                    // CanWatchAd makes the next ad click be refused until it is set again. The
                    // first counted ad stamps DailyAd with today's date.
                    GameManager.Gold = GameManager.Gold + UnityEngine.Random.Range(60, 101);
                    GameManager.instance.AdTimes++;
                    if (GameManager.instance.AdTimes == 1)
                    {
                        GameManager.instance.DailyAd = DateTime.Today.ToString();
                    }
                    break;
                default:
                    break;
            }
        }
        else
        {
            mask.SetActive(false);
        }

        // Clearing the name after every result means a repeated callback matches no case and
        // grants nothing.
        commodityName = string.Empty;
    }
}
