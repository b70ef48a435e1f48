/*
 * Title screen that bobs the knife sprite, shows a normal ad when TJCfg.adOpen is set, and starts
 * TjminiCon once that instance exists. Its buttons route to SceneManager or bring the redeem and
 * shop panels to the front.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class TitleScene : SceneCtrl
{
    public Transform KnifeTran;
    public GameObject redeemPanel;
    public GameObject shopPanel;
    private void OnEnable()
    {

        KnifeTran.DOKill();

        // Moves the knife between y -3.7 and -3.4 over 1.5s and back again forever; the DOKill
        // above stops an earlier loop from running alongside this one on re-enable.
        KnifeTran.DOMove(new Vector3(0, -3.4f, 0), 1.5f).SetEase(Ease.InOutQuad).ChangeStartValue(new Vector3(0, -3.7f, 0)).SetLoops(-1, LoopType.Yoyo);
        if (TJCfg.adOpen)
        {
            TJAds.ShowNormal();
        }

        StartCoroutine(Push());
        
    }

    IEnumerator Push()
    {
        // Polls every 0.1s because TjminiCon.instance may still be null when the title enables.
        while (TjminiCon.instance == null)
        {
            yield return new WaitForSeconds(0.1f);
        }

        TjminiCon.instance.StartShow();

    }

    public void ChangeToGame()
	{
        SceneManager.instance.ChangeTo(SceneManager.SceneName.Game);
	}

	public void OpenSetting()
	{
        SceneManager.instance.OpenScene(SceneManager.SceneName.Setting);
    }

	public void OpenKnifeShop()
	{
        SceneManager.instance.OpenScene(SceneManager.SceneName.KnifeShop);
    }

    public void OpenRedeemBtn()
    {
        redeemPanel.SetActive(true);
        redeemPanel.transform.SetAsLastSibling();
    }

    public void OpenShopBtn()
    {
        shopPanel.SetActive(true);
        shopPanel.transform.SetAsLastSibling();
    }

    public void Share()
    {
    }
}
