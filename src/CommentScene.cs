/*
 * A rating prompt panel. When enabled it moves to the top of its siblings, bounces to the world
 * origin and then fades its tip text to white. Closing reverses this: the text fades out, the
 * panel lifts to y 13 and then deactivates. Confirming requests a rating, stores the "comment"
 * flag, and grants 100 gold after 600 seconds.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CommentScene : MonoBehaviour
{
    public Text tipText;
    private void OnEnable()
    {
        gameObject.transform.SetAsLastSibling();
        // Running tweens are killed first, so an unfinished close animation can't deactivate the
        // panel after it reopens.
        gameObject.transform.DOKill();
        gameObject.transform.DOMove(Vector3.zero, 1f).SetEase(Ease.OutBounce).OnComplete(() =>
        {
            tipText.DOColor(Color.white, 0.5f);
        });
    }

    public void OnCloseBtnClick()
    {
        gameObject.transform.DOKill();
        tipText.DOColor(new Color(1f, 1f, 1f, 0f), 0.5f).OnComplete(() =>
        {
            gameObject.transform.DOMove(new Vector3(0, 13, 0), 1f).SetEase(Ease.InOutBack).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        });
        
    }

    public void OnConfirmBtnClick()
    {
        TJSDKBase.Instance.RateGame(BelviNia.Rate.RateApp.Channel.oppo);
        PlayerPrefs.SetInt("comment",1);
        // The reward coroutine runs on the game manager, which stays active while this panel
        // closes and deactivates.
        GameManager.instance.StartCoroutine(GetReward());
        OnCloseBtnClick();
    }

    IEnumerator GetReward()
    {
        yield return new WaitForSeconds(600);
        GameManager.Gold += 100;
        GameManager.instance.ShowTip("恭喜您完成评价，得到100番茄");
        PlayerPrefs.SetInt("commentaward", 1);
    }
}
