/*
 * The end-of-round screen, holding two canvas groups: a resurrect offer and the final results. On
 * enable it shows the offer if a resurrect chance remains, and otherwise the results. The offer
 * runs a six-second countdown that cross-fades into the results unless a rewarded ad pays out.
 * IE_OpenFinish then slides in the result layout, closes the game scene, may show an interstitial
 * and a promotion, and opens the comment panel until the player has rated.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FinishScene : SceneCtrl {

    public CanvasGroup ResurrectCG, FinishCG;

    public Transform ContinueTran, ScoreTran, BtnNoResurrect, BtnContinue, LightTran1, LightTran2;
	public GameObject LvPoints;
	GameObject LsLvPoints;

	public Image TimeCircle;
	public GameObject tjminiobj;

	public Transform TopTran, Bottom, BtnRestart;

	/// <summary>
	/// Both groups are hidden and made transparent first, so only the branch chosen below becomes
	/// visible, even if the scene was left mid-fade.
	/// </summary>
	void OnEnable () {
		GameManager.CanWatchAd = true;
        ResurrectCG.gameObject.SetActive(false);
        FinishCG.gameObject.SetActive(false);

        ResurrectCG.alpha = 0;
        FinishCG.alpha = 0;

        if (GameManager.Bo_ResurrectChance) {
            ResurrectCG.gameObject.SetActive(true);
            ResurrectCG.alpha = 1;
			// The copy of LvPoints sits under the offer panel at the original's position.
			// OnDisable destroys it, so each showing has a single fresh copy.
			LsLvPoints = Instantiate (LvPoints, LvPoints.transform.position, Quaternion.identity, ResurrectCG.transform);
            ResurrectAnim();
        } else {            
            FinishCG.gameObject.SetActive(true);
            FinishCG.alpha = 1;
            StartCoroutine(IE_OpenFinish());
        }
    }

    private void OnDisable()
    {
		if (LsLvPoints != null) {
			Destroy (LsLvPoints);
		}
	}

    void Update() {
        LightTran1.Rotate(new Vector3(0, 0, -60) * Time.deltaTime);
        LightTran2.Rotate(new Vector3(0, 0, 60) * Time.deltaTime);
    }

    /// <summary>
    /// The offer group is deactivated only once its fade finishes. The results group is active at
    /// once, so NoResurrect sees it and ignores later presses.
    /// </summary>
    void ChangeToFinish() {
        FinishCG.gameObject.SetActive(true);
        
        ResurrectCG.DOFade(0, 0.2f).OnComplete(()=> {
            ResurrectCG.gameObject.SetActive(false);
        });
        FinishCG.DOFade(1, 0.2f);

        StartCoroutine(IE_OpenFinish());
    }

    #region 复活动画
    void ResurrectAnim() {
        BtnNoResurrect.localScale = Vector3.zero;
        ContinueTran.localScale = Vector3.zero;
        BtnContinue.localScale = Vector3.zero;
        ScoreTran.localScale = Vector3.zero;
        TimeCircle.fillAmount = 1;
        TimeCircle.transform.localScale = Vector3.zero;

        ScoreTran.DOScale(Vector3.one*0.01f, 0.3f).SetEase(Ease.OutBack);
        TimeCircle.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        ContinueTran.DOScale(Vector3.one*0.01f, 0.3f).SetDelay(0.1f).SetEase(Ease.OutBack);
        BtnContinue.DOScale(Vector3.one, 0.3f).SetDelay(0.3f).SetEase(Ease.OutBack);
        BtnNoResurrect.DOScale(Vector3.one * 0.01f, 0.3f).SetDelay(2f).SetEase(Ease.OutBack);

        // The countdown and the ring's linear drain both last 6 seconds, so the ring is empty when
        // the results appear.
        StartCoroutine(IE_ReadTime(6));
        TimeCircle.DOFillAmount(0, 6).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Counts whole seconds: with _s = 6 the loop waits six times, then switches to the results.
    /// After each second it pulses the continue button up to 1.1 scale and back over one second.
    /// </summary>
    IEnumerator IE_ReadTime(int _s) {
        while(_s > 0) {
            _s--;
            yield return new WaitForSeconds(1);
            BtnContinue.DOScale(Vector3.one*1.1f, 0.5f).SetEase(Ease.InCubic).SetLoops(2, LoopType.Yoyo);
        }
        ChangeToFinish();
    }
    #endregion
   
    IEnumerator IE_OpenFinish() {
		// Interstitial ads are shown on every second finish; the counter resets to 0 only when the
		// ad reports it was shown, so after a failed ad the next finish tries again.
		GameManager.ShowAdTimes++;
        TopTran.SetLocalPositionY(6.4f);
        Bottom.SetLocalPositionY(-6.4f);
        BtnRestart.localScale = Vector3.zero;
        TopTran.DOLocalMoveY(0, 0.4f).SetEase(Ease.OutBack);
        Bottom.DOLocalMoveY(0, 0.4f).SetEase(Ease.OutBack).OnComplete(() => {
            BtnRestart.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
        });

        yield return new WaitForSeconds(0.2f);
        // The game scene closes 0.2 seconds into the 0.4-second slide, while the layout is already
        // moving in.
        SceneManager.instance.CloseScene(SceneManager.SceneName.Game);

		if (GameManager.ShowAdTimes >= 2) {
			TJAds.Param param = new TJAds.Param ();
			param.cbi.Add (VELMENEX.DevKit.EventType.曝光, () => {
				GameManager.ShowAdTimes = 0;
			});
			TJAds.ShowNormal (param);
		}

		// The promotion destroys itself while ads are off, so a later finish finds it gone.
		if (tjminiobj != null) {
			tjminiobj.SetActive(true);
			tjminiobj.GetComponent<TjminiCon>().StartShow();
		}

		if(!PlayerPrefs.HasKey("comment"))
		{
			GameManager.instance.commentPanel.SetActive(true);
		}
	}

    #region 按键
    public void Restart() {
        SceneManager.instance.ChangeTo(SceneManager.SceneName.Game);
    }

    public void Resurrect() {

		TJAds.Param param = new TJAds.Param ();
		param.cbi.Add (VELMENEX.DevKit.EventType.发放奖励, () => {
            // Stopping coroutines cancels the countdown, so it can't switch to the results once
            // resurrection has begun.
            StopAllCoroutines();
            SceneManager.instance.CloseScene(SceneManager.SceneName.Finish);
            GameCtrl.instance.Resurrect();
		});
		param.cbi.Add (VELMENEX.DevKit.EventType.没有广告, () => {
            GameManager.instance.ShowTip("暂无广告");
            NoResurrect();
		});
        param.cbi.Add(VELMENEX.DevKit.EventType.不发奖励, () =>
        {
            GameManager.instance.ShowTip("暂无广告");
            NoResurrect();
        });
        TJAds.ShowReward (param);
    }

    public void NoResurrect() {
        // Skips when the results are already showing, so a failed ad after the countdown ended
        // doesn't start IE_OpenFinish a second time.
        if (FinishCG.gameObject.activeSelf)
            return;

        StopAllCoroutines();
        ChangeToFinish();
    }

    public void Home() {
        SceneManager.instance.ChangeTo(SceneManager.SceneName.Title);
    }
    #endregion

}
