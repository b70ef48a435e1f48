/*
 * Shows an icon and an insert image whose sprites come from TJMain once it reports each ready, and
 * wires their buttons to TJMain's open, close and refresh calls. Enabling the object starts a 2.5
 * s check of TJCfg.adOpen that either polls for the icon or destroys the object. StartShow and
 * StopCon start and stop both polls by name.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using BelviNia.TJAndroid.TJMiniAd;
using UnityEngine.Events;

public class TjminiCon : MonoBehaviour {

	public Image parentImage;
	public Image tjminiIcon;
	public Image insterImage;
	public Transform start;
	public static TjminiCon instance;
	public Button tjminiButton;
	public Button closeIcon;
	public Button closeInsterBtn;
	public Button insterBtn;

	static UnityAction tl;
	static UnityAction tm;

	void Awake () {
		// The icon starts hidden so that ChanckStateIcon's activeSelf check can tell whether it
		// has already been shown.
		tjminiIcon.gameObject.SetActive(false);
		instance = this;
		tjminiButton.onClick.AddListener(()=>{
			TJMain.Instance.OpenIconUrl(null);
		});
		insterBtn.onClick.AddListener(()=>{
			TJMain.Instance.OpenInsertUrl(null);
		});
		closeIcon.onClick.AddListener (()=>{
			tjminiIcon.gameObject.SetActive(false);
		});
		closeInsterBtn.onClick.AddListener (()=>{
			insterImage.gameObject.SetActive(false);
			// After the insert is closed, TJMain is asked to refresh the insert.
			TJMain.Instance.FreshInsert();
		});
	}
	void OnEnable () {
		Debug.Log("2222222");
		// Starting by name lets StopCoroutine(string) in StopCon stop it.
		StartCoroutine ("StartShowPush");
	}
	IEnumerator StartShowPush(){
		yield return new WaitForSeconds (2.5f);
		if (TJCfg.adOpen){
			Debug.Log ("ad is on , ready to show push");
			StartCoroutine("ChanckStateIcon");
		}else if (!TJCfg.adOpen){
			Debug.Log ("Destroy Push Iccon");
			// Destroying the object also runs OnDestroy.
			Destroy (gameObject);
		}
	}
	void OnDestroy(){
		// Refreshes the icon data only if TJMain still reports the icon as ready.
		if (TJMain.Instance.isIconReady ()) {
			TJMain.Instance.FreshAdData (ADTYPE.icon);
		}
	}
	public void StartShow () {
		StartCoroutine ("ChanckState");
		StartCoroutine ("ChanckStateIcon");
	}
	public void StopCon(){
		StopCoroutine ("ChanckState");
		StopCoroutine ("ChanckStateIcon");
	}
	IEnumerator ChanckState () {
		// Checks every 0.1 s with no time limit.
		while (!TJMain.Instance.isInsertReady())
			yield return new WaitForSeconds (0.1f);
		// TJCfg.adOpen is checked again because it can change during the wait.
		if (TJCfg.adOpen && TJMain.Instance.isInsertReady())
		{
			insterImage.gameObject.SetActive (true);
			insterImage.enabled = true;
			insterImage.sprite = TJMain.Instance.GetInsertData ().insertSprite_portrait;
			TJMain.Instance.ShowInsertEvent ();
			gameObject.SetActive (true);
		}
	}
	public IEnumerator ChanckStateIcon () {
		Debug.Log("进入互推协程");
		while (!TJMain.Instance.isIconReady()){
			Debug.Log ("icon is not ready , please wait");
			yield return new WaitForSeconds (0.1f);
		}
		// The icon may already be shown by the other start (OnEnable's delayed one or StartShow).
		if (TJMain.Instance.isIconReady() && TJCfg.adOpen && !tjminiIcon.gameObject.activeSelf)
		{
			Debug.Log("满足互推要求");
			tjminiIcon.gameObject.SetActive (true);
			parentImage.enabled = true;
			tjminiIcon.sprite = TJMain.Instance.GetIconData ().iconSprite;
			Debug.Log("已经展示了" + tjminiIcon.gameObject.activeSelf);
			TJMain.Instance.ShowIconEvent ();
			// Loops the scale between its start value and 0.9 forever, 0.5 s each way, after a 0.2
			// s delay.
			tjminiIcon.transform.DOScale(0.9f,0.5f).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo).SetDelay(0.2f);
		}
	}

}
