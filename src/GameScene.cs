/*
 * The in-game HUD, exposed through a static reference to itself. It colours five level dots from
 * GameManager.CurrentLv and keeps one knife icon per throw by cloning a template. It shows or
 * removes a banner ad with the scene when AdButton is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameScene : SceneCtrl {

    #region 单例
    public static GameScene instance;
    private void Awake() {
        instance = this;

        // GetComponentsInChildren puts the group's own Transform at index 0, so index 1 is its
        // first child, which serves as the icon template.
        UIKnifeImg = UIKnifeGroup.GetComponentsInChildren<Transform>()[1].GetComponent<Image>();
		UIKnifeList.Add(UIKnifeImg);
    }
    #endregion

    #region 血量UI
    public Image[] LvPointsArray;
    public void CheckLvPoints() {
        for (int i = 0; i < 5; i++) {
            // Dots below the level are orange and the rest blue: with CurrentLv 2, dots 0 and 1
            // are orange.
            LvPointsArray[i].color = i < GameManager.CurrentLv ? new Color32(252, 172, 0, 255) : new Color32(122, 181, 221, 255);
        }
    }
    #endregion

    #region 飞刀UI
    public Transform UIKnifeGroup;
    private Image UIKnifeImg;
    private List<Image> UIKnifeList = new List<Image>();

    public void CheckKnifeUI() {
        // The list only grows, so it keeps as many icons as the largest knife count seen so far.
        while (UIKnifeList.Count < GameCtrl.KnifeCount) {
            var lsImage = Instantiate(UIKnifeImg, Vector3.zero, Quaternion.identity, UIKnifeGroup);
            UIKnifeList.Add(lsImage);
        }

        // During play, spent knives stay visible in black; before the start, icons past the count
        // are hidden instead.
        if (GameCtrl.Bo_GameStart) {
            for(int _k = 0; _k < UIKnifeList.Count; _k++) {
                if (_k < GameCtrl.KnifeCount)
                    UIKnifeList[_k].color = Color.white;
                else
                    UIKnifeList[_k].color = Color.black;
            }
        } else {
            for (int _k = 0; _k < UIKnifeList.Count; _k++) {
                UIKnifeList[_k].color = Color.white;
                UIKnifeList[_k].gameObject.SetActive(_k < GameCtrl.KnifeCount);
            }
        }
    }

    #endregion
    
    public void BackToMain() {
		SceneManager.instance.ChangeTo (SceneManager.SceneName.Title);
	}
	
	void OnEnable()
	{
        if (GameManager.instance.AdButton)
        {
            TJAds.ShowBanner(new TJAds.Param());
        }
    }

	void OnDisable()
	{
        if (GameManager.instance.AdButton)
        {
            TJSDKBase.Instance.CloseBanner();
            TJAds.RemoveBanner(new TJAds.Param ());
		}
	}

}
