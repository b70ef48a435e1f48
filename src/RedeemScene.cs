/*
 * Drives a redeem-code panel: enabling it bounces the panel into view and fades in its tip text,
 * the close button reverses that, and the confirm button checks the typed code. A code is a
 * five-letter prefix (KNSHA, KNSHB or KNSHC) followed by a number. Each prefix can succeed only
 * once per device, tracked by a PlayerPrefs key with the same name as the prefix. A success writes
 * 0 to two Knife-numbered keys. All feedback goes through GameManager.instance.ShowTip.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class RedeemScene : MonoBehaviour
{
    public GameObject tipText = null;
    public InputField redeemNum = null;

    private void OnEnable()
    {
        // Stops any running close tween first, so reopening during a close does not end with the
        // panel flying off and deactivating.
        transform.DOKill();

        transform.DOMove(Vector3.zero, 1).SetEase(Ease.OutBounce).OnComplete(() =>
            {
                tipText.GetComponent<Text>().DOColor(Color.white, 0.5f);
            });
        
    }

    public void OnCloseBtnClick()
    {
        transform.DOKill();

        // Closing runs in sequence: the tip text fades to transparent over 0.5s, then the panel
        // moves up to y = 13 with InOutBack over 1s, and only after that is the object
        // deactivated.
        tipText.GetComponent<Text>().DOColor(new Color(1, 1, 1, 0), 0.5f).OnComplete(() =>
            {
                transform.DOMove(new Vector3(0, 13, 0), 1).SetEase(Ease.InOutBack).OnComplete(() =>
                {
                    this.gameObject.SetActive(false);
                });
            });
    }

    public void OnConfirmBtnClick()
    {
        if (redeemNum.text == string.Empty || redeemNum.text == null)
        {
            GameManager.instance.ShowTip("兑换码不能为空");
            return;
        }
        // The prefix tests run in order; text without one of the three prefixes reaches the final
        // else and gets the invalid-code tip.
        if (redeemNum.text.StartsWith("KNSHA"))
        {
            // Any stored value under KNSHA counts as used, because only HasKey is checked.
            if (PlayerPrefs.HasKey("KNSHA"))
            {
                GameManager.instance.ShowTip("已经使用过该类型的兑换码");
                return;
            }
            else
            {
                // Everything after the five prefix characters must parse as an int; for example,
                // KNSHA123 gives 123.
                string num = redeemNum.text.Substring(5);
                Debug.Log(num);
                int Num = 0;

                // A parse failure shows a tip but leaves Num at 0, and the range check below then
                // rejects 0 as well.
                try
                {
                    Num = int.Parse(num);

                    Debug.Log(Num);

                }
                catch (Exception)
                {
                    GameManager.instance.ShowTip("请输入正确的兑换码");
                }

                // The accepted range for this prefix is 1 to 70000 inclusive; KNSHB and KNSHC
                // accept only 1 to 5000.
                if (Num >= 1 && Num <= 70000)
                {
                    // The used marker blocks every later KNSHA code, whatever its number.
                    PlayerPrefs.SetInt("KNSHA", 1);
                    GameManager.instance.ShowTip("恭喜您，解锁西瓜皮肤和飞镖皮肤");

                    PlayerPrefs.SetInt("Knife" + 5, 0);
                    PlayerPrefs.SetInt("Knife" + 4, 0);

                }
                else
                {
                    GameManager.instance.ShowTip("请输入正确的兑换码");
                }
            }
            
        }
        else if (redeemNum.text.StartsWith("KNSHB"))
        {
            if (PlayerPrefs.HasKey("KNSHB"))
            {
                GameManager.instance.ShowTip("已经使用过该类型的兑换码");
                return;
            }
            else
            {
                string num = redeemNum.text.Substring(5);
                Debug.Log(num);
                int Num = 0;

                try
                {
                    Num = int.Parse(num);

                    Debug.Log(Num);

                }
                catch (Exception)
                {
                    GameManager.instance.ShowTip("请输入正确的兑换码");
                }

                if (Num >= 1 && Num <= 5000)
                {
                    PlayerPrefs.SetInt("KNSHB", 1);
                    GameManager.instance.ShowTip("恭喜您，解锁手表皮肤和针筒皮肤");

                    PlayerPrefs.SetInt("Knife" + 2, 0);
                    PlayerPrefs.SetInt("Knife" + 8, 0);
                }
                else
                {
                    GameManager.instance.ShowTip("请输入正确的兑换码");
                }
            }
        }
        else if (redeemNum.text.StartsWith("KNSHC"))
        {
            if (PlayerPrefs.HasKey("KNSHC"))
            {
                GameManager.instance.ShowTip("已经使用过该类型的兑换码");
                return;
            }
            else
            {
                string num = redeemNum.text.Substring(5);
                Debug.Log(num);
                int Num = 0;

                try
                {
                    Num = int.Parse(num);

                    Debug.Log(Num);

                }
                catch (Exception)
                {
                    GameManager.instance.ShowTip("请输入正确的兑换码");
                }

                if (Num >= 1 && Num <= 5000)
                {
                    PlayerPrefs.SetInt("KNSHC", 1);
                    GameManager.instance.ShowTip("恭喜您，解锁狼牙棒皮肤和木刀皮肤");

                    PlayerPrefs.SetInt("Knife" + 3, 0);
                    PlayerPrefs.SetInt("Knife" + 15, 0);
                }
                else
                {
                    GameManager.instance.ShowTip("请输入正确的兑换码");
                }
            }
        }
        else
        {
            GameManager.instance.ShowTip("请输入正确的兑换码");
        }
    }
}
